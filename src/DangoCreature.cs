/*
 * Drives a creature whose whole state is a Level from ZERO to THIRD, with each level fixing max
 * HP, movement multiplier, attack range and attack pattern. While contained, qliphoth counter
 * values move it between ZERO and FIRST, and worker deaths reported through Notice lower the
 * counter. Escape puts it at FIRST, and UniqueEscape then walks it toward the nearest worker
 * corpse or a random roaming node and attacks units in range. Workers it kills or stands over are
 * eaten through EatenCollapse, and every third eaten unit raises the level, while HP falling under
 * the lower level's maximum drops it again. Every level change goes through the DangoLevel setter,
 * which calls OnChangeDangoLevel before storing the new value.
 */
using UnityEngine;

using Random = UnityEngine.Random;
using System.Collections.Generic;
using System;

public class DangoCreature : CreatureBase, IObserver
{
    public const string DebugPrefix = "<color=#FFFF33>[DangoCreature]</color> ";

    /// <summary>
    /// Keys looked up in model.metaInfo.soundTable by GetSoundSrc; a key missing from the table
    /// plays nothing.
    /// </summary>
    public static class SoundKey
    {
        public static string Change1 = "Change1";
        public static string Change2 = "Change2";
        public static string Default = "Default";
        public static string LevelDown = "LevelDown";
        public static string LevelUp = "LevelUp";
        public static string Lv1_Attack = "Lv1_Attack";
        public static string Lv2_Attack = "Lv2_Attack";
        public static string Lv3_Attack = "Lv3_Attack";
        public static string Lv3_Skill = "Lv3_Skill";
        public static string Voice1 = "Voice1";
        public static string Voice2 = "Voice2";
    }

    /// <summary>
    /// Each value also serves as the index into _hpMax and _movementScale, so both arrays must keep
    /// one entry per level in this order.
    /// </summary>
    public enum Level
    {
        ZERO = 0, FIRST = 1, SECOND = 2, THIRD = 3
    }

    private class ReadMapException : Exception
    {
        public string log = string.Empty;
        public int caseValue = -1;
        public ReadMapException() { }
    }

    // 초기 큐리피스 1개일 때 카운터 (raw = 2)
    public const int QCountMax = 2;
    // FIRST에서 SECOND로 올라가기 위한 먹은 양
    public const int CollapseEatCount = 3;
    // 예경부 직원 수
    private const int _workerDeadQliphothCount = 10;
    // 공격 대기시간
    private const float _attackDelayMin = 0.5f;
    private const float _attackDelayMax = 1f;
    // 공격 확률 (%)
    private const int _lv3_SkillProb = 30;
    // 사운드 재생 주기
    private const float _escapeSoundFreqMin = 20;
    private const float _escapeSoundFreqMax = 30;

    /// <summary>
    /// Each read draws a new value between 20 and 30 seconds, used as the wait before the next
    /// escape loop sound.
    /// </summary>
    private float EscapedSoundFreq
    {
        get { return UnityEngine.Random.Range(_escapeSoundFreqMin, _escapeSoundFreqMax); }
    }

    // 공격 가능 사거리
    private float CheckRange
    {
        get
        {
            // Range grows from 4 at FIRST to 8 at SECOND and THIRD, and ZERO gives 0;
            // GetAttackTarget compares against this value squared, e.g. 64 at SECOND.
            switch (DangoLevel)
            {
                case Level.FIRST: return 4;
                case Level.SECOND: return 8;
                case Level.THIRD: return 8;
                default: return 0;
            }
        }
    }

    private float AttackDelay
    {
        get
        {
            // FIRST waits a fixed 0.2 seconds between attacks; other levels draw a new random
            // delay from 0.5 to 1 second on each read.
            if (DangoLevel== Level.FIRST)
            {
                return 0.2f;
            }

            return Random.Range(_attackDelayMin, _attackDelayMax);
        }
    }
    
    /// <summary>
    /// 큐리피스의 유일한 상태값
    /// </summary>
    private Level _dangoLevel;
    /// <summary>
    /// The private setter ignores an assignment of the current level; otherwise it calls
    /// OnChangeDangoLevel with whether the level rises and only then stores the value, so the
    /// handler still sees the old level in _dangoLevel.
    /// </summary>
    public Level DangoLevel
    {
        get { return _dangoLevel; }

        private set
        {
            if(_dangoLevel != value)
            {
                OnChangeDangoLevel(_dangoLevel < value, value);
                _dangoLevel = value;
            }
        }
    }
    
