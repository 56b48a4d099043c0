/*
 * Shows a standing character portrait made of a body Image on this object and face Images that are
 * its direct children, switching the visible face by child name. Positions carry a vertical offset
 * from an inspector value plus a script-set value, which GetPosition removes again. Alpha and RGB
 * tint go to the body and the current face. The lock and removing flags are only stored here for
 * callers to read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class StoryStandingCGUI : MonoBehaviour
{
    public Image curFace;
    public Image imgBody;
    private Dictionary<string, Image> faces;
    private StoryUI.CharacterVar _charVar = null;

    public float posYadder = 0;
    private float posYadderByScript = 0f;
    private bool _isLock = false;
    private bool _isRemoving = false;

    public void Awake()
    {
        faces = new Dictionary<string, Image>();
        imgBody = GetComponent<Image>();
        // Passing true includes inactive children, so hidden faces are found too; only direct
        // children are kept, and duplicate child names make Dictionary.Add throw.
        Component[] images = transform.GetComponentsInChildren(typeof(Image), true);
        foreach (Component comp in images)
        {
            Image image = (Image)comp;
            if (image.gameObject.Equals(this.gameObject))
            {
                continue;
            }
            if (image.transform.parent.Equals(this.transform))
            {
                faces.Add(image.gameObject.name, image);
            }
        }
    }

    public void SetYAdderByScript(float y)
    {
        posYadderByScript = y;
    }

    public void SetPosition(Vector3 pos)
    {
        // With posYadder 10, script offset 5 and pos y 0, localPosition y becomes 15, and
        // GetPosition gives back 0.
        this.transform.localPosition = pos + new Vector3(0, posYadder + posYadderByScript, 0);
    }

    public Vector3 GetPosition()
    {
        return this.transform.localPosition - new Vector3(0, posYadder + posYadderByScript, 0);
    }

    public void SetCharacterVar(StoryUI.CharacterVar charVar)
    {
        _charVar = charVar;
        // Re-shows the current face, since SetAnimation may have left it hidden.
        if (curFace != null)
        {
            curFace.gameObject.SetActive(true);
        }
    }

    public StoryUI.CharacterVar GetCharacterVar()
    {
        return _charVar;
    }

    public bool isLock {
        get {
            return _isLock;
        }
    }

    public bool isRemoving {
        get {
            return _isRemoving;
        }
    }

    public void SetRemoveing() {
        _isRemoving = true;
    }
    public void Lock() {
        _isLock = true;
    }

    public void UnLock() {
        _isLock = false;
    }

    public void SetAnimation(string anim)
    {
        // Nothing happens without a starting face assigned, because curFace is the only entry
        // point.
        if (curFace != null)
        {
            curFace.gameObject.SetActive(false);
            // The outgoing face gets full alpha back, so a later switch to it does not reappear
            // faded.
            if (curFace.color.a < 1f) {
                Color c = curFace.color;
                c.a = 1f;
                curFace.color = c;
            }
            try
            {
                // An unknown name throws KeyNotFoundException, which is logged, leaving curFace
                // pointing at the old face, now hidden.
                faces[anim].gameObject.SetActive(true);
                curFace = faces[anim];

            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log(anim);
            }
        }
    }

    public string GetId()
    {
        // Throws NullReferenceException until SetCharacterVar has supplied a value.
        return _charVar.id;
    }

    public void SetAlpha(float a)
    {
        // With no current face even the body is left untouched.
        if (curFace == null)
        {
            return;
        }
        try
        {
            if (imgBody != null)
            {
                Color c1 = imgBody.color;
                c1.a = Mathf.Clamp01(a);
                imgBody.color = c1;
            }
            if (curFace != null)
            {
                Color c2 = curFace.color;
                c2.a = Mathf.Clamp01(a);
                curFace.color = c2;
            }
        }
        catch (Exception)
        {
            return;
        }
    }

    public void SetColor(Color color)
    {
        if (curFace == null)
        {
            return;
        }
        if (imgBody != null)
        {
            // Only RGB is replaced, so the alpha set by SetAlpha is kept.
            Color c1 = imgBody.color;

            c1.r = Mathf.Clamp01(color.r);
            c1.g = Mathf.Clamp01(color.g);
            c1.b = Mathf.Clamp01(color.b);

            imgBody.color = c1;
        }
        if (curFace != null) {
            Color c2 = curFace.color;

            c2.r = Mathf.Clamp01(color.r);
            c2.g = Mathf.Clamp01(color.g);
            c2.b = Mathf.Clamp01(color.b);

            curFace.color = c2;

            // The result includes curFace itself, and children also receive curFace's alpha.
            Image[] images = curFace.GetComponentsInChildren<Image>();

            for (int i = 0; i < images.Length; i++) {
                images[i].color = c2;
            }
            
        }
    }
}
