/*
 * Runs a bug-horde random event. OnEnable walks every passage of every opened sefira and skips
 * those that are not horizontal or are short hubs. For each remaining passage, GenBugsInPassage
 * spawns three or four bugs on random nodes through LoadBug, and every bug is then enabled after
 * its own random delay. DisableBugs removes a bug from the list, and the event ends through
 * OnDisable when the list empties.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

public class BugsForFoodEvent : RandomEventBase
{
    public const string bugSrcA = "StandingItem/TastyBugs/TastyBug_A";
    public const string bugSrcB = "StandingItem/TastyBugs/TastyBug_B";
    public const string bugBgm = "";

    public const long bugID = 1003;

    public const int bugsPerPassageMin = 3;
    public const int bugsPerPassageMax = 4;

    public const float DelayEnableMin = 1f;
    public const float DelayEnableMax = 3f;

    //list
    List<TastyBug> bugs = new List<TastyBug>();
    //list

    public override void OnEnable()
    {
        base.OnEnable();
        GenerateTypo(TypoType.START, "RandomEvent/HordeOfBugs/Bug_Start");

        rootStanding.Movable.SetDirection(UnitDirection.RIGHT);

        Sefira[] openedSefiras = PlayerModel.instance.GetOpenedAreaList();
        List<PassageObjectModel> openedPassages =new List<PassageObjectModel>();

        for (int i = 0; i < openedSefiras.Count(); i++)
        {
            Sefira sefira = openedSefiras[i];

            for(int t = 0; t < sefira.passageList.Count; t++)
            {
                PassageObjectModel passage = sefira.passageList[t];
                if(passage.GetPassageType() != PassageType.HORIZONTAL || SefiraMapLayer.instance.GetPassageObject(passage).type == SpaceObjectType.HUBSHORT)
                {
                    continue;
                }

                GenBugsInPassage(passage);
            }
        }

        for(int i =0; i < bugs.Count; i++)
        {
            // Random.Range with floats includes both ends, so each delay lies between
            // DelayEnableMin and DelayEnableMax inclusive.
            bugs[i].DelayedEnable(UnityEngine.Random.Range(DelayEnableMin, DelayEnableMax));
        }

    }

    public override void OnFixedUpdate()
    {
        return;
    }

    public override void OnDisable()
    {
        _isEnabled = false;
        rootStanding.AudioSrc.Stop();
        GenerateTypo(TypoType.CLEAR, "RandomEvent/HordeOfBugs/Bug_End");
        BgmManager.instance.FadeOut();
        BgmManager.instance.fadeOutEvent = new BgmManager.FadeEffectEvent(BgmManager.instance.FadeIn);
    }

    public override void OnInit()
    {
        base.OnInit();
    }

    /// <summary>
    /// Builds one bug as a child StandingItemModel of the root's model at the root's current node.
    /// It loads the unit from the path for its type and the data from bugID, then links the script
    /// back to this event and sets its type. Unlike the circus loader, it leaves the object active.
    /// </summary>
    public GameObject LoadBug(TastyBug.BugType type, out TastyBug script)
    {
        MapNode spawnNode = rootStanding.Movable.GetCurrentNode();
        StandingItemModel baseModel = new StandingItemModel(rootStanding.Model, spawnNode);
        string src = string.Empty;
        switch(type)
        {
            case TastyBug.BugType.A:
                src = bugSrcA;
                break;
            case TastyBug.BugType.B:
                src = bugSrcB;
                break;
            default:
                Debug.Log("Error in spawning TastyBug");
                break;
        }

        StandingItemUnit spawnedUnit = StandingItemUnit.LoadnInit(src);
        baseModel.LoadData(bugID);
        spawnedUnit.Init(baseModel);
        script = baseModel.script as TastyBug;
        script.SetEvent(this);
        SetBugType(script, spawnedUnit, type);

        spawnedUnit.transform.SetParent(RootTransform);
        return spawnedUnit.gameObject;
    }

    public void DisableBugs(TastyBug bug)
    {
        if (!IsEnabled)
            return;
        // Inactive bugs are ignored, so the count that ends the event drops only for bugs still
        // active when disabled.
        if (bug.IsActive())
        {
            bug.SetActive(false);
            bugs.Remove(bug);

            if (bugs.Count == 0)
                OnDisable();
        }
    }

    public void GenBugsInPassage(PassageObjectModel passage)
    {
        // The integer Range excludes its upper bound, hence the + 1: the result is 3 or 4.
        int num = UnityEngine.Random.Range(bugsPerPassageMin, bugsPerPassageMax + 1);

        List<MapNode> candidates = new List<MapNode>();
        candidates.AddRange(passage.GetNodeList());

        candidates.Sort(MapNode.CompareByX);

        for (int i =0;i< num; i++)
        {
            // Nodes are drawn with replacement, so two bugs in one passage can share a node.
            int randInt = UnityEngine.Random.Range(0, candidates.Count);

            MapNode node = candidates[randInt];
            TastyBug.BugType type = GetBugType();

            TastyBug script = null;

            GameObject created = LoadBug(type, out script);
            script.Movable.SetCurrentNode(node);
            bugs.Add(script);
        }
    }

    private TastyBug.BugType GetBugType()
    {
        TastyBug.BugType type = TastyBug.BugType.A;
        // Integer Range(1, 3) yields 1 or 2, so B and A are each picked half the time.
        int rand = UnityEngine.Random.Range(1, 3);
        if (rand == 1)
            type = TastyBug.BugType.B;
        return type;
    }

    public void SetBugType(TastyBug script, StandingItemUnit unit, TastyBug.BugType type)
    {
        script.SetType(type);
    }
}
