/*
 * Keeps one squad of hostile teams per department, keyed by its sefira value, along with flat
 * lists of every team and every registered rabbit. CreateRabbitSquad builds a squad: it wires
 * teleport nodes, creates teams that each register four rabbits, tints the squad's corridors and
 * panics the staff there. Each fixed tick updates every team and rabbit, then removes squads whose
 * teams are all dead or report cleared; ClearSquad undoes the teleports, tint and team operations.
 * OnStartSession fixes the casualty thresholds that OnRabbitDead uses to send captain lines, and
 * OnCleared sends the closing line once no squad remains.
 */
using System;
using System.Collections.Generic;
using Rabbit;
using UnityEngine;

public class RabbitManager {
    /// <summary>
    /// Created on first access and reused afterwards, so its state survives across stages and is
    /// reset only by OnGameInit.
    /// </summary>
    public static RabbitManager instance
    {
        get
        {
            if (RabbitManager._instance == null)
            {
                RabbitManager._instance = new RabbitManager();
            }
            return RabbitManager._instance;
        }
    }

    public void OnGameInit()
    {
        // Instance ids restart here each game, so the first rabbit registered afterwards gets
        // 200000 and the next gets 200001.
        this.nextInstId = 200000L;
        this._rabbits.Clear();
        this._rabbitTeams.Clear();
        this._rabbitSquads.Clear();
        this.rabbitCount = 0;
        this.almostCount = 0;
        this.halfCount = 0;
        Notice.instance.Send(NoticeName.ClearRabbit);
    }

    public void OnStageStart()
    {
        this.OnGameInit();
    }

    public void OnStageEnd()
    {
    }

    public void OnStageRelease()
    {
        // The keys are copied first because ClearSquad removes entries from the dictionary, and
        // enumerating the dictionary directly would then fail.
        List<SefiraEnum> list = new List<SefiraEnum>(this._rabbitSquads.Keys);
        foreach (SefiraEnum sefira in list)
        {
            this.ClearSquad(sefira, false);
        }
    }

	public void OnFixedUpdate()
	{
		List<SefiraEnum> wipedOutSquads = new List<SefiraEnum>();
		List<SefiraEnum> clearedSquads = new List<SefiraEnum>();
		foreach (KeyValuePair<SefiraEnum, RabbitSquad> keyValuePair in this._rabbitSquads)
		{
			// allTeamsDead stays true only if every team in the squad is dead, so a squad with no teams
			// also counts as wiped out. allTeamsCleared stays true only if the squad has teams and every
			// team reports cleared.
			bool allTeamsDead = true;
			bool allTeamsCleared = keyValuePair.Value.teams.Count > 0;
			foreach (RabbitTeam rabbitTeam in keyValuePair.Value.teams)
			{
				// A team that throws is skipped for this tick without stopping the other teams or
				// squads.
				try
				{
					rabbitTeam.OnFixedUpdate();
					if (!rabbitTeam.IsDeadAll())
					{
						allTeamsDead = false;
					}
					allTeamsCleared = allTeamsCleared && rabbitTeam.IsCleared;
				}
				catch (Exception)
				{
				}
			}
			if (allTeamsDead)
			{
				wipedOutSquads.Add(keyValuePair.Key);
			}
			if (allTeamsCleared)
			{
				clearedSquads.Add(keyValuePair.Key);
			}
		}
		// Squads are cleared only after enumeration because ClearSquad removes them from the
		// dictionary. Wiped-out squads are cleared with eliminated set to true, so the ALLDEAD
		// line is used when the last squad goes.
		foreach (SefiraEnum sefira in wipedOutSquads)
		{
			this.ClearSquad(sefira, true);
		}
		foreach (SefiraEnum sefira2 in clearedSquads)
		{
			this.ClearSquad(sefira2, false);
		}
		// Rabbits leave this list only in OnGameInit, so dead ones keep receiving ticks, and an
		// exception in one rabbit doesn't stop the rest.
		foreach (RabbitModel rabbitModel in this._rabbits)
		{
			try
			{
				rabbitModel.OnFixedUpdate();
			}
			catch (Exception)
			{
			}
		}
	}

