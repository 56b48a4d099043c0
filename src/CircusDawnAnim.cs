/*
 * Animates the Circus dawn creature and relays its animation events to the CircusDawn script.
 * SetScript binds the message receiver's four callbacks to this class and builds the Spine
 * optimizer module, so it must run before those events fire. A teleport is a 0.5 s cast:
 * StartTeleport starts the timer, and FixedUpdate shrinks the receiver's transform. When the timer
 * finishes, FixedUpdate spawns the second effect, calls script.Teleport, restores the scale and
 * resets the animator.
 */
using UnityEngine;

public class CircusDawnAnim : CreatureAnimEventCalled{
	private const string EffectSrc1 = "Ordeal/Clown_1";
	private const string EffectSrc2 = "Ordeal/Clown_2";

	private CircusDawn script;
	public CircusMessageReciever messageReciever;

	private Timer TeleportCastingTimer = new Timer();
	private const float _teleportCastTime = 0.5f;

	SpineOptimizerModule _module;

	public void SetScript(CircusDawn script)
	{
		this.script = script;
		messageReciever.SetExplosionEvent(OnExplosion);
		messageReciever.SetTeleportEvent(TeleportEvent);
		messageReciever.SetEndTeleportEvent(EndTeleport);
		messageReciever.SetParticleEvent(MakeAppearParticle);

		_module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model);
	}

	void Update()
	{
		if(_module != null) _module.Update();
	}

	public override void AttackDamageTimeCalled()
	{

	}

	public void OnExplosion()
	{
		script.Explosion();
	}

	public override bool HasDeadMotion()
	{
		return true;
	}

	public override void PlayDeadMotion()
	{
		animator.SetTrigger("Dead");
		// Stopping the cast timer keeps a cast in progress from going on to teleport after death.
		TeleportCastingTimer.StopTimer();
	}

	int GetTeleportParam()
	{
		return animator.GetInteger("Teleport");
	}

	public void StartTrick()
	{
		animator.SetBool("Trick", true);
	}

	public void StopTrick()
	{
		animator.SetBool("Trick", false);
	}

	public void Telport()
	{
	}

	public void EndTeleport()
	{
		script.EndTelport();
	}

	public void TeleportEvent()
	{
		// Advances the Teleport parameter from 1 to 2 and from 2 to 0; any other value is left as
		// it is.
		int telportType = GetTeleportParam();
		if(telportType == 1)		//나타났을때
		{
			animator.SetInteger("Teleport", 2);
		}
		else if(telportType == 2)	//다시 투명해질때
		{
			animator.SetInteger("Teleport", 0);
		}
	}

	void ResetAnim()
	{
		messageReciever.transform.localScale = Vector3.one;
	}

	public void StartTeleport()
	{
		ResetAnim();
		TeleportCastingTimer.StartTimer(_teleportCastTime);
	}

	override protected void FixedUpdate()
	{
		base.FixedUpdate();

		if(TeleportCastingTimer.started)
		{
			float val = Mathf.Lerp(0.0f, 1f, TeleportCastingTimer.Rate);
			// Inverted so x and y scale fall from 1 to 0 as Rate rises; Rate 0.25 gives 0.75.
			val = 1.0f - val;

			messageReciever.transform.localScale = new Vector3(val, val, 1f);

			if(TeleportCastingTimer.RunTimer())
			{
				EffectInvoker.Invoker(EffectSrc2,script.movable,_teleportCastTime,false);

				script.Teleport();
				ResetAnim();	//캐스팅 해제.
				animator.SetTrigger("Reset");
			}
		}
	}

	public void MakeAppearParticle()
	{
		EffectInvoker.Invoker(EffectSrc1,script.movable,_teleportCastTime,false);
	}
}
