/*
 * Holds a trait line's Text and gets its RectTransform on each access.
 */
using UnityEngine;
using UnityEngine.UI;

public class TraitSlot : MonoBehaviour
{
    public Text text;

    public RectTransform RectTransform { get { return gameObject.GetComponent<RectTransform>(); } }
}
