/*
 * Runs the child creature that Piano spawns on escape, which roams, chases and strikes hostile
 * units on its own passage. On view init it links back to the parent Piano script and starts
 * random initial cooldown and motion delay timers. Each UniqueEscape tick advances the skill
 * cooldown, waits while a motion delay, attack or skill is in progress, then roams, approaches or
 * attacks the nearest hostile within 15. Animation callbacks deal the actual damage and restart
 * the delay and cooldown timers, so the animation script and this class must call each other in
 * that order. It dies when Piano's improvise timer ends or when suppressed, which notifies Piano,
 * and it plays sounds from the parent's sound table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PianoCreature : CreatureBase
{
    public PianoCreatureAnim animScript
    {
        get
        {
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as PianoCreatureAnim;
            }
            return _animScript;
        }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);
        // The parent's script is cast to Piano; OnSuppressed checks it for null before calling
        // back.
        script = Model.parent.script as Piano;
        // The first skill waits 10 to 15, and the first movement waits exactly 4 because both
        // motion delay bounds are equal.
        skillCoolTimer.StartTimer(SkillInitCoolTime);
        motionDelayTimer.StartTimer(MotionInitDelay);
        soundPos = new Queue<Vector3>();
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();

        if (script != null)
        {
            script.OnPianoCreatureSuppressed();
        }
        animScript.OnDie();
    }

    /// <summary>
    /// Called by Piano when the improvise time runs out or the special work is released; hp is
    /// zeroed before suppression.
    /// </summary>
    public void OnImproviseTimerEnd()
    {
        model.hp = 0;
        model.Suppressed();
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();

        // Dead or no longer escaping children do nothing.
        if (model.hp <= 0 || model.state != CreatureState.ESCAPE)
        {
            return;
        }

        // The cooldown advances every tick, even while the child is busy.
        skillCoolTimer.RunTimer();

        if (!IsMovable())
        {
            StopMovement();
            return;
        }

        UnitModel target = GetNearest(RECOGNIZE_RANGE, false);
        if (target == null)
        {
            if (!movable.IsMoving())
            {
                MakeMovement();
            }
        }
        else if (IsInRange(target, ATTACK_RANGE))
        {
            PrepareAttack(target);
            if (skillCoolTimer.started)
            {
                AttackStart();
            }
            else
            {
                SkillStart();
            }
        }
        else
        {
            MakeMovement(target.GetMovableNode());
        }
    }

    /// <summary>
    /// The motion delay only counts down inside this check, so it advances only while UniqueEscape
    /// reaches this point.
    /// </summary>
    private bool IsMovable()
    {
        if (motionDelayTimer.started)
        {
            motionDelayTimer.RunTimer();
            return false;
        }
        if (IsAttacking())
        {
            return false;
        }
        if (IsInSkill())
        {
            return false;
        }
        return true;
    }

    private bool IsAttacking()
    {
        bool result = false;

        result = animScript.IsAttacking();

        return result;
    }

    private bool IsInSkill()
    {
        bool result = false;

        result = animScript.IsInSkill();

        return result;
    }

    public override bool OnAfterSuppressed()
    {
        return true;
    }

    /// <summary>
    /// Ties keep the first target found; the 10000 starting distance is far above any range this
    /// class passes.
    /// </summary>
    private UnitModel GetNearest(float range, bool needDir = true)
    {
        List<UnitModel> targets = GetTargets(range, needDir);
        UnitModel nearest = null;

        float minDist = 10000;
        foreach (UnitModel target in targets)
        {
            float distance = GetDistance(target);
            if (distance < minDist)
            {
                nearest = target;
                minDist = distance;
            }
        }

        return nearest;
    }

    /// <summary>
    /// Only units that entered the child's current passage are candidates, so an empty list comes
    /// back when it is not on a passage.
    /// </summary>
    private List<UnitModel> GetTargets(float range, bool needDir = true)
    {
        List<UnitModel> list = new List<UnitModel>();

        if (currentPassage == null)
        {
            return list;
        }

        foreach (MovableObjectNode mov in currentPassage.GetEnteredTargets(movable))
        {
            UnitModel target = mov.GetUnit();
            if (!IsHostile(mov))
            {
                continue;
            }
            if (!IsInRange(target, range))
            {
                continue;
            }
            if (needDir && !IsInView(target))
            {
                continue;
            }

            list.Add(target);
        }

        return list;
    }

    private bool IsInRange(UnitModel target, float range)
    {
        float targetDist = GetDistance(target);
        if (range >= targetDist)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Facing LEFT, a target counts as in view when its x is not greater than the child's; facing
    /// RIGHT, when not smaller. Equal x is in view either way.
    /// </summary>
    private bool IsInView(UnitModel target)
    {
        float x;
        Vector3 pos = movable.GetCurrentViewPosition();
        x = pos.x;
        float t_x = target.GetCurrentViewPosition().x;
        if (model.GetDirection() == UnitDirection.LEFT)
        {
            if (x < t_x)
            {
                return false;
            }
        }
        else if (model.GetDirection() == UnitDirection.RIGHT)
        {
            if (x > t_x)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The horizontal gap is divided by the child's current scale, so 6 apart at scale 2 gives 3,
    /// just inside ATTACK_RANGE.
    /// </summary>
    private float GetDistance(UnitModel target)
    {
        float scale = movable.currentScale;
        float pos_x;
        Vector3 pos = movable.GetCurrentViewPosition();
        pos_x = pos.x;
        float tpos_x = target.GetCurrentViewPosition().x;
        float distance = System.Math.Abs(pos_x - tpos_x);

        return distance / scale;
    }

    /// <summary>
    /// Rejects dead or untargetable units, the child itself, creatures that are not escaping and
    /// dead workers.
    /// </summary>
    private bool IsHostile(MovableObjectNode mov)
    {
        UnitModel target = mov.GetUnit();
        CreatureModel creature = target as CreatureModel;
        WorkerModel worker = target as WorkerModel;
        if (target.hp <= 0)
        {
            return false;
        }
        if (target == model)
        {
            return false;
        }
        if (!target.IsAttackTargetable())
        {
            return false;
        }

        if (creature != null && creature.state != CreatureState.ESCAPE)
        {
            return false;
        }

        if (worker != null && worker.IsDead())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Keeps the facing when the target is in view and turns around otherwise.
    /// </summary>
    private UnitDirection GetTargetDirection(UnitModel target)
    {
        UnitDirection direction = model.GetDirection();
        if (!IsInView(target))
        {
            direction = (direction == UnitDirection.LEFT) ? UnitDirection.RIGHT : UnitDirection.LEFT;
        }
        return direction;
    }

    private void GiveDamage(UnitModel target, DamageInfo dmg)
    {
        WorkerModel worker = target as WorkerModel;
        target.TakeDamage(model, dmg);

        // A worker killed by this hit gets the piano death animator, and its position is queued
        // for the death sound played later from OnAgentAnimCalled.
        if (worker != null && worker.IsDead())
        {
            Vector3 pos = worker.GetCurrentViewPosition();
            soundPos.Enqueue(pos);
            worker.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.PianoAgentDead, false);
        }

        DamageParticleEffect effect = DamageParticleEffect.Invoker(target, dmg.type, model);
    }

    private void PrepareAttack(UnitModel target)
    {
        StopMovement();
        movable.SetDirection(GetTargetDirection(target));
    }

    private void MakeMovement(MovableObjectNode mov)
    {
        model.MoveToMovable(mov);
        animScript.OnMove();
    }

    private void MakeMovement()
    {
        MapNode node = MapGraph.instance.GetCreatureRoamingPoint();
        model.MoveToNode(node);
        animScript.OnMove();
    }

    private void StopMovement()
    {
        movable.StopMoving();
        animScript.OnStop();
    }

    private void AttackStart()
    {
        animScript.OnAttackStart();
    }

    public void OnAttackEnd()
    {
        motionDelayTimer.StartTimer(MotionDelay);
    }

    private void SkillStart()
    {
        animScript.OnSkillStart();
    }

    public void OnSkillEnd()
    {
        motionDelayTimer.StartTimer(MotionDelay);
        skillCoolTimer.StartTimer(SkillCoolTime);
    }

    /// <summary>
    /// Hits only the single nearest hostile within 3.5 in the facing direction, a little beyond the
    /// 3 needed to start the attack.
    /// </summary>
    public void OnAttackDamage()
    {
        DamageInfo dmg = AttackDmg;
        UnitModel target = GetNearest(ATK_DMG_RANGE, true);
        if (target != null)
        {
            GiveDamage(target, dmg);
        }
    }

    /// <summary>
    /// Hits every hostile within 5 on either side, each with a freshly rolled SkillDmg.
    /// </summary>
    public void OnSkillDamage()
    {
        List<UnitModel> targets = new List<UnitModel>(GetTargets(SKILL_DMG_RANGE, false));
        if (targets.Count > 0)
        {
            foreach (UnitModel target in targets)
            {
                DamageInfo dmg = SkillDmg;
                GiveDamage(target, dmg);
            }
        }
    }

    /// <summary>
    /// Sounds come from the parent Piano's sound table, so the child needs script set.
    /// </summary>
    public string GetSoundSrc(string key)
    {
        if (script.model.metaInfo.soundTable.TryGetValue(key, out string src))
        {
            return src;
        }
        return string.Empty;
    }

    public SoundEffectPlayer SoundMake(string src, Vector3 pos, float vol = 1.0f)
    {
        string sound = GetSoundSrc(src);
        if (sound == string.Empty)
            return null;
        return SoundEffectPlayer.PlayOnce(sound, pos, vol);
    }

    public SoundEffectPlayer SoundMake(string src, float vol = 1.0f)
    {
        string sound = GetSoundSrc(src);
        if (sound == string.Empty)
            return null;
        return SoundEffectPlayer.PlayOnce(sound, Unit.transform.position, vol);
    }

    public SoundEffectPlayer SoundMakeLoop(string src, float vol = 1.0f)
    {
        string sound = GetSoundSrc(src);
        if (sound == string.Empty)
            return null;

        return SoundEffectPlayer.Play(sound, Unit.transform, vol);
    }

    /// <summary>
    /// The event id dequeues positions in the order deaths were queued in GiveDamage and plays the
    /// agent death sound there.
    /// </summary>
    public void OnAgentAnimCalled(int i)
    {
        switch (i)
        {
            case 1000659:
                Vector3 pos = soundPos.Dequeue();
                SoundMake(Piano.SoundKey.AGENT_DEAD, pos);
                break;
        }
    }

    /// <summary>
    /// Each access rolls a fresh random value in its range.
    /// </summary>
    private static float MotionDelay => Random.Range(MOTION_DELAY_MIN, MOTION_DELAY_MAX);
    private static float MotionInitDelay => Random.Range(MOIN_DELAY_MIN, MOIN_DELAY_MAX);
    private static float SkillCoolTime => Random.Range(SKILL_COOLTIME_MIN, SKILL_COOLTIME_MAX);
    private static float SkillInitCoolTime => Random.Range(SKILL_INIT_COOLTIME_MIN, SKILL_INIT_COOLTIME_MAX);
    private static DamageInfo AttackDmg => new DamageInfo(ATK_DMG_TYPE, ATK_DMG_MIN, ATK_DMG_MAX);
    private static DamageInfo SkillDmg => new DamageInfo(SKILL_DMG_TYPE, SKILL_DMG_MIN, SKILL_DMG_MAX);

    private ChildCreatureModel Model => model as ChildCreatureModel;

    #region Variables
    private Piano script;

    private Timer motionDelayTimer = new Timer();
    private Timer skillCoolTimer = new Timer();
    private Queue<Vector3> soundPos = new Queue<Vector3>();

    private PianoCreatureAnim _animScript;

    private const float MOTION_DELAY_MIN = 0.5f;
    private const float MOTION_DELAY_MAX = 1f;
    private const float MOIN_DELAY_MIN = 4;
    private const float MOIN_DELAY_MAX = 4;
    private const float SKILL_COOLTIME_MIN = 20;
    private const float SKILL_COOLTIME_MAX = 30;
    private const float SKILL_INIT_COOLTIME_MIN = 10;
    private const float SKILL_INIT_COOLTIME_MAX = 15;
    /// <summary>
    /// Ranges are in the scale-adjusted units returned by GetDistance.
    /// </summary>
    private const float RECOGNIZE_RANGE = 15f;
    private const float ATTACK_RANGE = 3f;
    private const float ATK_DMG_RANGE = 3.5f;
    private const float SKILL_DMG_RANGE = 5f;

    private const int ATK_DMG_MIN = 14;
    private const int ATK_DMG_MAX = 16;
    private const RwbpType ATK_DMG_TYPE = RwbpType.R;
    private const int SKILL_DMG_MIN = 30;
    private const int SKILL_DMG_MAX = 45;
    private const RwbpType SKILL_DMG_TYPE = RwbpType.B;


    #endregion
}
