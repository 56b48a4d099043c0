/*
 * Drives a creature whose counter falls while no camera sees its containment room during work,
 * rises after work depending on the result, and, once activated, kills the worker and breaks out.
 * During work, each fixed update rechecks the room camera. The first unseen tick subtracts one at
 * once, and later unseen ticks subtract again every ten seconds; being seen stops the timer. The
 * same camera state feeds the work-probability hook. Once escaped and unseen, the creature damages
 * its current passage every three seconds and then jumps to a random passage holding a living,
 * targetable agent. ParamInit clears the flags and resets the counter on return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BloodyTree : CreatureBase
{
    //===[Tree of Paths]==========
    private const int MaxQliphothCount = 3;
    private const float QliphothCounterSubDelay = 10f;
    //===[Work Values]======
    private Timer _counterSubTimer = new Timer();
    //===[Related with Util Inspector]
    private CreatureCameraUtil.CreatureCameraUtil nonEscapedUtil;
    private CreatureCameraUtil.CreatureCameraUtil escapedUtil;
    //===[State Values]=====
    private bool _shouldAddQliphothCounter = false;
    /// <summary>
    /// Last result of the room camera check, refreshed on room entry and on every in-work tick, and
    /// read by TranformWorkProb.
    /// </summary>
    private bool _prevCameraState_NonEscaped = false;
    //===[Move Values]======
    private bool _shouldMove = false;
    private Timer _attackTimer = new Timer();
    private const float _attackDelay = 3f;
    private const int _damageMin = 150;
    private const int _damageMax = 150;
    /// <summary>
    /// Min and max are both 150, so every hit uses a single fixed B value.
    /// </summary>
    private DamageInfo damageInfo = new DamageInfo(RwbpType.B, _damageMin, _damageMax);

    public BloodyTreeAnim AnimScript => Unit.animTarget as BloodyTreeAnim;

    // FeelingState가 Work를 처리할 수 있는 최대 횟수
    private int MaxWork => model.metaInfo.feelingStateCubeBounds.GetLastBound();

    public BloodyTree()
    {

    }

    private const string DebugPrefix = "<color=#AA0000>[BloodyTree]</color> ";
    public static void Log(string log)
    {
        Debug.Log(DebugPrefix + log);
    }
    //===========[OverRided Methods]===============
    public override void ParamInit()
    {
        _shouldAddQliphothCounter = false;
        _shouldMove = false;
        model.ResetQliphothCounter();
    }
    public override void OnViewInit(CreatureUnit unit)
    {
        AnimScript.SetScript(this);
    }
    public void SetUtilInspector(CreatureCameraUtil.CreatureCameraUtil_Inspector nonEscaped, CreatureCameraUtil.CreatureCameraUtil_Inspector escaped)
    {
        // Both utils wrap the same model with different inspector settings; they must exist before
        // OnEnterRoom, OnFixedUpdateInSkill or UniqueEscape, which dereference them.
        nonEscapedUtil = new CreatureCameraUtil.CreatureCameraUtil(model, nonEscaped);
        escapedUtil = new CreatureCameraUtil.CreatureCameraUtil(model, escaped);
    }
    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
    }
    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
        // Seeds the camera state at room entry, so the work probability uses the current view
        // before the first in-work tick.
        _prevCameraState_NonEscaped = nonEscapedUtil.CheckCamera();
    }
    public override void OnFixedUpdateInSkill(UseSkill skill)
    {
        base.OnFixedUpdateInSkill(skill);
        _prevCameraState_NonEscaped = nonEscapedUtil.CheckCamera();
        if (!_prevCameraState_NonEscaped)
        {
            // Not Checked By Camera
            // Run Timer
            if (!_counterSubTimer.started)
            {
                // Just Started
                model.SubQliphothCounter();
                _counterSubTimer.StartTimer(QliphothCounterSubDelay);
            }
            else if (_counterSubTimer.RunTimer())
            {
                Log("Timer Runned");
                model.SubQliphothCounter();
                _counterSubTimer.StartTimer(QliphothCounterSubDelay);
            }
        }
        else
        {
            // Stop Timer
            if(_counterSubTimer.started)
            {
                Log("Timer Stopped");
                _counterSubTimer.StopTimer();
            }
        }
    }
    public override void ActivateQliphothCounter()
    {
        // The worker is killed only while the creature is being worked on; an invincible agent
        // survives, but the escape still happens.
        if (model.state == CreatureState.WORKING)
        {
            if (model.currentSkill != null)
            {
                AgentModel curAgent = model.currentSkill.agent;

                if (!curAgent.invincible)
                {
                    KillWorker(curAgent, true);
                    curAgent.Die();
                }
            }

        }

        Escape();

    }
    public override void Escape()
    {
        Log("Escaped");
        _shouldMove = true;
        model.Escape();
        AnimScript.Escape();
    }
    public override float TranformWorkProb(float originWorkProb)
    {
        // By Camera
        if (!_prevCameraState_NonEscaped)
        {
            // An unseen room turns every work attempt into a failure.
            return 0;
        }
        return originWorkProb;
    }
    public override void OnReturn()
    {
        base.OnReturn();
        // Param Init
        ParamInit();
        // Anim Init
        AnimScript.ResetAnim();
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        // Example: a GOOD result after a full-success work adds two here and one more below, three
        // in all; BAD adds nothing here but still lets the pending bonus through.
        switch (oldState)
        {
            case CreatureFeelingState.GOOD:
                model.AddQliphothCounter();
                model.AddQliphothCounter();
                break;
            case CreatureFeelingState.NORM:
                model.AddQliphothCounter();
                break;
            case CreatureFeelingState.BAD:
                break;
            default:
                break;
        }

        if (_shouldAddQliphothCounter)
        {
            _shouldAddQliphothCounter = false;
            model.AddQliphothCounter();
        }
    }
    public override void OnWorkClosed(UseSkill skill, int successCount)
    {
        // The bonus needs the success count to equal exactly the last feeling-state bound.
        if (successCount == MaxWork)
        {
            _shouldAddQliphothCounter = true;
        }
    }
    public void KillWorker(WorkerModel target, bool makeEffect = false)
    {
        Log($"Kill : {target.GetUnitName()}");

        if (makeEffect)
        {
            AnimScript.MakeTree(target);
        }

        // The worker's view object is hidden after the optional tree effect.
        target.GetWorkerUnit().gameObject.SetActive(false);

        // Sound Make
        SoundEffectPlayer player = SoundEffectPlayer.PlayOnce(GetSkillSoundSrc(), target.GetCurrentViewPosition());
        player.src.rolloffMode = AudioRolloffMode.Linear;

    }

    public override void UniqueEscape()
    {
        bool state = escapedUtil.CheckCamera();
        // While the escaped camera sees it, the creature neither attacks nor moves, and the attack
        // timer is not run.
        if (!state)
        {
            // On each attack tick it hits its current passage, restarts the three-second delay and
            // requests a jump, so every hit is followed by a relocation.
            if (_attackTimer.RunTimer())
            {
                if (currentPassage != null)
                {
                    MakeDamage(currentPassage);
                }
                _attackTimer.StartTimer(_attackDelay);
                _shouldMove = true;
            }

            if (_shouldMove)
            {
                PassageObjectModel destinationPassage;
                // The jump happens only when some opened department's passage holds a qualifying
                // agent.
                if (CheckTeleportState(out destinationPassage))
                {
                    if (destinationPassage != null)
                    {
                        Teleport(destinationPassage);
                    }
                }
            }
        }

    }

    private MapNode GetRandomNode(PassageObjectModel passage)
    {
        MapNode[] nodes = passage.GetNodeList();
        // Integer Random.Range excludes the upper bound, so any index from 0 to Length-1 can be
        // picked.
        return nodes[UnityEngine.Random.Range(0, nodes.Length)];
    }
    private bool CheckTeleportState(out PassageObjectModel passage)
    {
        passage = null;
        // 만약 해당 passage에 agent가 존재하고, 해당 agent가 attackTargetable 상태이면
        var loop1 = new List<PassageObjectModel>();
        var loopArr = new List<PassageObjectModel>();
        foreach (Sefira sefira in SefiraManager.instance.GetOpendSefiraList())
        {
            loopArr.AddRange(sefira.passageList);
        }

        // Moving entries out at random positions shuffles the passages, so the choice among
        // occupied ones varies.
        while (loopArr.Count != 0)
        {
            var node = loopArr[UnityEngine.Random.Range(0, loopArr.Count)];
            loopArr.Remove(node);
            loop1.Add(node);
        }

        // The break leaves only the inner loop, so scanning continues and the last qualifying
        // passage in the shuffled order is the one returned.
        foreach (var loop in loop1)
        {
            foreach (var node in loop.GetEnteredTargets())
            {
                UnitModel unit = node.GetUnit();
                // Only a living, attack-targetable agent attracts the jump; other units in a
                // passage are ignored.
                if (unit is WorkerModel worker && unit is AgentModel agent && !agent.IsDead() && unit.IsAttackTargetable())
                {
                    passage = loop;
                    break;
                }
            }
        }

        return passage != null;
    }
    private void Teleport(PassageObjectModel passage)
    {
        Log("teleport");

        // Timer Init
        _attackTimer.StopTimer();

        // MapNode = 이동 시킬 Position
        MapNode node = GetRandomNode(passage);

        Log(node.GetPosition().ToString());
        // Set node to mapNode
        model.SetCurrentNode(node);
        // Set Sefira To Location
        Sefira chn = SefiraManager.instance.GetSefira(node.GetAttachedPassage().GetSefiraName());
        // The department fields are rewritten from the passage that owns the new node, so they
        // match the new position.
        model.sefira = chn;
        model.sefiraNum = chn.indexString;

        // Timer Init
        _attackTimer.StartTimer(_attackDelay);

        // set false
        _shouldMove = false;
    }

    private void MakeDamage(PassageObjectModel passage)
    {
        // The targets are iterated from a copy, so any change to the passage's own collection
        // during damage cannot disturb the loop.
        List<MovableObjectNode> nodeList = new List<MovableObjectNode>(passage.GetEnteredTargets());
        foreach (MovableObjectNode node in nodeList)
        {
            UnitModel unit = node.GetUnit();
            // Every targetable unit is hit, workers or not, but only workers killed by the hit get
            // the tree effect and sound.
            if (unit.IsAttackTargetable())
            {
                bool isWorker = unit is WorkerModel;
                unit.TakeDamage(model, damageInfo);
                DamageParticleEffect effect = DamageParticleEffect.Invoker(unit, damageInfo.type, model);
                if (isWorker && (unit as WorkerModel).IsDead())
                {
                    KillWorker(unit as WorkerModel, true);
                }

            }
        }
    }

    public override bool OnAfterSuppressed()
    {
        AnimScript.Dead();
        // Plays the death sound, and returning true reports the suppression handled.
        MakeSound("Tree_Dead");
        return true;
    }
    public override SoundEffectPlayer MakeSound(string src)
    {
        string path = string.Empty;
        SoundEffectPlayer player = null;

        path = GetSoundSrc(src);
        // An empty path plays nothing and returns null; the overload below also sets the rolloff
        // on a played sound.
        if (!path.Equals(string.Empty))
        {
            player = SoundEffectPlayer.PlayOnce(path, movable.GetCurrentViewPosition());
        }

        return player;
    }
    public override SoundEffectPlayer MakeSound(string src, AudioRolloffMode mode)
    {
        string path = string.Empty;
        SoundEffectPlayer player = null;

        path = GetSoundSrc(src);
        if (!path.Equals(string.Empty))
        {
            player = SoundEffectPlayer.PlayOnce(path, movable.GetCurrentViewPosition());
            player.src.rolloffMode = mode;
        }

        return player;
    }

    public string GetSoundSrc(string key)
    {
        string soundSrc = string.Empty;
        // A missing key is logged, and an empty path is returned.
        if (!model.metaInfo.soundTable.TryGetValue(key, out soundSrc))
            Log("Failed To load Sound src : " + key);

        return soundSrc ?? string.Empty;
    }
    public string GetSkillSoundSrc()
    {
        string tmp = "Tree_Prefix_";
        // A coin flip picks prefix 0 or 1, that key's path is looked up, and a random digit from 1
        // to 4 is appended, for example the path for "Tree_Prefix_1" followed by "3".
        tmp += (Prob(50)) ? "0" : "1";
        tmp = GetSoundSrc(tmp);
        tmp += UnityEngine.Random.Range(1, 5);
        return tmp;
    }

    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        // Every hit is accepted, whatever the attacker or damage.
        return true;
    }
}
