/*
 * The mouse cursor: one texture per cursor kind (MouseCursorType order). Scripts set the kind they
 * need; a script that aims (a scope, a bullet) locks the cursor so others cannot change it until
 * it unlocks; ForcelyCurserSet sets a kind through the lock and frees it.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    private static CursorManager _instance;

    public static CursorManager instance
    {
        get { return _instance; }
    }

    public Texture2D[] cursorTextures = new Texture2D[0];
    public Vector2 hotSpot = Vector2.zero;
    public CursorMode cursorMode = CursorMode.Auto;

    private MouseCursorType _currentType = MouseCursorType.NORMAL;
    private bool _locked;

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Shows the cursor of type, unless the cursor is locked.
    /// </summary>
    public void CursorSet(MouseCursorType type)
    {
        if (_locked)
        {
            return;
        }
        Apply(type);
    }

    public void ForcelyCurserSet(MouseCursorType type)
    {
        _locked = false;
        Apply(type);
    }

    public void LockCursor()
    {
        _locked = true;
    }

    public void UnlockCursor()
    {
        _locked = false;
    }

    public MouseCursorType GetCurrentCusorType()
    {
        return _currentType;
    }

    private void Apply(MouseCursorType type)
    {
        _currentType = type;
        int index = (int)type;
        Texture2D texture = index < cursorTextures.Length ? cursorTextures[index] : null;
        Cursor.SetCursor(texture, hotSpot, cursorMode);
    }
}
