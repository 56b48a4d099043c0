/*
 * Midnight ordeal creatures that spawn attack prefabs inside the current camera area on a cooldown
 * and fire extra attacks as their health drops. A timer ticked in OnFixedUpdate drives
 * RandomAttack. RandomAttack picks a point within the bounds cached in OnViewInit and an angle
 * steered by whichever edge band the point falls in. Attack then loads the prefab and links it
 * back to the creature. Health thresholds in OnTakeDamage call AttackNear, which fires at both
 * ends of the current passage. The R, W and B variants change only the prefab suffix and the
 * damage, while the P variant keeps one attack object alive and moves it between random passage
 * centres.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OutterGodMidnight : OutterGodOrdealCreature
{
    /// <summary>
    /// The cooldown is redrawn from 25–30 after each attack, but the first one uses the shorter
    /// 10–15 range so the creature acts soon after appearing.
    /// </summary>
    private const float _attackCoolTimeMin = 25;
    private const float _attackCoolTimeMax = 30;
    private const float _attackInitCoolTimeMin = 10;
    private const float _attackInitCoolTimeMax = 15;
    
    /// <summary>
    /// This inset is cut from each side of the camera range in OnViewInit. RandomAttack reuses it
    /// as the width of the edge bands that steer the angle.
    /// </summary>
    protected const float _cameraOutRange = 20f;
    protected const float _angleDif = 20f;
    protected const float _radius = 0.5f;

    protected Timer attackCoolTimer = new Timer();
    /// <summary>
    /// Each subclass appends one letter in OnViewInit, so the loaded path ends in "_R", "_W", "_B"
    /// or "_P".
    /// </summary>
    protected string _attackPrefabSrc = "Effect/Creature/OutterGodMidnight/OutterGodMidnightAttack_";

    private const string _sound_dead = "creature/OutterGodMidnight/OutterGod_Midnight_StondDead";

    /// <summary>
    /// Counts the health thresholds already crossed; OnTakeDamage uses it to compute the next
    /// threshold.
    /// </summary>
    protected int damagedCnt = 0;
    private List<CameraMover.CameraMoveRange> range = new List<CameraMover.CameraMoveRange>();
    private CameraMover.CameraMoveRange curRange;
    /// <summary>
    /// Spawn bounds, equal to the current camera range shrunk by _cameraOutRange on every side.
    /// </summary>
    protected float minX;
    protected float maxX;
    protected float minY;
    protected float maxY;

    private static float attackCoolTime
    {
        get { return UnityEngine.Random.Range(_attackCoolTimeMin, _attackCoolTimeMax); }
    }
    private static float attackInitCoolTime
    {
        get { return UnityEngine.Random.Range(_attackInitCoolTimeMin, _attackInitCoolTimeMax); }
    }

    protected Vector3 position
    {
        get { return this.animScript.gameObject.transform.position; }
    }

    private OutterGodMidnightAnim _animScript;
    /// <summary>
    /// Cast lazily from Unit.animTarget and cached. It stays null if the target is not an
    /// OutterGodMidnightAnim, so the cast is retried on each access.
    /// </summary>
    public OutterGodMidnightAnim animScript
    {
        get
        {
            if(_animScript == null)
            {
                _animScript = Unit.animTarget as OutterGodMidnightAnim;
            }
            return _animScript;
        }
    }

    /// <summary>
    /// This must run before any attack, because it fills the spawn bounds and starts the first
    /// cooldown. For example, a camera range of x −100..100 gives minX −80 and maxX 80.
    /// </summary>
    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        this.animScript.SetScript(this);

        range = new List<CameraMover.CameraMoveRange>(CameraMover.instance.Range);
        curRange = range[CameraMover.instance.currentRangeLevel];
        minX = curRange.min.x + _cameraOutRange;
        maxX = curRange.max.x - _cameraOutRange;
        minY = curRange.min.y + _cameraOutRange;
        maxY = curRange.max.y - _cameraOutRange;

        this.attackCoolTimer.StartTimer(attackInitCoolTime);
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        // Once health is gone, both the base update and the attack timer stop ticking.
        if (this.model.hp <= 0) { return; }
        base.OnFixedUpdate(creature);

        // When RunTimer returns true, one attack spawns and the cooldown restarts with a fresh
        // 25–30 draw.
        if (this.attackCoolTimer.RunTimer())
        {
            RandomAttack();
            this.attackCoolTimer.StartTimer(attackCoolTime);
        }
    }

    /// <summary>
    /// Picks a random point in the spawn bounds and starts from an angle range of 0–720, which is
    /// narrowed when the point lies within _cameraOutRange of an edge. With x bounds −80..80, x =
    /// 70 falls in the right band (above 60) and gives 115–245. x = −70 falls in the left band and
    /// gives 295–425, written past 360 so the range stays increasing.
    /// </summary>
    public virtual void RandomAttack()
    {
        float x = UnityEngine.Random.Range(minX, maxX);
        float y = UnityEngine.Random.Range(minY, maxY);

        float angleMin = 0f;
        float angleMax = 720f;

        if (x > maxX - _cameraOutRange)
        {
            float _angleMin = 115;
            float _angleMax = 245;

            angleMin = _angleMin;
            angleMax = _angleMax;
        }
        else if (x < minX + _cameraOutRange)
        {
            float _angleMin = 295;
            float _angleMax = 425;

            angleMin = _angleMin;
            angleMax = _angleMax;
        }

        // A vertical band merges with any horizontal band by taking the smaller minimum and the
        // larger maximum; angleMin still being 0 means no horizontal band was hit. For example,
        // the left band 295–425 plus the top band, shifted to 385–515 because angleMax exceeds
        // 360, yields 295–515.
        if (y > maxY - _cameraOutRange)
        {
            float _angleMin = 25;
            float _angleMax = 155;
            if (angleMax > 360)
            {
                _angleMin += 360;
                _angleMax += 360;
            }

            if (angleMin != 0)
            {
                angleMin = angleMin > _angleMin ? _angleMin : angleMin;
                angleMax = angleMax < _angleMax ? _angleMax : angleMax;
            }
            else
            {
                angleMin = _angleMin;
                angleMax = _angleMax;
            }
        }
        else if (y < minY + _cameraOutRange)
        {
            // Combined with the left band 295–425 this gives 205–425; combined with the right band
            // 115–245 it gives 115–335.
            float _angleMin = 205;
            float _angleMax = 335;

            if (angleMin != 0)
            {
                angleMin = angleMin > _angleMin ? _angleMin : angleMin;
                angleMax = angleMax < _angleMax ? _angleMax : angleMax;
            }
            else
            {
                angleMin = _angleMin;
                angleMax = _angleMax;
            }
        }

        if(angleMax < angleMin)
        {
            angleMax += 360;
        }

        float angle = UnityEngine.Random.Range(angleMin, angleMax);

        Vector3 scale = Vector3.one;
        // Angles whose value modulo 360 lies strictly between 90 and 270 are turned by 180, and
        // the prefab is mirrored on x instead. For example, 200 becomes 20 with scale.x −1, and
        // 500 (140 mod 360) becomes 320 with scale.x −1.
        if(angle % 360 > 90 && angle % 360 < 270)
        {
            angle -= 180;
            scale.x = scale.x * -1;
        }

        Vector3 rotation = new Vector3(0, 0, angle);
        Vector3 position = new Vector3(x, y, 0);
        Vector3 _scale = scale;

        this.Attack(position, rotation, _scale);
    }

    /// <summary>
    /// Loads a new prefab instance from _attackPrefabSrc and applies the position, the Euler
    /// rotation and the scale. It then passes this creature to the instance's
    /// OutterGodMidnightAttack component and returns the instance.
    /// </summary>
    public virtual GameObject Attack(Vector3 _position, Vector3 _rotation, Vector3 _scale)
    {
        GameObject attack = Prefab.LoadPrefab(_attackPrefabSrc);
        attack.transform.position = _position;
        attack.transform.rotation = Quaternion.Euler(_rotation);
        attack.transform.localScale = _scale;

        // The prefab must carry an OutterGodMidnightAttack component, because Setmidnight is
        // called on the result of GetComponent.
        OutterGodMidnightAttack script = attack.GetComponent<OutterGodMidnightAttack>();
        script.Setmidnight(this);

        return attack;
    }

    /// <summary>
    /// Fires two unrotated attacks at the first and last nodes of the current passage after sorting
    /// them with MapNode.CompareByX. The second attack is mirrored on x, so the pair face opposite
    /// ways. It does nothing when the creature is not on a passage.
    /// </summary>
    public virtual void AttackNear()
    {
        if (this.currentPassage == null)
        {
            return;
        }
        List<MapNode> range = new List<MapNode>(currentPassage.GetNodeList());
        range.Sort(MapNode.CompareByX);
        MapNode forwardNode = range[0];
        MapNode backwardNode = range[range.Count - 1];


        float angle = 0;
        Vector3 scale = Vector3.one;

        Vector3 pos = forwardNode.GetPosition();

        Vector3 rotation = new Vector3(0, 0, angle);
        Vector3 position = new Vector3(pos.x, pos.y, 0);
        Vector3 _scale = scale;

        this.Attack(position, rotation, _scale);


        pos = backwardNode.GetPosition();

        scale.x = scale.x * -1;

        rotation = new Vector3(0, 0, 0);
        position = new Vector3(pos.x, pos.y, 0);
        _scale = scale;

        this.Attack(position, rotation, _scale);
    }

    /// <summary>
    /// 공격이 끝나면 인스턴스 삭제
    /// </summary>
    public virtual void OnAttackEnd(GameObject attack)
    {
        UnityEngine.GameObject.Destroy(attack);
    }

    public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
    {
        base.OnTakeDamage(actor, dmg, value);

        float hpRatio = this.model.hp / this.model.maxHp;
        // A killing blow skips both the hurt animation and the near attack.
        if (hpRatio <= 0)
        {
            return;
        }
        this.animScript.OnTakeDamage();

        // The threshold is 1 − 0.3 × (damagedCnt + 1): 0.7, then 0.4, then 0.1, and each one fires
        // AttackNear once. After three it is negative and is never reached. At most one threshold
        // passes per hit: a hit that drops the ratio from 0.8 to 0.3 fires once, and the next hit
        // fires again because 0.3 is below 0.4.
        if (1 - (0.3 * (damagedCnt + 1)) > hpRatio)
        {
            damagedCnt++;
            AttackNear();
        }
    }

    /// <summary>
    /// Hook for an attack touching a target. It is empty here, and each coloured subclass overrides
    /// it to apply its own fixed damage.
    /// </summary>
    public virtual void OnGiveDamage(UnitModel target)
    {

    }

    /// <summary>
    /// Applies the given damage to the target and spawns the weak damage particle for that damage
    /// type, with this creature's model as the source.
    /// </summary>
    public virtual void GiveDamage(UnitModel target, DamageInfo dmg)
    {
        target.TakeDamage(dmg);
        DamageParticleEffect effect = DamageParticleEffect.Invoker_Weak(target, dmg.type, this.model);
    }

    public override float GetRadius()
    {
        return _radius;
    }

    /// <summary>
    /// Reports the death to the owning ordeal through OnDie, then plays the death sound.
    /// </summary>
    public override bool OnAfterSuppressed()
    {
        OnDie();
        MakeSound(_sound_dead);
        return false;
    }

    /// <summary>
    /// Restarts the 25–30 cooldown only when the timer has not started, so an arrival never cuts a
    /// running cooldown short.
    /// </summary>
    public virtual void OnAttackArrive()
    {
        if (attackCoolTimer.started)
        {
            return;
        }
        this.attackCoolTimer.StartTimer(attackCoolTime);
    }

    public override SoundEffectPlayer MakeSound(string src)
    {
        SoundEffectPlayer sound = base.MakeSound(src);
        // Linear rolloff applies to every sound made through this method, including the death
        // sound.
        sound.src.rolloffMode = AudioRolloffMode.Linear;
        return sound;
    }
}

public class OutterGodMidnight_R : OutterGodMidnight
{
    private const int _dmgMin = 60;
    private const int _dmgMax = 90;
    private const RwbpType _dmgType = RwbpType.R;
    /// <summary>
    /// One static DamageInfo is shared by all R instances; the W, B and P subclasses follow the
    /// same pattern with their own type and range.
    /// </summary>
    private static DamageInfo dmg = new DamageInfo(RwbpType.R, _dmgMin, _dmgMax);
    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        // The suffix is appended after base.OnViewInit, so the prefab path is complete only once
        // this override has run.
        _attackPrefabSrc += "R";
    }

    public override void OnGiveDamage(UnitModel target)
    {
        base.OnGiveDamage(target);
        GiveDamage(target, dmg);
    }
}

public class OutterGodMidnight_W : OutterGodMidnight
{
    private const int _dmgMin = 45;
    private const int _dmgMax = 60;
    private const RwbpType _dmgType = RwbpType.W;
    private static DamageInfo dmg = new DamageInfo(RwbpType.W, _dmgMin, _dmgMax);
    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        _attackPrefabSrc += "W";
    }

    public override void OnGiveDamage(UnitModel target)
    {
        base.OnGiveDamage(target);
        GiveDamage(target, dmg);
    }
}

public class OutterGodMidnight_B : OutterGodMidnight
{
    private const int _dmgMin = 45;
    private const int _dmgMax = 55;
    private const RwbpType _dmgType = RwbpType.B;
    private static DamageInfo dmg = new DamageInfo(RwbpType.B, _dmgMin, _dmgMax);
    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        _attackPrefabSrc += "B";
    }

    public override void OnGiveDamage(UnitModel target)
    {
        base.OnGiveDamage(target);
        GiveDamage(target, dmg);
    }
}

public class OutterGodMidnight_P : OutterGodMidnight
{
    private const int _dmgMin = 5;
    private const int _dmgMax = 7;
    private const RwbpType _dmgType = RwbpType.P;

    /// <summary>
    /// The P variant redraws its cooldown between moves from 5–10, shorter than the base 25–30.
    /// </summary>
    private const float _coolTimeMin = 5;
    private const float _coolTimeMax = 10;
    private static float coolTime
    {
        get { return UnityEngine.Random.Range(_coolTimeMin, _coolTimeMax); }
    }
    private static DamageInfo dmg = new DamageInfo(RwbpType.P, _dmgMin, _dmgMax);

    /// <summary>
    /// attack becomes true once the single persistent attack object exists, and attackScript keeps
    /// its component for later moves.
    /// </summary>
    bool attack;
    OutterGodMidnightAttack attackScript = null;

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        _attackPrefabSrc += "P";
        // Replaces the 10–15 initial cooldown started by base.OnViewInit, so the first move comes
        // after 0.5.
        attackCoolTimer.StartTimer(0.5f);
    }

    public override void OnGiveDamage(UnitModel target)
    {
        base.OnGiveDamage(target);
        GiveDamage(target, dmg);
    }

    /// <summary>
    /// Spawns one attack at the creature's own position on the first call instead of a new object
    /// per tick, then moves that same object to a random passage centre on later calls. On the
    /// first call the target is overwritten with the creature's position, so the object starts
    /// where it was created.
    /// </summary>
    public override void RandomAttack()
    {
        Vector3 randomPos = GetRandomPos();

        if (!attack)
        {
            attack = true;

            randomPos = position;
            GameObject attack_ = Attack(position, Vector3.zero, Vector3.one);
            attackScript = attack_.GetComponent<OutterGodMidnightAttack>();
        }

        if (attackScript.gameObject != null)
        {
            attackScript.MoveTo(randomPos);
        }
    }

    /// <summary>
    /// Uses the same guard as the base method but redraws from the shorter 5–10 range.
    /// </summary>
    public override void OnAttackArrive()
    {
        if(attackCoolTimer.started) { return; }
        attackCoolTimer.StartTimer(coolTime);
    }

    /// <summary>
    /// Replaces the two-ended attack: a damage threshold stops the cooldown and calls the roaming
    /// attack back to the creature. It relies on RandomAttack having already set attackScript.
    /// </summary>
    public override void AttackNear()
    {
        attackCoolTimer.StopTimer();
        attackScript.MoveTo(position);
    }

    /// <summary>
    /// Falls back to the node the creature stands on when GetRandomNode finds no eligible passage.
    /// </summary>
    public Vector3 GetRandomPos()
    {
        MapNode randomNode = GetRandomNode();
        if(randomNode == null)
        {
            randomNode = movable.currentNode;
        }
        Vector3 pos = randomNode.GetPosition();

        return pos;
    }

    /// <summary>
    /// Collects centre nodes from up to four distinct opened sefiras and picks one at random. A
    /// sefira with no eligible passage, or whose chosen passage has no centre node, is dropped
    /// without counting (i is decremented). The loop therefore ends after four hits or when the
    /// list runs out, and the method returns null when nothing qualified.
    /// </summary>
    MapNode GetRandomNode()
    {
        List<Sefira> list = new List<Sefira>(SefiraManager.instance.GetOpendSefiraList());

        List<MapNode> passages = new List<MapNode>();
        MapNode node = null;

        for (int i = 0; i < 4; i++)
        {
            Sefira sefira = GetSefira(ref list);
            if (sefira == null)
            {
                break;
            }
            List<PassageObjectModel> passageList = GetPassages(sefira);
            if (passageList.Count <= 0)
            {
                i--;
                continue;
            }
            PassageObjectModel passage = passageList[UnityEngine.Random.Range(0, passageList.Count)];
            MapNode node_ = GetNode(passage);
            if (node_ == null)
            {
                i--;
                continue;
            }
            passages.Add(node_);
        }

        if (passages.Count > 0)
        {
            node = passages[UnityEngine.Random.Range(0, passages.Count)];
        }

        return node;
    }

    /// <summary>
    /// Draws a random sefira and removes it from the caller's list, so every retry in GetRandomNode
    /// shrinks the list.
    /// </summary>
    Sefira GetSefira(ref List<Sefira> remain)
    {
        if (remain.Count <= 0)
        {
            return null;
        }
        int randNum = UnityEngine.Random.Range(0, remain.Count);
        Sefira result = remain[randNum];
        remain.Remove(result);

        return result;
    }

    /// <summary>
    /// Keeps passages that are active and horizontal, have a map-layer object, and whose object
    /// type is not HUBSHORT.
    /// </summary>
    List<PassageObjectModel> GetPassages(Sefira sefira)
    {
        List<PassageObjectModel> list = new List<PassageObjectModel>();
        List<PassageObjectModel> passages = new List<PassageObjectModel>(sefira.passageList);

        foreach (PassageObjectModel passage in passages)
        {
            if (!passage.isActivate)
            {
                continue;
            }
            if (passage.type != PassageType.HORIZONTAL)
            {
                continue;
            }
            if (SefiraMapLayer.instance.GetPassageObject(passage) == null)
            {
                continue;
            }
            if (SefiraMapLayer.instance.GetPassageObject(passage).type == SpaceObjectType.HUBSHORT)
            {
                continue;
            }
            list.Add(passage);
        }

        return list;
    }

    MapNode GetNode(PassageObjectModel passage)
    {
        MapNode node = null;
        if (passage != null)
        {
            node = passage.centerNode;
        }
        return node;
    }
}
