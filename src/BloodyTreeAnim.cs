/*
 * The look of the bloody tree (BloodyTree). It holds the two camera checks the creature uses
 * (inside its room and when loose) and hands them over in SetScript, the worker part renderers a
 * body is made of, and the tree a killed worker is hung on (MakeTree, a BloodyTreeDeadScript that
 * scatters the parts).
 */
using UnityEngine;
using DeadEffect;

public class BloodyTreeAnim : CreatureAnimScript
{
    public const string treeSrc = "Effect/Creature/BloodyTree/BloodyTreeDeadScene";

    public CreatureCameraUtil.CreatureCameraUtil_Inspector nonEscapedInspector;
    public CreatureCameraUtil.CreatureCameraUtil_Inspector escapedInspector;

    /// <summary>
    /// The part renderers of a worker's body, indexed by BloodyTreeDeadScript.GeneratbleRegion.
    /// </summary>
    public WorkerPartRenderer[] partRenderers = new WorkerPartRenderer[6];

    private BloodyTree _script;

    public void SetScript(BloodyTree script)
    {
        _script = script;
        script.SetUtilInspector(nonEscapedInspector, escapedInspector);
        ResetAnim();
    }

    public WorkerPartRenderer GetPartRenderer(BloodyTreeDeadScript.GeneratbleRegion region)
    {
        return partRenderers[(int)region];
    }

    public void Escape()
    {
        if (animator != null)
        {
            animator.SetBool("Escape", true);
        }
    }

    public void ResetAnim()
    {
        if (animator != null)
        {
            animator.SetBool("Escape", false);
            animator.SetBool("Dead", false);
        }
    }

    public void Dead()
    {
        if (animator != null)
        {
            animator.SetBool("Dead", true);
        }
    }

    /// <summary>
    /// Hangs the body of worker on a tree where it stood.
    /// </summary>
    public void MakeTree(WorkerModel worker)
    {
        GameObject tree = Prefab.LoadPrefab(treeSrc);
        if (tree == null)
        {
            return;
        }
        tree.transform.position = worker.GetCurrentViewPosition();
        BloodyTreeDeadScript dead = tree.GetComponent<BloodyTreeDeadScript>();
        if (dead != null)
        {
            dead.GenerateParts(this, worker, worker.GetMovableNode().currentScale);
        }
    }
}
