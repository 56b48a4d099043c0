// Gear made from a creature, given in the inventory and acting in the day, from the player's Main scene.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Gear from the creature data, requirements.</summary>
public class GearScriptTests : GameTest, System.IDisposable
{
    // Gear made by other tests stays in the stock: each test here starts from an empty one, and
    // the others get theirs back.
    static readonly FieldInfo Stock = typeof(InventoryModel).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
    readonly object otherStock = Stock.GetValue(null);

    void System.IDisposable.Dispose()
    {
        Stock.SetValue(null, otherStock);
        Dispose();
    }

    static void Input(string line) => Player.Program.Command(line);

    /// <summary>
    /// The first day's preparation from the Main scene with the given creatures, an empty stock of
    /// gear and the given LOB; the spare agents are deployed, the day not yet begun.
    /// </summary>
    static void StartDay(int money, params long[] creatures)
    {
        Random.InitState(3);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();   // the game's models outlive a test
        Stock.SetValue(null, null);
        GlobalGameManager.instance.InitStoryMode();
        PlaceCreatures(creatures);
        Input("scene Main");
        Input("seconds 1");
        for (int i = DeployUI.instance.agentList.agentList.Count; i > 0; i--)
            Input("drag DeployAgentSlot(Clone)#" + i + " -> SefiraPanel_MALKUT");
        MoneyModel.instance.money = money;
    }

    /// <summary>The creature's record, opened by a click on its room's name.</summary>
    static CreatureInfoWindow OpenRecord(long id)
    {
        var creature = CreatureManager.instance.GetCreatureList().Single(c => c.metadataId == id);
        Input("click CreatureLayer/IsolateRoom " + creature.metaInfo.name + "/ClickNameArea");
        return CreatureInfoWindow.CurrentWindow;
    }

    /// <summary>The inventory from the preparation's button: the tab, the agent's slot, then an owner slot.</summary>
    static AgentModel Give(string tab, int agentSlot, string ownerSlot)
    {
        Input("click InventoryButton");
        Input("click " + tab);
        Input("click AgentSlot" + agentSlot);
        Input("click " + ownerSlot);
        var agent = Inventory.InventoryUI.CurrentWindow.CurrentSelectedAgent;
        Inventory.InventoryUI.CurrentWindow.CloseWindow();
        return agent;
    }

    [Fact]
    public void WeaponMadeFromTheCreatureStrikesWithItsScript()
    {
        StartDay(25, 100001);
        var window = OpenRecord(100001);
        Assert.Equal("Helper weapon", window.equipRoot.WeaponSlot.ItemName.text);
        Assert.Equal("20", window.equipRoot.WeaponCost.text);

        Input("click WeaponMake");
        var weapon = InventoryModel.Instance.GetAllEquipmentList().Single();
        Assert.Equal(200001, weapon.metaInfo.id);
        Assert.Equal(5, MoneyModel.instance.money);
        // Too little left: refused, nothing spent.
        Input("click WeaponMake");
        Assert.Single(InventoryModel.Instance.GetAllEquipmentList());
        Assert.Equal(5, MoneyModel.instance.money);
        window.CloseWindow();

        var wearer = Give("WeaponTab", 0, "Owner0");
        Assert.Same(weapon, wearer.Equipment.weapon);
        BeginDay();
        // The script strikes six times with the data's damage (3 to 5 white): more than one hit could.
        var target = AgentManager.instance.GetAgentList().First(a => a != wearer);
        float mental = target.mental;
        wearer.Attack(target);
        Assert.InRange(mental - target.mental, 5f * target.defense.W + 0.01f, 6 * 5f * target.defense.W);
    }

