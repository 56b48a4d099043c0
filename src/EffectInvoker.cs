/*
 * Base component for spawned visual effects tied to a unit's movable node or to a fixed world
 * position. The static Invoker overloads load a prefab from the Effect/Invoke/ folder, parent it
 * under the current EffectLayer and, if it carries an EffectInvoker, register its lifetime there
 * so the layer destroys it on expiry. A node-bound effect is snapped to the node's position and
 * scale once at spawn and keeps following it only after Attach. OnDestroy notifies one optional
 * callback.
 */
using UnityEngine;
using WhiteNightSpace;

public class EffectInvoker : MonoBehaviour
{
    public delegate void OnDestroyEvent();

    public const string PrefabSrc = "Effect/Invoke/";
    public OnDestroyEvent destroyEvent;

    bool _attached = false;
    MovableObjectNode _node;

    public bool IsAttached { get { return _attached; } }

    /// <param name="src">prefab file</param>
    /// <param name="mov">MovableObjectNode</param>
    /// <param name="lifeTime">-1 is infinite</param>
    /// <param name="isUnscaled">Do want unscaled time lifeTime or not</param>
    /// <returns>Effect class</returns>
    public static EffectInvoker Invoker(string src, MovableObjectNode mov, float lifeTime, bool isUnscaled)
    {
        // A null node returns null before any prefab is loaded.
        if (mov == null) return null;
        GameObject prefab = Prefab.LoadPrefab(PrefabSrc + src);
        EffectInvoker result = null;
        prefab.transform.SetParent(EffectLayer.currentLayer.transform);
        prefab.name = string.Format("{0}[owner:{1}]", prefab.name, mov.GetUnit().GetUnitName());
        result = prefab.GetComponent<EffectInvoker>();
        // Without an EffectInvoker the prefab is still parented and renamed but never registered,
        // so the layer will not destroy it, and null is returned.
        if (result != null)
        {
            EffectLayer.currentLayer.Apply(result, isUnscaled ? EffectLifetimeType.Unscaled : EffectLifetimeType.Scaled, lifeTime);
            result._node = mov;
            result.SetMovableSetting(mov);
        }
        return result;
    }
    /// <param name="src">prefab file</param>
    /// <param name="pos">Position</param>
    /// <param name="lifeTime">-1 is infinite</param>
    /// <param name="isUnscaled">Do want unscaled time lifeTime or not</param>
    /// <returns>Effect class</returns>
    public static EffectInvoker Invoker(string src, Vector3 pos, float lifeTime, bool isUnscaled)
    {
        // No node is stored here, so Attach on this effect does nothing and it stays at pos.
        GameObject prefab = Prefab.LoadPrefab(PrefabSrc + src);
        EffectInvoker result = null;
        prefab.transform.SetParent(EffectLayer.currentLayer.transform);
        result = prefab.GetComponent<EffectInvoker>();
        if (result != null)
        {
            EffectLayer.currentLayer.Apply(result, isUnscaled ? EffectLifetimeType.Unscaled : EffectLifetimeType.Scaled, lifeTime);
            prefab.transform.position = pos;
        }
        return result;
    }

    protected virtual void OnDestroy()
    {
        destroyEvent?.Invoke();
    }

    protected virtual void Update()
    {
        // While attached, the effect is moved and rescaled to the node every frame.
        if (_attached)
            SetMovableSetting(_node);
    }

    public void SetMovableSetting(MovableObjectNode mov)
    {
        var position = mov.GetCurrentViewPosition();
        var scale = Vector3.one * mov.currentScale;
        transform.position = position;
        transform.localScale = scale;
    }

    /// <summary>
    /// Replaces any previously set callback rather than adding to it.
    /// </summary>
    public void SetDestroyEvent(OnDestroyEvent e) { destroyEvent = e; }
    /// <summary>
    /// Only effects spawned on a node can be attached.
    /// </summary>
    public void Attach() { if (_node != null) _attached = true; }
    public void Dettach() { _attached = false; }
}
