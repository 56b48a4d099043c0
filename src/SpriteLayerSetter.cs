/*
 * Copies this object's SpriteRenderer sorting layer name, ID and order onto itself and every
 * descendant that has a SpriteRenderer or SkinnedMeshRenderer, walking the hierarchy depth-first.
 * It works in the editor. Ticking Change makes the next edit-mode Update clear the flag and do one
 * copy, so the checkbox acts as a one-shot button.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]


public class SpriteLayerSetter : MonoBehaviour
{
    public bool Change = false;
    public SpriteRenderer renderer
    {
        get { return GetComponent<SpriteRenderer>(); }
    }

    public void OnClickButton()
    {
        Transform copyTransform = GetComponent<Transform>();
        ChangeSpriteOrder(copyTransform);
    }

    private void ChangeSpriteOrder(Transform t)
    {
        SpriteRenderer copyRend = t.GetComponent<SpriteRenderer>();
        if (copyRend != null)
        {
            copyRend.sortingLayerName = renderer.sortingLayerName;
            copyRend.sortingLayerID = renderer.sortingLayerID;
            copyRend.sortingOrder = renderer.sortingOrder;
        }

        SkinnedMeshRenderer copyMeshRenderer = t.GetComponent<SkinnedMeshRenderer>();
        if (copyMeshRenderer!= null)
        {
            copyMeshRenderer.sortingLayerName = renderer.sortingLayerName;
            copyMeshRenderer.sortingLayerID = renderer.sortingLayerID;
            copyMeshRenderer.sortingOrder = renderer.sortingOrder;
            // Only objects that also carry a SkinnedMeshRenderer get their Puppet2D_SortingLayer
            // marked initialized after the copy.
            var change = t.GetComponent<Puppet2D_SortingLayer>();
            if (change != null)
            {
                change.initialized = true;
            }
        }

        foreach (Transform child in t)
        {
            ChangeSpriteOrder(child);
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!Application.isPlaying)
        {
            if (Change)
            {
                // The flag is cleared before the copy, so one tick of the checkbox does exactly
                // one pass instead of one pass every editor frame.
                Change = false;
                OnClickButton();
            }
        }
    }      
}
