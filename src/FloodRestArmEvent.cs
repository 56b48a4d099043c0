/*
 * Runs a tentacle random event over every opened area, each area with one large root tentacle and
 * a pool of fifteen hidden tentacles. OnInit must run first: it fills management with one
 * SefiraManagement per area, building every tentacle up front with one randomly chosen type shared
 * within that area. OnEnable places each root at its area's middle node and then spreads pool
 * tentacles over random roaming nodes that are not close to an occupied one. A repeating timer
 * later adds one tentacle per still-activated area. DisableTentacle takes tentacles out of play,
 * and destroying a root shuts its whole area down. The event ends once no area is left activated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FloodRestArmEvent : RandomEventBase
{

    public const string tentacleSrcA = "StandingItem/FloodRestTentacle_A";
    public const string tentacleSrcB = "StandingItem/FloodRestTentacle_B";
    public const string tentacleSrcC = "StandingItem/FloodRestTentacle_C";
    public const string tentacleBgm = "RandomEvent/Tentacle_Bgm";

    /// <summary>
    /// Metadata id loaded into every tentacle model built by LoadTentacle.
    /// </summary>
    public const long tentacleID = 1001;

    /// <summary>
    /// The initial count equals the pool size, so OnEnable tries to fill each area's whole pool and
    /// the timer only refills slots freed by DisableTentacle.
    /// </summary>
    public const int InitialObjectCountPerSefira = 15;
    public const int MaximumObjectCountPerSefira = 15;
    /// <summary>
    /// Period restarted on generatorTimer each time it runs out; each run adds GenerateCount
    /// tentacles per activated area.
    /// </summary>
    public const float GenerateFrequency = 10.0f;
    public const int GenerateCount = 1;
    /// <summary>
    /// DelayEnableMin and DelayEnableMax bound the random delay passed to DelayedEnable for each
    /// newly placed pool tentacle.
    /// </summary>
    public const float DelayEnableMin = 1.0f;
    public const float DelayEnableMax = 3.0f;

    public const float rootScale = 2.5f;

    private Timer generatorTimer = new Timer();
    private List<StandingItemModel> tentacles = new List<StandingItemModel>();
    /// <summary>
    /// Read by GetSefiraTentacles, keyed by area string.
    /// </summary>
    public Dictionary<string, List<FloodTentacle>> sefiraLists = new Dictionary<string, List<FloodTentacle>>();
    /// <summary>
    /// Holds one entry per opened area, added in OnInit and walked in order by OnEnable,
    /// OnFixedUpdate and DisableTentacle.
    /// </summary>
    public List<SefiraManagement> management = new List<SefiraManagement>();

    /// <summary>
    /// base.OnEnable activates the root object and raises the emergency score. Each area's Init
    /// then runs before its EnableTentacle call, because Init records the root's node under key -1
    /// in usedNode, and that makes the node picker keep pool tentacles away from the root.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        GenerateTypo(TypoType.START, "RandomEvent/Tentacle_Start");
        generatorTimer.StartTimer(GenerateFrequency);
        rootStanding.Movable.SetDirection(UnitDirection.RIGHT);
        rootStanding.PlayBgm(tentacleBgm);

        foreach(var temp in management)
        {
            temp.Init();
            EnableTentacle(temp, InitialObjectCountPerSefira);
        }
    }

    public override void OnFixedUpdate()
    {
        // When the period runs out the timer is restarted at once, so top-ups keep coming every
        // GenerateFrequency for as long as the event updates.
        if (generatorTimer.RunTimer())
        {
            generatorTimer.StartTimer(GenerateFrequency);
            int count = management.Count;
            for(int i = 0; i < count; i++)
            {
                // Areas whose root was destroyed have activated set to false and get no new
                // tentacles.
                if (management[i].activated)
                    EnableTentacle(management[i], GenerateCount);
            }
        }
    }

    /// <summary>
    /// Ends the event without calling the base, so the root object is not deactivated here. It
    /// stops the event audio, shows the clear typo and fades the BGM out.
    /// </summary>
    public override void OnDisable()
    {
        _isEnabled = false;
        rootStanding.ReturnBgm();
        rootStanding.AudioSrc.Stop();

        GenerateTypo(TypoType.CLEAR, "RandomEvent/Tentacle_End");
        BgmManager.instance.FadeOut();
        // Registers FadeIn as the callback for the fade-out, so the normal BGM comes back after
        // the event music fades.
        BgmManager.instance.fadeOutEvent = new BgmManager.FadeEffectEvent(BgmManager.instance.FadeIn);
    }

    public override void OnInit()
    {
        // The base call has to come first: it creates the root object, and LoadTentacle reads
        // rootStanding and RootTransform from it.
        base.OnInit();

        Sefira[] sefiras = PlayerModel.instance.GetOpenedAreaList();

        foreach(Sefira obj in sefiras)
        {
            SefiraManagement temp = new SefiraManagement();

            temp.sefira = obj.indexString;

            // One type per area, used for the root and for all fifteen pool tentacles.
            FloodTentacle.TentacleType type = GetTentacleType();
            FloodTentacle rootTentacle = null;
            GameObject tentacle = LoadTentacle(type, out rootTentacle);
            rootTentacle.allocatedSefira = obj.indexString;
            // The root is drawn larger than pool tentacles, which get a random scale between 1.2
            // and 1.8.
            rootTentacle.SetScaleFactor(2f);
            temp.rootTentacle = rootTentacle;

            List<FloodTentacle> scriptList = new List<FloodTentacle>();

            for(int i = 0; i < MaximumObjectCountPerSefira; i++)
            {
                FloodTentacle tentacleScript = null;
                GameObject script = LoadTentacle(type, out tentacleScript);
                tentacleScript.allocatedSefira = obj.indexString;
                float scaleFactor = Random.Range(1.2f, 1.8f);

                tentacleScript.SetScaleFactor(scaleFactor);
                // Pool tentacles start hidden. SefiraManagement.EnableTentacle activates them
                // later.
                tentacleScript.Movable.SetActive(false);
                scriptList.Add(tentacleScript);
            }

            temp.list = scriptList;
            management.Add(temp);
        }
    }

    /// <summary>
    /// Linear search by area string that returns null when no entry matches. DisableTentacle uses
    /// the result without a null check.
    /// </summary>
    public SefiraManagement GetSefiraManagement(string str)
    {
        SefiraManagement result = null;

        foreach(var temp in management)
        {
            if(temp.sefira == str)
            {
                result = temp;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Builds a standing item model at the root's current node, loads the prefab for the given type
    /// and binds this event to the tentacle script. The new object is left hidden under the root
    /// object. A type outside A, B and C leaves the path empty.
    /// </summary>
    public GameObject LoadTentacle(FloodTentacle.TentacleType type, out FloodTentacle script)
    {
        var current = rootStanding.Movable.GetCurrentNode();
        StandingItemModel model = new StandingItemModel(rootStanding.Model, current);
        string toLoad = string.Empty;
        switch(type)
        {
            case FloodTentacle.TentacleType.A:
                toLoad = tentacleSrcA;
                break;
            case FloodTentacle.TentacleType.B:
                toLoad = tentacleSrcB;
                break;
            case FloodTentacle.TentacleType.C:
                toLoad = tentacleSrcC;
                break;
        }
        StandingItemUnit item = StandingItemUnit.LoadnInit(toLoad);
        model.LoadData(tentacleID);
        item.Init(model);
        script = model.script as FloodTentacle;
        script.SetEvent(this);
        SetTentacleType(script, item, type);

        item.transform.SetParent(RootTransform);
        item.gameObject.SetActive(false);
        return item.gameObject;
    }

    /// <summary>
    /// Splits Random.value into three bands: up to 0.33 gives B, up to 0.66 gives C, and anything
    /// higher stays A. For example 0.20 gives B, 0.50 gives C and 0.90 gives A.
    /// </summary>
    private FloodTentacle.TentacleType GetTentacleType()
    {
        FloodTentacle.TentacleType result = FloodTentacle.TentacleType.A;

        float value = Random.value;

        if(value <= 0.33f)
        {
            result = FloodTentacle.TentacleType.B;
        }
        else if(value <= 0.66f)
        {
            result = FloodTentacle.TentacleType.C;
        }

        return result;
    }

    /// <summary>
    /// Returns null and logs a message when the area has no list.
    /// </summary>
    public List<FloodTentacle> GetSefiraTentacles(string area)
    {
        List<FloodTentacle> res = null;

        if(!sefiraLists.TryGetValue(area, out res))
        {
            Debug.Log("Cannot Get Tentacles of " + area);
        }

        return res;
    }

    public void SetTentacleType(FloodTentacle script, StandingItemUnit unit, FloodTentacle.TentacleType type)
    {
        script.SetType(type);

        if (type == FloodTentacle.TentacleType.C)
        {

        }  
    }

    /// <summary>
    /// First collects count nodes, then places one tentacle on each. A random roaming node is
    /// redrawn while it lies near a node already in usedNode or repeats a pick from this call. The
    /// attempt counter is checked before it is incremented, so after 102 draws the last node is
    /// taken without checks.
    /// </summary>
    public void EnableTentacle(SefiraManagement sefira, int count)
    {
        MapNode currentnode;
        List<MapNode> selectedNodeList = new List<MapNode>();

        for(int i = 0; i < count; i++)
        {

            int roof = 0;

            while (true)
            {
                currentnode = MapGraph.instance.GetRoamingNodeByRandom(sefira.sefira);
                
                if(roof > 100)
                {
                    break;
                }
                
                roof++;
                if (sefira.IsUsedNode((MapNode)currentnode))
                    continue;

                // usedNode only changes in the second loop, so this list is what keeps picks from
                // the same call apart. It only catches identical nodes, not nearby ones.
                if (selectedNodeList.Contains(currentnode))
                    continue;
                

                break;
            }

            selectedNodeList.Add(currentnode);
        }

        for(int i = 0; i < count; i++)
        {
            // Once an area already has fifteen pool tentacles enabled, the inner call returns
            // false and the tentacle for that node is skipped.
            sefira.EnableTentacle(1, selectedNodeList[i]);
        }
    }

    /// <summary>
    /// Works for both pool and root tentacles. For the root, GetIndex returns -1, which matches the
    /// key Init used, so the root's node is released too.
    /// </summary>
    public void DisableTentacle(FloodTentacle script)
    {
        string sefira = script.allocatedSefira;

        SefiraManagement sefiraMng = GetSefiraManagement(sefira);
        if(sefiraMng.DisableTentacle(script))
        {
            if (sefiraMng.rootTentacle == script)
            {
                sefiraMng.activated = false;
                // KillAll deals 1000 R damage to every pool entry, whether active or not.
                sefiraMng.KillAll();
                GameObject.Destroy(sefiraMng.RootEffect);
            }
        }
        // If the event is already disabled, the all-areas check is skipped, so OnDisable does not
        // run a second time.
        if (!IsEnabled)
        {
            return;
        }

        bool check = false;
        foreach (var temp in management)
        {
            if (temp.activated)
            {
                check = true;
                break;
            }
        }

        // No area remains activated, so the event ends.
        if (!check)
        {
            OnDisable();
        }
    }

    /// <summary>
    /// Holds per-area state. usedNode maps a pool index, or -1 for the root, to the node it
    /// occupies. currentEnabledCount counts enabled pool entries only.
    /// </summary>
    public class SefiraManagement
    {
        public List<FloodTentacle> list;
        public FloodTentacle rootTentacle;
        public GameObject RootEffect;
        public Dictionary<int, MapNode> usedNode = new Dictionary<int, MapNode>();
        public string sefira;
        public int currentEnabledCount;
        public bool activated = true;

        public void Init()
        {
            MapNode[] sefiranodes = MapGraph.instance.GetSefiraNodes(sefira);
            // Takes the middle node of the area; for 9 nodes this is index 4.
            MapNode rootNode = sefiranodes[sefiranodes.Length / 2];
            rootTentacle.SetActive(true);
            rootTentacle.DelayedEnable(0.5f);
            rootTentacle.animScript.FixPos(0.2f);
            rootTentacle.Model.SetPosition(rootNode);
            rootTentacle.damage = 20f;
            rootTentacle.attackDelayTime = 4.5f;
            // The chained assignment sets both current and base max HP to 600.
            rootTentacle.Model.hp = rootTentacle.Model.baseMaxHp = 600;

            usedNode.Add(-1, rootNode);

            RootEffect = rootTentacle.MakeEffect("Effect/RandomEvent/RootNear", new Vector2(0, -0.2f));
            
        }

        /// <summary>
        /// Returns true when the node is already in use or lies closer than squared distance 2 to a
        /// used node. An offset of (1, 1) gives 2 and is free; (1, 0.9) gives 1.81 and counts as
        /// used.
        /// </summary>
        public bool IsUsedNode(MapNode node)
        {
            bool result = false;
            Vector2 targetPos = (Vector2)node.GetPosition();

            foreach(var temp in usedNode.Values)
            {
                if(temp == node)
                {
                    result = true;
                    break;
                }
                Vector2 nodePos = (Vector2)temp.GetPosition();
                Vector2 sub = (Vector2)(nodePos - targetPos);
                float dist = Mathf.Pow(sub.x, 2) + Mathf.Pow(sub.y, 2);
                if(dist < 2)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        public void DeleteNode(int index)
        {
            usedNode.Remove(index);
        }

        /// <summary>
        /// For each requested tentacle, activates the first inactive pool entry, places it at the
        /// node and records its list index in usedNode. Returns false when the cap of fifteen is
        /// already reached. Otherwise it returns true after the loop, even if no inactive entry was
        /// found.
        /// </summary>
        public bool EnableTentacle(int count, MapNode node)
        {
            if (currentEnabledCount >= MaximumObjectCountPerSefira)
                return false; 

            bool result = false;

            for (int i = 0; i < count; i++)
            {
                if(currentEnabledCount >= MaximumObjectCountPerSefira)
                {
                    result = false;
                    break;
                }
                int index = -1;
                foreach (var temp in list)
                {
                    index++;
                    
                    if (temp.IsActive())
                        continue;
                    temp.SetActive(true);
                    temp.DelayedEnable(UnityEngine.Random.Range(DelayEnableMin, DelayEnableMax));

                    // If the passage lookup throws, the error is logged and the tentacle is still
                    // placed, just without a height offset.
                    try
                    {
                        var passage = SefiraMapLayer.instance.GetPassageObject(node.GetAttachedPassage());
                        switch (passage.type)
                        {
                            case SpaceObjectType.HUBLONG:
                                temp.animScript.FixPos(0.3f);
                                break;
                            case SpaceObjectType.HUBSHORT:
                                temp.animScript.FixPos(-0.25f);
                                break;
                            case SpaceObjectType.ISOLATE:
                                temp.animScript.FixPos(0.3f);
                                break;
                        }
                    }
                    catch(System.Exception e)
                    {
                        Debug.Log("error" + e);
                    }

                    
                    temp.Model.SetPosition(node);
                    usedNode.Add(index, node);
                    currentEnabledCount++;
                    break;
                }

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns false for an already inactive target, so a repeated disable does not free the
        /// node or lower the count twice.
        /// </summary>
        public bool DisableTentacle(FloodTentacle target)
        {
            if (target.IsActive())
            {
                target.SetActive(false);
                DeleteNode(GetIndex(target));
                currentEnabledCount--;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the first MaximumObjectCountPerSefira list entries by Equals. Returns -1 when
        /// none match, which is the case for the root tentacle.
        /// </summary>
        public int GetIndex(FloodTentacle script)
        {
            int result = -1;

            for(int i = 0; i < MaximumObjectCountPerSefira; i++)
            {
                FloodTentacle temp = list[i];
                if(temp.Equals(script))
                {
                    result = i;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Used when an area's root is destroyed, so every pool tentacle in that area takes lethal
        /// damage.
        /// </summary>
        public void KillAll()
        {
            foreach(var temp in list)
            {
                temp.Model.TakeDamage(new DamageInfo(RwbpType.R, 1000));
            }
        }
    }
}
