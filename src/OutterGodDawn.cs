/*
 * The dawn creature from outside: it roams its department and strikes the staff of its passage.
 * Beaten, it bursts (OnBoom): the hostiles close to it are hurt, and then it is gone (OnBoomEnd).
 */
public class OutterGodDawn : OutterGodOrdealCreature
{
    /// <summary>
    /// How far the creature looks for prey, handed to Hunt when it escapes.
    /// </summary>
    private const float _huntRange = 15f;
    private const float _boomRange = 2.5f;
    /// <summary>
    /// The single shared damage of the burst; each hit takes its own Copy() of it, not this static
    /// instance.
    /// </summary>
    private static DamageInfo boomDmg = new DamageInfo(RwbpType.W, 4, 6);

    /// <summary>
    /// Once set, later calls to OnBoom return at once, so the burst hurts only once even if called
    /// again.
    /// </summary>
    private bool _boomed;

    public OutterGodDawnAnim animScript
    {
        // Null when there is no view unit or its animTarget is of another type, so every use
        // checks for null.
        get { return Unit == null ? null : Unit.animTarget as OutterGodDawnAnim; }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void UniqueEscape()
    {
        ((OrdealCreatureModel)model).Hunt(_huntRange);
    }

    public void OnAttackDamageTimeCalled()
    {
        model.OnGiveDamageByWeapon();
    }

    public void OnBoom()
    {
        if (_boomed)
        {
            return;
        }
        // Set before the passage check, so a creature outside any passage still counts as burst.
        _boomed = true;
        if (currentPassage == null)
        {
            return;
        }
        // Targets other than itself in the passage that are targetable, hostile and within 2.5:
        // one at distance 2 is hit, one at 3 is not.
        foreach (MovableObjectNode node in currentPassage.GetEnteredTargets(movable))
        {
            UnitModel unit = node.GetUnit();
            if (unit != null && unit.IsAttackTargetable() && model.IsHostile(unit) && MovableObjectNode.GetDistance(movable, node) <= _boomRange)
            {
                unit.TakeDamage(model, boomDmg.Copy());
            }
        }
    }

    public void OnBoomEnd()
    {
        if (animScript != null)
        {
            animScript.OnSuppressed();
        }
    }

    /// <summary>
    /// Starts the burst animation, deals the burst damage, then dies.
    /// </summary>
    public override bool OnAfterSuppressed()
    {
        if (animScript != null)
        {
            animScript.OnBoomStart();
        }
        OnBoom();
        OnDie();
        return false;
    }
}
