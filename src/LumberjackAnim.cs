/*
 * Animates the Lumberjack and routes its animation events to the Lumberjack script. Logic calls
 * set the Attack, Loot, Move and EscapeReady bools, and numbered events later end those phases,
 * heal, loot, kill agents in the room, or play sounds. Effects are prefabs loaded from one folder
 * and attached under this object at fixed offsets. A second animator, filterAnim, carries only the
 * Active bool.
 */
using UnityEngine;

public class LumberjackAnim : CreatureAnimEventCalled
{
    private const string _effectSrc = "Effect/Creature/Lumberjack/";
    private const string _effect_HeartAttack = "Lumberjack_HeartAttack";
    private const string _effect_HeartBreak = "Lumberjack_HeartBreak";
    private const string _effect_Heal = "Lumberjack_Heal";
    private const string _effect_Smash = "Lumberjack_Smash";

    private Lumberjack script;

    public Animator filterAnim;

    /// <summary>
    /// Local offsets under this transform for each effect; being local, they follow the transform's
    /// position, rotation and scale.
    /// </summary>
    private readonly Vector3 _heartAttackFixedPosition = new Vector3(0, 2.6f, 0);
    private readonly Vector3 _heartBreakFixedPosition = new Vector3(0, 2.6f, 0);
    private readonly Vector3 _healFixedPosition = new Vector3(0.2f, 2.4f, 0);
    private readonly Vector3 _smashFixedPosition = new Vector3(4.5f, 0.1f, 0);

    private SpineOptimizerModule _module;

    public void SetScript(Lumberjack script)
    {
        this.script = script;
        this._module = new SpineOptimizerModule(
            animator.GetComponent<Spine.Unity.SkeletonRenderer>(),
            script.model,
            1f);
        Init();
    }

    void Update()
    {
        if (this._module != null)
        {
            this._module.Update();
        }
    }

    /// <summary>
    /// Clears every bool on both animators so no phase is left running; SetScript calls it.
    /// </summary>
    public void Init()
    {
        animator.SetBool("Dead", false);
        animator.SetBool("Move", false);
        animator.SetBool("Attack", false);
        animator.SetBool("EscapeReady", false);
        animator.SetBool("Loot", false);
        filterAnim.SetBool("Active", false);
    }

    #region Death

    public override bool HasDeadMotion()
    {
        return true;
    }

    /// <summary>
    /// The heart-attack effect spawns as the dead motion starts.
    /// </summary>
    public override void PlayDeadMotion()
    {
        MakeEffect(_effect_HeartAttack, _heartAttackFixedPosition);
        animator.SetBool("Dead", true);
    }

    #endregion

    public override void OnCalled(int i)
    {
        base.OnCalled(i);

        // 0 ends the attack, 1 and 2 are the special attack's damage and smash frames, 3 to 6
        // drive looting, healing and killing, 10 to 12 are effects and sounds.
        switch (i)
        {
            case 0:
                AttackEnd(); break;
            case 1:
                SpecialDamageTimeCalled(); break;
            case 2:
                SpecialSmashTimeCalled(); break;
            case 3:
                LootingEnd(); break;
            case 4:
                Heal(); break;
            case 5:
                Loot(); break;
            case 6:
                KillAgentInRoom(); break;
            case 10:
                HeartBreak(); break;
            case 11:
                var ranSound = "dead1";

                // Random.value below 0.5 picks dead2, otherwise dead1, so each is about equally
                // likely.
                if (UnityEngine.Random.value < 0.5)
                {
                    ranSound = "dead2";
                }

                script.MakeSound(ranSound); break;
            case 12:
                script.MakeSound("special"); break;
        }
    }

    public override void AttackDamageTimeCalled()
    {
        base.AttackDamageTimeCalled();
        script.OnAttackDamageTimeCalled();
    }

    void SpecialDamageTimeCalled()
    {
        script.OnSpecialDamageTimeCalled();
    }

    void SpecialSmashTimeCalled()
    {
        // The effect spawns before the script applies the smash.
        MakeEffect(_effect_Smash, _smashFixedPosition);
        script.OnSpecialSmashTimeCalled();
    }

    public void OnAttackStart(int pattern)
    {
        animator.SetInteger("AttackType", pattern);
        animator.SetBool("Attack", true);
    }

    /// <summary>
    /// AttackType is read before Attack is cleared and passed on, so the script learns which
    /// pattern from OnAttackStart just ended.
    /// </summary>
    private void AttackEnd()
    {
        int type         = animator.GetInteger("AttackType");
        script.OnAttackEnd(type);
        animator.SetBool("Attack", false);
    }

    public void OnLootStart()
    {
        animator.SetBool("Loot", true);
    }

    void Loot()
    {
        script.Loot();
    }

    void Heal()
    {
        MakeEffect(_effect_Heal, _healFixedPosition);
        script.Heal();
    }

    /// <summary>
    /// The script is told before Loot is cleared, so IsLooting is still true while OnLootingEnd
    /// runs.
    /// </summary>
    void LootingEnd()
    {
        script.OnLootingEnd();
        animator.SetBool("Loot", false);
    }

    /// <summary>
    /// True from OnAttackStart until event 0.
    /// </summary>
    public bool IsAttacking()
    {
        return animator.GetBool("Attack");
    }

    public bool IsLooting()
    {
        return animator.GetBool("Loot");
    }

    public void OnMove()
    {
        animator.SetBool("Move", true);
    }

    public void OnStop()
    {
        animator.SetBool("Move", false);
    }

    public void EscapeReady(bool start)
    {
        animator.SetBool("EscapeReady", start);
    }

    private void KillAgentInRoom()
    {
        script.KillAgentInRoom();
    }

    public void SetFilter(bool active)
    {
        filterAnim.SetBool("Active", active);
    }

    private void HeartBreak()
    {
        MakeEffect(_effect_HeartBreak, _heartBreakFixedPosition);
    }

    /// <summary>
    /// Loads the prefab from _effectSrc plus src, e.g. Effect/Creature/Lumberjack/Lumberjack_Heal,
    /// parents it here, then sets local position and unit local scale so it takes this transform's
    /// scale.
    /// </summary>
    private GameObject MakeEffect(string src, Vector3 fixedPosition)
    {
        var effect = Prefab.LoadPrefab(_effectSrc + src);
        effect.transform.SetParent(base.transform);
        effect.transform.localPosition = fixedPosition;
        effect.transform.localScale = Vector3.one;
        return effect;
    }
}