    [Fact]
    public void ArmourFromASecondCreatureDefendsAndARequirementTheAgentLacksIsRefused()
    {
        StartDay(100, 100001, 100002);
        var window = OpenRecord(100001);
        // The lamp's armour needs observation level 1: blocked, and not made.
        Assert.True(window.equipRoot.ArmorSlot.BlockControl.activeSelf);
        Assert.Equal("Observation level 1", window.equipRoot.ArmorSlot.BlockText.text);
        Input("click ArmorMake");
        Assert.Empty(InventoryModel.Instance.GetAllEquipmentList());

        // The second creature's armour and weapon are bought from its record.
        window = OpenRecord(100002);
        Assert.False(window.equipRoot.ArmorSlot.BlockControl.activeSelf);
        Input("click ArmorMake");
        var armour = (ArmorModel)InventoryModel.Instance.GetAllEquipmentList().Single();
        Assert.IsType<ButterflyArmor>(armour.script);
        Input("click WeaponMake");
        Assert.Equal(100 - 20 - 30, MoneyModel.instance.money);
        var weapon = (WeaponModel)InventoryModel.Instance.GetAllEquipmentList().Single(e => e is WeaponModel);
        Assert.IsType<HappyTeddyWeapon>(weapon.script);
        window.CloseWindow();

        // The weapon asks temperance II, which the agent lacks: refused, and its empty slot shows why.
        var lacking = Give("WeaponTab", 1, "Owner0");
        Assert.True(lacking.temperanceLevel < 2);
        Assert.Null(weapon.owner);
        var require = Inventory.InventoryUI.CurrentWindow.ItemController.listParent.GetComponentsInChildren<Inventory.InventorySlot>(true).Single(s => s.Info == weapon.metaInfo).ownerSlot[0].require;
        Assert.True(require.ActiveControl.activeSelf);
        Assert.Equal("B", require.RequireUnits[0].StatType.text);
        Assert.Equal("II", require.RequireUnits[0].Grade.text);

        var wearer = Give("ArmorTab", 0, "Owner0");
        Assert.Same(armour, wearer.Equipment.armor);
        BeginDay();
        // The armour's defence is its wearer's: red damage is cut to 0.6.
        float hp = wearer.hp;
        wearer.TakeDamage(null, new DamageInfo(RwbpType.R, 10f));
        Assert.Equal(6f, hp - wearer.hp, 3);
    }

    [Fact]
    public void ArmourOfAnAgentHiredThatDayDressesItsViewAsTheDayStarts()
    {
        NewGame(3, 100041);
        Stock.SetValue(null, null);
        Input("scene Main");
        Input("seconds 1");
        MoneyModel.instance.money = 50;
        foreach (var line in new[] { "click HireButton", "click RPlus", "click RPlus", "click RPlus", "click HireConfirmButton" }) Input(line);
        var hired = AgentManager.instance.GetAgentList().Last();
        OpenRecord(100041);
        Input("click ArmorMake");
        CreatureInfoWindow.CurrentWindow.CloseWindow();
        Input("drag DeployAgentSlot(Clone)#" + DeployUI.instance.agentList.agentList.Count + " -> SefiraPanel_MALKUT");
        Assert.Same(hired, Give("ArmorTab", 0, "Owner0"));
        BeginDay();
        Assert.True(GameManager.currentGameManager.state == GameState.PLAYING);
        Assert.True(GameObject.Find("MagcialGirl Ribbon").transform.IsChildOf(hired.GetUnit().transform));
    }

    /// <summary>The creature's weapon, made from its record and given to an agent of justice II; the day begun.</summary>
    static AgentModel Wield(long creature, params long[] others)
    {
        StartDay(4, new[] { creature }.Concat(others).ToArray());
        foreach (var agent in AgentManager.instance.GetAgentList()) agent.primaryStat.battle = 30;
        OpenRecord(creature);
        Input("click WeaponMake");
        CreatureInfoWindow.CurrentWindow.CloseWindow();
        var wielder = Give("WeaponTab", 0, "Owner0");
        BeginDay();
        return wielder;
    }

