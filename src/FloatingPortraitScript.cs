/*
 * Fills the floating drag portrait from an agent's model and always turns its outline on.
 */
using UnityEngine;
using UI;
using UnityEngine.UI;

public class FloatingPortraitScript : MonoBehaviour
{
    public AgentSlotUI ui;

    public RectTransform rect { get { return GetComponent<RectTransform>(); } }

    public void Init(AgentModel model)
    {
        ui.SetUI(model);
        ui.SetOutline(true);
    }
}
