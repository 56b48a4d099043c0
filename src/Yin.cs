/*
 * Drives the Yin creature. When it escapes, it picks a destination on a randomly chosen opened
 * sefira and sends Yang toward the same node. While roaming, it damages units in its collision
 * list with an aura every three seconds and plays a laser attack every sixty seconds. If Yin and
 * Yang meet on one passage, both unite and vanish. If Yin alone is suppressed, a revival timer
 * starts; if both are suppressed, both die. ResetFields clears timers and flags on stage start,
 * release and return.
 */
using UnityEngine;

public class Yin : YinAndYangBase
{
    // 최대 큐리폿의 수
    private const int _MAX_QLIPHOTH = 2;

    // 오라 데미지 부여 주기 (초)
    private const float _FREQ_AURA_DMG = 3.0f;

    // 피보호금속대 발사 주기 (초)
    private const float _FREQ_CASING_LASER = 60.0f;

    // 양 꺼지고 재생성 시간 (초)
    private const float _TIME_REVIVAL = 30.0f;

    private YinAnim _animScript;
    private Yang _yangBase;

    /// <summary>
    /// Applied to each unit in the collision list on every aura pulse, whether the pulse comes from
    /// the three-second period or from a new collision.
    /// </summary>
    private readonly DamageInfo _auraDmg = new DamageInfo(RwbpType.B, 25.0f);
    public readonly DamageInfo laserExplosionDmg = new DamageInfo(RwbpType.B, 100.0f);
    public readonly float MULTIPLIER_MOVEMENT = 0.6f;

    /// <summary>
    /// The laser timer runs only while escaped and unsuppressed. The revive timer is started only
    /// by OnSuppressed, when Yang is still up.
    /// </summary>
    private Timer _laserTimer = new Timer();
    private Timer _reviveTimer = new Timer();
    /// <summary>
    /// Seconds since the last aura pulse. DamageToUnits sets it back to zero, so a collision pulse
    /// also restarts the three-second wait.
    /// </summary>
    private float _elapsedTime = 0.0f;
    /// <summary>
    /// Set when an agent with the YANG buff enters the room. It makes Escape take the branch that
    /// leaves Yin in place and sends Yang to Yin's current node.
    /// </summary>
    private bool _isEnterYang = false;

    /// <summary>
    /// Called when Yin is suppressed with no Yang present, or when Yang is already suppressed. It
    /// overwrites the negative-infinity suppressReturnTimer set while waiting for revival.
    /// </summary>
    public void Die()
    {
        _animScript.PlayAnimation("Dead");
        _laserTimer.StopTimer();
        model.suppressReturnTimer = 0.0f;
    }

    /// <summary>
    /// 오라를 발생시켜 인간 유닛들에게 데미지를 부여하고
    /// 인간 유닛을 밀쳐내는 함수
    /// </summary>
    private void DamageToUnits()
    {
        // The reset happens even with no units in range. So OnFixedUpdate fires at most one
        // periodic pulse per three seconds of accumulated time.
        _elapsedTime = 0.0f;

        // An empty list skips the sound and the aura effect entirely.
        if (UnitList.Count == 0) return;
        SoundEffectPlayer.PlayOnce(_SOUND_SRC + "YinHit", _animScript.transform.position);
        _animScript.MakeAuraEffect();
        // Officers, agents and rabbits each get their own branch. Any other object in the list is
        // ignored.
        foreach (var unit in UnitList)
        {
            // 상대에게 데미지
            if (unit is OfficerModel)
            {
                var officer = unit as OfficerModel;
                officer.TakeDamage(model, _auraDmg);
                DamageParticleEffect.Invoker(officer, _auraDmg.type, model);
            }
            else if (unit is AgentModel)
            {
                var agent = unit as AgentModel;
                agent.TakeDamage(model, _auraDmg);
                DamageParticleEffect.Invoker(agent, _auraDmg.type, model);
            }
            else if (unit is RabbitModel)
            {
                var rabbit = unit as RabbitModel;
                // A rabbit that cannot be targeted gets neither damage nor particles.
                if (!rabbit.IsAttackTargetable()) continue;

                rabbit.TakeDamage(model, _auraDmg);
                DamageParticleEffect.Invoker(rabbit, _auraDmg.type, model);
            }
        }
    }

