/*
 * Defines unit buffs built on UnitBuf. Most set remainTime in Init and override MovementScale to
 * slow the unit while active, and duplicateType decides whether copies may stack (UNLIMIT) or only
 * one may exist (ONLY_ONE). The rest carry larger side effects: raising a unit's super armor with
 * a creature visual, taking control of a worker while ticking white damage, swapping a worker's
 * death scene, or turning an agent into an invincible, untargetable apostle whose commands are
 * filtered until it is killed.
 */
using System;
using WhiteNightSpace;

public class SuperArmorBuf : UnitBuf {
    float superArmor;
    float defense;
    SuperArmorEffect superArmorEffect;

    public SuperArmorBuf(UnitBufType type,float superArmor, float defense) {
        this.type = type;
        this.superArmor = superArmor;
        this.defense = defense;
    }

    /// <summary>
    /// Adds superArmor to the unit's maximum and sets superArmorDefense; OnDestroy subtracts the
    /// same amount from the maximum.
    /// </summary>
    public override void Init(UnitModel model) {
        base.Init(model);
        model.AddSuperArmorMax(superArmor);
        model.superArmorDefense = defense;
        if (model is CreatureModel)
        {
            var unit = model as CreatureModel;
            unit.GetAnimScript().LoadSuperArmorEffect();
            superArmorEffect = unit.GetAnimScript().GetSuperArmor();
            // The visual is initialized with the armor truncated to an int, so 12.7 shows as 12.
            superArmorEffect.Init((int)superArmor);
        }
    }
    public override void FixedUpdate()
    {
    }

    public override void OnDestroy()
    {
        model.SubSuperArmorMax(superArmor);
        if (model is CreatureModel)
        {
            var unit = model as CreatureModel;
            unit.GetAnimScript().DeleteSuperArmorEffect();
        }

    }
}

public class OldLadySpecialBuf : UnitBuf
{
    WorkerModel worker;
    OldLady oldLady;

    UnityEngine.GameObject effect;

    static float whiteDmg { get { return UnityEngine.Random.Range(4f, 6f); } }

    const float defaultRemainTime = 30f;
    const float defaultTickTime = 6f;
    const float whiteDmgMin = 4f;
    const float whiteDmgMax = 6f;
    float tickTime;

    public OldLadySpecialBuf(OldLady oldLady)
    {
        this.oldLady = oldLady;
        type = UnitBufType.OLD_LADY_SPECIAL;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        // The explicit cast throws for any non-worker unit, so only workers can receive this buff.
        worker = (WorkerModel)model;
        // Control is taken away and the worker walks to the creature's entry node; Destroy gives
        // control back.
        worker.LoseControl();
        worker.MoveToNode(oldLady.model.GetEntryNode());
        remainTime = defaultRemainTime;
        tickTime = defaultTickTime;
        effect = worker.MakeCreatureEffect(100021L);
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        // Every 6 seconds the worker takes W damage, with a fresh random amount between 4 and 6
        // each time; over the 30-second remainTime that comes to about five ticks.
        tickTime -= UnityEngine.Time.deltaTime;
        if (tickTime <= 0)
        {
            worker.TakeDamage(new DamageInfo(RwbpType.W, whiteDmg));
            tickTime = defaultTickTime;
        }
    }

    public override void Destroy()
    {
        if (effect != null)
            UnityEngine.Object.Destroy(effect);
        worker.GetControl();
        base.Destroy();
    }
}

public class SnowWhiteVineBuf : UnitBuf
{
	private WorkerModel worker;
    public SnowWhiteVineBuf()
	{
		this.duplicateType = BufDuplicateType.ONLY_ONE;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		// Lasts one second from Init.
		this.remainTime = 1f;
		this.worker = model as WorkerModel;
		// A special death scene that is already set is left in place, but OnDestroy resets the
		// scene in either case.
		if (this.worker != null && !this.worker.specialDeadScene)
		{
			this.worker.SetSpecialDeadScene(WorkerSpine.AnimatorName.SnowWhiteAgentDead, false, true);
		}
	}

