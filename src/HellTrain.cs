/*
 * Lights lamps on a fixed 30 s timer, but only while the game is in PLAY state: one lamp per
 * expiry, up to four. On the expiry after the fourth it turns them all off and starts the train.
 * An agent who enters the room while any lamp is lit is handed a ticket. SellTicket then spends
 * the lit lamps to heal, reaching more agents the more lamps were lit, and resets the count.
 */
using System;
using UnityEngine;

public class HellTrain : CreatureBase
{
	/// <summary>
	/// idx is the number of lit lamps minus one. At 0 or 1 only the given agent recovers 40 or 80
	/// HP and mental. At 2 the agent and every living agent in its current sefira recover 50, and
	/// at 3 every living agent from AgentManager recovers 50.
	/// </summary>
	private void RecoverAgents(AgentModel agent, int idx)
	{
		float amount = this._AMOUNT_RECOVERY[idx];
		agent.RecoverHP(amount);
		agent.RecoverMental(amount);
		if (idx == 2)
		{
			Sefira currentSefira = agent.GetCurrentSefira();
			foreach (AgentModel agentModel in currentSefira.agentList)
			{
				if (!agentModel.IsDead() && !agentModel.Equals(agent))
				{
					agentModel.RecoverHP(amount);
					agentModel.RecoverMental(amount);
				}
			}
		}
		else if (idx == 3)
		{
			foreach (AgentModel agentModel2 in AgentManager.instance.GetAgentList())
			{
				if (!agentModel2.IsDead() && !agentModel2.Equals(agent))
				{
					agentModel2.RecoverHP(amount);
					agentModel2.RecoverMental(amount);
				}
			}
		}
	}

	private bool CheckTurnOn(int idx)
	{
		if (idx > 3)
		{
			Debug.LogError("Invalid idx - HellTrain");
			return false;
		}
		float value = UnityEngine.Random.value;
		float num = 2f;
		return value < num;
	}

	private static float reduceTime
	{
		get
		{
			return UnityEngine.Random.Range(30f, 30f);
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		this._anim = (HellTrainAnim)this.model.Unit.animTarget;
		this._anim.SetScript(this);
	}

	public override void OnStageStart()
	{
		base.OnStageStart();
		this._otherCreatureWorkCount = 0;
		this.curAgent = null;
		this.reduceTimer.StartTimer(HellTrain.reduceTime);
	}

	public override void OnStageEnd()
	{
		base.OnStageEnd();
		this._otherCreatureWorkCount = 0;
		this.curAgent = null;
	}

	public override void OnEnterRoom(UseSkill skill)
	{
		base.OnEnterRoom(skill);
		if (this._otherCreatureWorkCount == 0)
		{
			return;
		}
		this._anim.GiveTicket();
		this.curAgent = skill.agent;
	}

	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
	}

	public void SellTicket()
	{
		if (this._otherCreatureWorkCount == 0)
		{
			return;
		}
		this._anim.TurnOffLamp(this._otherCreatureWorkCount);
		this.RecoverAgents(this.curAgent, this._otherCreatureWorkCount - 1);
		this._otherCreatureWorkCount = 0;
	}

	/// <summary>
	/// The lamp index passed is the count before the increment: with two lamps lit, lamp 2 is
	/// turned on and the count becomes 3. The timer is restarted after every expiry, whichever
	/// branch ran.
	/// </summary>
	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		if (GameManager.currentGameManager.state != GameState.PLAY)
		{
			return;
		}
		if (this.reduceTimer.RunTimer())
		{
			if (this._otherCreatureWorkCount >= 4)
			{
				this._anim.TurnOffLamp(this._otherCreatureWorkCount);
				this._otherCreatureWorkCount = 0;
				this._anim.MakeTrain();
			}
			else if (this.CheckTurnOn(this._otherCreatureWorkCount))
			{
				HellTrainAnim anim = this._anim;
				int otherCreatureWorkCount = this._otherCreatureWorkCount;
				this._otherCreatureWorkCount = otherCreatureWorkCount + 1;
				anim.TurnOnLamp(otherCreatureWorkCount);
			}
			this.reduceTimer.StartTimer(HellTrain.reduceTime);
		}
	}

	private HellTrainAnim _anim;

	private Timer reduceTimer = new Timer();

	private const float _reduceTimeMin = 30f;

	private const float _reduceTimeMax = 30f;

	private int _otherCreatureWorkCount;

	private readonly float[] _AMOUNT_RECOVERY = new float[]
	{
		40f,
		80f,
		50f,
		50f
	};

	private AgentModel curAgent;
}