    [Fact]
    public void FreischutzsWeaponShootsABulletToThePassagesBoundAtEachAttack()
    {
        var wielder = Wield(100029);
        var target = AgentManager.instance.GetAgentList().First(a => a != wielder);
        target.SetInvincible(true);
        wielder.remainAttackDelay = 0f;
        wielder.Attack(target);
        var bullet = Object.FindObjectOfType<FreischutzWeaponBullet>();
        float east = 0f, west = 0f;
        wielder.GetMovableNode().currentPassage.GetVerticalRange(ref east, ref west);
        Assert.Equal(bullet.dir < 0 ? east : west, bullet.target.x);
        Input("frames 1");
        Assert.Equal("Freischutz_Shoot", bullet._bullet.GetComponentInChildren<AudioSource>().clip.name);
        // At 100 a second it passes the bound and is gone.
        Input("seconds 1");
        Assert.True(bullet == null);
    }

    [Fact]
    public void SlimeGirlsWeaponSendsAProjectileThatHitsTheFirstHostileItTouches()
    {
        var wielder = Wield(100071, 100018);
        var butterfly = CreatureManager.instance.GetCreatureList().Single(c => c.metadataId == 100018);
        butterfly.Escape();
        var at = wielder.GetMovableNode().GetCurrentViewPosition();
        butterfly.GetMovableNode().SetCurrentNode(MapGraph.instance.GetNodeById("Malkut-sefira-0"));
        float hp = butterfly.hp;
        wielder.remainAttackDelay = 0f;
        wielder.Attack(butterfly);
        // Nothing is hit as the attack starts: the projectile flies from the wielder along the floor.
        Assert.Equal(hp, butterfly.hp);
        var projectile = Object.FindObjectOfType<SlimeGirlWeaponProjectile>();
        Assert.Equal(at.x, projectile._effect.position.x, 2);
        Input("frames 6");
        Assert.True(System.Math.Abs(projectile._effect.position.x - at.x) > 0.4f);
        Input("seconds 3");
        Assert.True(projectile == null);
        Assert.True(butterfly.hp < hp);
    }

    [Fact]
    public void LookAtMesArmourGivesItsBonusWhileTheCameraShowsItsWearer()
    {
        StartDay(2, 100039);
        foreach (var agent in AgentManager.instance.GetAgentList())   // B IV and level III, as the armour asks
        {
            agent.primaryStat.work = 65;
            agent.primaryStat.hp = agent.primaryStat.mental = 45;
            agent.primaryStat.battle = 40;
        }
        OpenRecord(100039);
        Input("click ArmorMake");
        CreatureInfoWindow.CurrentWindow.CloseWindow();
        var wearer = Give("ArmorTab", 0, "Owner0");
        Assert.IsType<LookAtMeArmor>(wearer.Equipment.armor.script);
        BeginDay();
        int battle = wearer.justiceStat;
        Input("scroll -3");   // the camera draws back over the floor the wearer stands on
        Input("frames 2");
        Assert.Equal(battle + 10, wearer.justiceStat);
        Assert.Equal(0.8f, wearer.defense.R);
        for (int i = 0; i < 100; i++) Input("key D");
        Assert.Equal(battle, wearer.justiceStat);
        Assert.Equal(1.2f, wearer.defense.R);
    }

