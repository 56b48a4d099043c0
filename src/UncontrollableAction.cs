/*
 * What a worker does while a creature controls it (WorkerModel.SetUncontrollableAction). The
 * worker calls each hook at the moment its name says: Init when the action is set, Execute each
 * fixed step in place of the worker's own commands, OnClick when the player clicks the worker,
 * OnKillTarget when the worker's attack kills its target, OnPrevDie then OnDie when the worker
 * dies, OnStageEnd when the day ends, OnDestroy when the action is taken away. Every hook does
 * nothing here. An action ranks among the others by its HierarchicalData index (the area
 * HierarchicalDataManager.Uncon), which the actions set in Init.
 */
public class UncontrollableAction : HierarchicalData
{
    public virtual void Init()
    {
    }

    public virtual void Execute()
    {
    }

    public virtual void OnClick()
    {
    }

    public virtual void OnKillTarget()
    {
    }

    public virtual void OnPrevDie()
    {
    }

    public virtual void OnDie()
    {
    }

    public virtual void OnStageEnd()
    {
    }

    public virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Whether clicking the worker reaches OnClick rather than opening the usual window (as it
    /// does too when the action has a click of its own, WorkerUnit.OnSelect).
    /// </summary>
    public virtual bool IsPreferredTouch()
    {
        return false;
    }

    /// <summary>
    /// Whether the action brings its own attack animation (played by SetAttackAnim).
    /// </summary>
    public virtual bool HasAttackAnim()
    {
        return false;
    }

    public virtual void SetAttackAnim()
    {
    }

    /// <summary>
    /// Asked before a blow lands: true when the action wants the blow to kill the target, and
    /// OnNextAttakInvokeKill then prepares it (true when the kill goes ahead).
    /// </summary>
    public virtual bool IsNextAttackWillKillTarget()
    {
        return false;
    }

    public virtual bool OnNextAttakInvokeKill()
    {
        return false;
    }
}
