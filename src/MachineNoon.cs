/*
 * The noon machine: it rolls through its department at the staff of its passage, cutting what it
 * passes (MovingDamageTimeCalled) and striking what it reaches. After five strikes it stops to
 * cool down for five seconds.
 */
using UnityEngine;

/// <summary>
/// Each escape tick, UniqueEscape drives the machine. While the cooldown timer runs, nothing else
/// happens. Otherwise it counts a strike each time the model enters its attack state; on the fifth
/// it clears its order, stops and starts the five-second cooldown. Below that count it hunts within
/// 15 units and tells the animation whether it moves or stands. OnViewInit hands this script to the
/// animation, and suppression ends through OnDie, which reports to the ordeal set by SetOrdeal.
/// </summary>
public class MachineNoon : MachineOrdealCreature
{
    private const float _huntRange = 15f;
    private const float _movingDmgRange = 1.5f;
    private const int _attackCountMax = 5;
    private const float _coolDownTime = 5f;
    private static DamageInfo movingDmg = new DamageInfo(RwbpType.R, 3, 5);

    private int _attackCount;
    /// <summary>
    /// The attack state of the previous tick, so a strike counts once when the state turns on, not
    /// on every tick it lasts.
    /// </summary>
    private bool _wasAttacking;
    private Timer _coolDownTimer = new Timer();

    public MachineNoonAnim animScript
    {
        get { return Unit == null ? null : Unit.animTarget as MachineNoonAnim; }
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
        // On the tick RunTimer reports the cooldown over, the animation is told and the normal
        // logic below still runs that same tick.
        if (_coolDownTimer.started)
        {
            if (!_coolDownTimer.RunTimer())
            {
                return;
            }
            if (animScript != null)
            {
                animScript.OnCoolDownEnd();
            }
        }
        bool attacking = model.IsAttackState();
        // Rising edge only: attack states false, true, true, false, true over five ticks count two
        // strikes.
        if (attacking && !_wasAttacking)
        {
            _attackCount++;
            if (animScript != null)
            {
                animScript.OnAttackStart();
            }
        }
        _wasAttacking = attacking;
        // The count resets to 0 and the order and movement are dropped; the early return skips
        // Hunt, which would give the machine a new target during the cooldown.
        if (_attackCount >= _attackCountMax)
        {
            _attackCount = 0;
            model.ClearCommand();
            movable.StopMoving();
            _coolDownTimer.StartTimer(_coolDownTime);
            if (animScript != null)
            {
                animScript.OnCoolDownStart();
            }
            return;
        }
        ((OrdealCreatureModel)model).Hunt(_huntRange);
        if (animScript != null)
        {
            if (movable.IsMoving())
            {
                animScript.OnMove();
            }
            else
            {
                animScript.OnStop();
            }
        }
    }

    /// <summary>
    /// Cuts every hostile of its passage within reach as it rolls on.
    /// </summary>
    public void OnMovingDamageTimeCalled()
    {
        if (currentPassage == null)
        {
            return;
        }
        // Only units that entered the machine's current passage are checked, so units in other
        // passages are never cut.
        foreach (MovableObjectNode node in currentPassage.GetEnteredTargets(movable))
        {
            UnitModel unit = node.GetUnit();
            if (unit != null && unit.IsAttackTargetable() && model.IsHostile(unit) && MovableObjectNode.GetDistance(movable, node) <= _movingDmgRange)
            {
                // Each hit takes its own Copy of the shared static damage rather than passing
                // movingDmg itself.
                unit.TakeDamage(model, movingDmg.Copy());
            }
        }
    }

    public void OnAttackDamageTimeCalled()
    {
        model.OnGiveDamageByWeapon();
    }

    public void MakeDeadEffect()
    {
        ExplodeGutEffect effect = null;
        Vector3 pos = movable.GetCurrentViewPosition();
        if (ExplodeGutManager.instance != null && ExplodeGutManager.instance.MakeEffects(pos, ref effect))
        {
            // The integer Random.Range excludes its upper bound, so this gives 3 to 5 particles.
            effect.particleCount = Random.Range(3, 6);
            effect.ground = pos.y;
            effect.SetEffectSize(1.5f);
            effect.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);
        }
    }

    public override bool OnAfterSuppressed()
    {
        // OnDie needs SetOrdeal to have run, since it reports through the stored ordeal.
        OnDie();
        return false;
    }
}
