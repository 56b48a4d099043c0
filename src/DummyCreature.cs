/// <summary>
/// Drives a tutorial creature: a work whose skill type id is 4 sets a flag, each later work
/// cool-down end then lowers the qliphoth counter, and the counter's activation triggers Escape,
/// which walks the creature to its entry node and sends a tutorial arrival notice. Flags and
/// counter reset at stage start and on return.
/// </summary>
public class DummyCreature : CreatureBase
{
    private bool _workInit;
    private bool _gonnaEscape;

    public override void ParamInit()
    {
        base.ParamInit();
        // Clearing this re-arms the one-time forced failure in ForcelyFail.
        _workInit = false;
        _gonnaEscape = false;
        model.ResetQliphothCounter();
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        if (skill.skillTypeInfo.id == 4)
        {
            // Only marks the escape; the counter drops later, in OnWorkCoolTimeEnd.
            _gonnaEscape = true;
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }

    public override void Escape()
    {
        base.Escape();
        model.Escape();
        MakeMovement();
    }

    private void MakeMovement()
    {
        MapNode entryNode = model.entryNode;
        model.MoveToNode(entryNode);
        CreatureCommand command = model.GetCurrentCommand();
        // Attached to the move just issued, so OnArrived fires when the entry node is reached.
        command.SetEndCommand(OnArrived);
    }

    private void OnArrived()
    {
        Notice.instance.Send(NoticeName.OnTutorialCreatureArrived, new object[0]);
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        base.OnWorkCoolTimeEnd(oldState);
        if (_gonnaEscape)
        {
            model.SubQliphothCounter();
        }
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        model.CheckNearWorkerEncounting();
    }

    public override bool ForcelySuccess(UseSkill skill)
    {
        // Only the second work of tutorial step 1 escapes forced success.
        if (GlobalGameManager.instance.gameMode == GameMode.TUTORIAL && GlobalGameManager.instance.tutorialStep == 1 && skill.workCount == 2)
        {
            return false;
        }
        return true;
    }

    public override bool ForcelyFail(UseSkill skill)
    {
        if (GlobalGameManager.instance.gameMode == GameMode.TUTORIAL && GlobalGameManager.instance.tutorialStep == 1 && skill.workCount == 2 && !_workInit)
        {
            _workInit = true;
            return true;
        }
        return base.ForcelyFail(skill);
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }
}
