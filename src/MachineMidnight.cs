/*
 * The midnight machine: it does not move. Every twenty seconds it turns its lasers on for ten
 * seconds (OnStartAttack to OnRotationEnd); while they are on, each second the living staff of
 * its department are burnt. The animation, when there is one, turns the lasers with the attack.
 */
using UnityEngine;

public class MachineMidnight : MachineOrdealCreature
{
    private const float _attackCoolTime = 20f;
    private const float _attackInitCoolTime = 10f;
    private const float _attackTime = 10f;
    private const float _laserTickTime = 1f;

    private Timer _attackCoolTimer = new Timer();
    private Timer _attackTimer = new Timer();
    private Timer _laserTickTimer = new Timer();
    private bool _attacking;

    public MachineMidnightAnim animScript
    {
        get { return Unit == null ? null : Unit.animTarget as MachineMidnightAnim; }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
        // The first attack comes 10 seconds after the view is set up. Each later one comes 20
        // seconds after the last one ends, so attacks start at 10 s and 40 s and end at 20 s and
        // 50 s.
        _attackCoolTimer.StartTimer(_attackInitCoolTime);
    }

    public override bool UniqueMoveControl()
    {
        return true;
    }

    public override void UniqueEscape()
    {
        if (!_attacking)
        {
            // If the cooldown timer is not running, it starts with the shorter 10-second wait, so
            // the attack cycle still begins.
            if (!_attackCoolTimer.started)
            {
                _attackCoolTimer.StartTimer(_attackInitCoolTime);
            }
            if (_attackCoolTimer.RunTimer())
            {
                if (animScript != null)
                {
                    animScript.Restart();
                }
                OnStartAttack();
            }
            return;
        }
        // While the lasers are on, a hit lands each second and the tick is armed again. The tick
        // is checked before the attack timer, so a tick due in the frame the attack ends still
        // lands. That makes about ten hits for a 10-second attack.
        if (_laserTickTimer.RunTimer())
        {
            LaserDamage();
            _laserTickTimer.StartTimer(_laserTickTime);
        }
        if (_attackTimer.RunTimer())
        {
            OnRotationEnd();
            if (animScript != null)
            {
                animScript.OnCloseLaser();
            }
        }
    }

    public void OnStartAttack()
    {
        // A second call during an attack returns here, so the attack and tick timers are not
        // restarted and the attack is not lengthened.
        if (_attacking)
        {
            return;
        }
        _attacking = true;
        _attackTimer.StartTimer(_attackTime);
        _laserTickTimer.StartTimer(_laserTickTime);
    }

    public void OnRotationEnd()
    {
        _attacking = false;
        _attackTimer.StopTimer();
        _laserTickTimer.StopTimer();
        // The cooldown starts only when an attack ends, so the 20-second gap is measured from the
        // end of one attack to the start of the next.
        _attackCoolTimer.StartTimer(_attackCoolTime);
    }

    /// <summary>
    /// Burns the living staff of the machine's department with its attack.
    /// </summary>
    public void LaserDamage()
    {
        // A machine with no department burns no one.
        if (model.sefira == null)
        {
            return;
        }
        foreach (AgentModel agent in model.sefira.agentList)
        {
            OnLaserHit(agent);
        }
        foreach (OfficerModel officer in model.sefira.officerList)
        {
            OnLaserHit(officer);
        }
    }

    public void OnLaserHit(UnitModel target)
    {
        // Staff who cannot be targeted, or who are not hostile to the machine, are skipped. Each
        // hit deals the creature's work damage.
        if (target.IsAttackTargetable() && model.IsHostile(target))
        {
            target.TakeDamage(model, model.metaInfo.workDamage.Copy());
        }
    }

    public override bool OnAfterSuppressed()
    {
        // Clearing the flag stops the laser ticks before the suppression animation plays and the
        // creature dies.
        _attacking = false;
        if (animScript != null)
        {
            animScript.OnSuppressed();
        }
        OnDie();
        return false;
    }
}
