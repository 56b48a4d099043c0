/// <summary>
/// Models an equippable kit. On init it creates a DesireHeartKit listener that receives equip,
/// update, attack and release events. Equipping resets the listener's timer and attack flag and
/// adds DesireHeartEquipBuf. Each fixed update adds the elapsed seconds, and any attack sets the
/// flag. A release command checks both to decide on a forced panic, and the final release removes
/// the buff.
/// </summary>
public class DesireHeart : CreatureBase
{
    public DesireHeart() { }

    public override void OnInit()
    {
        base.OnInit();
        this.kitEvent = (KitEquipEventListener)new DesireHeartKit(this);
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        // kitEvent is created in OnInit, so OnInit must run before this.
        this.kitEvent.OnViewInit(unit);
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
    }

    public class DesireHeartEquipBuf : UnitStatBuf
    {
        public DesireHeartEquipBuf() : base(0.0f, UnitBufType.DESIRE_HEART) { }

        public override void Init(UnitModel model)
        {
            base.Init(model);
            int maxHp = model.maxHp;
            int amount = 10;
            // Keeps the health fraction: hp 50 of 100 gives 0.5, so the +10 max adds 5, giving 55
            // of 110.
            float num = model.hp / maxHp;
            this.maxHp = amount;
            model.hp += (float)this.maxHp * num;
            this.attackSpeed = 10f;

            if (!(model is WorkerModel))
                return;
            WorkerUnit workerUnit = (model as WorkerModel).GetWorkerUnit();
            // The effects need the worker's view; without it only the stats change.
            if (!((UnityEngine.Object)workerUnit != (UnityEngine.Object)null))
                return;
            StatAdditionEffect.MakeEffect(RwbpType.R, workerUnit.animRoot);
            StatAdditionEffect.MakeEffect(RwbpType.P, workerUnit.animRoot);
        }

        public override void FixedUpdate() { }
    }

    public class DesireHeartKit : CreatureBase.KitEquipEventListener
    {
        private DesireHeart model;
        private float _equipElapsedTime;
        private bool _attacked;
        private KitEquipCreatureAnim anim;

        public DesireHeartKit(DesireHeart m)
        {
            this.model = m;
        }

        public override void OnViewInit(CreatureUnit unit)
        {
            base.OnViewInit(unit);
            this.anim = (KitEquipCreatureAnim)unit.animTarget;
        }

        public override void OnUseKit(AgentModel actor)
        {
            // Resets per equip, so a previous wearing never counts toward the next.
            this._equipElapsedTime = 0.0f;
            this._attacked = false;
            this.anim.OnEquip();
            actor.AddUnitBuf((UnitStatBuf)new DesireHeartEquipBuf());
        }

        public override void OnFixedUpdateInKitEquip(AgentModel actor)
        {
            this._equipElapsedTime += UnityEngine.Time.deltaTime;
        }

        public override void OnAttack(AgentModel actor, UnitModel target)
        {
            this._attacked = true;
        }

        public override void OnCommandReleaseKitEquip(AgentModel actor)
        {
            // && binds before ||, so panic is skipped after 30 seconds with an attack, or with the
            // buff, or while invincible.
            if ((double)this._equipElapsedTime >= 30.0 && this._attacked || actor.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER) || actor.invincible)
                return;
            actor.forcelyPanicType = RwbpType.R;
            actor.mental = 0f;
            actor.Panic();
        }

        public override void OnReleaseKitEquip(AgentModel actor, bool stageEnd)
        {
            this.anim.OnReturn();
            // Removes the buff added in OnUseKit.
            actor.RemoveUnitBuf(actor.GetUnitBufByType(UnitBufType.DESIRE_HEART));
        }
    }
}
