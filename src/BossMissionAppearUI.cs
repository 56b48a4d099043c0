/*
 * Shows the check-point panel with a given end event, then calls the player's OnPlayInList with
 * index 0; Hide only deactivates the panel.
 */
using UnityEngine;

public class BossMissionAppearUI : MonoBehaviour
{
    public CheckPointUI checkPointUI;

    public AudioClipPlayer player;

    public void Hide()
    {
        checkPointUI.gameObject.SetActive(false);
    }

    public void Show(CheckPointUI.EndEvnet e)
    {
        checkPointUI.SetEndEvent(e);
        checkPointUI.gameObject.SetActive(true);
        checkPointUI.Show();
        
        player.OnPlayInList(0);
    }
}
