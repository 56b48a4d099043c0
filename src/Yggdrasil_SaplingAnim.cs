/*
 * Spawns the sapling's attack effect in the current effect layer at the sapling's position, scaled
 * by its movable node's current scale.
 */
using UnityEngine;

public class Yggdrasil_SaplingAnim : CreatureAnimEventCalled
{
    private const string effectSrc = "Effect/Creature/Yggdrasil/YggdrasilAttackEffect";

    private Yggdrasil_Sapling script;

    public void SetScript(Yggdrasil_Sapling script)
    {
        this.script = script;
    }

    public void SetEffect()
    {
        var obj = Prefab.LoadPrefab(effectSrc);
        obj.transform.SetParent(EffectLayer.currentLayer.transform);

        //Position & Rotation
        obj.transform.position = gameObject.transform.position;
        obj.transform.localScale = Vector3.one * script.model.GetMovableNode().currentScale;
        obj.transform.localRotation = Quaternion.Euler(Vector3.zero);

        var parentScale = obj.transform.lossyScale;
        var localEffectScale = obj.transform.localScale;

        // Stretches local z so that world z matches world x: with a parent scale of x 2 and z 1,
        // the ratio of 2 doubles local z.
        var scaleRatio = parentScale.x / parentScale.z;
        localEffectScale.z *= scaleRatio;
        obj.transform.localScale = localEffectScale;
    }
}
