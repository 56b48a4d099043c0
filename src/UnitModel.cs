/*
 * Base of everything that stands on the map and can be hurt: agents and officers (WorkerModel),
 * creatures, rabbits, standing items and projectiles. A unit has a place on the map (movableNode),
 * health and mind (hp, mental), a defence against the four damage kinds, a faction that decides
 * whom it fights, the gear it carries, and the bufs that act on it. Subclasses run OnFixedUpdate
 * from their manager each fixed step; UpdateBufState ages the bufs there.
 *
 * Damage: TakeDamage(attacker, info) lets the worn gear change or stop the hit (its scripts'
 * OnTakeDamage), draws an amount from info, scales it by the bufs (UnitBuf.OnTakeDamage), the
 * defence against info.type and the attacker's level against this unit's, takes it from hp (R),
 * mental (W; hp for a unit without a mind), both (B) or a share of the maximum hp (P), and tells the gear (OnTakeDamage_After);
 * a standing item whose hp it empties breaks down (StandingItemModel.OnBreakDown).
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitModel
{
    public long instanceId;
    public MovableObjectNode movableNode;

    public float hp;
    public int baseMaxHp;
    public float mental;
    public int baseMaxMental;

    /// <summary>
    /// Speed along the map, in map units per second before scaling.
    /// </summary>
    public float baseMovement = 1f;

    /// <summary>
    /// Damage of a bare attack, used when the unit carries no weapon.
    /// </summary>
    public float damage = 1f;

    /// <summary>
    /// Taken off each red hit before the defence multiplier.
    /// </summary>
    public virtual float physicalDefense { get; set; }

    /// <summary>
    /// Half the unit's width, for distances measured between bodies.
    /// </summary>
    public float radius = 0.5f;

    /// <summary>
    /// Seconds until the unit may attack or move again; both count down in UpdateBufState.
    /// </summary>
    public float remainAttackDelay;
    public float remainMoveDelay;

    /// <summary>
    /// A shield that takes hits before hp while above 0; superArmorDefense scales what it takes.
    /// </summary>
    public float superArmor;
    public float superArmorMax;
    public float superArmorDefense = 1f;

    protected DefenseInfo _defense = new DefenseInfo();
    protected UnitEquipSpace _equipment = new UnitEquipSpace();
    protected FactionTypeInfo _faction;
    protected List<UnitBuf> _bufList = new List<UnitBuf>();

    public virtual int maxHp
    {
        get { return baseMaxHp; }
    }

    public virtual int maxMental
    {
        get { return baseMaxMental; }
    }

    public virtual float movement
    {
        get { return baseMovement; }
    }

    public virtual DefenseInfo defense
    {
        get { return _defense; }
    }

    public UnitEquipSpace Equipment
    {
        get { return _equipment; }
    }

    public MovableObjectNode GetMovableNode()
    {
        return movableNode;
    }

    public virtual Vector3 GetCurrentViewPosition()
    {
        return movableNode == null ? Vector3.zero : movableNode.GetCurrentViewPosition();
    }

    public virtual string GetUnitName()
    {
        return GetType().Name + " " + instanceId;
    }

    public virtual void OnFixedUpdate()
    {
        UpdateBufState();
    }

    /// <summary>
    /// The end of the day: the gear and each buf hear OnStageRelease, and the bufs are dropped.
    /// </summary>
    public virtual void OnStageRelease()
    {
        foreach (EquipmentModel equipment in _equipment.GetAll())
        {
            equipment.script.OnStageRelease();
        }
        foreach (UnitBuf buf in new List<UnitBuf>(_bufList))
        {
            buf.OnStageRelease();
        }
        _bufList.Clear();
    }

    #region Faction

    public FactionTypeInfo GetFaction()
    {
        return _faction;
    }

    public void SetFaction(string code)
    {
        _faction = FactionTypeList.instance.GetFaction(code);
    }

    /// <summary>
    /// Whether this unit fights target: its faction's answer for the target is HOSTILE.
    /// </summary>
    public virtual bool IsHostile(UnitModel target)
    {
        if (target == null || target == this || _faction == null)
        {
            return false;
        }
        return _faction.Check(target) == FactionActionType.HOSTILE;
    }

    #endregion

    #region Damage

    /// <summary>
    /// The unit's level against E.G.O. damage, 1 to 5.
    /// </summary>
    public virtual int GetAttackLevel()
    {
        return 1;
    }

    public virtual int GetDefenseLevel()
    {
        return 1;
    }

    /// <summary>
    /// How much harder a hit lands when the attacker's level is above the defender's: each level
    /// of difference changes the damage by a fifth, between 0.4 and 2 times.
    /// </summary>
    public static float GetDmgMultiplierByEgoLevel(int attackLevel, int defenseLevel)
    {
        return Mathf.Clamp(1f + (attackLevel - defenseLevel) * 0.2f, 0.4f, 2f);
    }

    public virtual bool IsAttackTargetable()
    {
        return hp > 0f;
    }

    /// <summary>
    /// The product of the bufs' answers to a hit.
    /// </summary>
    public float GetBufDamageMultiplier(UnitModel attacker, DamageInfo info)
    {
        float result = 1f;
        foreach (UnitBuf buf in new List<UnitBuf>(_bufList))
        {
            result *= buf.OnTakeDamage(attacker, info);
        }
        return result;
    }

    public void TakeDamage(DamageInfo info)
    {
        TakeDamage(null, info);
    }

    public virtual void TakeDamage(UnitModel attacker, DamageInfo info)
    {
        if (info == null || hp <= 0f)
        {
            return;
        }
        info = info.Copy();
        foreach (EquipmentModel equipment in _equipment.GetAll())
        {
            if (!equipment.script.OnTakeDamage(attacker, ref info) || info == null)
            {
                return;
            }
        }
        float amount = info.GetDamage() * GetBufDamageMultiplier(attacker, info) * defense.GetMultiplier(info.type);
        if (attacker != null)
        {
            amount *= GetDmgMultiplierByEgoLevel(attacker.GetAttackLevel(), GetDefenseLevel());
        }
        ApplyDamage(info.type, amount);
        foreach (EquipmentModel equipment in _equipment.GetAll())
        {
            equipment.script.OnTakeDamage_After(amount, info.type);
        }
        if (hp <= 0f && this is StandingItemModel)
        {
            ((StandingItemModel)this).OnBreakDown();
        }
    }

    /// <summary>
    /// Takes amount by kind, the shield first; returns what was taken from hp.
    /// </summary>
    protected float ApplyDamage(RwbpType type, float amount)
    {
        if (amount <= 0f)
        {
            return 0f;
        }
        if (superArmor > 0f)
        {
            superArmor -= amount * superArmorDefense;
            if (superArmor >= 0f)
            {
                return 0f;
            }
            amount = -superArmor / superArmorDefense;
            superArmor = 0f;
        }
        float hpDamage = 0f;
        switch (type)
        {
            case RwbpType.R:
                hpDamage = Mathf.Max(0f, amount - physicalDefense);
                break;
            case RwbpType.W:
                // A unit without a mind (a creature) takes white damage in its body.
                if (maxMental <= 0)
                {
                    hpDamage = amount;
                }
                mental = Mathf.Max(0f, mental - amount);
                break;
            case RwbpType.B:
                hpDamage = amount;
                mental = Mathf.Max(0f, mental - amount);
                break;
            case RwbpType.P:
                hpDamage = maxHp * amount / 100f;
                break;
            default:
                hpDamage = amount;
                break;
        }
        hp = Mathf.Max(0f, hp - hpDamage);
        return hpDamage;
    }

    public void AddSuperArmorMax(float value)
    {
        superArmorMax += value;
        superArmor += value;
    }

    public void SubSuperArmorMax(float value)
    {
        superArmorMax = Mathf.Max(0f, superArmorMax - value);
        superArmor = Mathf.Min(superArmor, superArmorMax);
    }

    /// <summary>
    /// Told when attacker strikes this unit, before the damage.
    /// </summary>
    public virtual void UnderAttack(UnitModel attacker)
    {
    }

    #endregion

    #region Attack

    /// <summary>
    /// The reach of the unit's attack: its weapon's range, else one map unit.
    /// </summary>
    protected virtual float GetAttackRange()
    {
        if (_equipment.weapon != null)
        {
            return _equipment.weapon.metaInfo.range;
        }
        return 1f;
    }

    public virtual bool InWeaponRange(UnitModel target)
    {
        if (target == null || movableNode == null || target.GetMovableNode() == null)
        {
            return false;
        }
        if (movableNode.GetPassage() == null || movableNode.GetPassage() != target.GetMovableNode().GetPassage())
        {
            return false;
        }
        return MovableObjectNode.GetDistance(movableNode, target.GetMovableNode()) <= GetAttackRange() + radius + target.radius;
    }

    /// <summary>
    /// True while the last attack is still under way.
    /// </summary>
    public virtual bool IsAttackState()
    {
        return remainAttackDelay > 0f;
    }

    /// <summary>
    /// Faces target and strikes it once, through the weapon and its script when the unit carries
    /// one (else with the bare damage), then waits the attack delay before the next strike; a unit
    /// that strikes standing holds its place (MovableObjectNode.Halt).
    /// </summary>
    public virtual void Attack(UnitModel target)
    {
        if (target == null || IsAttackState())
        {
            return;
        }
        if (movableNode != null && target.GetMovableNode() != null)
        {
            movableNode.SetDirection(target.GetCurrentViewPosition().x < GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
        }
        target.UnderAttack(this);
        if (_equipment.weapon != null)
        {
            _equipment.weapon.Attack(this, target, GetEGObonus().damage);
        }
        else
        {
            target.TakeDamage(this, GetAttackDamage());
        }
        SetAttackDelay();
        if (movableNode != null && !movableNode.IsMoving())
        {
            movableNode.Halt();
        }
    }

    protected virtual DamageInfo GetAttackDamage()
    {
        if (_equipment.weapon != null && _equipment.weapon.metaInfo.damageInfo != null)
        {
            return _equipment.weapon.metaInfo.damageInfo.Copy();
        }
        return new DamageInfo(RwbpType.R, damage);
    }

    public virtual void CancelWeapon()
    {
        remainAttackDelay = 0f;
        foreach (EquipmentModel equipment in _equipment.GetAll())
        {
            equipment.script.OnCancelWeapon(this);
        }
    }

    /// <summary>
    /// Waits one attack interval: 1.5 seconds, shortened by attack speed bufs.
    /// </summary>
    public virtual void SetAttackDelay()
    {
        remainAttackDelay = 1.5f;
    }

    public void SetMoveDelay(float time)
    {
        remainMoveDelay = time;
    }

    #endregion

    #region Equipment

    public void SetWeapon(WeaponModel weapon)
    {
        if (_equipment.weapon != null)
        {
            _equipment.weapon.OnRelease();
        }
        _equipment.weapon = weapon;
        if (weapon != null)
        {
            weapon.OnEquip(this);
        }
    }

    /// <summary>
    /// The sum of the stats the worn gear adds.
    /// </summary>
    public EGObonusInfo GetEGObonus()
    {
        EGObonusInfo result = new EGObonusInfo();
        foreach (EquipmentModel equipment in _equipment.GetAll())
        {
            result = result + equipment.script.GetBonus(this);
        }
        return result;
    }

    /// <summary>
    /// Each fixed step of the worn gear.
    /// </summary>
    protected void UpdateEquipment()
    {
        foreach (EquipmentModel equipment in _equipment.GetAll())
        {
            equipment.OnFixedUpdate();
        }
    }

    public virtual bool HasEquipment(int id)
    {
        return _equipment.HasEquipment(id);
    }

    /// <summary>
    /// Gives back a creature carried as a tool; stageEnd is true when the day ends.
    /// </summary>
    public virtual void ReleaseKitCreature(bool stageEnd)
    {
        _equipment.kitCreature = null;
    }

    #endregion

    #region Buf

    /// <summary>
    /// Adds a buf and calls its Init. A ONLY_ONE buf replaces the one of its type (of its class,
    /// for a buf of no type) that the unit holds.
    /// </summary>
    public virtual void AddUnitBuf(UnitBuf buf)
    {
        if (buf == null)
        {
            return;
        }
        if (buf.duplicateType == BufDuplicateType.ONLY_ONE)
        {
            UnitBuf old = buf.type != UnitBufType.NONE ? GetUnitBufByType(buf.type) : _bufList.Find(x => x.GetType() == buf.GetType());
            if (old != null)
            {
                RemoveUnitBuf(old);
            }
        }
        _bufList.Add(buf);
        buf.Init(this);
    }

    /// <summary>
    /// Removes a buf held by the unit and calls its OnDestroy; a buf not held is ignored.
    /// </summary>
    public virtual void RemoveUnitBuf(UnitBuf buf)
    {
        if (buf != null && _bufList.Remove(buf))
        {
            buf.OnDestroy();
        }
    }

    public UnitBuf GetUnitBufByType(UnitBufType type)
    {
        foreach (UnitBuf buf in _bufList)
        {
            if (buf.type == type)
            {
                return buf;
            }
        }
        return null;
    }

    public bool HasUnitBuf(UnitBufType type)
    {
        return GetUnitBufByType(type) != null;
    }

    public List<UnitBuf> GetUnitBufList()
    {
        return new List<UnitBuf>(_bufList);
    }

    /// <summary>
    /// The product of the bufs' movement scales.
    /// </summary>
    public float GetMovementScaleByBuf()
    {
        float result = 1f;
        foreach (UnitBuf buf in _bufList)
        {
            result *= buf.MovementScale();
        }
        return result;
    }

    /// <summary>
    /// One step of the bufs and the delays: each buf runs its FixedUpdate (which ends it when its
    /// time is out).
    /// </summary>
    public void UpdateBufState()
    {
        foreach (UnitBuf buf in new List<UnitBuf>(_bufList))
        {
            if (_bufList.Contains(buf))
            {
                buf.FixedUpdate();
            }
        }
        if (remainAttackDelay > 0f)
        {
            remainAttackDelay -= Time.deltaTime;
        }
        if (remainMoveDelay > 0f)
        {
            remainMoveDelay -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Tells every buf the unit died, then drops them.
    /// </summary>
    protected void OnDieBuf()
    {
        foreach (UnitBuf buf in new List<UnitBuf>(_bufList))
        {
            buf.OnUnitDie();
        }
        foreach (UnitBuf buf in new List<UnitBuf>(_bufList))
        {
            RemoveUnitBuf(buf);
        }
    }

    protected void OnPanicBuf()
    {
        foreach (UnitBuf buf in new List<UnitBuf>(_bufList))
        {
            buf.OnUnitPanic();
        }
    }

    #endregion
}
