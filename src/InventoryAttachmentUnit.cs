/*
 * Holds a reference to one Text label for an attachment entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryAttachmentUnit : MonoBehaviour
{
    public Text text;
}
