using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Video;
/// <summary>
/// Spore buf from a QueenBee. It halves movement and lasts 20 seconds. While the unit stands on a
/// horizontal passage, it deals tickDamage every tickTime seconds. When the unit dies, it spawns
/// the src effect. If the body is on a horizontal passage, it then waits effectTime before
/// MakeChild hands the body to the queen and removes this buf.
/// </summary>
public class QueenBeeBuf : UnitBuf
{
	private QueenBee queen;
	private bool isDirect;
	private Timer damageTickTimer = new Timer();
	private DamageInfo tickDmg = new DamageInfo(RwbpType.R, tickDamage);
	private GameObject effect;
	private AutoTimer effectTimer;

	public QueenBeeBuf(QueenBee queen, bool isDirect)
	{
		this.queen = queen;
		this.isDirect = isDirect;
		this.type = UnitBufType.QUEENBEE_SPORE;
		this.duplicateType = BufDuplicateType.ONLY_ONE;
		this.remainTime = 20;
	}

	private SoundEffectPlayer buzz;

	private const float tickTime = 2f;
	private const float tickDamage = 8f;
	public const float effectTime = 1f;
	private const float fixedY = 2f;
	private const float speedFactor = 0.5f;

	public const string src = "Effect/Creature/QueenBee/QueenBeeGenEffect";
	public const string buzzSrc = "creature/QueenBee/QueenBee_Infect_01";

	public override void Init(UnitModel model)
	{
		base.Init(model);
		// The first hit lands one full tickTime, 2 seconds, after Init.
		damageTickTimer.StartTimer(tickTime);
		// Only workers get the attached visual and buzz. For other models, effect and buzz stay
		// null, which is why Destroy and OnUnitDie check them.
		if (model is WorkerModel)
		{
			AttachEffect((model as WorkerModel).GetWorkerUnit().animRoot);
		}
	}
	
	public override float MovementScale()
	{
		return speedFactor;
	}

	public void AttachEffect(Transform head)
    {
		// The prefab path is built from the queen's metadata id. Parenting it to the head with an
		// identity local transform keeps it riding on the head.
		GameObject uni = Prefab.LoadPrefab("Effect/Creature/AgentAttached/" + queen.model.metadataId + "_Effect");
		uni.transform.SetParent(head);
		uni.transform.localPosition = Vector3.zero;
		uni.transform.localScale = Vector3.one;
		uni.transform.localRotation = Quaternion.identity;

		SoundEffectPlayer player = SoundEffectPlayer.Play(buzzSrc, head);
		player.transform.SetParent(head);
		player.transform.localPosition = Vector3.zero;
		player.transform.localScale = Vector3.one;
		player.transform.localRotation = Quaternion.identity;

		effect = uni;
		buzz = player;
	}

	public override void FixedUpdate()
	{
		// With no passage or a vertical passage, the whole update returns early. The base update
		// is skipped and the damage timer is not advanced, so the next tick is delayed.
		if (model.GetMovableNode().currentPassage == null || model.GetMovableNode().currentPassage.type==PassageType.VERTICAL)
		{
			return;
		}
		base.FixedUpdate();
		if (damageTickTimer.RunTimer())
		{
			model.TakeDamage(queen.model, tickDmg);
			// The timer is restarted after every hit so damage repeats at a 2 second interval.
			damageTickTimer.StartTimer(tickTime);
		}
	}
	public override void Destroy()
	{
		UnityEngine.Debug.Log("Buzz spore destroy");
		if (effect != null)
			UnityEngine.Object.Destroy(effect);
		if (buzz != null)
			UnityEngine.Object.Destroy(buzz.gameObject);
		base.Destroy();
	}

