/*
 * Runs a ten-second sniping sequence for an AuthorNote. StartSnipe pauses the game, swaps in a
 * locked software scope cursor and starts the countdown; it must run before Update first reads
 * authorNote. Each frame, Update moves the scope filter with the mouse, fires on a left click and
 * ticks the countdown in unscaled time, so the countdown advances while the game is paused. A shot
 * damages the units under the cursor and ends through FinishSniping, and running out of time ends
 * through Timeout. Both restore the pause state, the cursor lock and the cursor look, then report
 * the result to authorNote.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

//DEV BP, OBJECT
public class AuthorNoteFinaleUI : MonoBehaviour
{
    public Canvas canvas;          

    public UnityEngine.UI.Image snipingFilter;
    public UnityEngine.UI.Text countDownText;


    float countDown;
    int countDown_integer;

    AuthorNote authorNote;  

    /// <summary>
    /// init sniping effect
    /// and then, set sniping objects + effect 
    /// </summary>
    public void StartSnipe( AuthorNote authorNote)
    {
        this.authorNote = authorNote;
        canvas.worldCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        GameManager.currentGameManager.Pause(PAUSECALL.INGAMEEFFECT);
        CursorManager.instance.cursorMode = CursorMode.ForceSoftware;
        CursorManager.instance.CursorSet(MouseCursorType.SCOPE);
        CursorManager.instance.LockCursor();

        countDown = 10;
        countDown_integer = Mathf.CeilToInt(countDown);
        countDownText.text = countDown_integer.ToString();

        authorNote.model.Unit.PlaySoundMono("reload");
    }

    void Update()
    {
        countDown -= Time.unscaledDeltaTime;

        // Maps the mouse to canvas-local offsets from -800 to 800 across and -450 to 450 up. A
        // mouse three quarters across the screen gives x = (0.75 - 0.5) * 1600 = 400.
        snipingFilter.transform.localPosition = new Vector3((Mathf.Clamp01(Input.mousePosition.x / Screen.width) - 0.5f) * 1600, (Mathf.Clamp01(Input.mousePosition.y / Screen.height) - 0.5f) * 900);
      

        if ( Input.GetMouseButtonDown(0) )
        {

            PointerEventData pointer_event_data = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            pointer_event_data.position = Input.mousePosition;
            List<RaycastResult> raycast_result = new List<RaycastResult>();

            // Raycasts through every UI raycaster at the click point. Only hits carrying a
            // SnipingTarget with a non-null target are collected, once per hit.
            EventSystem.current.RaycastAll(pointer_event_data, raycast_result);

            List<UnitModel> list = new List<UnitModel>();
            Debug.Log("==== raycast =====");
            foreach (RaycastResult result in raycast_result)
            {
                SnipingTarget st = result.gameObject.GetComponent<SnipingTarget>();
                if(st != null)
                {
                    Debug.Log("targeted..");
                    if (st.GetTarget() != null)
                    {
                        list.Add(st.GetTarget());
                    }
                }
            }

            GameObject effect = null;
            {
                // The gunshot effect is placed at the click's world point with z reset to 0. Shot
                // runs even when nothing was hit, so a missed click still ends the snipe.
                Vector3 target = Camera.main.ScreenToWorldPoint(pointer_event_data.position);
                target.z = 0;
                effect = Prefab.LoadPrefab("Effect/GunShotEffect");
                effect.transform.position = target;
                effect.transform.localScale = new Vector3(2, 2, 2);
                effect.transform.localRotation = Quaternion.identity;
                Shot(list);
            }
        }

        {
            // The number shown is the ceiling of the remaining time. Starting from 10, the text
            // changes to 9 when countDown reaches 9.0, so the count sound plays once per whole
            // second.
            int countDown_integer_temp = Mathf.CeilToInt(countDown);
            if (countDown_integer_temp != countDown_integer)
            {
                authorNote.model.Unit.PlaySoundMono("count");
                countDown_integer = countDown_integer_temp;
                countDownText.text = countDown_integer.ToString();
            }


            if (countDown <= 0)
            {
                Timeout();
            }
        }
    }

    //DEV BP, OBJECT
    void LateUpdate()
    {

    }

    public void Shot(List<UnitModel> _list)
    {
        authorNote.model.Unit.PlaySoundMono("shot");

        foreach (UnitModel unit in _list)
        {
            unit.TakeDamage(new DamageInfo(RwbpType.P, 1000));
        }
        {
            FinishSniping();
        }
    }
    public void FinishSniping()
    {
        GameManager.currentGameManager.Resume(PAUSECALL.INGAMEEFFECT);
        CursorManager.instance.UnlockCursor();
        CursorManager.instance.cursorMode = CursorMode.Auto;
        CursorManager.instance.CursorSet(MouseCursorType.NORMAL);


        authorNote.FinishSniping();
    }
    public void Timeout()
    {
        GameManager.currentGameManager.Resume(PAUSECALL.INGAMEEFFECT);
        CursorManager.instance.UnlockCursor();
        CursorManager.instance.cursorMode = CursorMode.Auto;
        CursorManager.instance.CursorSet(MouseCursorType.NORMAL);

        authorNote.SnipingTimeout();
    }
}
