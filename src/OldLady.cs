/*
 * Counter-based creature whose qliphoth counter drops each time work is released on another
 * creature, and rises again after its own work ends in a feeling state at or below Activate. While
 * observing, it listens for OnReleaseWork notices. Observation stops when a worker enters the room
 * and resumes when the work cooldown ends, so releases of other work during its own session are
 * not counted. If the counter is at zero when a worker enters, that worker gets OldLadySpecialBuf,
 * the work is cancelled and the counter is reset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OldLady : CreatureBase, IObserver
{
	private const int qliphothCounterMax = 4;

	public const string debufSound = "debuf";

	public string[] effectSound = new string[]
	{
		"effect1",
		"effect2",
		"effect3"
	};

	private OldLadyAnim _animScript;

	public OldLadyAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				// Cached after the first lookup; the as-cast leaves it null when animTarget is not
				// an OldLadyAnim.
				_animScript = (base.Unit.animTarget as OldLadyAnim);
			}
			return _animScript;
		}
	}

	private IsolateFilter stateFilter
	{
		get
		{
			return base.Unit.room.StateFilter;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		animScript.Init(unit);
		stateFilter.renderAnim.StopPlayback();
	}

	public override void ParamInit()
	{
		animScript.DisableEffect();
		base.ParamInit();
	}

	public override void OnStageStart()
	{
		ParamInit();
		SetObserver(true);
	}

	public override void OnStageEnd()
	{
		SetObserver(false);
	}

	public override void OnEnterRoom(UseSkill skill)
	{
		SetObserver(false);
		if (base.model.qliphothCounter <= 0)
		{
			SpecialSkill(skill.agent);
			skill.CancelWork();
			animScript.DisableEffect();
		}
	}

	public override void OnReleaseWork(UseSkill skill)
	{
		if (base.model.feelingState <= CreatureFeelingState.Activate)
		{
			base.model.AddQliphothCounter();
		}
	}

	public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
	{
		SetObserver(true);
	}

	private void SpecialSkill(WorkerModel target)
	{
		target.AddUnitBuf(new OldLadySpecialBuf(this));
		base.Unit.PlaySound("debuf");
		base.model.ResetQliphothCounter();
	}

	public void OnNotice(string notice, params object[] param)
	{
		// Only a CreatureModel other than this creature's own model counts, so its own release
		// never lowers the counter.
		if (notice == NoticeName.OnReleaseWork && param.Length > 0 && param[0] is CreatureModel && param[0] != (object)model)
		{
			base.model.SubQliphothCounter();
		}
	}

	public override bool HasRoomCounter()
	{
		return true;
	}

	public override void ActivateQliphothCounter()
	{
		base.ActivateQliphothCounter();
		// The int overload of Random.Range excludes the upper bound, so the index is always 0 to
		// 2.
		base.Unit.PlaySound(effectSound[UnityEngine.Random.Range(0, effectSound.Length)]);
		stateFilter.renderColor = new Color(1f, 1f, 1f, 1f);
		animScript.SetEffect();
	}

	public void SetObserver(bool activate)
	{
		if (activate)
		{
			Notice.instance.Observe(NoticeName.OnReleaseWork, this);
		}
		else
		{
			Notice.instance.Remove(NoticeName.OnReleaseWork, this);
		}
	}
}