    /// <summary>
    /// 노드 위치와, 이동하는 함수
    /// </summary>
    private MapNode SetDestination()
    {
        // One opened sefira is picked uniformly. Only its passages are considered.
        var sefiraArr = SefiraManager.instance.GetOpendSefiraList();
        var rndSefira = sefiraArr[Random.Range(0, sefiraArr.Length)];
        var passageList = new System.Collections.Generic.List<PassageObjectModel>();
        foreach (PassageObjectModel p in rndSefira.passageList)
        {
            // Kept passages are active, not vertical, NONE or isolate rooms, and have a map object
            // that is not a short hub. Yin's current passage is excluded, so the destination lies
            // on another passage.
            if (!p.isActivate) continue;
            if (SefiraMapLayer.instance.GetPassageObject(p) == null) continue;
            if (SefiraMapLayer.instance.GetPassageObject(p).type == SpaceObjectType.HUBSHORT) continue;
            if (p.type == PassageType.VERTICAL) continue;
            if (p.type == PassageType.NONE) continue;
            if (p.type == PassageType.ISOLATEROOM) continue;
            if (p == movable.currentPassage) continue;
            passageList.Add(p);
        }
        if (passageList.Count > 0)
        {
            PassageObjectModel rndPassage = passageList[Random.Range(0, passageList.Count)];
            MapNode rndMapNode = null;
            // Sorting a copy leaves the passage's own node list in its original order.
            var node = new System.Collections.Generic.List<MapNode>(rndPassage.GetNodeList());
            node.Sort(MapNode.CompareByX);
            if (node.Count > 0)
                rndMapNode = node[node.Count / 2];
            return rndMapNode;
        }
        // Null when the chosen sefira has no eligible passage. Escape passes the result straight
        // to Yang.Escape and MoveToNode.
        return null;
    }

    /// <summary>
    /// Both halves hide themselves, mark themselves suppressed and set IsUnion.
    /// </summary>
    private void UniteYinAngYang()
    {
        Unite();
        _yangBase.Unite();
    }

    public override void Unite()
    {
        base.Unite();
        // The vanish effect plays at the midpoint of both units. The flag is true when Yin is at
        // or to the right of Yang: Yin at x=2 and Yang at x=6 gives midpoint x=4 and false.
        _animScript.Vanish((Unit.transform.position + _yangBase.Unit.transform.position) / 2,
                            (Unit.transform.position.x < _yangBase.Unit.transform.position.x) ? false : true);
    }

    /// <summary>
    /// Runs as the end callback of every MoveToNode, so each arrival issues the next move and keeps
    /// Yin roaming.
    /// </summary>
    protected override void Arrive()
    {
        base.Arrive();

        MapNode movableDstMapNode = null;

        if (_yangBase == null)
        {
            movableDstMapNode = MapGraph.instance.GetCreatureRoamingPoint();
        }
        else
        {
            var curPassage = model.GetMovableNode().currentPassage;
            if (curPassage == _yangBase.model.GetMovableNode().currentPassage)
            {
                // On Yang's passage, Yin heads for the shared destination. Otherwise it moves to a
                // random node on its current passage.
                movableDstMapNode = DstNode;
            }
            else
            {
                var mapNode = curPassage.GetNodeList();
                movableDstMapNode = mapNode[UnityEngine.Random.Range(0, mapNode.Length)];
            }
        }

        MoveToNode(movableDstMapNode);
    }

    public override void Revive()
    {
        base.Revive();
        // The sixty-second laser period restarts only after the base has restored escape state and
        // full HP.
        _laserTimer.StartTimer(_FREQ_CASING_LASER);
    }

    protected override void ProcessCollision()
    {
        base.ProcessCollision();
        // Each new collision unit triggers an aura pulse at once, on top of the periodic one.
        DamageToUnits();
    }

    protected override void ResetFields()
    {
        // The base part clears the collision list and DstNode and drops the union flag.
        base.ResetFields();
        _laserTimer.StopTimer();
        _reviveTimer.StopTimer();
        _elapsedTime = 0.0f;
        _isEnterYang = false;
        // The qliphoth counter is also reset here, so a return or a new stage starts from a fresh
        // counter.
        ResetQliphothCounter();
    }

    public override void OnInit()
    {
        base.OnInit();
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        _animScript = (YinAnim)model.Unit.animTarget;
        _animScript.SetScript(this);
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ResetFields();
        // Yang is found by scanning the creature list each stage. It stays null if no Yang script
        // exists, and every Yang-dependent step checks for that.
        _yangBase = GetCreatureBase(typeof(Yang)) as Yang;
        // Restores normal facing, since the ordinary escape path sets a mirrored 1.5x scale.
        _animScript.SetScale(new UnityEngine.Vector3(1.0f, 1.0f, 1.0f));
    }

    public override void OnStageRelease()
    {
        base.OnStageRelease();
        ResetFields();
        _animScript.SetScale(new UnityEngine.Vector3(1.0f, 1.0f, 1.0f));
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);

