/*
 * Runs a creature that, when its Qliphoth counter activates, takes control of up to five random
 * workers. The first worker to arrive becomes a sacrifice, and the rest are released and damaged.
 * The sacrifice dies on a worker animation event. After the sacrifice ends, the next finished work
 * with the counter above 0 starts a heal: eligible workers regain full HP and mental, and a
 * SakuraFilter is added to the main camera. Work is refused during the skill, the feeding or the
 * heal, and Reset clears the skill state and restores the counter.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class Sakura : CreatureBase
{
	private const int _cancelAttractDmgMin = 15;
	private const int _cancelAttractDmgMax = 18;
	private const RwbpType _cancelAttractDmgType = RwbpType.W;
	/// <summary>
	/// Damage dealt to each attracted worker who is released because another arrived first. Its
	/// type is W, with 15 and 18 as bounds.
	/// </summary>
	private static DamageInfo cancelAttractDmg
	{
		get { return new DamageInfo(RwbpType.W, _cancelAttractDmgMin, _cancelAttractDmgMax); }
	}
	
	/// <summary>
	/// Maximum number of workers one activation can attract.
	/// </summary>
	private const int _attractCnt = 5;
	private const int _qliphothMax = 3;
	
	/// <summary>
	/// isInSkill blocks a second activation until Reset. sacrificed arms the heal for the next
	/// finished work. isEating stays set from the first arrival until Reset.
	/// </summary>
	private bool isInSkill;
	private bool sacrificed;
	private bool isEating;

	private List<WorkerModel> attracted = new List<WorkerModel>();
	private WorkerModel sacrificeTarget;
	
	private SakuraAnim _animScript;
	public SakuraAnim animScript
	{
		get
		{
			if (_animScript == null)
				_animScript = Unit.animTarget as SakuraAnim;
			return _animScript;
		}
	}

    public override void ParamInit()
    {
        base.ParamInit();
        isInSkill = false;
        sacrificed = false;
        isEating = false;

        sacrificeTarget = null;
        attracted = new List<WorkerModel>();

        animScript.Init();
        model.ResetQliphothCounter();

        // Removes the camera filter that Heal added.
        var sakuraFilter = Camera.main.GetComponent<SakuraFilter>();
        if (sakuraFilter != null)
        {
            GameObject.Destroy(sakuraFilter);
        }
    }

    public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		
		ParamInit();
	}

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
    }
    public override void OnStageRelease()
    {
        base.OnStageRelease();
        ParamInit();
    }
    public override void OnStageEnd()
    {
        base.OnStageEnd();
        // At stage end the sacrifice is carried out, then every attracted worker is released
        // before the reset.
        Sacrifice();
        CancelAttract();
        ParamInit();
    }

    public override bool HasRoomCounter()
	{
		return true;
	}
	
	public override void ReducedQliphothCounter()
	{
		base.ReducedQliphothCounter();
		UpdateAnim();
	}
	public override void AddedQliphothCounter()
	{
		base.AddedQliphothCounter();
		UpdateAnim();
	}
	
	public override void ActivateQliphothCounter()
	{
		base.ActivateQliphothCounter();
		ActivateSkill();
	}

	public override bool OnOpenWorkWindow()
	{
		return base.OnOpenWorkWindow() && !isInSkill && !isHealing() && !isEating;
	}
	public override bool IsWorkable()
	{
		return base.IsWorkable() && !isInSkill && !isHealing() && !isEating;
	}
	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
		// After a sacrifice, the next finished work with the counter above 0 starts the heal
		// instead of changing the counter.
		if(sacrificed && model.qliphothCounter > 0)
		{
			HealStart();
			return;
		}
		
		// A panicking or mentally broken worker lowers the counter; so does a GOOD feeling when
		// cool time ends.
		if(skill.agent.IsPanic() || skill.agent.mental <= 0)
		{
			SubQliphothCounter();
		}
	}
	public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
	{
		base.OnWorkCoolTimeEnd(oldState);
		if(oldState == CreatureFeelingState.GOOD)
		{
			SubQliphothCounter();
		}
	}
	
	/// <summary>
	/// Keeps the counter from going below 0.
	/// </summary>
	private void SubQliphothCounter()
	{
		if(model.qliphothCounter <= 0)
			return;
		
		model.SubQliphothCounter();
	}

	private void ActivateSkill()
	{
		if(isInSkill)
			return;
		
		isInSkill = true;
			
		List<WorkerModel> cands = new List<WorkerModel>();
		List<WorkerModel> workers = new List<WorkerModel> ();
		
		foreach(var worker in AgentManager.instance.GetAgentList())
		{
			if(CheckAttractCondition(worker))
			{
				cands.Add(worker);
			}
		}
		foreach(var worker in OfficerManager.instance.GetOfficerList())
		{
			if(CheckAttractCondition(worker))
			{
				cands.Add(worker);
			}
		}
		
		// Each pick is removed from cands, so no worker is chosen twice. Picking stops at five
		// workers or when candidates run out.
		if(cands.Count > 0)
		{
			do
			{
				WorkerModel added = cands[UnityEngine.Random.Range(0, cands.Count)];
				cands.Remove(added);
				if (!workers.Contains(added))
					workers.Add(added);
				if(workers.Count >= _attractCnt)
					break;
			} while(cands.Count > 0);
		}
		
		// With no eligible worker, the activation ends at once and the counter is restored.
		if(workers.Count <= 0)
		{
			Reset();
			return;
		}
		
		if(model.IsWorkingState())
			model.currentSkill.CancelWork();
		
		foreach(var worker in workers)
		{
			Attract(worker);
		}
	}
	
	/// <summary>
	/// Ignores workers already attracted. Otherwise it clears any earlier sacrifice target, cancels
	/// current work and hands the worker to Uncontrollable_Sakura.
	/// </summary>
	private void Attract(WorkerModel worker)
	{
		if(attracted.Contains(worker))
			return;
		
		sacrificeTarget = null;
		
		if(model.currentSkill != null)
			model.currentSkill.CancelWork();
		
		attracted.Add(worker);
		
		worker.StopAction ();
		worker.LoseControl ();
		worker.SetUncontrollableAction (new Uncontrollable_Sakura(worker, this));
	}
	/// <summary>
	/// Iterates over a copy because CancelAttract(worker) removes entries from attracted.
	/// </summary>
	public void CancelAttract()
	{
		List<WorkerModel> cancel = new List<WorkerModel>(attracted);
		
		foreach(var worker in cancel)
		{
			CancelAttract(worker);
		}
		
		Reset();
	}
	/// <summary>
	/// Returns control to the worker and, for agents, clears selection. Releasing the last worker
	/// resets the creature unless a sacrifice is under way.
	/// </summary>
	public void CancelAttract(WorkerModel worker)
	{
		if(!attracted.Contains(worker))
			return;
		
		worker.ClearUnconCommand();
		worker.StopAction();
		worker.GetControl();

        var agent = worker as AgentModel;
        if (agent != null)
            agent.GetUnit().OnUnselect();
		attracted.Remove(worker);
		
		if(attracted.Count <= 0 && !isEating)
			Reset();
	}
	
	private void Reset()
	{
		attracted = new List<WorkerModel>();
		isEating = false;
		isInSkill = false;
		model.ResetQliphothCounter();
	}
	
	/// <summary>
	/// Rejects workers who are dead, panicking, uncontrollable, invincible or already under an
	/// uncontrollable action. Also rejects agents busy with work and holders of
	/// DEATH_ANGEL_BETRAYER.
	/// </summary>
	private bool CheckAttractCondition(WorkerModel worker)
	{
		if(worker.IsDead())
			return false;
			
		if(worker.IsPanic())
			return false;
			
		if(worker.unconAction != null) 
			return false;
		
		if(worker.CannotControll())
			return false;
			
		if(worker is AgentModel && (worker as AgentModel).currentSkill != null)
			return false;

		if (worker.invincible)
			return false;

		if (worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
			return false;

		return true;
	}
	
	/// <summary>
	/// Only the first arrival counts. Every other attracted worker is released and damaged, and the
	/// arrival gets the death animation whose event reaches OnWorkerAnimCalled. Emptying attracted
	/// makes later CancelAttract calls ignore the sacrifice target.
	/// </summary>
	public void OnArrive(WorkerModel arrived)
	{
		if(isEating)
			return;
			
		isEating = true;
		
		List<WorkerModel> cancel = new List<WorkerModel>(attracted);
		
		sacrificeTarget = arrived;
		cancel.Remove(sacrificeTarget);
		
		foreach(var worker in cancel)
		{
			CancelAttract(worker);
            DamageInfo dmg = cancelAttractDmg;
			worker.TakeDamage(dmg);
            DamageParticleEffect.Invoker(worker, dmg.type, model);
        }
		
		sacrificeTarget.GetControl ();
		sacrificeTarget.LoseControl ();
        sacrificeTarget.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.SakuraAgentDead, false);
        sacrificeTarget.GetWorkerUnit().animEventHandler.SetAnimEvent(OnWorkerAnimCalled);

        animScript.OnSacrificeStart();
		attracted = new List<WorkerModel>();
	}
	
	private void HealStart()
	{
		sacrificed = false;
		animScript.OnHealStart();
	}
	
	/// <summary>
	/// Fully restores HP and mental of each worker that is alive, controllable and not under an
	/// uncontrollable action.
	/// </summary>
	public void Heal()
	{
		List<WorkerModel> works = new List<WorkerModel>(WorkerManager.instance.GetWorkerList());
		
		foreach(var work in works)
		{
			if(CheckHealCondition(work))
			{
				work.RecoverHP(work.maxHp);
				work.RecoverMental(work.maxMental);
			}
		}
		
		Camera.main.gameObject.AddComponent<SakuraFilter> ();
	}
	public void OnHealEnd()
	{
		Reset();
	}
	
	private bool CheckHealCondition(WorkerModel worker)
	{
		if(worker.IsDead())
			return false;
		
		if(worker.CannotControll())
			return false;
			
		if(worker.unconAction != null) 
			return false;
			
		return true;
	}
	
	private void UpdateAnim()
	{
		animScript.UpdateAnim(model.qliphothCounter);
	}

    /// <summary>
    /// Only the event id checked here triggers the kill.
    /// </summary>
    public void OnWorkerAnimCalled(int i)
    {
        if(i == 100059)
        {
            Sacrifice();
        }
    }

	/// <summary>
	/// Clears invincible first so the death goes through, then hides the worker's unit.
	/// </summary>
	private void Sacrifice()
	{
		if(sacrificeTarget != null)
		{
			sacrificeTarget.invincible = false;
			sacrificeTarget.Die();
			sacrificeTarget.GetWorkerUnit().gameObject.SetActive(false);
			sacrificeTarget = null;
		}
		else
		{
			Debug.LogError("no sacrifice target");
		}
	}

	/// <summary>
	/// Arms the heal for the next finished work.
	/// </summary>
	public void OnSacrificeEnd()
	{
		sacrificed = true;
		if(sacrificeTarget != null)
		{
			Debug.LogError("sacrifice target must be null");
		}
		Reset();
	}

	private bool isHealing()
	{
        return animScript.IsHealing();
	}
}
