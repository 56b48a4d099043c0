using System.Linq;
using GlobalBullet;
using UnityEngine;
using Xunit;

/// <summary>J29 E.G.O. gear through its scripts, J30 manager bullets.</summary>
public class GearTests : GameTest
{
    static void StartDay()
    {
        Random.InitState(11);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        GlobalGameManager.instance.ReleaseGame();   // a new game: no creature or agent left from another
        PlayerModel.instance.SetDay(0);
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        BeginDay();
    }

    static EquipmentTypeInfo Gear(int id, EquipmentTypeInfo.EquipmentType type, string script)
        => new EquipmentTypeInfo { id = id, type = type, script = script };

    [Fact]
    public void WeaponAndArmourDealAndTakeDamageThroughTheirScripts()
    {
        StartDay();
        var agents = AgentManager.instance.GetAgentList();
        AgentModel attacker = agents[0], armoured = agents[1], bare = agents[2];
        var weapon = Gear(900, EquipmentTypeInfo.EquipmentType.WEAPON, "LookAtMeWeapon");
        weapon.damageInfos = new[] { new DamageInfo(RwbpType.R, 1f) };
        weapon.damageInfo = weapon.damageInfos[0];
        weapon.animationNames = new[] { "Attack" };
        attacker.SetWeapon(WeaponModel.MakeWeapon(weapon));
        Assert.IsType<LookAtMeWeapon>(attacker.Equipment.weapon.script);
        var armour = Gear(901, EquipmentTypeInfo.EquipmentType.ARMOR, "OneBadManyGoodArmor");
        armour.defenseInfo = new DefenseInfo { R = 0.5f };
        armoured.SetArmor(ArmorModel.MakeArmor(armour));

        float armouredHp = armoured.hp, bareHp = bare.hp;
        attacker.Attack(armoured);
        attacker.remainAttackDelay = 0f;
        attacker.Attack(bare);
        // The weapon's script strikes nine times and marks the one it hit; the armour halves red damage.
        Assert.True(bare.HasUnitBuf(UnitBufType.LOOKATME_WEAPON));
        Assert.True(bareHp - bare.hp > 0f);
        Assert.Equal((bareHp - bare.hp) / 2f, armouredHp - armoured.hp, 3);
    }

    [Fact]
    public void GiftBonusShowsInStatsUntilTheGearIsTakenOff()
    {
        StartDay();
        var agent = AgentManager.instance.GetAgentList()[0];
        int maxHp = agent.maxHp;
        var gift = Gear(902, EquipmentTypeInfo.EquipmentType.SPECIAL, "HelperGift");
        gift.bonus = new EGObonusInfo { hp = 7 };
        agent.AttachEGOgift(EGOgiftModel.MakeGift(gift));
        Assert.Equal(maxHp + 7, agent.maxHp);

        var weapon = Gear(903, EquipmentTypeInfo.EquipmentType.WEAPON, "NoSuchWeaponScript");
        weapon.bonus = new EGObonusInfo { hp = 3 };
        var model = WeaponModel.MakeWeapon(weapon);
        // An unknown script name is logged and the gear acts as plain gear.
        Assert.Equal(typeof(EquipmentScriptBase), model.script.GetType());
        agent.SetWeapon(model);
        Assert.Equal(maxHp + 10, agent.maxHp);
        agent.SetWeapon(null);
        Assert.Null(model.owner);
        Assert.Equal(maxHp + 7, agent.maxHp);
    }

    [Fact]
    public void BulletFiredOnAnAgentAppliesItsEffect()
    {
        StartDay();
        var window = Root<GlobalBulletWindow>();
        var agent = AgentManager.instance.GetAgentList()[0];
        agent.hp = 1f;
        window.SelectBullet(GlobalBulletType.RECOVER_HP);
        Assert.True(window.Fire(agent));
        Assert.Equal(1f + agent.maxHp * 0.25f, agent.hp, 3);
        Assert.Equal(window.maxBullet - 1, window.remainBullet);
        Assert.NotEmpty(EffectLayer.currentLayer.GetComponentsInChildren<GlobalBulletEffect>());
    }

    [Fact]
    public void BulletsMissWhatTheyAreNotForAndRefillEachDay()
    {
        StartDay();
        var window = Root<GlobalBulletWindow>();
        var agent = AgentManager.instance.GetAgentList()[0];
        Assert.False(window.Fire(agent));                       // none chosen
        window.SelectBullet(GlobalBulletType.EXCUTE);
        Assert.False(window.Fire(CreatureManager.instance.GetCreatureList()[0]));
        Assert.True(window.Fire(agent));
        Assert.True(agent.IsDead());
        Assert.False(window.Fire(agent));                       // the dead take no bullet
        window.enabled = false;
        window.SelectBullet(GlobalBulletType.SLOW);
        Assert.False(window.Fire(AgentManager.instance.GetAgentList()[1]));
        Assert.Equal(window.maxBullet - 1, window.remainBullet);
        window.enabled = true;
        Notice.instance.Send(NoticeName.OnStageStart);
        Assert.Equal(window.maxBullet, window.remainBullet);
        Assert.Equal(GlobalBulletType.NONE, window.currentBullet);
    }
}
