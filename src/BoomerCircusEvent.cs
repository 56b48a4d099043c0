/*
 * Runs a circus random event from pooled standing items. OnInit preloads tentMax tents and
 * boomerMax boomers through LoadCircus, all hidden and parented under RootTransform. OnEnable then
 * places at most one tent per opened sefira, on the centre node of a random horizontal passage
 * that is not a short hub. EnableCircus hands out pooled items in list order, with numOfTents and
 * numOfBoomers as cursors. DisableCircus hides an item, drops it from its list and ends the event
 * through OnDisable once numOfBoomers is zero. OnInit must run before OnEnable so the pools exist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

public class BoomerCircusEvent : RandomEventBase
{
    public const string tentSrc = "StandingItem/BoomerCircus/CircusTent";
    public const string boomerSrc = "StandingItem/BoomerCircus/CircusBoomer";
    public const string circusBgm = "";

    public const long tentId = 10051;
    public const long boomerId = 10052;

    //var
    private int numOfBoomers = 0;
    private int numOfTents = 0;
    //var

    //list
    private List<CircusTent> tents = new List<CircusTent>();
    private List<CircusBoomer> boomers = new List<CircusBoomer>();
    //list

    public static int boomerMax = 3 * SefiraManager.instance.sefiraIndexMax;
    public static int tentMax = 1 * SefiraManager.instance.sefiraIndexMax;

    public override void OnEnable()
    {
        base.OnEnable();

        GenerateTypo(TypoType.START, "RandomEvent/BoomerCircus/Circus_Start");
        rootStanding.Movable.SetDirection(UnitDirection.RIGHT);

        Sefira[] sefirasOpened = PlayerModel.instance.GetOpenedAreaList();

        for (int i = 0; i < sefirasOpened.Count(); i++)
        {
            Sefira sefira = sefirasOpened[i];

            List<PassageObjectModel> selectedPassages = new List<PassageObjectModel>(sefira.passageList);

            // Tries passages in random order without repeats, since a rejected one is removed from
            // the copy. The loop ends on the first acceptable passage, or leaves the sefira
            // without a tent once every candidate has been rejected.
            do
            {
                PassageObjectModel selected = selectedPassages[UnityEngine.Random.Range(0, selectedPassages.Count)];
                if (selected.GetPassageType() != PassageType.HORIZONTAL || SefiraMapLayer.instance.GetPassageObject(selected).type == SpaceObjectType.HUBSHORT)
                {
                    selectedPassages.Remove(selected);
                    selected = null;
                }
                else
                {
                    EnableCircus(BoomerCircusScript.CircusType.TENT, selected.centerNode);
                    break;
                }
            } while (selectedPassages.Count > 0);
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
        GenerateTypo(TypoType.CLEAR, "RandomEvent/BoomerCircus/Circus_End");
        BgmManager.instance.FadeOut();
        BgmManager.instance.fadeOutEvent = new BgmManager.FadeEffectEvent(BgmManager.instance.FadeIn);
    }

    public override void OnInit()
    {
        base.OnInit();
        // Pools are filled once here, and EnableCircus takes items from them by index, so the tent
        // pool's size caps how many tents OnEnable can place.
        for(int i = 0; i < tentMax; i++)
        {
            BoomerCircusScript script = null;
            LoadCircus(tentSrc, tentId, out script);
            tents.Add(script as CircusTent);
            script.Movable.SetActive(false);
        }

        for (int i = 0; i < boomerMax; i++)
        {
            BoomerCircusScript script = null;
            LoadCircus(boomerSrc, boomerId, out script);
            boomers.Add(script as CircusBoomer);
            script.Movable.SetActive(false);
        }
    }

    /// <summary>
    /// Builds one hidden circus item: a child StandingItemModel of the root's model at the root's
    /// current node, a unit loaded from src, and data loaded by metaId. The script is then taken
    /// from the model and tied back to this event. The as-cast leaves script null when the loaded
    /// script is not a BoomerCircusScript, and the SetEvent call then throws.
    /// </summary>
    public GameObject LoadCircus(string src, long metaId, out BoomerCircusScript script)
    {
        MapNode spawnNode = rootStanding.Movable.GetCurrentNode();
        StandingItemModel baseModel = new StandingItemModel(rootStanding.Model, spawnNode);

        StandingItemUnit spawnedUnit = StandingItemUnit.LoadnInit(src);
        baseModel.LoadData(metaId);
        spawnedUnit.Init(baseModel);
        script = baseModel.script as BoomerCircusScript;
        script.SetEvent(this);

        spawnedUnit.transform.SetParent(RootTransform);
        spawnedUnit.canvas.gameObject.SetActive(false);
        spawnedUnit.gameObject.SetActive(false);

        return spawnedUnit.gameObject;
    }

    public void EnableCircus(BoomerCircusScript.CircusType type, MapNode node)
    {
        switch(type)
        {
            case BoomerCircusScript.CircusType.TENT:
                // numOfTents is a cursor into tents: the first call takes tents[0], the second
                // tents[1].
                CircusTent tent = tents[numOfTents++];
                tent.Model.SetPosition(node);
                tent.DelayedEnable(0.1f);
                break;

            case BoomerCircusScript.CircusType.BOOMER:
                CircusBoomer boomer = boomers[numOfBoomers++];
                boomer.Model.SetPosition(node);
                boomer.DelayedEnable(0.01f);
                // Set after the post-increment, so the index is 1-based: the first boomer enabled
                // gets index 1.
                boomer.index = numOfBoomers;
                boomer.Movable.SetActive(true);
                break;
        }
    }

    public void DisableCircus(BoomerCircusScript script)
    {
        if (!IsEnabled)
            return;
        if (script.IsActive())
        {
            script.SetActive(false);
            if (script is CircusTent)
            {
                tents.Remove(script as CircusTent);
            }
            else if (script is CircusBoomer)
            {
                numOfBoomers--;
                boomers.Remove(script as CircusBoomer);
            }
            else
                Debug.Log("Invalid circus detected");

            // numOfBoomers counts boomers enabled and not yet disabled. When it is zero, as when
            // only tents are out, any successful disable here also ends the event.
            if (numOfBoomers == 0)
            {
                OnDisable();
            }
        }
    }
}
