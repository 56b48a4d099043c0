/*
 * Animates a worker bee and can carry a worker unit: after Attach, Update moves that unit to the
 * agent transform every frame until Decouple. An attack begins in Attack, which stops movement and
 * picks a clip, and ends when the no-argument OnCalled event clears the flag. The damage-time
 * event applies the hit through the current pursue command.
 */
using UnityEngine;

public class QueenBeeWorkerAnim : CreatureAnimScript, IAnimatorEventCalled
{
	private const float attackSpeed = 2f;

	public QueenBeeWorker script;
	public bool isAttacking;
	public Transform agent;
	private WorkerUnit currentTarget;
	private bool hasTarget => currentTarget != null;

	public void Update()
	{
		if (hasTarget)
		{
			currentTarget.transform.position = agent.transform.position;
		}
	}

	public void Attach(WorkerUnit worker)
	{
		currentTarget = worker;
	}

	public void Decouple()
	{
		currentTarget = null;
	}

    public void SetScript(QueenBeeWorker script)
	{
		this.script = script;
	}

	public override void Move()
	{
		animator.SetBool("Move", true);
	}

	public override void Stop()
	{
		animator.SetBool("Move", false);
	}

	private void Kill()
	{
		animator.SetBool("Kill", true);
	}

	private void Attract()
	{
		animator.SetBool("Attract", true);
	}

	void Attack()
	{
		// Re-entry guard: a second call before OnCalled resets the flag does not restart the
		// attack.
		if(isAttacking) return;
		isAttacking = true;
		script.movable.StopMoving();
		// Unity's integer Random.Range excludes the upper bound, so Attack becomes 1 or 2; 0 means
		// no attack.
		animator.SetInteger("Attack", Random.Range(1, 3));
	}

	public void OnSuppressed()
    {
		animator.SetBool("Death", true);
    }

	public void OnCalled()
	{
		isAttacking = false;
		animator.SetInteger("Attack", 0);
	}

	public void OnCalled(int i)
	{
		switch(i)
		{
			case 0:
				script.OnAnimInit();
				break;
			case 1:
				break;
			case 2:
				if(script.Prob(50)) script.MakeSound("birth0");
				else script.MakeSound("birth1");
				break;
		}
	}

	public void AgentReset() { }
	public void SimpleReset() { }
	public void AnimatorEventInit() { }
	public void CreatureAnimCall(int i, CreatureBase script) { }
	public void AttackCalled(int i) { }

	public void AttackDamageTimeCalled()
	{
		CreatureCommand command = script.model.GetCurrentCommand();
		// Damage and the attack sound happen only while the model's current command is a
		// PursueCreatureCommandAlter; under any other command the event has no effect.
		if(command is PursueCreatureCommandAlter)
		{
			(command as PursueCreatureCommandAlter).GiveDamage();
			if(script.Prob(50)) script.MakeSound("attack0");
			else script.MakeSound("attack1");
		}
	}

    public void SoundMake(string src)
    {
		script.MakeSound(src);
	}
}
