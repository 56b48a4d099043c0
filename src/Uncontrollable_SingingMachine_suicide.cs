/*
 * An uncontrollable action that makes a worker die at the SingingMachine. Init switches to the
 * dying animator and starts a 0.3 second timer. When Execute sees it expire, it places the worker
 * on the machine's custom node and sets the Suicide animator flag if an animator exists. It then
 * clears invincibility and kills the worker.
 */
using UnityEngine;

public class Uncontrollable_SingingMachine_suicide : UncontrollableAction
{
	private SingingMachine _singingMachine;

	private WorkerModel _model;

	private Timer _waitingTimer = new Timer();

	public Uncontrollable_SingingMachine_suicide(SingingMachine machine, WorkerModel model)
	{
		_model = model;
		_singingMachine = machine;
	}

	public override void Init()
	{
		base.Init();
		_waitingTimer.StartTimer(0.3f);
		_model.GetWorkerUnit().animChanger.ChangeAnimator(WorkerSpine.AnimatorName.SingingMachineDieAgentCTRL, false);
	}

	public override void OnStageEnd()
	{
		_model.SetInvincible(invincible: false);
		_model.Die();
	}

	public override void Execute()
	{
		base.Execute();
		if (_waitingTimer.RunTimer())
		{
			_model.GetMovableNode().SetCurrentNode(_singingMachine.model.GetCustomNode());
			Animator animator = _model.workerAnimator;
			if (animator != null)
			{
				animator.SetBool("Suicide", value: true);
			}
			_model.invincible = false;
			_model.Die();
		}
	}
}