	public override void OnUnitDie()
	{
        // In the STOP state the visuals are left alone and no child is made.
        if(GameManager.currentGameManager.state == GameState.STOP)
        {
            return;
        }
        if (effect != null)
			UnityEngine.Object.Destroy(effect);
		if (buzz != null)
			UnityEngine.Object.Destroy(buzz.gameObject);

		GameObject go = Prefab.LoadPrefab(src);
		Vector3 pos = model.GetMovableNode().GetCurrentViewPosition();
		go.transform.position = pos;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;

		// The death effect always spawns, but a child is only scheduled on a horizontal passage.
		// Otherwise this method returns without removing the buf.
		if (model.GetMovableNode().currentPassage == null || model.GetMovableNode().currentPassage.type==PassageType.VERTICAL)
		{
			return;
		}
		AutoTimer autoTimer = new AutoTimer();
		autoTimer.Init();
		// MakeChild runs once, 1 second later, on the fixed-update clock. effectTimer is kept so
		// MakeChild can dispose of it.
		autoTimer.StartTimer(effectTime,MakeChild,AutoTimer.UpdateMode.FIXEDUPDATE);
		effectTimer = autoTimer;
		if (buzz != null)
			buzz.Stop();
	}

	private void MakeChild()
	{
		queen.MakeChildCreature(model);
		if (effectTimer != null)
		{
			AutoTimer.Destroy(effectTimer);
		}
		model.RemoveUnitBuf(this);
	}
}

/// <summary>
/// Officer variant of the Alriune aura. Init only sets the special death scene. Death spawns the
/// curtain and schedules Destroy after delay.
/// </summary>
public class AlriuneAuraBufOfficer : UnitBuf
{
	private WorkerModel worker;
	private const float delay = 3;
	private Animator curtainAnimator;
	private bool specialDeadScene = false;

	public AlriuneAuraBufOfficer()
    {
		this.type = UnitBufType.ALRIUNE_AURA;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		if(model is WorkerModel)
        {
			worker = model as WorkerModel;
			worker.SetSpecialDeadScene(WorkerSpine.AnimatorName.AlriuneAgentDead);
		}
	}

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		GameObject curtain = Prefab.LoadPrefab("Effect/Creature/Alriune/AlriuneCurtain");
		curtainAnimator = curtain.GetComponent<Animator>();
		// A z offset of -2 puts the curtain in front of the worker. The scale follows the node, so
		// currentScale 1.2 gives (0.6, 0.6, 1.2).
		curtain.transform.localPosition = worker.GetCurrentViewPosition() + new Vector3(0, 0, -2);
		curtain.transform.localScale = new Vector3(0.5f, 0.5f, 1) * worker.GetMovableNode().currentScale;
		AutoTimer timer = new AutoTimer();
		timer.SetEndCmd(Destroy);
		timer.StartTimer(delay);
		timer.Init();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// If the buf ends while the worker lives, the death scene is undone. Otherwise the curtain
		// from OnUnitDie is told to close.
		if (!worker.IsDead()) {
			worker.ResetSpecialDeadScene();
			return;
		}
		curtainAnimator.SetBool("Dead", true);
		// Range with int arguments excludes the top value, so Type is 0, 1, 2 or 3.
		worker.workerAnimator.SetInteger("Type", UnityEngine.Random.Range(0, 4));
	}
}

/// <summary>
/// The aura kills a worker as soon as it is applied. It shows the curtain at once, and after delay
/// seconds Destroy plays the curtain's Dead state.
/// </summary>
public class AlriuneAuraBuf : UnitBuf
{
	private WorkerModel worker;
	private const float delay = 3;
	private Animator curtainAnimator;

	public AlriuneAuraBuf()
	{
		this.type = UnitBufType.ALRIUNE_AURA;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		if (model is WorkerModel)
		{
			worker = model as WorkerModel;
			GameObject curtain = Prefab.LoadPrefab("Effect/Creature/Alriune/AlriuneCurtain");
			curtainAnimator = curtain.GetComponent<Animator>();
			curtain.transform.localPosition = worker.GetCurrentViewPosition() + new Vector3(0, 0, -2);
			curtain.transform.localScale = new Vector3(0.5f, 0.5f, 1) * worker.GetMovableNode().currentScale;
			// The death scene is set before Die so the death uses the Alriune animation.
			worker.SetSpecialDeadScene(WorkerSpine.AnimatorName.AlriuneAgentDead, false, true);
			worker.Die();
			AutoTimer timer = new AutoTimer();
			timer.SetEndCmd(Destroy);
			timer.StartTimer(delay);
			timer.Init();
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		curtainAnimator.SetBool("Dead", true);
		worker.workerAnimator.SetInteger("Type", UnityEngine.Random.Range(0, 4));
	}
}

/// <summary>
/// Raises max HP by scale while the orchestra buf is held, then puts it back.
/// </summary>
public class SilenOrchestraBuf : UnitBuf
{
	private const float scale = 30f;
	private Uncontrollable_SilentOrchestra uncon;
	private float defHp;

