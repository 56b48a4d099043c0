/*
 * Drives an escaping creature that first walks to the middle node of its sefira and then loops
 * through generated waypoints, striking living workers in its passage with W damage every 3
 * seconds. UniqueEscape runs on each escape tick. It collects nearby workers through
 * CheckNearWorker, calls NearDamage when attackTimer expires, and calls MakeMovement whenever the
 * creature stops, which takes targets from the nested WayPointManager. The same tick swaps the
 * background music for the escape loop while the camera sits inside the creature's sensing area.
 * ParamInit clears the arrival flag, target, waypoint queue, encounter list and loop sound at
 * stage start, release and return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Rudolph : CreatureBase
{
	/// <summary>
	/// Damage type used for each NearDamage hit.
	/// </summary>
	private RwbpType dmgType = RwbpType.W;

	/// <summary>
	/// Stays false until the creature first stops on sefiraNode. While it is false, MakeMovement
	/// targets sefiraNode; afterwards it draws targets from the waypoint queue.
	/// </summary>
	private bool sefiraArrived = false;

	/// <summary>
	/// True while the background music is faded out for the escape loop, so each fade runs once per
	/// entry into or exit from the sensing area. ParamInit fades the music back in if this is still
	/// set.
	/// </summary>
	private bool audioChange = false;

	private const string escapeSoundLoopSrc = "creature/rudolph/escape";

	/// <summary>
	/// Seconds between area attacks. Used to restart attackTimer on escape and after each hit.
	/// </summary>
	private const float attackFreq = 3f;
    /// <summary>
    /// Camera whose position UniqueEscape tests against the sensing area.
    /// </summary>
    private Camera sensor { get { return Unit.currentCreatureCanvas.worldCamera; } }

    private Timer attackTimer = new Timer();

    /// <summary>
    /// Node the creature is walking to. Null means MakeMovement must choose a new one.
    /// </summary>
    private MapNode currentTargetNode = null;

    private RudolphAnim _animScript;
    public RudolphAnim animScript
    {
        get
        {
            if (_animScript == null)
                _animScript = Unit.animTarget as RudolphAnim;
            return _animScript;
        }
    }

    private const int dmgMin = 5;
    private const int dmgMax = 7;
    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the upper bound, so the +1 yields 5, 6
    /// or 7.
    /// </summary>
    private static int dmg => UnityEngine.Random.Range(dmgMin, dmgMax + 1);

    private SoundEffectPlayer escapeLoop = null;

    /// <summary>
    /// Workers whose encounter handling has already run during this escape, so it happens once per
    /// worker. ParamInit empties it.
    /// </summary>
    private List<WorkerModel> encounterWorker = new List<WorkerModel>();

    /// <summary>
    /// Sensing-area rectangle, fetched on each access and handed to sensing on every tick.
    /// </summary>
    private RectTransform rect => Unit.cameraSensingArea.GetComponent<RectTransform>();
    private SensingModule sensing = new SensingModule();

    private WayPointManager wayPointer;

	public override void ParamInit()
	{
        sefiraArrived = false;
        currentTargetNode = null;
        // Brings the music back if the creature is reset while the escape loop had replaced it.
        if (audioChange && BgmManager.instance != null)
            BgmManager.instance.FadeIn();
        audioChange = false;

		if (wayPointer != null)
			wayPointer.Init();

		encounterWorker = new List<WorkerModel>();
		// Removes the escape sound player so that a later escape starts a fresh one.
		if (escapeLoop != null) {
			GameObject.Destroy(escapeLoop);
			escapeLoop = null;
		}
    }

    private MapNode _sefiraNode;

    public MapNode sefiraNode
    {
        get
        {
            if (_sefiraNode == null)
            {
                // Picks the middle entry of the sefira's node array and caches it; with 5 nodes
                // this is index 2. Later calls return the cached node.
                MapNode[] nodes = MapGraph.instance.GetSefiraNodes(model.sefira);
                _sefiraNode = nodes[nodes.Length / 2];
            }

            return _sefiraNode;
        }
    }

    public override void OnStageStart()
    {
        // Created before ParamInit so that ParamInit's Init call can reset its queue.
        wayPointer = new WayPointManager(this);
        ParamInit();
    }

    public override void OnStageRelease()
    {
        ParamInit();
    }

    public override void ActivateQliphothCounter()
	{
		base.ActivateQliphothCounter();
		Escape();
	}

	public override void OnReturn()
	{
		model.ResetQliphothCounter();

        animScript.moveParticle.SetActive(false);
		
		ParamInit();
	}

	public override void Escape()
	{
        model.Escape();

		// Starts the walk to sefiraNode, since ParamInit has left sefiraArrived false.
		MakeMovement();

		// The first area attack lands attackFreq seconds after escaping.
		attackTimer.StartTimer(attackFreq);

		escapeLoop = SoundEffectPlayer.Play(escapeSoundLoopSrc, Unit.transform);
	}

	public override void OnSuppressed()
    {
        model.ClearCommand();
    }

    public override void UniqueEscape()
	{

        // CheckNearWorker also records first encounters, so it runs on every tick even when no
        // attack is due.
        List<WorkerModel> near = new List<WorkerModel>(CheckNearWorker());

        this.sensing.Set(rect, Unit.transform.localScale);
		// When the timer reports done, every collected worker is hit and the 3-second interval
		// restarts.
		if (attackTimer.RunTimer ()) {
			NearDamage (near);
			attackTimer.StartTimer(attackFreq);
		}

        // Movement is re-planned only after the creature stops. Stopping on the target clears it
        // so MakeMovement picks the next one, and the first such stop marks arrival at the sefira.
        // Stopping anywhere else keeps the target and issues the same move again.
        if (currentTargetNode != null && !movable.IsMoving())
        {
            if (movable.GetCurrentNode() == currentTargetNode)
            {
                if (!sefiraArrived)
                {
                    sefiraArrived = true;
                }

                currentTargetNode = null;
            }

            MakeMovement();

        }

        // Entering the sensing area fades the music out and raises the escape loop to full volume.
        // Leaving fades the music in and drops the loop to 0.1. Volume changes only when the fade
        // call returns true, and audioChange limits each branch to one run per transition.
        if (sensing.Check (sensor.transform.position))
        {
            if (audioChange == false)
            {
                audioChange = true;

                if (BgmManager.instance.FadeOut())
                {
					if (escapeLoop != null)
						escapeLoop.src.volume = 1f;
                }

            }
        }
        else
        {
            if (audioChange)
            {
                audioChange = false;

                if (BgmManager.instance.FadeIn ())
                {
					if (escapeLoop != null)
						escapeLoop.src.volume = 0.1f;
                }

            }
        }
	}

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        // A BAD feeling gives a 70% chance and NORM a 50% chance to lower the Qliphoth counter;
        // any other state passes 0.
        int prob = 0;
        switch(oldState)
        {
            case CreatureFeelingState.BAD:
                prob = 70;
                break;
            case CreatureFeelingState.NORM:
                prob = 50;
                break;
            default:
                break;
        }

        if(Prob(prob))
            model.SubQliphothCounter();
    }

    /// <summary>
    /// Hits each listed worker for 5 to 7 damage with a W particle, then plays one effect for the
    /// whole attack. An empty list skips the effect too.
    /// </summary>
    private void NearDamage(List<WorkerModel> near)
    {
        if (near == null || near.Count == 0)
            return;

        for (int i = 0; i < near.Count; i++)
        {
            near[i].TakeDamage(model, new DamageInfo(dmgType, dmg));
            DamageParticleEffect.Invoker(near[i], RwbpType.W, model);
        }
        animScript.MakeEffect();
    }

    private void MakeMovement()
    {
        // No new move is issued once the creature is suppressed.
        if (model.state == CreatureState.SUPPRESSED || model.state == CreatureState.SUPPRESSED_RETURN)
            return;

        if (currentTargetNode == null)
        {
            if (!sefiraArrived)
                currentTargetNode = sefiraNode;
            else
                currentTargetNode = wayPointer.NextWayPoint();
        }

        movable.MoveToNode(currentTargetNode, false);
    }

    private void StopMovement()
    {
        movable.StopMoving();
    }

    /// <summary>
    /// Builds and hands out a patrol route. The queue is regenerated whenever it runs dry, and
    /// every generated route ends at sefiraNode.
    /// </summary>
    public class WayPointManager
    {
        private Queue<MapNode> wayPoints;
        
        private Rudolph script;

        public WayPointManager(Rudolph script)
        {
            this.script = script;
            Init();
        }

        public void Init()
        {
            this.wayPoints = new Queue<MapNode>();
        }

        /// <summary>
        /// The queue is never empty here, because Gen always enqueues at least sefiraNode.
        /// </summary>
        public MapNode NextWayPoint()
        {
            if (wayPoints.Count == 0)
                Gen();

            return wayPoints.Dequeue();
        }

        private void Gen()
        {
            // From each active passage of the sefira that is neither VERTICAL nor NONE, the middle
            // node by x is taken. A single result is paired with the sefira passage's center node,
            // and no results fall back to four random roaming nodes.
            List<PassageObjectModel> passageList = new List<PassageObjectModel>(script.model.sefira.passageList);
            List<MapNode> posList = new List<MapNode>();
            List<MapNode> leftList = new List<MapNode>();
            List<MapNode> rightList = new List<MapNode>();
            bool firstList = UnityEngine.Random.value < 0.5f;

            if(passageList != null)
            {
                for(int i =0; i < passageList.Count; i++)
                {
                    if(passageList[i].isActivate && passageList[i].type != PassageType.VERTICAL && passageList[i].type != PassageType.NONE)
                    {
                        List<MapNode> nodes = new List<MapNode>(passageList[i].GetNodeList());
                        nodes.Sort(MapNode.CompareByX);

						if (nodes.Count == 0)
						{
							continue;
						}

                        posList.Add( nodes[nodes.Count / 2] );
                    }
                }

                if(posList.Count == 1)
                {
                    posList.Add(script.model.sefira.sefiraPassage.centerNode);
                }
            }

            if(posList.Count == 0)
            {
                for(int i =0; i < 4; i++)
                    posList.Add(MapGraph.instance.GetRoamingNodeByRandom(script.model.sefira.indexString));
            }

            // Splits the points at sefiraNode's x, with equal x counting as right. The left side
            // is then sorted by rising y and the right side by falling y.
            for(int i =0; i < posList.Count; i++)
            {
                if(posList[i].GetPosition().x >= script.sefiraNode.GetPosition().x)
                    rightList.Add(posList[i]);
                else
                    leftList.Add(posList[i]);
            }

            leftList.Sort((MapNode a, MapNode b) => a.GetPosition().y.CompareTo(b.GetPosition().y));
            rightList.Sort((MapNode a, MapNode b) => b.GetPosition().y.CompareTo(a.GetPosition().y));

            // The left-first route starts at the lowest left point, visits every right point from
            // highest to lowest, then the remaining left points from highest down. Example: left y
            // 1 and 5, right y 4 and 2 give 1, 4, 2, 5, then sefiraNode. The right-first branch
            // mirrors this.
            if(rightList.Count == 0 || (firstList && leftList.Count > 0))
            {
                // The random side is used only when non-empty; otherwise the side holding every
                // point is taken, so leftList[0] or rightList[0] always exists.
                wayPoints.Enqueue(leftList[0]);

                for(int i =0; i < rightList.Count; i++)
                    wayPoints.Enqueue(rightList[i]);

                for(int i = leftList.Count - 1; i > 0; i--)
                    wayPoints.Enqueue(leftList[i]);
            }
            else
            {
                wayPoints.Enqueue(rightList[0]);

                for (int i = 0; i < leftList.Count; i++)
                    wayPoints.Enqueue(leftList[i]);

                for (int i = rightList.Count - 1; i > 0; i--)
                    wayPoints.Enqueue(rightList[i]);
            }

            wayPoints.Enqueue(script.sefiraNode);
        }
    }

	/// <summary>
	/// Returns distinct WorkerModels with hp above 0 that have entered the current passage, or an
	/// empty list outside a passage. A worker seen for the first time in this escape gets encounter
	/// handling, and officers also get EncounterCreature.
	/// </summary>
	private List<WorkerModel> CheckNearWorker()
	{
        List<WorkerModel> near = new List<WorkerModel>();

        if (currentPassage == null)
            return near;

        foreach (MovableObjectNode mObj in currentPassage.GetEnteredTargets())
        {
            UnitModel worker = mObj.GetUnit();

            if (worker.hp <= 0)
                continue;

            if (worker is WorkerModel)
            {
                if (near.Contains(worker as WorkerModel))
                    continue;

                near.Add(worker as WorkerModel);

                if (encounterWorker.Contains(worker as WorkerModel))
                    continue;

                encounterWorker.Add(worker as WorkerModel);
                if(worker as OfficerModel != null)
                {
                    (worker as OfficerModel).EncounterCreature(this.model);
                }
                (worker as WorkerModel).InitialEncounteredCreature(model);
            }
        }
        return near;
	}
}