	public override float MovementScale()
	{
		// The unit moves at 40% speed while this buff is active.
		return 0.4f;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (this.worker != null)
		{
			this.worker.ResetSpecialDeadScene();
		}
	}
}


public class UnderAttackBuf : UnitBuf {
    public UnderAttackBuf() {
        this.duplicateType = BufDuplicateType.ONLY_ONE;
        type = UnitBufType.UNDERATTACK;
    }
    public override void Init(UnitModel model) {
        base.Init(model);
        this.remainTime = 1f;
    }
    public override float MovementScale() {
        return 0.1f;
    }
}
/// <summary>
/// Shares UnitBufType.UNDERATTACK with UnderAttackBuf but lasts 3 seconds at half speed instead of
/// 1 second at 10% speed.
/// </summary>
public class PanicUnderAttackBuf : UnitBuf {
    public PanicUnderAttackBuf() {
        this.duplicateType = BufDuplicateType.ONLY_ONE;
        type = UnitBufType.UNDERATTACK;
    }
    public override void Init(UnitModel model) {
        base.Init(model);
        this.remainTime = 3f;
    }
    public override float MovementScale() {
        return 0.5f;
    }
}

public class DefaultSlowBuf : UnitBuf {
	private float _time;
	private float _movemnetScale;

	/// <summary>
	/// This constructor allows unlimited stacking with no type set; the typed overload marks the
	/// buff ONLY_ONE under the given type.
	/// </summary>
	public DefaultSlowBuf(float movementScale, float time) {
		this.duplicateType = BufDuplicateType.UNLIMIT;
		this._movemnetScale = movementScale;
		this._time = time;
	}

	public DefaultSlowBuf(float movementScale, float time, UnitBufType t) {
		this.duplicateType = BufDuplicateType.ONLY_ONE;
		this.type = t;
		this._movemnetScale = movementScale;
		this._time = time;
	}

	public override void Init(UnitModel model) {
		base.Init(model);
		// The duration is applied in Init, so it counts from when the buff is attached.
		this.remainTime = _time;
	}

	public override float MovementScale() {
		return this._movemnetScale;
	}
}

public class DeathAngelBetrayerBuf : UnitBuf
{
	/// <summary>
	/// Local transform given to the mask under the eye renderer's parent in Init.
	/// </summary>
	private static UnityEngine.Vector3 position = new UnityEngine.Vector3(0.1818f, -0.1216f, -0.08f);

	private static UnityEngine.Vector3 rotation = new UnityEngine.Vector3(0f, 0f, -86.71301f);

	private static UnityEngine.Vector3 scale = new UnityEngine.Vector3(0.8853068f, 0.8853068f, 1f);

	private CreatureModel oneBadManyGood;

	private DeathAngel angel;

    private AgentModel agent;

    private ApostleData data;

    public DeathAngelBetrayerBuf(DeathAngel angel, ApostleData data)
    {
        this.duplicateType = BufDuplicateType.ONLY_ONE;
        this.type = UnitBufType.DEATH_ANGEL_BETRAYER;
        this.angel = angel;
        // oneBadManyGood is the only creature OnWork accepts; if it is not found it stays null and
        // OnWork always returns false.
        CreatureModel creatureModel = CreatureManager.instance.FindCreature(100009L);
        if (creatureModel != null)
        {
            this.oneBadManyGood = creatureModel;
        }
        this.data = data;

        AgentModel agent = model as AgentModel;
        if(agent != null)
        {
            if(agent.HasUnitBuf(UnitBufType.OTHER_WORLD_PORTRAIT_VICTIM))
            {
                CreatureModel creature = CreatureManager.instance.FindCreature(300104L);
                if (creature != null)
                {
                    (creature.script as OtherWorldPortrait).ReleaseVictim(agent);
                }
            }
            
        }
    }

