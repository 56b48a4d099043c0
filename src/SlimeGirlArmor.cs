/// <summary>
/// Gives a short R barrier and a slow debuff to a worker who takes a heavy hit while low on health
/// and not working. OnTakeDamage estimates the hit. CheckCondition requires the slime gift, an idle
/// cooldown timer and HP at most 20% of max. GiveBarrier then starts the 12-unit cooldown, adds
/// both bufs and plays a hit effect, and OnFixedUpdate advances that timer. The incoming damage
/// itself is never changed.
/// </summary>
public class SlimeGirlArmor : EquipmentScriptBase
{
    const float DMG_CONDITION = 10;
    const float HP_CONDITION = 0.2f;

    const float BARRIER_VALUE = 100;
    const float BARRIER_TIME = 3;

    const int SLIME_GIFT_ID= 400063;

    const float BARRIER_COOL_TIME = 12;
    Timer barrierCoolTimer=new Timer();

    public SlimeGirlArmor()
    {

    }

    public override bool OnTakeDamage(UnitModel actor, ref DamageInfo dmg)
    {
        WorkerModel owner = model.owner as WorkerModel;
        AgentModel agent = owner as AgentModel;

        // Workers that are not agents always qualify; agents qualify only when currentSkill is
        // null.
        if (owner != null && (agent == null || agent.currentSkill == null))//조건 : 작업중이 아닌거
        {


            if (CheckCondition(owner))
            {
                float damageMul = 1f;
                if (actor != null) damageMul = UnitModel.GetDmgMultiplierByEgoLevel(actor.GetAttackLevel(), owner.GetDefenseLevel());
                damageMul *= owner.GetBufDamageMultiplier(actor, dmg);

                // The estimate multiplies post-defense damage by the ego-level ratio and the buf
                // multipliers; the result is only used for the test.
                float dmgValue = dmg.GetDamageWithDefenseInfo(owner.defense) * damageMul;
                if (dmg.type==RwbpType.P)
                {
                    // P damage is read as a share of BARRIER_VALUE scaled by max HP: 20 P with max
                    // HP 80 gives 0.2×80 = 16, which passes the test against 10.
                    float val = dmgValue / BARRIER_VALUE;
                    dmgValue = owner.maxHp * val;
                }


                if (dmgValue > DMG_CONDITION)
                {

                    GiveBarrier(owner);


                }
            }
        }
        return base.OnTakeDamage(actor, ref dmg);
    }

    void GiveBarrier(WorkerModel owner)
    {
        barrierCoolTimer.StartTimer(BARRIER_COOL_TIME);

        owner.AddUnitBuf(new BarrierBuf(RwbpType.R, BARRIER_VALUE, BARRIER_TIME));
        owner.AddUnitBuf(new SlimeGirlArmorDebuf());

        var movable = owner.GetMovableNode();
        if (movable != null)
        {
            UnityEngine.Vector3 pos = movable.GetCurrentViewPosition();
            float scale = movable.currentScale;

            SlimeCreature.Effect.MakeEffect(SlimeCreature.Effect.PROJECTILE_HIT, pos, scale);
        }
    }

    bool CheckCondition(WorkerModel owner)
    {
        if (!owner.HasEquipment(SLIME_GIFT_ID))
            return false;

        //쿨타임
        if (barrierCoolTimer.started)
            return false;

        //체력이 20%이하
        if (owner.hp > owner.maxHp * HP_CONDITION)
            return false;

        return true;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        barrierCoolTimer.RunTimer();
    }

}
