/*
 * Builds the wraith's kill effect: MakeDeadEffect loads the dead prefab, has its
 * BloodyTreeDeadScript generate body parts from this component's part renderers, then places it on
 * the effect layer near the victim. GetPartRenderer maps each body region to a fixed slot, so
 * partRenderers needs at least five entries in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using DeadEffect;

public class WraithAnim : CreatureAnimEventCalled
{
    #region const variable
    private const string WraithDeadEffect = "Agent/Dead/BloodyTree/WraithDeadPrefab";
    #endregion
    #region private variable
    private Wraith _script;
    #endregion

    #region public variable
    [Header("DeadEffect")]
    public List<WorkerPartRenderer> partRenderers;
    #endregion

    #region public property
    public Wraith Script { get { return _script; } }
    #endregion

    #region public API
    public void SetScript(Wraith script)
    {
        _script = script;
    }

    public WorkerPartRenderer GetPartRenderer(BloodyTreeDeadScript.GeneratbleRegion region)
    {
        // Both legs share slot 3, and any region not listed falls to slot 4.
        switch (region)
        {
            case BloodyTreeDeadScript.GeneratbleRegion.HEAD:
                return partRenderers[0];
            case BloodyTreeDeadScript.GeneratbleRegion.RIGHTARM:
                return partRenderers[1];
            case BloodyTreeDeadScript.GeneratbleRegion.LEFTARM:
                return partRenderers[2];
            case BloodyTreeDeadScript.GeneratbleRegion.LEFTLEG:
            case BloodyTreeDeadScript.GeneratbleRegion.RIGHTLEG:
                return partRenderers[3];
            default:
                return partRenderers[4];
        }
    }

    public void MakeDeadEffect(WorkerModel target)
    {
        GameObject go = Prefab.LoadPrefab(WraithDeadEffect);
        BloodyTreeDeadScript s = go.GetComponent<BloodyTreeDeadScript >();
        s.GenerateParts(this, target, 0.5f);
        go.transform.SetParent(EffectLayer.currentLayer.transform);

        Vector3 viewPos = target.GetCurrentViewPosition();
        // The effect shifts up to one node scale left or right, e.g. scale 1.2 and roll -0.5 move
        // it 0.6 left, and is sized by the same scale.
        viewPos.x += Random.Range(-1.0f, 1.0f) * target.GetMovableNode().currentScale;

        go.transform.position = viewPos;
        go.transform.localScale = target.GetMovableNode().currentScale * Vector3.one;
    }
    #endregion
}