    public void Confess()
    {
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        if (model is AgentModel)
        {
            AgentModel agent = model as AgentModel;
            if (agent.HasUnitBuf(UnitBufType.OTHER_WORLD_PORTRAIT_VICTIM))
            {
                CreatureModel portrait = CreatureManager.instance.FindCreature(300104L);
                if (portrait != null)
                {
                    (portrait.script as OtherWorldPortrait).ReleaseVictim(agent);
                }
            }
            agent.SetInvincible(true);
            // OnSuppress always answers false, and OnWork answers true only while the command
            // window targets oneBadManyGood.
            agent.SetSuppressCommandCheckEvent(new AgentModel.CheckCommandState(OnSuppress));
            agent.SetWorkCommandCheckEvnet(new AgentModel.CheckCommandState(OnWork));
            agent.counterAttackEnabled = false;
            agent.cannotBeAttackTargetable = true;
            agent.GetCurrentSefira().OnAgentCannotControll(agent);
            var mask = this.angel.AnimScript.Masks[11];
            var parent = agent.GetUnit().spriteSetter.EyeRenderer.transform.parent;
            var obj = UnityEngine.Object.Instantiate(mask) as UnityEngine.GameObject;
            obj.transform.SetParent(parent);
            obj.transform.localScale = scale;
            obj.transform.localPosition = position;
            obj.transform.localRotation = UnityEngine.Quaternion.Euler(rotation);
            // If the lookup by NameId throws, the name stored in data is used instead.
            try
            {
                agent.name = AgentNameList.instance.GetName(this.data.NameId).GetName();
            }
            catch (Exception)
            {
                agent.name = this.data.Name;
            }
            agent.ForcelyCancelWork();
            agent.GetUnit().ui.activateUI(agent); // ForcelyCancelWork로 UI 비활성화됨
            agent.GetUnit().ShutUp();
            agent.GetUnit().showSpeech.ForcelyShutUp();
            agent.ReleaseKitCreature(false);
            // An agent holding the knight's blessing has it cleared through that creature's
            // script.
            if (agent.HasUnitBuf(UnitBufType.KNIGHTOFDESPAIR_BLESS))
            {
                CreatureModel kodModel = CreatureManager.instance.FindCreature(100048L);
                (kodModel.script as KnightOfDespair).ClearBlessed();
            }

            if (agent.HasUnitBuf(UnitBufType.LITTLEWITCH_HEART))
            {
                UnitBuf findBuff = agent.GetUnitBufByType(UnitBufType.LITTLEWITCH_HEART);
                agent.RemoveUnitBuf(findBuff);
            }

            this.agent = agent;
        }
    }

    public bool OnWork()
    {
        bool result = false;
        if (this.oneBadManyGood != null && CommandWindow.CommandWindow.CurrentWindow.CurrentTarget == this.oneBadManyGood)
        {
            result = true;
        }
        return result;
    }

    public bool OnSuppress()
    {
        return false;
    }

    public override void FixedUpdate()
    {
        // Every tick turns counterattack off again and cancels any suppression the agent has
        // started, so neither can come back while the buff lasts.
        if (agent != null)
        {
            if (agent.counterAttackEnabled)
            {
                agent.counterAttackEnabled = false;
            }
            if (agent.IsSuppressing())
            {
                agent.ForcelyCancelSuppress();
            }
        }
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    /// <summary>
    /// Invincibility has to be lifted first so that Die can kill the worker.
    /// </summary>
    public void OnDeathAngelSuppressed()
    {
        if (model is WorkerModel)
        {
            (model as WorkerModel).SetInvincible(false);
            (model as WorkerModel).Die();
        }
    }

    /// <summary>
    /// Stage release ends the betrayer the same way as the angel's suppression, by killing the
    /// worker.
    /// </summary>
    public override void OnStageRelease()
    {
        OnDeathAngelSuppressed();
    }
}