    /// <summary>
    /// Does nothing if the department already has a squad, or if it isn't KETHER and its open level
    /// is below 4. count caps how many teams are created from the department's data. It must be at
    /// least 1 and the data must list a team, because the corridor list is fetched only inside the
    /// team loop and is iterated after it.
    /// </summary>
    public void CreateRabbitSquad(SefiraEnum sefira, int count)
    {
        if (this._rabbitSquads.ContainsKey(sefira))
        {
            return;
        }
        if (sefira != SefiraEnum.KETHER && SefiraManager.instance.GetSefiraOpenLevel(sefira) < 4)
        {
            return;
        }
        RabbitSquadData data = RabbitSquadDataList.instance.GetData(sefira);
        RabbitSquad squad = new RabbitSquad();
        squad.sefira = sefira;
        squad.teleports = new List<RabbitTeleportData>(data.teleports);
        // Each listed source node gets its own copy of the resolved destination nodes plus its
        // direction, and destination ids not found in the map are skipped.
        foreach (RabbitTeleportData rabbitTeleportData in squad.teleports)
        {
            List<MapNode> mapNodeList = new List<MapNode>();
            foreach (string nodeid in rabbitTeleportData.to)
            {
                MapNode nodeById = MapGraph.instance.GetNodeById(nodeid);
                if (nodeById != null)
                {
                    mapNodeList.Add(nodeById);
                }
            }
            foreach (RabbitTeleportData.TNode tnode in rabbitTeleportData.nodes)
            {
                MapNode nodeById2 = MapGraph.instance.GetNodeById(tnode.node);
                nodeById2.SetTeleport(new List<MapNode>(mapNodeList), tnode.dir);
            }
        }
        List<PassageObjectModel> passages = null;
        string text = string.Empty;
        int num = 0;
        foreach (RabbitTeamData rabbitTeamData in data.teams)
        {
            if (num >= count)
            {
                break;
            }
            num++;
            // The corridors and the sector come from the first team's group only, and every team
            // gets the same list instance, so all teams of a squad hunt the same corridors.
            if (passages == null)
            {
                passages = MapGraph.instance.GetPassageListByRabbitGroup(rabbitTeamData.group);
            }
            if (text == string.Empty)
            {
                text = rabbitTeamData.group;
                squad.sector = text;
            }
            RabbitOperationArea rabbitOperationArea = new RabbitOperationArea();
            rabbitOperationArea.summonNode = MapGraph.instance.GetNodeById(rabbitTeamData.summonNode);
            rabbitOperationArea.passages = passages;
            squad.teams.Add(this.CreateRabbitTeam(sefira, rabbitOperationArea));
        }
        List<SefiraFilterMgr> corridorFilters = new List<SefiraFilterMgr>();
        List<WorkerModel> panicTargets = new List<WorkerModel>();
        // Collects staff standing in the corridors who are alive, not already panicking, not
        // invincible and without the DEATH_ANGEL_BETRAYER buff, with no duplicates. It also gives
        // each corridor's view an orange tint filter, and these filters are handed to the protocol
        // window under the sector name.
        foreach (PassageObjectModel model in passages)
        {
            foreach (MovableObjectNode movableObjectNode in model.GetEnteredTargetsAsArray())
            {
                UnitModel unit = movableObjectNode.GetUnit();
                if (unit is WorkerModel)
                {
                    WorkerModel workerModel = unit as WorkerModel;
                    if (workerModel.IsDead())
                    {
                        continue;
                    }
                    if (workerModel.IsPanic())
                    {
                        continue;
                    }
                    if (panicTargets.Contains(workerModel))
                    {
                        continue;
                    }
                    if (workerModel.invincible)
                    {
                        continue;
                    }
                    if (workerModel.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                    {
                        continue;
                    }
                    panicTargets.Add(workerModel);
                }
            }
            PassageObject passageObject = SefiraMapLayer.instance.GetPassageObject(model);
            if (passageObject != null)
            {
                SefiraFilterMgr component = passageObject.GenRabbitFilter().GetComponent<SefiraFilterMgr>();
                component.SetColor(new Color(1f, 0.40784314f, 0.011764706f));
                corridorFilters.Add(component);
            }
        }
        Rabbit.RabbitProtocolWindow.Window.ApplyFilter(text, corridorFilters);
        Sefira sefira2 = SefiraManager.instance.GetSefira(sefira);
        // The department's own officers are added wherever they stand, with only the invincible
        // and buff checks, so dead or panicking officers are included too.
        foreach (OfficerModel item in sefira2.officerList)
        {
            if (!panicTargets.Contains(item))
            {
                if (item.invincible)
                {
                    continue;
                }
                if (item.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                {
                    continue;
                }
                panicTargets.Add(item);
            }
        }
        // Every collected worker has mental set to 0 and is then panicked.
        foreach (WorkerModel workerModel2 in panicTargets)
        {
            if (workerModel2.invincible)
            {
                continue;
            }
            if (workerModel2.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
            {
                continue;
            }
            workerModel2.mental = 0f;
            workerModel2.Panic();
        }
        // The squad is recorded only after all setup, so ExistsSquad stays false for this
        // department until then, and an exception earlier leaves no squad behind.
        this._rabbitSquads.Add(sefira, squad);
    }

    /// <summary>
    /// _rabbitTeams is the flat list that ClearSquad searches by sefira to stop and drop a squad's
    /// teams.
    /// </summary>
    private RabbitTeam CreateRabbitTeam(SefiraEnum sefira, RabbitOperationArea area)
    {
        RabbitTeam rabbitTeam = new RabbitTeam();
        rabbitTeam.sefira = sefira;
        rabbitTeam.Init(area);
        this._rabbitTeams.Add(rabbitTeam);
        return rabbitTeam;
    }

    /// <summary>
    /// Gives the rabbit the next instance id, activates its movable node and announces it with
    /// AddRabbit. Every registered rabbit counts toward the totals in OnStartSession.
    /// </summary>
    public void RegisterRabbit(RabbitModel rabbit)
    {
        RabbitModel rabbitModel = rabbit;
        long num = this.nextInstId;
        this.nextInstId = num + 1L;
        rabbitModel.instanceId = num;
        rabbit.GetMovableNode().SetActive(true);
        this._rabbits.Add(rabbit);
        Notice.instance.Send(NoticeName.AddRabbit, new object[]
        {
            rabbit
        });
    }

    /// <summary>
    /// TIPERERTH2 shares the TIPERERTH1 entry, so a squad created for TIPERERTH1 covers both
    /// halves.
    /// </summary>
    public bool ExistsSquad(SefiraEnum sefira)
    {
        return sefira == SefiraEnum.TIPERERTH2 ? this.ExistsSquad(SefiraEnum.TIPERERTH1) : this._rabbitSquads.ContainsKey(sefira);
    }

    /// <summary>
    /// Removes the tint, resets the teleport nodes, drops the squad and stops the living rabbits of
    /// its teams, swallowing any exception. The unmute notice is sent even when the department had
    /// no squad, and the closing line is sent whenever no squad remains afterwards.
    /// </summary>
    public void ClearSquad(SefiraEnum sefira, bool eliminated = false)
    {
        if (this._rabbitSquads.ContainsKey(sefira))
        {
            RabbitSquad rabbitSquad = this._rabbitSquads[sefira];
            try
            {
                Rabbit.RabbitProtocolWindow.Window.ClearFilter(rabbitSquad.sector);
                foreach (RabbitTeleportData rabbitTeleportData in rabbitSquad.teleports)
                {
                    foreach (RabbitTeleportData.TNode tnode in rabbitTeleportData.nodes)
                    {
                        MapNode nodeById = MapGraph.instance.GetNodeById(tnode.node);
                        nodeById.ClearTeleportNode();
                    }
                }
                this._rabbitSquads.Remove(sefira);
                // Iterates over a copy because matching teams are removed from the list inside the
                // loop.
                foreach (RabbitTeam rabbitTeam in this._rabbitTeams.ToArray())
                {
                    if (rabbitTeam.sefira == sefira)
                    {
                        rabbitTeam.ClearOperation();
                        this._rabbitTeams.Remove(rabbitTeam);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        if (this._rabbitSquads.Count == 0)
        {
            this.OnCleared(eliminated);
        }
        Notice.instance.Send(NoticeName.UnmuteSefiraConversation, new object[]
        {
            sefira
        });
        // TIPERERTH2 never has its own squad entry, so its conversation is unmuted together with
        // TIPERERTH1.
        if (sefira == SefiraEnum.TIPERERTH1)
        {
            Notice.instance.Send(NoticeName.UnmuteSefiraConversation, new object[]
            {
                SefiraEnum.TIPERERTH2
            });
        }
    }

    /// <summary>
    /// Returns true when the unit stands in a department that has a squad, with TIPERERTH2 counting
    /// through TIPERERTH1. Returns false when the unit stands in no department or when the lookup
    /// throws, and the exception is logged.
    /// </summary>
    public bool CheckUnitRabbitExecution(UnitModel target)
    {
        try
        {
            Sefira currentStandingSefira = target.GetMovableNode().GetCurrentStandingSefira();
            if (currentStandingSefira == null)
            {
                return false;
            }
            if (this.ExistsSquad(currentStandingSefira.sefiraEnum))
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }
        return false;
    }

    public void OnStartSession()
    {
        // The thresholds come from every rabbit registered since OnGameInit. With 8 rabbits,
        // halfCount is 8 / 2 = 4 and almostCount is (int)(8 * 0.2) = 1.
        this.rabbitCount = this._rabbits.Count;
        this.halfCount = this.rabbitCount / 2;
        this.almostCount = (int)((float)this.rabbitCount * 0.2f);
        Notice.instance.Send(NoticeName.RabbitCaptainConversation, new object[]
        {
            RabbitCaptaionConversation.GetText(RabbitCaptainConversationType.START)
        });
    }

    public void OnRabbitDead(RabbitModel rabbit)
    {
        // Each threshold is set to -1 after its line is sent, so each line fires once. With 8
        // rabbits, HALF comes on the fourth death (count 4) and ALMOST on the seventh (count 1).
        // With a single rabbit both thresholds are 0, so both lines are sent on its death.
        this.rabbitCount--;
        if (this.rabbitCount <= this.halfCount)
        {
            this.halfCount = -1;
            Notice.instance.Send(NoticeName.RabbitCaptainConversation, new object[]
            {
                RabbitCaptaionConversation.GetText(RabbitCaptainConversationType.HALF)
            });
        }
        if (this.rabbitCount <= this.almostCount)
        {
            this.almostCount = -1;
            Notice.instance.Send(NoticeName.RabbitCaptainConversation, new object[]
            {
                RabbitCaptaionConversation.GetText(RabbitCaptainConversationType.ALMOST)
            });
        }
    }

    public void OnCleared(bool eliminated)
    {
        // eliminated set to true means the squads were wiped out, which sends the ALLDEAD line;
        // otherwise the CLEARED line is sent.
        if (eliminated)
        {
            Notice.instance.Send(NoticeName.RabbitCaptainConversation, new object[]
            {
                RabbitCaptaionConversation.GetText(RabbitCaptainConversationType.ALLDEAD)
            });
            return;
        }
        Notice.instance.Send(NoticeName.RabbitCaptainConversation, new object[]
        {
            RabbitCaptaionConversation.GetText(RabbitCaptainConversationType.CLEARED)
        });
    }

    /// <summary>
    /// Sends the CLEARED line without touching any squad.
    /// </summary>
    public void SendBossClear()
    {
        this.OnCleared(false);
    }

    public bool IsAnyRabbitEnabled()
    {
        return 0 < this._rabbitSquads.Count;
    }

    private static RabbitManager _instance;

    private long nextInstId;

    /// <summary>
    /// Holds every rabbit registered since OnGameInit, across all squads, whether dead or alive.
    /// </summary>
    private List<RabbitModel> _rabbits = new List<RabbitModel>();

    /// <summary>
    /// Holds every team across all squads; each team carries its sefira so that ClearSquad can find
    /// it.
    /// </summary>
    private List<RabbitTeam> _rabbitTeams = new List<RabbitTeam>();

    private Dictionary<SefiraEnum, RabbitSquad> _rabbitSquads = new Dictionary<SefiraEnum, RabbitSquad>();

    /// <summary>
    /// Counts the rabbits still alive. almostCount and halfCount are the counts at which captain
    /// lines fire, or -1 once the line has been sent.
    /// </summary>
    private int rabbitCount;

    private int almostCount;

    private int halfCount;
}