    [Fact]
    public void GiftComesAtAWorksEndAndShowsOnTheAgent()
    {
        StartDay(0, 100001);
        BeginDay();
        var creature = CreatureManager.instance.GetCreatureList().Single();
        var gift = creature.metaInfo.GetGiftMakeInfo();
        var window = OpenRecord(100001);
        Assert.Equal("Gift (Chance:20%)", window.equipRoot.GiftSlot.Title.text);
        Assert.Equal("Helper gift (Mouth)", window.equipRoot.GiftSlot.ItemName.text);
        window.CloseWindow();
        float prob = gift.prob;
        gift.prob = 1f;   // sure to come
        try
        {
            foreach (var a in AgentManager.instance.GetAgentList()) a.SetInvincible(true);
            // No gift shows at the mouth before.
            var mouths = AgentManager.instance.GetAgentList().ToDictionary(a => a, a => a.GetUnit().spriteSetter.GetGiftPos(EGOgiftAttachRegion.MOUTH).GetComponent<SpriteRenderer>());
            foreach (var mouth in mouths.Values) mouth.enabled = false;
            Input("click IsolateRoom " + creature.metaInfo.name);
            Input("click WorkButton0");
            Input("click ManagementSlotPrefab(Clone)");
            Input("seconds 40");
            var worker = AgentManager.instance.GetAgentList().First(a => a.Equipment.gifts != null && a.Equipment.gifts.gifts.Count > 0);
            var worn = worker.Equipment.gifts.gifts.Single();
            Assert.IsType<HelperGift>(worn.script);
            Assert.Equal(EGOgiftAttachRegion.MOUTH, UnitEGOgiftSpace.GetRegion(worn.metaInfo));
            // It shows on the agent's body at its region, and its bonus is the wearer's.
            Assert.True(mouths[worker].enabled);
            Assert.Equal(3, worker.GetEGObonus().mental);
            // The agent's window, opened by a click on the agent, shows it in its region's slot.
            var view = System.Array.Find(Object.FindObjectsOfType<AgentUnit>(), u => u.model == worker);
            Vector3 screen = Camera.main.WorldToScreenPoint(view.transform.position);
            Input(System.FormattableString.Invariant($"mouse {screen.x} {screen.y}"));
            Input("key Mouse0");
            var shown = AgentInfoWindow.currentWindow.GetComponentsInChildren<UnityEngine.UI.Text>();
            Assert.Equal(new[] { UnitEGOgiftSpace.GetRegionName(EGOgiftAttachRegion.MOUTH), worn.metaInfo.Name },
                shown.Where(t => t.name == "RegionName" || t.name == "GiftName").Select(t => t.text));

            // Its script adds 3% to the chance of the second kind of work, seen in the next such work.
            Input("seconds 20");
            Input("click IsolateRoom " + creature.metaInfo.name);
            Input("click WorkButton1");
            Input("click ManagementSlotPrefab(Clone)");
            Input("seconds 3");
            var skill = worker.currentSkill;
            Assert.Equal(2, skill.skillTypeInfo.id);
            float with = skill.GetWorkSuccessProb();
            worker.Equipment.gifts.ReleaseGift(worn);
            Assert.Equal(0.03f, with - skill.GetWorkSuccessProb(), 4);
        }
        finally { gift.prob = prob; }
    }

    [Fact]
    public void EveryGearOfTheDataIsWornAndUsedThroughItsOwnScript()
    {
        StartDay(0, 100001);
        BeginDay();
        var agents = AgentManager.instance.GetAgentList();
        AgentModel wearer = agents[0], target = agents[1];
        target.SetInvincible(true);
        foreach (var info in EquipmentTypeList.instance.GetAllData().Where(i => i.script != string.Empty))
        {
            var gear = InventoryModel.Instance.CreateEquipment(info.id);
            Assert.Equal(info.script, gear.script.GetType().Name);
            if (gear is WeaponModel weapon)
            {
                wearer.SetWeapon(weapon);
                wearer.OnStageStart();   // the day starts with the gear on
                wearer.remainAttackDelay = 0f;
                wearer.Attack(target);
                wearer.SetWeapon(null);
            }
            else if (gear is ArmorModel armour)
            {
                wearer.SetArmor(armour);
                wearer.OnStageStart();
                Assert.NotNull(wearer.defense);
                wearer.TakeDamage(null, new DamageInfo(RwbpType.R, 1f));
                wearer.SetArmor(null);
            }
            else
            {
                Assert.True(EGOGiftRegionKey.ParseRegion(info.attachPos, out _), info.attachPos);
                wearer.AttachEGOgift((EGOgiftModel)gear);
                wearer.OnStageStart();
                Assert.NotNull(wearer.GetEGObonus());
            }
            Input("frames 2");
        }
    }
}
