/*
 * Controls one offspring spawned by the Censored parent. On view init it waits 1.5 seconds, stands
 * still, takes a random speed of 0.8 to 1.2 and finds the parent's script through
 * ChildCreatureModel.parent. Animation events drive its hit frames: it strikes the nearest unit
 * within 1.7 for 13 to 16 B damage. A worker it kills becomes another offspring through the
 * parent's MakeChildCreature, and the body is exploded and hidden.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class CensoredChild : CensoredCreatureBase
{
    const float _recognizeRange = 30;
    const float _attackRange = 1.2f;
    const float _attackDmgRange = 1.7f;

    const int _attackDmgMax = 16;
    const int _attackDmgMin = 13;

    const string _sound_atk = "attack";
    const string _sound_born = "born";

    RwbpType attackType = RwbpType.B;

    Censored script;

    /// <summary>
    /// The int upper bound is exclusive, so the +1 gives a damage range of 13 to 16.
    /// </summary>
    private static int attackDmg { get { return UnityEngine.Random.Range(_attackDmgMin, _attackDmgMax + 1); } }

    CensoredChildAnim _animScript;
    public CensoredChildAnim animScript
    {
        get { if (_animScript == null) { _animScript = Unit.animTarget as CensoredChildAnim; } return _animScript; }
    }

    void Init()
    {
        recognizeRange = _recognizeRange;
        attackRange = _attackRange;
        attackDmgRange = _attackDmgRange;
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);
        // Holds the newborn still for 1.5 seconds before it may act.
        motionDelayTimer.StartTimer(1.5f);
        StopMovement();
        Init();
        // Stays null if the parent's script is not a Censored, in which case kills spawn no
        // offspring.
        script = ((ChildCreatureModel)model).parent.script as Censored;
        model.movementScale = Random.Range(0.8f, 1.2f);
    }

    protected override bool IsMovable()
    {
        return animScript.IsMovable();
    }

    /// <summary>
    /// Hit-frame event: the sound plays even on a miss, and a killed worker is turned into a child
    /// and exploded through the parent.
    /// </summary>
    public void OnAttackDamageTimeCalled()
    {
        UnitModel target = GetNearest(attackDmgRange);
        MakeSound(_sound_atk);
        if (target == null)
            return;
        var worker = target as WorkerModel;

        target.TakeDamage((UnitModel)model, new DamageInfo(attackType, attackDmg));
        DamageParticleEffect particle = DamageParticleEffect.Invoker(target, attackType, (UnitModel)model);
        if (worker != null && worker.IsDead() && script != null)
        {
            script.MakeChildCreature(target);
            script.MakeExplodeEffect(worker, 1);
        }
    }

    protected override void AttackStart()
    {
        StopMovement();
        animScript.OnAttackStart();
    }

    public void OnAttackEnd()
    {
        motionDelayTimer.StartTimer(motionDelay);
    }

    protected override void MakeMovement()
    {
        base.MakeMovement();
        animScript.OnMove();
    }

    protected override void StopMovement()
    {
        base.StopMovement();
        animScript.OnStop();
    }

    /// <summary>
    /// Stores the model directly in the field.
    /// </summary>
    public override void SetModel(CreatureModel model)
    {
        this.model = model;
    }

    public void OnBorn()
    {
        MakeSound(_sound_born);
    }

    /// <summary>
    /// Looks the key up in the child's metaInfo sound table.
    /// </summary>
    public string GetSoundSrc(string key)
    {
        string src = string.Empty;
        model.metaInfo.soundTable.TryGetValue(key, out src);
        return src;
    }

    public override SoundEffectPlayer MakeSound(string src)
    {
        string path = GetSoundSrc(src);
        if (string.IsNullOrEmpty(path))
            return null;

        return SoundEffectPlayer.PlayOnce(path, model.Unit.transform.position);
    }
}