    // 애니메이션 처리
    private DangoCreatureAnim _animScript;
    /// <summary>
    /// Assigned in OnViewInit from the unit's animTarget; level changes, attacks and trample checks
    /// all go through it, so they need the view to be initialised first.
    /// </summary>
    public DangoCreatureAnim AnimScript
    {
        get { return _animScript; }
        private set { _animScript = value; }
    }

    // 체력 수치
    private readonly int[] _hpMax = new[] { 0, 500, 1000, 2000 };
    // 이동 배율
    private readonly float[] _movementScale = new[] { 1f, 2f, 1.5f, 1f };

    /// <summary>
    /// Resets per-stage state in turn (eaten units and the eat countdown, the qliphoth counter, the
    /// ten-death countdown and the dead list), then subscribes to the agent and officer death
    /// notices that OnStageEnd removes again.
    /// </summary>
    public override void OnStageStart()
    {
        base.OnStageStart();
        _eatenUnit.Clear();
        _eatenCount = CollapseEatCount;

        model.ResetQliphothCounter();
        _currentAgentDead = _workerDeadQliphothCount;
        ParamInit();
        deadList.Clear();
        Notice.instance.Observe(NoticeName.OnAgentDead, this);
        Notice.instance.Observe(NoticeName.OnOfficerDie, this);
    }

    public override void OnStageEnd()
    {
        ParamInit();
        deadList.Clear();
        Notice.instance.Remove(NoticeName.OnAgentDead, this);
        Notice.instance.Remove(NoticeName.OnOfficerDie, this);
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        AnimScript = unit.animTarget as DangoCreatureAnim;
        AnimScript.SetScript(this);
        // Runs after AnimScript is set because dropping the level to ZERO calls
        // OnChangeDangoLevel, which drives the animator.
        ParamInit();
    }

    /// <summary>
    /// Destroys any escape loop sound still alive, clears the corpse and roaming targets and
    /// pending commands, and returns to ZERO; the level change only fires when the level was not
    /// already ZERO.
    /// </summary>
    public override void ParamInit()
    {
        if (_escapedSound != null)
        {
            if (_escapedSound.gameObject != null)
            {
                GameObject.Destroy(_escapedSound.gameObject);
            }
            _escapedSound = null;
        }
        destDead = null;
        destNode = null;
        model.ClearCommand();
        DangoLevel = Level.ZERO;
    }

    #region QCounter 변경

    /// <summary>
    /// Entering the room with an agent below full HP lowers the qliphoth counter in OnEnterRoom.
    /// </summary>
    private bool CheckEnterState(UseSkill skill)
    {
        return skill.agent.hp < skill.agent.maxHp;
    }

    /// <summary>
    /// True when the agent died during the work; OnReleaseWork then lowers the counter.
    /// </summary>
    private bool CheckExitState(UseSkill skill)
    {
        return skill.agent.IsDead();
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);