	public SilenOrchestraBuf(Uncontrollable_SilentOrchestra uncon)
	{
		this.uncon = uncon;
		this.type = UnitBufType.ORCHESTRA_BUF;
		this.duplicateType = BufDuplicateType.ONLY_ONE;
		this.remainTime = float.MaxValue;
	}

	public override void Init(UnitModel model)
    {
		base.Init(model);
		defHp = model.maxHp;
		// For example, maxHp 100 gives baseMaxHp 3000 and full HP of 3000.
		model.baseMaxHp = (int)(defHp * scale);
		model.hp = model.baseMaxHp;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
		// HP is reset to the full original value, whatever damage was taken while buffed.
		model.hp = defHp;
		model.baseMaxHp = (int)defHp;
    }

    /// <summary>
    /// The empty override stops the base per-frame update from running for this buf.
    /// </summary>
    public override void FixedUpdate() { }
}

/// <summary>
/// Takes control from the worker and plays the orchestra suicide animation. The worker dies when
/// the buf ends after the given delay.
/// </summary>
public class SilentOrchestraDeadBuf : UnitBuf
{
	private WorkerModel worker;
	
	public SilentOrchestraDeadBuf(float delay)
    {
		this.type = UnitBufType.ORCHESTRA_DEAD_BUF;
		this.duplicateType = BufDuplicateType.ONLY_ONE;
		this.remainTime = delay;
    }

	public override void Init(UnitModel model)
    {
		base.Init(model);
		worker = model as WorkerModel;
		worker.LoseControl();
		worker.StopAction();
		worker.SetWorkerFaceType(WorkerSprite.WorkerFaceType.PANIC);
		worker.workerAnimator.SetBool("OfficerPanic", false);
		worker.workerAnimator.SetBool("UniqueDead", true);
		worker.workerAnimator.SetBool("Panic", true);
		worker.workerAnimator.SetTrigger("Suicide");
		worker.SetSpecialDeadScene(WorkerSpine.AnimatorName.OrchestraAgentDead);
		// Animation event 0 hides the worker's face parts. All other event values are ignored.
		worker.GetWorkerUnit().animEventHandler.SetAnimEvent(OnAnimCalled);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
		worker.Die();
    }

	private void OnAnimCalled(int i)
    {
		// The event can fire after the worker or its view is gone, so those cases are ignored.
		if(worker == null || worker.GetWorkerUnit()==null)
        {
			return;
        }

		switch(i)
        {
			case 0:
				worker.GetWorkerUnit().spriteSetter.MouthRenderer.enabled = false;
				worker.GetWorkerUnit().spriteSetter.MouthReplaceGiftRender.enabled = false;
				worker.GetWorkerUnit().spriteSetter.EyeRenderer.enabled = false;
				worker.GetWorkerUnit().spriteSetter.EyebrowRenderer.enabled = false;
				break;

			default:
				break;
        }

    }
}

/// <summary>
/// Halves a creature's movementScale for 3 seconds. Other units are slowed only through the
/// MovementScale override.
/// </summary>
public class SnowQueenSlow : UnitBuf
{
	private CreatureModel creature;
	public SnowQueenSlow()
	{
		type = UnitBufType.SNOWQUEEN_WEAPON_SLOW;
		duplicateType = BufDuplicateType.ONLY_ONE;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		// The duration is set after base.Init.
		remainTime = 3;
		if (model is CreatureModel)
		{
			creature = model as CreatureModel;
			// Multiplying here and dividing in OnDestroy restores the value exactly. For example,
			// 1.0 becomes 0.5 and then returns to 1.0.
			creature.movementScale *= MovementScale();
		}
		UnityEngine.Debug.Log(model.GetUnitName() + " slow start");
	}

	public override float MovementScale()
	{
		return 0.5f;
	}

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		// Death ends the slow at once, so the creature's speed is restored.
		Destroy();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (creature != null)
			creature.movementScale /= MovementScale();
		UnityEngine.Debug.Log(model.GetUnitName() + " slow end");
	}
}
