/*
 * Runs a request mode in which a sprite replaces the mouse cursor and highlights an eligible agent
 * under the pointer. OpenRequest switches to a locked software cursor and clears the selection.
 * Each frame while the game is not stopped, a left click requests the highlighted agent and Escape
 * cancels. Both paths end in CloseRequest, which restores the normal cursor and closes through
 * PinkCorpsAnim, so SetPinkCorpsAnim must run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class PinkCorpsRequestUI : MonoBehaviour
{
    public PinkCorpsAnim PinkCorpsAnim { private set; get; }

    private AgentModel _currentOverlayAgent;
    /// <summary>
    /// The setter recolours the cursor every time, even when the value is unchanged.
    /// </summary>
    public AgentModel CurrentOverlayAgent
    {
        get { return _currentOverlayAgent; }
        set 
        { 
            _currentOverlayAgent = value;
            OnSetOverlayAgent(value);
        }
    }

    public GameObject cursorSprite;

    public SpriteRenderer cursorRenderer;

    private Color _enableColor = Color.white;

    public void SetPinkCorpsAnim(PinkCorpsAnim anim)
    {
        this.PinkCorpsAnim = anim;
    }

    public void OpenRequest()
    {
        CursorManager.instance.cursorMode = CursorMode.ForceSoftware;
        Cursor.visible = false;
        CursorManager.instance.LockCursor();
        cursorSprite.SetActive(true);
        CurrentOverlayAgent = null;
    }

    public void CloseRequest()
    {
        CursorManager.instance.UnlockCursor();
        CursorManager.instance.cursorMode = CursorMode.Auto;
        CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
        Cursor.visible = true;
        cursorSprite.SetActive(false);
        PinkCorpsAnim.CloseRequestUI();
    }

    private void OnTryRequest()
    {
        if(CurrentOverlayAgent != null)
        {
            PinkCorpsAnim.Script.ExecuteRequest(CurrentOverlayAgent);
        }

        CloseRequest();

    }

    private void Start()
    {
        ColorUtility.TryParseHtmlString( "#FF69E8FF", out _enableColor);
    }

    private void Update()
    {
        if(GameManager.currentGameManager.state == GameState.STOP)
        {
            return;
        }
        // GetMouseButton reports a held button, so the request fires on the first frame the button
        // is down. A click over no agent just closes the mode.
        if (Input.GetMouseButton(0))
        {
            OnTryRequest();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseRequest();
        }

        CheckRaycasts();
        CursorUpdate();
    }

    private void OnSetOverlayAgent(AgentModel target)
    {
        if(target == null)
        {
            cursorRenderer.color = Color.white;
        }
        else
        {
            cursorRenderer.color = _enableColor;
        }
    }

    /// <summary>
    /// The first agent under the pointer that is alive, attack targetable, not crazy and not
    /// managing with a skill becomes the selection. A selection still under the pointer is kept. If
    /// no agent qualifies, the selection is cleared.
    /// </summary>
    private void CheckRaycasts()
    {
        var list = UnitMouseEventManager.instance.GetCurrentPointerTargets();
        foreach (var eventTarget in list)
        {
            var unit = eventTarget.target.GetComponent<AgentUnit>();
            if (unit != null)
            {
                var model = unit.model;
                if (model == CurrentOverlayAgent)
                {
                    return;
                }

                if (model.IsDead())
                {
                    continue;
                }
                if (!model.IsAttackTargetable())
                {
                    continue;
                }
                if (model.IsCrazy())
                {
                    continue;
                }
                if (model.GetState() == AgentAIState.MANAGE && model.currentSkill != null)
                {
                    continue;
                }

                CurrentOverlayAgent = model;
                return;
            }
        }
        if (CurrentOverlayAgent != null)
        {
            CurrentOverlayAgent = null;
        }


    }

    private void CursorUpdate()
    {
        var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        cursorSprite.transform.position = new Vector3(pos.x, pos.y, 0);
        // At orthographic size 15 the factor is 4 and the scale 4. At size 5 the factor is 5,
        // times 1/3, giving about 1.67.
        cursorSprite.transform.localScale = new Vector3(GetFactor(), GetFactor(), 1) * (Camera.main.orthographicSize / 15); 
    }

    private float GetFactor()
    {
        // The factor drops 0.1 per unit of camera size and reaches zero at size 55. From there it
        // is held at 1, so size 60 gives a scale of 4.
        float v = Camera.main.orthographicSize * -0.1f + 5.5f;
        if(v <= 0)
        {
            v = 1;
        }
        return v;
    }
}