        if(CheckEnterState(skill))
        {
            model.SubQliphothCounter();
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        
        if(CheckExitState(skill))
        {
            model.SubQliphothCounter();
        }
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        base.OnWorkCoolTimeEnd(oldState);

        // A work that ended with a BAD feeling lowers the counter once its cooldown finishes.
        if(oldState == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    /// <summary>
    /// Brings the creature back to the contained state: animation, counter and death countdown are
    /// reset, then ParamInit sets ZERO.
    /// </summary>
    public override void OnReturn()
    {
        AnimScript.ResetAnim();
        model.ResetQliphothCounter();
        _currentAgentDead = _workerDeadQliphothCount;
        ParamInit();
    }

    /// <summary>
    /// 카운터 감소 시도시 불리는 함수 / 예경부에 의해서 호출됨
    /// </summary>
    public override void ReducedQliphothCounter()
    {
        CheckQliphothCounter();
    }

    /// <summary>
    /// 예경부가 작업 시작후 카운터 증가시 불리는 함수
    /// </summary>
    public override void AddedQliphothCounter()
    {
        CheckQliphothCounter();
    }

    /// <summary>
    /// Maps the counter to a contained level only while not escaped: 2 gives ZERO and 1 gives
    /// FIRST, so a counter lowered from 2 to 1 triggers the FIRST level change. A counter of 0
    /// changes nothing here, and other values are not handled.
    /// </summary>
    private void CheckQliphothCounter()
    {
        if (!model.IsEscaped())
        {
            switch (model.qliphothCounter)
            {
                #region 1상 -> 2상
                case 2:
                    DangoLevel = Level.ZERO;
                    break;
                #endregion

                #region 2상 -> 3상
                case 1:
                    DangoLevel = Level.FIRST;
                    break;
                #endregion

                #region 3상 -> 4상
                case 0:
                    break;
                #endregion
            }
        }
    }

    private void OnChangeDangoLevel(bool isAscend, Level level)
    {

        // An attack in progress is ended first, which also starts the attack delay timer.
        if (IsAttacking())
            EndAttack();

        int animParam = (int)level;
        // Rising levels play on the LevelChange animator layer and falling ones on Reduce, with
        // the level number as the parameter.
        string layer = isAscend ? "LevelChange" : "Reduce";
        AnimScript.SetLevel(layer, animParam);

        // 체력 갱신
        model.baseMaxHp = GetMaxHp(level);
        // HP is refilled to the new maximum only on the way up; on the way down the current HP is
        // kept while the maximum shrinks.
        if (isAscend)
        {
            model.hp = model.baseMaxHp;
        }

        // 이동력 갱신
        float prev = _movementScale[animParam];
        float cur = _movementScale[animParam];

        // _dangoLevel still holds the previous level here because the setter assigns it after
        // this handler, so levels may change by more than one step.
        prev = _movementScale[(int)_dangoLevel];

        // The model's multiplier is rescaled rather than overwritten: ZERO to FIRST multiplies it
        // by 2/1, FIRST to SECOND by 1.5/2 = 0.75, and SECOND to FIRST by 2/1.5.
        model.movementScale = model.movementScale * cur / prev;

        // 사운드 갱신
        if (isAscend)
        {
            // Reaching FIRST plays both transformation sounds; SECOND or THIRD play LevelUp, one
            // random voice, and then a second voice fixed per level (Voice1 at SECOND, Voice2 at
            // THIRD).
            if (level == Level.FIRST)
            {
                MakeSound(SoundKey.Change1);
                MakeSound(SoundKey.Change2);
            }
            else
            {
                MakeSound(SoundKey.LevelUp);

                if (UnityEngine.Random.value <= 0.5f)
                    MakeSound(SoundKey.Voice1);
                else
                    MakeSound(SoundKey.Voice2);

                if (level == Level.SECOND)
                    MakeSound(SoundKey.Voice1);
                else if (level == Level.THIRD)
                    MakeSound(SoundKey.Voice2);
            }
        }
        else
        {
            // A drop plays LevelDown except when falling to ZERO.
            if (level != Level.ZERO)
                MakeSound(SoundKey.LevelDown);
        }
    }

    private int GetMaxHp(Level level)
    {
        int index = (int)level;
        int result = GetMaxHp(index);
        return result;
    }
    /// <summary>
    /// Clamps the index into the table, so -1 yields 0 and any value of 4 or more yields 2000;
    /// OnTakeDamage passes the level minus one and relies on this.
    /// </summary>
    private int GetMaxHp(int level)
    {
        int index = level;
        if (index < 0)
            index = 0;
        else if (index >= _hpMax.Length)
            index = _hpMax.Length - 1;

        int result = _hpMax[index];
        return result;
    }

    #endregion



    // 탈옥
    public override void ActivateQliphothCounter()
    {
        Escape();
    }

    public override void Escape()
    {
        DangoLevel = Level.FIRST;

        model.Escape();

        MakeRandomMovement();

        // Repeats the refill because the setter skips everything when the level was already FIRST;
        // the eat countdown also restarts at 3.
        model.baseMaxHp = GetMaxHp(DangoLevel);
        model.hp = model.baseMaxHp;
        _eatenCount = CollapseEatCount;

        MakeEscapeDefaultSound();
    }

    /// <summary>
    /// Clears both movement targets and pending commands as well as halting, so the next
    /// MakeRandomMovement chooses fresh targets.
    /// </summary>
    private void StopMovement()
    {
        destDead = null;
        destNode = null;
        model.ClearCommand();
        movable.StopMoving();
    }

    /// <summary>
    /// EatenCollapse deactivates an eaten worker's unit object, so an inactive object means the
    /// targeted corpse is gone. While walking, the walk is cancelled and a new one chosen; while
    /// standing, only the target is replaced by the nearest remaining corpse.
    /// </summary>
    private void CheckDeadAvailable()
    {
        var dest = destDead as WorkerModel;
        if (dest == null) return;
        if (!dest.GetWorkerUnit().gameObject.activeInHierarchy)
        {
            if (movable.IsMoving())
            {
                StopMovement();
                MakeRandomMovement();
            }
            else
            {
                destDead = GetNearestCollapse();
            }
        }
    }

    /// <summary>
    /// 랜덤한 방향으로 이동...
    /// </summary>
    private void MakeRandomMovement()
    {
        // A creature with no HP stops instead of choosing a destination.
        if (model.hp <= 0) { StopMovement(); return; }
        CheckDeadAvailable();

        // 근처에 먹힌 직원이 없으면 다음 먹힌 직원으로..
        if (destDead == null || destDead.GetMovableNode() == null)
            destDead = GetNearestCollapse();

        // 먹힌 직원이 있으면 걔한테 이동해애해..
        if (destDead != null)
        {
            var dest = destDead.GetMovableNode();
            model.MoveToMovable(dest);
            CreatureCommand lastcmd = model.GetCreatureCurrentCmd();
            // When the walk to the corpse ends, this method runs again, so the creature chains
            // from corpse to corpse.
            lastcmd.SetEndCommand(MakeRandomMovement);
        }
        else
        {
            if (destNode != null)
            {
                // Reaching the roaming node clears it through StopMovement, and the nested call
                // then picks a new random node.
                if (model.GetCurrentNode() == destNode)
                {
                    StopMovement();
                    MakeRandomMovement();
                }
            }
            else
            {
                destNode = GetRandomMoveNode();
            }
            // 먹힌 직원이 없으면 랜덤 이동으로..
            model.MoveToNode(destNode);
        }
    }

    // 탈옥 중 행동
    public override void UniqueEscape()
    {
        // Runs the escape behaviour in a fixed order: a creature with no HP only stops; otherwise
        // nearby encounters are checked and workers from the current passage's corpse list lying
        // under the body are eaten before any attack logic.
        if (model.hp <= 0) { StopMovement(); return; }
        model.CheckNearWorkerEncounting();
        var passage = movable.GetPassage();
        CheckCollapseTrample(GetCollapse(passage));

        // 공격 타이밍 대기 중이면
        if (_attackDelay.started)
        {
            _attackDelay.RunTimer();
        }
        else
        {
            if (!IsAttacking())
            {
                if (!movable.IsMoving())
                {
                    StopMovement();
                    MakeRandomMovement();
                }

                CheckAttackTarget();
            }
            else
            {
                StopMovement();
            }
        }

        // When the timer runs out, the escape loop sound plays again and MakeEscapeDefaultSound
        // restarts the timer.
        if (_escapedSoundFreqTimer.RunTimer())
        {
            MakeEscapeDefaultSound();
        }
        CheckDeadAvailable();
    }


    #region 공격 대상 관련 ==========================================================================
    /// <summary>
    /// 큐리피스의 주변에 있는 유닛
    /// </summary>
    /// <returns>큐리피스의 주변에 있는 유닛</returns>
    private List<UnitModel> GetNearUnits()
    {
        // Collects units that entered the creature's passage, skipping those with no HP, agents
        // that are not activated and the creature itself; a node with no passage gives an empty
        // list.
        List<UnitModel> result = new List<UnitModel>();

        PassageObjectModel passage = model.GetMovableNode().GetPassage();
        if (passage == null) return result;

        MovableObjectNode[] nodes = passage.GetEnteredTargets(model.GetMovableNode());
        foreach (var node in nodes)
        {
            // 살아있지 않으면 제외
            UnitModel unit = node.GetUnit();
            if (unit.hp <= 0) continue;

            // 가드 쓰려고 깔았고, 관찰 중 아닌 직원은 제외
            if (unit is WorkerModel && unit is AgentModel && !(unit as AgentModel).activated) continue;

            // 자기 자신은 일단 제외.. 나중에 말썽부릴 수 있음
            if (unit == model) continue;

            result.Add(unit);
        }
        return result;
    }
    private float GetViewDist(UnitModel unit)
    {
        // float.MaxValue is returned for a null unit or when reading a view position throws, so
        // such units never win in GetNearestCollapse.
        float result = float.MaxValue;

        if (unit == null) return result;

        try
        {
            Vector3 unitPosition = unit.GetCurrentViewPosition();
            Vector3 dangoPosition = model.GetCurrentViewPosition();

            result = (Vector3.Distance(unitPosition, dangoPosition));
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("dango dead dist error : " + e);
        }

        return result;
    }
    private UnitModel GetNearestCollapse()
    {
        UnitModel result = null;

        // Corpses 10000 or more away are never chosen. At THIRD the search is skipped and null
        // returned, so the creature only roams.
        float min = 10000;
        if (DangoLevel == Level.THIRD)
            return result;

        List<UnitModel> all = new List<UnitModel>(GetAllCollapse());
        foreach (UnitModel unit in all)
        {
            float cur = GetViewDist(unit);

            if (cur < min)
            {
                result = unit;
                min = cur;
            }
        }
        return result;
    }
    private List<UnitModel> GetAllCollapse()
    {
        // Gathers corpses from every opened area by passing each Sefira to GetSefiraCollapse.
        var area = PlayerModel.instance.GetOpenedAreaList();
        List<UnitModel> result = new List<UnitModel>();
        
        foreach (Sefira sefira in area)
        {
            List<UnitModel> cur = GetSefiraCollapse(sefira);
            result.AddRange(cur);
        }

        return result;
    }
    private List<UnitModel> GetSefiraCollapse(Sefira sefira)
    {
        var passages = sefira.passageList;
        List<UnitModel> result = new List<UnitModel>();

        // Only active, non-isolated passages whose view object exists and whose type is not
        // VERTICAL, NONE or ISOLATEROOM are searched.
        foreach (PassageObjectModel passage in passages)
        {
            // 활성화 되어있지 않으면 넘어가기
            if (!passage.isActivate)
                continue;
            // Isolate 이면 넘어가기
            if (passage.IsIsolate())
                continue;

            // 뷰가 초기화 되지 않았으면 다음으로
            if (SefiraMapLayer.instance.GetPassageObject(passage) == null)
                continue;

            // Vertical 타입은 죽은 사원 체크 안함..
            if (passage.type == PassageType.VERTICAL) continue;

            // None 타입은 걍 넘김.. (걔는 Door가 분리되어 있음)
            if (passage.type == PassageType.NONE) continue;

            // 격리실 또 넘김
            if (passage.type == PassageType.ISOLATEROOM) continue;


            List<UnitModel> cur = GetCollapse(passage);
            result.AddRange(cur);
        }

        return result;
    }
    private List<UnitModel> GetCollapse(PassageObjectModel passage)
    {
        List<UnitModel> result = new List<UnitModel>();

        if (passage == null) return result;

        // Only WorkerModel units whose worker unit object exists and is active are returned; eaten
        // workers have their object deactivated and so drop out.
        MovableObjectNode[] nodes = passage.GetDeletedUnits();
        foreach (var node in nodes)
        {
            UnitModel unit = node.GetUnit();

            if (unit is WorkerModel)
            {
                WorkerModel worker = unit as WorkerModel;
                if (worker.GetWorkerUnit() != null && worker.GetWorkerUnit().gameObject.activeInHierarchy)
                {
                    result.Add(unit);
                }
            }
        }

        return result;
    }
    /// <summary>
    /// Narrows GetNearUnits to units that report themselves attackable, are neither the creature
    /// nor inactive agents, appear once, and lie within CheckRange. At FIRST, for example, a
    /// squared distance of 25 exceeds 16 and the unit is skipped.
    /// </summary>
    private List<UnitModel> GetAttackTarget()
    {
        var result = new List<UnitModel>();
        var near = GetNearUnits();

        foreach (var item in near)
        {
            // 선이 직선이 아니거나.. 뭐.. 기타 등등..
            if (!item.IsAttackTargetable())
                continue;

            // 자기 자신은 일단 제외.. 나중에 말썽부릴 수 있음
            if (item == model)
                continue;

            if (item is WorkerModel)
            {
                var worker = item as WorkerModel;
                if (worker is AgentModel && !(worker as AgentModel).activated)
                    continue;
            }

            if (result.Contains(item))
                continue;

            if (item.GetMovableNode().GetDistanceDouble(movable)
                > CheckRange * CheckRange)
                continue;

            result.Add(item);
        }

        return result;
    }
    #endregion ========================================================================================

    #region Dango 능력 관련 ==========================================================================
    // 유저 혼란 -> 삼킨 직원 팝!!
    public void EatenCollapse(UnitModel unit)
    {
        // A unit counts only once per stage because _eatenUnit is cleared only in OnStageStart.
        if (_eatenUnit.Contains(unit))
            return;

        // 3단계일 때는 먹혔다고 표시하지 않음
        if (DangoLevel == Level.THIRD) return;

        _eatenUnit.Add(unit);
        // Any eaten unit counts down from 3, but only workers are hidden and get a gut effect.
        _eatenCount--;

        if (unit is WorkerModel)
        {
            (unit as WorkerModel).GetWorkerUnit().gameObject.SetActive(false);

            ExplodeGutEffect effect = null;
            if (ExplodeGutManager.instance.MakeEffects(unit.GetCurrentViewPosition(), ref effect))
            {
                // Random.Range with int bounds excludes the upper bound, so 3 to 8 particles are
                // shot, landing at the node's height.
                effect.particleCount = UnityEngine.Random.Range(3, 9);
                effect.ground = unit.GetMovableNode().GetCurrentViewPosition().y;
                effect.SetEffectSize(1f);
                effect.Shoot(ExplodeGutEffect.Directional.CENTRAL);
            }
        }

        // The third eaten unit raises the level by one and restarts the countdown, e.g. FIRST to
        // SECOND; the THIRD check above keeps the level from passing THIRD.
        if (_eatenCount == 0)
        {
            DangoLevel += 1;
            _eatenCount = CollapseEatCount;
        }
    }

    #endregion

    #region 전투 관련 ================================================================================

    /// <summary>
    /// Dispatches a hit to the current level's attack; attackType matters only at THIRD, where it
    /// selects the neck, body or skill variant, and ZERO deals no damage.
    /// </summary>
    public void AttackDamageInvoke(int attackType)
    {
        switch (DangoLevel)
        {
            #region 1레벨
            case (Level.FIRST):
                FirstDamage();
                break;
            #endregion
            #region 2레벨
            case (Level.SECOND):
                SecondDamage();
                break;
            #endregion
            #region 3레벨
            case (Level.THIRD):
                ThirdDamage(attackType);
                break;
                #endregion
        }
    }



    /// <summary>
    /// Both extents are multiplied by the node's currentScale; range reaches ahead of the
    /// animation's left or right anchor in the facing direction and space reaches behind it. Facing
    /// right from x = 10 with range 4 and space 1 at scale 1 hits x in [9, 14). Returns only
    /// workers that were alive before the hit and dead after it.
    /// </summary>
    private List<WorkerModel> SplashDamage(float range, float space, DamageInfo damage)
    {
        List<WorkerModel> result = new List<WorkerModel>();

        range *= model.GetMovableNode().currentScale;
        space *= model.GetMovableNode().currentScale;

        List<UnitModel> target = GetAttackTarget();


        // 각 방향에 따른 시작 지점
        var direction = GetCurrentDirection();
        var point = direction == UnitDirection.RIGHT ? AnimScript.GetRight() : AnimScript.GetLeft();

        float start = point.position.x;

        List<UnitModel> attackables = new List<UnitModel>();
        // 방향에 따른 대상 추가
        foreach (UnitModel unit in target)
        {
            var view = unit.GetMovableNode().GetCurrentViewPosition().x;
            if (direction == UnitDirection.LEFT)
            {
                if (view <= start + space && view > start - range)
                    attackables.Add(unit);
            }
            else
            {
                if (view >= start - space && view < start + range)
                    attackables.Add(unit);
            }
        }

        // 테스트용 공격 시각화 코드
        {
            // Draws the hit span for 3 seconds, coloured by damage type, with a short vertical
            // mark at the far end.
            var drawStart = point.position;
            drawStart.x = direction == UnitDirection.RIGHT ? drawStart.x - space : drawStart.x + space;
            var drawEnd = point.position;
            drawEnd.x = direction == UnitDirection.LEFT ? drawEnd.x - range : drawEnd.x + range;

            var color = damage.type == RwbpType.R ? Color.red :
                        damage.type == RwbpType.B ? Color.magenta : Color.cyan;
            Debug.DrawLine(drawStart, drawEnd, color, 3);

            var drawUp = drawEnd;
            drawUp = drawEnd + Vector3.up;
            Debug.DrawLine(drawEnd, drawUp, Color.green, 3);
        }

        foreach (UnitModel receiver in attackables)
        {
            #region 공격을 맞으면 이쪽 스크립트로 옴
            // Life is checked before TakeDamage so that only workers killed by this hit are
            // returned.
            bool prev = false;
            if (receiver is WorkerModel && !(receiver as WorkerModel).IsDead())
                prev = true;

            receiver.TakeDamage(model, damage);

            var particle = DamageParticleEffect.Invoker(receiver, damage.type, model);

            if (prev && (receiver as WorkerModel).IsDead())
            {
                result.Add(receiver as WorkerModel);
            }
            #endregion
        }

        return result;
    }

    /// <summary>
    /// FIRST deals a short red hit, and the workers it kills are eaten at once.
    /// </summary>
    private void FirstDamage()
    {
        var deads = SplashDamage(4, 1, new DamageInfo(RwbpType.R, 7, 11));
        foreach (var item in deads)
            EatenCollapse(item);
        MakeSound(SoundKey.Lv1_Attack);
    }
    private void SecondDamage()
    {
        // SECOND's hit spans 50 in both directions, and its kills are not passed to EatenCollapse.
        var deads = SplashDamage(50, 50, new DamageInfo(RwbpType.B, 20, 27));
        MakeSound(SoundKey.Lv2_Attack);
    }
    /// <summary>
    /// Types 0 and 1 trade reach ahead for reach behind; type 2, the skill, covers 111 ahead with
    /// heavy damage and a gut effect, and its kills are not eaten. At THIRD, EatenCollapse returns
    /// at once anyway.
    /// </summary>
    private void ThirdDamage(int type)
    {
        List<WorkerModel> deads = null;

        switch (type)
        {
            case 0:
                // 목
                deads = SplashDamage(10, 4, new DamageInfo(RwbpType.B, 15, 17));
                foreach (var item in deads)
                    EatenCollapse(item);
                MakeSound(SoundKey.Lv3_Attack);
                break;
            case 1:
                // 몸통
                deads = SplashDamage(4, 10, new DamageInfo(RwbpType.B, 17, 19));
                foreach (var item in deads)
                    EatenCollapse(item);
                MakeSound(SoundKey.Lv3_Attack);
                break;
            case 2:
                SplashDamage(111, 4, new DamageInfo(RwbpType.B, 120, 150));
                AnimScript.MakeGutEffect();
                break;
        }
    }

    /// <summary>
    /// An empty target list ends the attack straight away, which starts the delay timer. Otherwise
    /// a random target is picked and the creature stops and faces it; the animation index 0, 1 or 2
    /// matches the attackType values handled in ThirdDamage.
    /// </summary>
    private void StartAttack(List<UnitModel> targetAbleList)
    {
        if (targetAbleList.Count == 0)
        {
            EndAttack();
            return;
        }


        var target = targetAbleList[Random.Range(0, targetAbleList.Count)];
        var direction = GetDirection(target);

        if (DangoLevel == Level.THIRD)
        {
            // The skill is taken when Prob(_lv3_SkillProb) succeeds; otherwise index 0 or 1 is
            // drawn at random.
            if (Prob(_lv3_SkillProb))
            {
                // 스킬 공격
                AnimScript.StartAttack(2);
                MakeSound(SoundKey.Lv3_Skill);
            }
            else
            {
                // 그냥 공격
                AnimScript.StartAttack(UnityEngine.Random.Range(0, 2));
            }
        }
        else
        {
            AnimScript.StartAttack(0);
        }

        StopMovement();
        model.GetMovableNode().SetDirection(direction);
    }

    /// <summary>
    /// Also called from OnChangeDangoLevel; the delay length depends on the level at this moment,
    /// and an escaped, idle creature restarts its walk.
    /// </summary>
    public void EndAttack()
    {
        _attackDelay.StartTimer(AttackDelay);

        if (model.IsEscapedOnlyEscape() && !movable.IsMoving())
        {
            StopMovement();
            MakeRandomMovement();
        }
    }

    // 공격 가능 여부
    private bool IsAttacking()
    {
        return AnimScript.IsAttacking();
    }

    private void CheckAttackTarget()
    {
        StartAttack(GetAttackTarget());
    }


    private UnitDirection GetDirection(UnitModel target)
    {
        float cur = movable.GetCurrentViewPosition().x;
        float next = target.GetMovableNode().GetCurrentViewPosition().x;

        // Equal x positions count as RIGHT.
        return cur <= next ? UnitDirection.RIGHT : UnitDirection.LEFT;
    }

    private UnitDirection GetCurrentDirection()
    {
        return movable.GetDirection();
    }

    /// <summary>
    /// Eats workers from the given list whose view x lies between the animation's left and right
    /// anchors, i.e. under the body.
    /// </summary>
    private void CheckCollapseTrample(List<UnitModel> near)
    {
        var left = AnimScript.GetLeft().position.x;
        var right = AnimScript.GetRight().position.x;

        foreach (UnitModel unit in near)
        {
            if (unit is WorkerModel) { } else continue;

            float view = unit.GetCurrentViewPosition().x;

            if (view >= left && view <= right)
                EatenCollapse(unit);
        }
    }

    // 이동할 노드
    private MapNode destNode;
    // 죽은 직원
    private UnitModel destDead;

    public MapNode GetRandomMoveNode()
    {
        return MapGraph.instance.GetCreatureRoamingPoint();
    }
    #endregion =======================================================================================

    #region 그 외에 이것저것.. =======================================================================
    // 억제 상태 벗어나서 풀려날 때
    public override void OnSuppressed()
    {
        base.OnSuppressed();
        StopMovement();
        ParamInit();
        MakeSound(SoundKey.Change1);
    }

    public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
    {
        if (DangoLevel == Level.FIRST) return;
        float damage = model.hp;
        // When HP falls under the maximum of the level below, the level drops one step and the eat
        // countdown restarts: at THIRD with 900 HP, 900 < 1000 gives SECOND. FIRST never drops
        // here.
        if (GetMaxHp((int)DangoLevel - 1) > damage)
        {
            _eatenCount = CollapseEatCount;
            DangoLevel -= 1;
        }
    }

    // 반지름을 반환
    public override float GetRadius()
    {
        // The radius equals the level number, 0 to 3.
        return (int)DangoLevel;
    }
    #endregion

    // 강제 이동 시스템에 걸렸을 때 (ㅋㅋ...)
    public override void OnElevatorStuck()
    {
        // Dropping the roaming node makes MakeRandomMovement pick a new one.
        destNode = null;
        MakeRandomMovement();
    }
    /// <summary>
    /// 오브젝트의 현재 위치에서 사운드를 재생한다.
    /// src : 재생할 사운드 파일의 경로 및 이름
    /// </summary>
    public override SoundEffectPlayer MakeSound(string src)
    {
        // Returns null when the key has no sound path in the table.
        SoundEffectPlayer player = null;

        string soundSrc = GetSoundSrc(src);
        if (soundSrc.Equals(string.Empty))
            return player;

        player = SoundEffectPlayer.PlayOnce(soundSrc, movable.GetCurrentViewPosition());
        return player;
    }
    public string GetSoundSrc(string key)
    {
        string result = string.Empty;
        // On a missing key, the failure is logged and the empty string is returned.
        if (!model.metaInfo.soundTable.TryGetValue(key, out result))
        {
            Debug.Log("finidng " + key + " sound failed");
            result = string.Empty;
        }
        return result;
    }


    // "천천히 접근"
    private SoundEffectPlayer _escapedSound;
    private Timer _escapedSoundFreqTimer = new Timer();
    /// <summary>
    /// Restarts the 20–30 second timer, plays the Default sound at the creature and parents it to
    /// the animation transform so it moves along; ParamInit destroys it.
    /// </summary>
    private void MakeEscapeDefaultSound()
    {
        _escapedSoundFreqTimer.StartTimer(EscapedSoundFreq);
        _escapedSound = MakeSound(SoundKey.Default);
        _escapedSound.transform.SetParent(AnimScript.transform);
    }

    private List<UnitModel> _eatenUnit = new List<UnitModel>();
    /// <summary>
    /// Counts down to the next level up; reset to 3 on stage start, escape, level up and level
    /// down.
    /// </summary>
    private int _eatenCount = 0;
    private Timer _attackDelay = new Timer();
    /// <summary>
    /// Both death notices are handled alike: only an AgentModel or OfficerModel respectively is
    /// taken, skipping executions and workers already recorded. While contained, each death counts
    /// toward the ten-death counter drop; while escaped, it may redirect the walk.
    /// </summary>
    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnAgentDead)
        {
            // Agent for only
            var worker = param[0] as AgentModel;
            if (worker != null)
            {
                // 처형은 무시
                if (worker.DeadType == DeadType.EXECUTION) return;
                if (deadList.Contains(worker))
                    return;
                deadList.Add(worker);
            }
            else return;

            if (!model.IsEscaped())
            {
                ReduceAliveAgent();
            }
            else
            {
                CheckNearestDead();
            }

        }

        if (notice == NoticeName.OnOfficerDie)
        {
            var worker = param[0] as OfficerModel;
            if (worker != null)
            {
                // 처형은 무시
                if (worker.DeadType == DeadType.EXECUTION) return;
                if (deadList.Contains(worker))
                    return;
                deadList.Add(worker);
            }
            else return;

            if (!model.IsEscaped())
            {
                ReduceAliveAgent();
            }
            else
            {
                CheckNearestDead();
            }
        }
    }

    /// <summary>
    /// Workers whose deaths were already counted, so a repeated notice does nothing; cleared at
    /// stage start and end.
    /// </summary>
    private List<WorkerModel> deadList = new List<WorkerModel>();

    private int _currentAgentDead;
    /// <summary>
    /// Every 10th counted death lowers the qliphoth counter once and restarts the count.
    /// </summary>
    private void ReduceAliveAgent()
    {
        _currentAgentDead--;

        if (_currentAgentDead == 0)
        {
            model.SubQliphothCounter();
            _currentAgentDead = _workerDeadQliphothCount;
        }
    }

    // 탈옥 중 직원이 죽으면 최신화
    private void CheckNearestDead()
    {
        // The walk is restarted only when the nearest corpse differs from the current target.
        UnitModel curNearestDead = GetNearestCollapse();
        if (curNearestDead != destDead)
        {
            StopMovement();
            MakeRandomMovement();
        }
    }
}
