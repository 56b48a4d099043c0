/*
 * The request mode of RedHood: the cursor becomes a mark that lights up over an escaped creature
 * she may be sent after. A left click sends her after the lit creature (none: the request is
 * dropped), Escape cancels; both close the mode through RedHoodAnim.
 */
using UnityEngine;

public class RedHoodRequestUI : MonoBehaviour
{
    public GameObject cursorSprite;
    public SpriteRenderer cursorRenderer;

    private RedHoodAnim _anim;
    private CreatureModel _currentOverlayCreature;

    public void OpenRequest(RedHoodAnim anim)
    {
        _anim = anim;
        _currentOverlayCreature = null;
        if (cursorSprite != null)
        {
            cursorSprite.SetActive(true);
        }
        Cursor.visible = false;
    }

    public void CloseRequest()
    {
        Cursor.visible = true;
        if (cursorSprite != null)
        {
            cursorSprite.SetActive(false);
        }
        _currentOverlayCreature = null;
        _anim.OnCloseRequestUI();
    }

    private void Update()
    {
        if (_anim == null || (GameManager.currentGameManager != null && GameManager.currentGameManager.state == GameState.STOP))
        {
            return;
        }
        CheckRaycasts();
        if (Input.GetMouseButtonDown(0))
        {
            if (_currentOverlayCreature != null)
            {
                _anim.RedHood.ExecuteRequest(_currentOverlayCreature);
            }
            CloseRequest();
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseRequest();
            return;
        }
        if (cursorSprite != null && Camera.main != null)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            cursorSprite.transform.position = new Vector3(pos.x, pos.y, 0f);
        }
    }

    /// <summary>
    /// The first creature under the pointer that she may be sent after.
    /// </summary>
    private void CheckRaycasts()
    {
        CreatureModel found = null;
        foreach (UnitMouseEventTarget eventTarget in UnitMouseEventManager.instance.GetCurrentPointerTargets())
        {
            CreatureUnit unit = eventTarget.target.GetComponent<CreatureUnit>();
            if (unit != null && _anim.RedHood.IsRequestable(unit.model))
            {
                found = unit.model;
                break;
            }
        }
        _currentOverlayCreature = found;
        if (cursorRenderer != null)
        {
            cursorRenderer.color = found == null ? Color.white : Color.red;
        }
    }
}
