/*
 * Runs a bug horde random event built from one grandma bug and fixed pools of mother and daughter
 * bugs. OnInit must run first: it builds every bug hidden under the root object and collects one
 * passage per opened area. OnEnable starts the grandma on one of those passages after a short
 * random delay. EnableBugs places the next pooled mother or daughter on a node. Mothers are handed
 * out once each, while daughters reuse broken-down slots once the pool is used up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HordeOfBugs : RandomEventBase
{
    public const string daughterBugSrc = "StandingItem/DaughterBugAnim";
    public const string motherBugSrc = "StandingItem/HordeOfBugs/MotherBug";
    public const string grandBugSrc = "StandingItem/TastyBugs/GrandBug";
    public const string hordeBgm = "";

    /// <summary>
    /// Metadata ids passed to LoadBug for the grandma, mother and daughter bugs.
    /// </summary>
    public const long grandmaId = 10041;
    public const long motherId = 10042;
    public const long daughterId = 10043;

    public const float DelayEnableMin = 1.0f;
    public const float DelayEnableMax = 3.0f;

    /// <summary>
    /// Pool sizes, built in full in OnInit; they also cap how many bugs of each kind EnableBugs can
    /// place.
    /// </summary>
    public const int daughterMax = 100;
    public const int motherMax = 20;

    private GrandmaBug grandBug;
    /// <summary>
    /// numOfMothers and numOfDaughters count pool entries handed out so far and act as the next
    /// index to use.
    /// </summary>
    public int numOfMothers;
    public int numOfDaughters;
    private List<TastyBug> bugs = new List<TastyBug>();

    private List<MotherBug> motherBugs = new List<MotherBug>();
    private List<DaughterBug> daughterBugs = new List<DaughterBug>();

    public List<PassageObjectModel> sefiraPassages = new List<PassageObjectModel>();
    

    public override void OnEnable()
    {
        base.OnEnable();
        // Turns off the midnight timer on the event layer while the horde runs.
        RandomEventLayer.currentLayer.MidnightTimerDisable();
        GenerateTypo(TypoType.START, "RandomEvent/HordeOfBugs/Bug_Start");
        rootStanding.Movable.SetDirection(UnitDirection.RIGHT);
        // The integer Random.Range excludes its upper bound, so any passage can be chosen. The
        // list must be non-empty.
        var start = sefiraPassages[Random.Range(0, sefiraPassages.Count)];
        grandBug.SetCurrentPassage(start);
        grandBug.DelayedEnable(Random.Range(2.0f, 4.0f));
    }

    public PassageObjectModel GetRandomTargetPassage()
    {
        PassageObjectModel result = null;

        return result;
    }

    public override void OnFixedUpdate()
    {


    }

    /// <summary>
    /// Shows the clear typo with its own sound, fades the BGM out and registers FadeIn to run after
    /// the fade-out.
    /// </summary>
    public override void ManualDisable()
    {
        GenerateTypo(TypoType.CLEAR, "RandomEvent/HordeOfBugs/Bug_End");
        BgmManager.instance.FadeOut();
        BgmManager.instance.fadeOutEvent = new BgmManager.FadeEffectEvent(BgmManager.instance.FadeIn);
    }

    /// <summary>
    /// Only clears the flag and stops the root audio; unlike the base, it does not deactivate the
    /// root object.
    /// </summary>
    public override void OnDisable()
    {
        _isEnabled = false;
        rootStanding.AudioSrc.Stop();
    }

    public override void OnInit()
    {
        // Called first so that the root object exists before LoadBug reads rootStanding and
        // RootTransform.
        base.OnInit();

        HordeOfBugsScript script = null;

        LoadBug(grandBugSrc, grandmaId, out script);
        grandBug = script as GrandmaBug;

        //mother bugs
        for(int i = 0; i < motherMax; i++)
        {
            script = null;

            LoadBug(motherBugSrc, motherId, out script);
            motherBugs.Add(script as MotherBug);
        }

        //daughterBugs
        for(int i = 0; i < daughterMax; i++)
        {
            script = null;

            LoadBug(daughterBugSrc, daughterId, out script);
            daughterBugs.Add(script as DaughterBug);
        }

        Sefira[] sefiras = PlayerModel.instance.GetOpenedAreaList();

        foreach(var temp in sefiras)
        {
            // The Tiphereth2 area takes its second depart passage instead of asking MapGraph for a
            // passage.
            if(temp.name == "Tiphereth2")
            {
                sefiraPassages.Add(temp.departPassageList[1]);
                continue;
            }
            PassageObjectModel passage = MapGraph.instance.GetSefiraPassage(temp.indexString);

            if(passage != null)
                sefiraPassages.Add(passage);
            else
            {
                Debug.LogError("Sefira passage is null");
            }
        }
    }

    /// <summary>
    /// With one passage, returns that passage even if it equals current. Otherwise it draws at
    /// random up to motherMax (20) times until the draw differs from current. If all 20 draws
    /// match, the matching passage is returned.
    /// </summary>
    public PassageObjectModel GetOtherpassage(PassageObjectModel current)
    {
        PassageObjectModel result = null;

        if (sefiraPassages.Count == 1)
            return sefiraPassages[0];

        int trial = motherMax;
        do
        {
            if (trial == 0)
                break;
            trial--;
            result = sefiraPassages[Random.Range(0, sefiraPassages.Count)];

        }
        while (result == current);
        return result;

    }

    /// <summary>
    /// Builds a standing item model at the root's current node, loads the prefab and binds this
    /// event to the script. The movable node, canvas and object all start hidden under the root
    /// object.
    /// </summary>
    public GameObject LoadBug(string src, long metaId, out HordeOfBugsScript script)
    {
        var current = rootStanding.Movable.GetCurrentNode();
        StandingItemModel model = new StandingItemModel(rootStanding.Model, current);
        StandingItemUnit item = StandingItemUnit.LoadnInit(src);
        model.LoadData(metaId);
        item.Init(model);
        model.GetMovableNode().SetActive(false);
        script = model.script as HordeOfBugsScript;
        script.SetEvent(this);

        item.transform.SetParent(RootTransform);
        item.canvas.gameObject.SetActive(false); 
        item.gameObject.SetActive(false);
        return item.gameObject;
    }

    /// <summary>
    /// Mothers take the next unused slot and stop at 20. Daughters take the next slot until 100 are
    /// out; after that the first BREAKDOWN daughter is reused. With numOfDaughters at 100 and
    /// daughter 7 broken down, slot 7 is reused and the count goes 100 to 99 and back to 100. If
    /// none is broken down, nothing spawns.
    /// </summary>
    public void EnableBugs(HordeOfBugsScript.BugType type, MapNode node, params UnitDirection[] direction)
    {

        if (node == null)
        {
            Debug.Log("Invalid spawn point");
            return;
        }
            

        switch(type)
        {
            case HordeOfBugsScript.BugType.MOTHER:
                {
                    if (numOfMothers >= motherMax)
                        return;

                    var mother = motherBugs[numOfMothers];
                    mother.Model.SetPosition(node);
                    mother.Movable.SetActive(true);
                    mother.Enable();

                    numOfMothers++;

                    break;
                }
            case HordeOfBugsScript.BugType.DAUGHTER:
                {
                    int iter = numOfDaughters;
                    if (iter >= daughterMax)
                    {
                        for(int i = 0; i < daughterMax; i++)
                        {
                            var temp1 = daughterBugs[i];
                            if(temp1.State == StandingItemScriptBase.StandingItemState.BREAKDOWN)
                            {
                                iter = i;
                                numOfDaughters--;
                                break;
                            }
                        }
                    }

                    if (numOfDaughters >= daughterMax)
                        return;

                    var daughter = daughterBugs[iter];
                    daughter.Model.SetPosition(node);
                    daughter.Movable.SetActive(true);
                    // Uses an explicit direction when one is passed. Otherwise the integer
                    // Random.Range(0, 2) gives RIGHT or LEFT with even odds.
                    if (direction.Length > 0)
                        daughter.Enable(direction[0]);
                    else
                        daughter.Enable(Random.Range(0, 2) == 0 ? UnitDirection.RIGHT: UnitDirection.LEFT);
                    // Restores full HP, since a reused daughter may have been damaged.
                    daughter.Model.hp = daughter.Model.baseMaxHp;

                    numOfDaughters++;
                    break;
                }
            default:
                {
                    Debug.Log("Enable invalid bug type");
                    break;
                }
        }
    }

    /// <summary>
    /// Writes the time straight into every TIMER condition at top level, unlike
    /// SetTimerConditionTime, which changes only the first one.
    /// </summary>
    public void SetTime(float time)
    {
        foreach(var temp in enableCheckConditions)
        {
            if(temp.condition == EnableCondition.TIMER)
            {
                temp.time = time;
            }
        }
    }
}
