/*
 * Shows a squad member's name label. It hides the label instead while the Yesod boss is active.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RabbitUnitUI 
{
    public bool Activated;
    public Text Name;
    public void activateUI(RabbitModel model)
    {
        // This branch returns before Activated is set, so Activated stays at its previous value.
        if (SefiraBossManager.Instance.CheckBossActivation(SefiraEnum.YESOD))
        {
            DeactivateAllUI();
            return;
        }
        Activated = true;
        Name.gameObject.SetActive(true);
        Name.text = model.name;
    }

    public void DeactivateAllUI()
    {
        if(Name!= null)
            Name.gameObject.SetActive(false);
    }

}
