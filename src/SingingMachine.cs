/*
 * Drives a creature that takes a worker inside and then sends another worker out to attack. A
 * worker is taken inside when they enter the room after the qliphoth counter has reached zero, or
 * when they finish work with Rstat at least 4 or Bstat at most 2. That worker loses control and is
 * walked to the custom node while a five-second singing timer starts. Work finished in a BAD
 * feeling state lowers the counter. When the timer fires on a fixed-update tick, ActivateMachine
 * picks one worker to take over as an attacker from the passages cached at stage start.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SingingMachine : CreatureBase
{
    public const int MaxQliphothCounter = 1; // 최대 이탈 게이지 (시련 전 탈출 게이지)
    private Timer _killCooltimer = new Timer();
    /// <summary>
    /// Shared gate for the song: while started, StartSing does not restart it, CanSing returns
    /// false and OnReleaseWork does nothing, and its expiry in OnFixedUpdate triggers
    /// ActivateMachine.
    /// </summary>
    private Timer _singingTimer = new Timer();
    private MachineAnim animScript;
    /// <summary>
    /// Filled in OnStageStart with the home sefira's non-vertical passages, and only these are
    /// scanned by ActivateMachine for nearby workers.
    /// </summary>
    private List<PassageObjectModel> _passagesInSefira = new List<PassageObjectModel>();
    public List<Sprite> roomRenderSprite; // 방에 렌더링할 스프라이트
    private int _index;
    /// <summary>
    /// With three sprites, setting 3 stores 0 and calls RoomSkillSpriteOff, while setting 2 shows
    /// sprite 2 through RoomSkillSpriteOn.
    /// </summary>
    public int index
    {
        get { return _index; }
        set
        {
            _index = value;
            if (index >= roomRenderSprite.Count)
            {
                _index = 0;
                RoomSkillSpriteOff();
            }
            else RoomSkillSpriteOn();
        }
    }
    public override bool HasRoomCounter() // SmallThing 참고 :: 지하실 크리쳐 크기 = 메인,서브 카운터 존재 
    {
        return true;
    }

    public override void OnInit() // 리소스(=메타데이터) 파싱 후 호출
    {
    }
    public override void OnViewInit(CreatureUnit unit) // 리소스(=메타데이터) 파싱 후 호출
    {
        animScript = (MachineAnim)unit.animTarget;
        animScript.Init(this);
    }

    public override void OnStageStart() // 플레이어가 인간의 선을 소환하여 스테이지 씬에 진입 했을때만 호출
    {
        // Stopping the timer first keeps a song still running from the previous stage from firing
        // on the first tick.
        _singingTimer.StopTimer();
        // Clearing before refilling keeps passages from earlier stages from piling up as
        // duplicates.
        _passagesInSefira.Clear();
        foreach (var item in model.sefiraOrigin.passageList) // 각지점들 받아오기
        {
            if (item.type != PassageType.VERTICAL)
            {
                _passagesInSefira.Add(item);
            }
        }
    }

    public override void OnStageRelease()
    {
        // Writing the field directly skips the index setter, so no sprite is switched on or off
        // here.
        _index = 0;
    }


    // 매 프레임마다 호출됨
    public override void OnFixedUpdate(CreatureModel creature) // 틱이 돌 때마다 호출됨
    {
        base.OnFixedUpdate(creature);
        if (_singingTimer.RunTimer())
        {
            ActivateMachine();
        }
    }

    // 행동 처리
    public override void OnEnterRoom(UseSkill skill) // 요원이 방에 들어왔을 때 호출
    {
        if (model.qliphothCounter <= 0)
        {
            InsertWorker((WorkerModel)skill.agent);
            model.ResetQliphothCounter();
        }
    }
    void InsertWorker(WorkerModel target)
    {
        // StartSing cancels any work in progress in the room before the worker is taken over and
        // walked to the machine.
        StartSing();
        target.LoseControl();
        target.SetUncontrollableAction(new Uncontrollable_SingingMachine_suicide(this, target));
        target.MoveToNode(model.GetCustomNode());
    }
    public override void OnReleaseWork(UseSkill skill) // 방에서 일을 시작하거나 끝냈을 때 호출
    {
        // While a song runs, finished work has no effect, so there is neither a second insertion
        // nor a counter drop.
        if (_singingTimer.started)
            return;

        if (skill.agent.IsDead()) // 캔슬처리의 경우 여기 넘김
            return;

        // Insertion does not end the method, so the BAD-state counter drop below can happen on the
        // same release.
        if (skill.agent.Rstat >= 4 || skill.agent.Bstat <= 2)
        {
            InsertWorker((WorkerModel)skill.agent);
        }

        if (model.feelingState == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    public bool CanSing()
    {
        return !_singingTimer.started;
    }
    public void StartSing()
    {
        animScript.PlayOpenAnim();
        if (!_singingTimer.started)
            _singingTimer.StartTimer(5f);
        if (model.currentSkill != null)
            model.currentSkill.CancelWork();
    }

    public void ActivateMachine()
    {
        // Workers found in the cached passages are skipped if dead, invincible, panicking, crazy,
        // or an agent busy with work. Officers there are preferred over agents.
        List<OfficerModel> firstlist = new List<OfficerModel>();
        List<AgentModel> secondlist = new List<AgentModel>();

        foreach (var passage in _passagesInSefira)
        {
            foreach (var item in passage.GetEnteredTargets())
            {
                WorkerModel worker = item.GetUnit() as WorkerModel;
                if (worker != null)
                {
                    OfficerModel officer = worker as OfficerModel;
                    AgentModel agent = worker as AgentModel;
                    if ((worker.IsDead()) || (worker.invincible))
                        continue;
                    if (worker.IsPanic())
                        continue;
                    if (worker.IsCrazy())
                        continue;
                    if (agent != null && agent.currentSkill != null)
                        continue;
                    if (officer != null)
                    {
                        firstlist.Add(officer);
                    }
                    else if (agent != null)
                    {
                        secondlist.Add(agent);
                    }
                }
            }
        }
        if (firstlist.Count > 0) // 글로벌 리스트 있으면
        {
            Debug.LogError("11");
            // Integer Random.Range excludes the upper bound, so a count of 3 picks index 0, 1 or
            // 2.
            AttractWorker(firstlist[Random.Range(0, firstlist.Count)]); // 관리자 랜덤으로 뽑기
            return;
        }
        else if (secondlist.Count > 0)
        {
            Debug.LogError("22");
            AttractWorker(secondlist[Random.Range(0, secondlist.Count)]);
            return;
        }
        else
        {
            List<WorkerModel> list = new List<WorkerModel>();
            if (list.Count == 0)
            {
                Debug.LogError("33");
                // With nobody eligible nearby, all officers company-wide are tried, then all
                // agents. These filters have no panic check, and if both lists end up empty nobody
                // is attracted.
                foreach (OfficerModel model in OfficerManager.instance.GetOfficerList()) // 조건부 관리자 :: 글로벌 리스트 없을 때 성공
                {
                    if (model.IsDead() || model.IsCrazy() || model.invincible) // 필터링 추가
                        continue;
                    list.Add(model as WorkerModel);
                }
            }
            if (list.Count == 0)
            {
                Debug.LogError("44");
                foreach (AgentModel model in AgentManager.instance.GetAgentList()) // 조건부 요원 :: 글로벌 리스트 없을 때 성공
                {
                    if (model.IsDead() || model.IsCrazy() || model.invincible || model.currentSkill != null) // 필터링 추가
                        continue;
                    list.Add(model as WorkerModel);
                }
            }
            if (list.Count > 0)
            {
                AttractWorker(list[Random.Range(0, list.Count)]);
            }
        }
    }
    /// <summary>
    /// No filtering happens here, so callers must pass an eligible worker, whose behaviour is
    /// replaced by the attacker action bound to this machine.
    /// </summary>
    public void AttractWorker(WorkerModel target)
    {
        target.LoseControl();
        target.SetUncontrollableAction(new Uncontrollable_SingingMachine_attacker(target, this));
    }


    public void PlayAttackEffect()
    {
        GameObject prefab = Prefab.LoadPrefab("Effect/MachineAttackBlood");
        Vector3 pos = model.GetMovableNode().GetCurrentViewPosition();
        // The effect sits at the creature's current view position, moved 0.5 along z.
        prefab.transform.localPosition = pos + new Vector3(0, 0, 0.5f);
    }
    /// <summary>
    /// 1, 2 and 3 play the open, close and loop entries of the meta sound table, and any other
    /// value plays nothing.
    /// </summary>
    public void PlaySound(int i)
    {
        string temp;
        switch (i)
        {
            case 1:
                model.metaInfo.soundTable.TryGetValue("open", out temp);
                MakeSound(temp);
                break;
            case 2:
                model.metaInfo.soundTable.TryGetValue("close", out temp);
                MakeSound(temp);
                break;
            case 3:
                model.metaInfo.soundTable.TryGetValue("loop", out temp);
                MakeSound(temp);
                break;
        }
    }

    public override void RoomSpriteInit()
    {
        roomRenderSprite = new List<Sprite>();
        string spritePath = $"Sprites/CreatureSprite/Isolate/_Special/{model.metadataId}/";
        // Loads sprites named 0, 1 and 2 from the creature's metadata folder, and Resources.Load
        // gives null for any that is not found.
        for (int i = 0; i < 3; i++)
        {
            var test = Resources.Load<Sprite>(spritePath + i);
            roomRenderSprite.Add(test);
        }
        // Writing the field rather than index shows sprite 0 without activating the room filter,
        // which the index setter would do through RoomSkillSpriteOn.
        _index = 0;
        this.Unit.room.StateFilter.renderSprite = roomRenderSprite[index];
        this.Unit.room.StateFilter.specialAnimKey = "Display";
        this.Unit.room.StateFilter.hasSpecialAnimKey = true;
    }

    /// <summary>
    /// Called by the index setter for every in-range value, it shows the sprite at the current
    /// index and turns the room filter on.
    /// </summary>
    public override void RoomSkillSpriteOn()
    {
        Debug.Log(roomRenderSprite[index].name);
        Unit.room.StateFilter.renderSprite = roomRenderSprite[index];
        Unit.room.StateFilter.Activated = true;
    }
}
