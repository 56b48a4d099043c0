/*
 * Slowing debuff for a worker: movement is scaled to 0.4, and every 2 seconds it restores 2–3
 * sanity and then deals 2–3 red damage. Only one copy is kept per unit, and it removes itself when
 * the unit dies.
 */
using System;

public class SharkDruggedBuf : UnitBuf
{
	private const float debufMovement = 0.4f;
	private const float tickTime = 2;

	private const int dmgMin = 2;
	private const int dmgMax = 3;
	/// <summary>
	/// Unity's integer Random.Range excludes its upper bound, so adding 1 gives 2 or 3.
	/// </summary>
	private static int dmg => UnityEngine.Random.Range(dmgMin, dmgMax + 1);

	private const int mpHealMin = 2;
	private const int mpHealMax = 3;
	private static int mpHeal => UnityEngine.Random.Range(mpHealMin, mpHealMax + 1);

	private WorkerModel worker;

	private Timer tickTimer = new Timer();

	public SharkDruggedBuf() : base()
	{
		duplicateType = BufDuplicateType.ONLY_ONE;
		type = UnitBufType.SHARK_DRUGGED;
		tickTimer.StartTimer(tickTime);
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);

		remainTime = 1;

		worker = model as WorkerModel;

	}

	public override float MovementScale()
	{
		return debufMovement;
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();

		if(tickTimer.RunTimer())
		{
			if(worker != null)
			{
				worker.RecoverMental(mpHeal);
				worker.TakeDamage(new DamageInfo(RwbpType.R, dmg));
			}
			tickTimer.StartTimer(2);
		}
	}

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		Destroy();
	}


}