        // An agent carrying the YANG buff sets the flag before Escape, which selects Escape's
        // stay-in-place branch.
        if (skill.agent.HasUnitBuf(UnitBufType.YANG))
        {
            _isEnterYang = true;
            Escape();
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        base.OnWorkCoolTimeEnd(oldState);

        switch (model.GetFeelingState())
        {
            case CreatureFeelingState.GOOD:
                break;
            case CreatureFeelingState.NORM:
                break;
            case CreatureFeelingState.BAD:
                // Only a BAD feeling at cooldown end lowers the qliphoth counter; GOOD and NORM do
                // nothing.
                model.SubQliphothCounter();
                break;
        }
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);

        if (!creature.IsEscaped())
        {
            return;
        }

        // 양과 만났을 경우
        if ((_yangBase != null) && 
            (!IsUnion) &&
            (model.state != CreatureState.SUPPRESSED) &&
            (_yangBase.model.state != CreatureState.SUPPRESSED) &&
            (currentPassage != null) && (_yangBase.currentPassage != null) &&
            (currentPassage == _yangBase.currentPassage) &&
            (Vector3.Distance(Unit.transform.position, _yangBase.Unit.transform.position) <= 5.0f))
        {
            // Unite sets IsUnion, so this fires once per escape until OnReturn or ResetFields
            // clears the flag.
            UniteYinAngYang();
        }

        // 오라 데미지 주기
        if (_elapsedTime >= _FREQ_AURA_DMG)
        {
            // Time is added only in frames where no pulse fires, so the pulse frame itself
            // contributes nothing to the next wait.
            DamageToUnits();
        }
        else { _elapsedTime += Time.deltaTime; }

        // 피보호 금속대 발사 주기
        if ((currentPassage != null) && (currentPassage.type != PassageType.VERTICAL) &&
            (model.state != CreatureState.SUPPRESSED) && _laserTimer.RunTimer())
        {
            // Movement is halted for the attack animation, and the timer is started again for
            // another sixty seconds.
            EnableMoving(false);
            _animScript.PlayAnimation("Attack");
            _laserTimer.StartTimer(_FREQ_CASING_LASER);
        }
        if (_reviveTimer.RunTimer())
        {
            // Plays when the thirty-second revive wait set in OnSuppressed runs out.
            _animScript.PlayAnimation("Revive");
            SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Change", _animScript.transform.position);
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        // Activating the qliphoth counter always leads to an escape.
        Escape();
    }

    public override void Escape()
    {
        base.Escape();

        if (_isEnterYang)
        {
            // This branch stores Yin's own node as the meeting point and sends Yang there. It
            // neither enables movement nor starts the laser timer.
            model.Escape();
            DstNode = model.GetCurrentNode();
            _yangBase.Escape(model.GetCurrentNode());
            _animScript.PlayAnimation("Escape");
            SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Change", _animScript.transform.position);
        }
        else
        {
            // Movement and the mirrored scale are applied before the already-escaped check. A
            // repeat call reapplies them, but returns before a new destination is chosen.
            EnableMoving(true);
            _animScript.SetScale(new UnityEngine.Vector3(-1.5f, 1.5f, 1.5f));

            if(model.IsEscaped()) { return; }
            model.Escape();
            _animScript.PlayAnimation("Escape");

            DstNode = SetDestination();

            // Yang gets the same destination, which is how the two end up on one passage and
            // unite.
            if (_yangBase != null) _yangBase.Escape(DstNode);
            MoveToNode(DstNode);
            _laserTimer.StartTimer(_FREQ_CASING_LASER);
        }
    }

    /// <summary>
    /// 막는 함수가 아닌, True를 반환(오직 이동만 가능하게)
    /// </summary>
    public override bool UniqueMoveControl()
    {
        return true;
    }

    public override bool OnAfterSuppressed()
    {
        return true;
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        model.ClearCommand();

        // A united Yin skips all death and revival handling, including stopping the laser timer.
        if (IsUnion) return;

        if (_yangBase != null)
        {
            // If both are suppressed, both die. Otherwise Yin stays down on a negative-infinity
            // return timer until the thirty-second revive timer expires.
            if (_yangBase.model.state == CreatureState.SUPPRESSED)
            {
                Die();
                _yangBase.Die();
            }
            else
            {
                _animScript.PlayAnimation("DeathBrink");
                SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Dead1", _animScript.transform.position);
                model.suppressReturnTimer = System.Single.NegativeInfinity;
                _reviveTimer.StartTimer(_TIME_REVIVAL);
            }
        }
        else
        {
            Die();
        }
        // Reached in every case except union, so no laser fires while Yin is down.
        _laserTimer.StopTimer();
    }

    public override void OnReturn()
    {
        base.OnReturn();
        // By this point the base OnReturn has cleared IsUnion and reactivated the hidden object.
        // ResetFields then clears the rest.
        _animScript.SetScale(new UnityEngine.Vector3(1.0f, 1.0f, 1.0f));
        _animScript.PlayAnimation("Return");
        ResetFields();
    }
}
