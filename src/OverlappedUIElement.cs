/*
 * A clickable element that may lie on top of others (a creature's hit area over a room, say): a
 * click goes to OverlappedUIManager, which hands the selection to each element under the pointer
 * in turn; the element chosen runs its onSelected event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class OverlappedUIElement : MonoBehaviour, IPointerClickHandler
{
    private const string gunShotSound = "Effect/GunShot";

    public bool isEnabled = true;
    public UnityEvent onSelected = new UnityEvent();

    [System.NonSerialized]
    public bool hasSelected;

    private int _currentIndex = -1;

    /// <summary>
    /// The shot of the manager's gun, heard where the player clicked to shoot a creature.
    /// </summary>
    public static void MakeGunShot()
    {
        Vector3 position = Camera.main == null ? Vector3.zero : Camera.main.ScreenToWorldPoint(Input.mousePosition);
        SoundEffectPlayer.PlayOnce(gunShotSound, position);
    }

    private void Start()
    {
        if (OverlappedUIManager.instance != null)
        {
            OverlappedUIManager.instance.Register(this);
        }
    }

    public void SetCurrentIndex(int index)
    {
        _currentIndex = index;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isEnabled && OverlappedUIManager.instance != null)
        {
            OverlappedUIManager.instance.OnClick(this, eventData);
        }
    }

    public void OnSelected()
    {
        onSelected.Invoke();
    }
}
