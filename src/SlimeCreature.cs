/*
 * Shared targeting, movement, attack hooks, sound and effect helpers for slime-type creature
 * scripts built on CreatureBase. GetTargets looks at units in the same passage and keeps those
 * that pass IsHostile, IsInRange and, optionally, IsInView; GetNearest then picks the closest of
 * them by horizontal distance. When no local target exists, GetNearestTargetInGlobal searches the
 * current Sefira first and then every opened area, and MoveToNearest walks to the chosen unit or
 * falls back to RandomMovement. Two timers carry state between calls: OnAttackEnd restarts
 * motionDelayTimer, and UniqueEscape drives defaultSoundTimer to play a periodic default sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

/// <summary>
/// 자동 이동/탐색 또는 것과 일반적인 조합이 아닌 부분은 오버라이드하도록
/// </summary>
public class SlimeCreature : CreatureBase
{
    /// <summary>
    /// Bounds passed to UnityEngine.Random.Range by MotionDelayTime, the delay OnAttackEnd puts on
    /// motionDelayTimer.
    /// </summary>
    private const float _motionDelayTimeMin = 0.5f;
    private const float _motionDelayTimeMax = 1f;
    /// <summary>
    /// Bounds for SoundTerm, the interval between default sounds while UniqueEscape runs.
    /// </summary>
    private const float _soundTermMin = 5f;
    private const float _soundTermMax = 10f;
    
    /// <summary>
    /// Restarted with a freshly drawn MotionDelayTime every time OnAttackEnd is called.
    /// </summary>
    protected Timer motionDelayTimer = new Timer();
    /// <summary>
    /// Started on the first UniqueEscape call and restarted each time it fires, so the default
    /// sound repeats at random intervals.
    /// </summary>
    protected Timer defaultSoundTimer = new Timer();
    
    /// <summary>
    /// An empty value means no custom name, and GetName then falls back to the base name.
    /// </summary>
    protected string _name = string.Empty;

    /// <summary>
    /// Keys looked up in model.metaInfo.soundTable by GetSoundSrc; they are table keys, not sound
    /// paths.
    /// </summary>
    public static class SoundKey
    {
        public static string ABSORB_LOOP = "absorb_loop";
        public static string ABSORB_START = "absorb_start";
        public static string AGENT_DEAD = "agent_dead";
        public static string ANGRY = "angry";
        public static string ATTACK = "attack";
        public static string BABY_ATK = "baby_atk";
        public static string BABY_DEAD = "baby_dead";
        public static string DEAD = "dead";
        public static string LOVE = "love";
        public static string SPIT = "spit";
        public static string DEFAULT = "default";
    }
    
    /// <summary>
    /// Prefab paths for this creature's effects, plus two helpers that instantiate and scale them.
    /// </summary>
    public static class Effect
    {
        public static string GIVE_LOVER_BUF = "Effect/Creature/SlimeGirl/SlimeGirlLoverBufEffect";
        public static string LOVER_INFEST = "Effect/Creature/SlimeGirl/SlimeGirlInfestEffect";
        public static string PAWN_INFEST = "Effect/Creature/SlimeGirl/SlimeGirlInfestEffect";
        public static string ESCAPE = "Effect/Creature/SlimeGirl/SlimeGirlTransformEffect";
        public static string ENRAGE_START = "Effect/Creature/SlimeGirl/SlimeGirlEnrageEffect";
        public static string ENRAGE_BUF = "Effect/Creature/SlimeGirl/SlimeGirlRageBufEffect";
        public static string PROJECTILE_HIT = "Effect/Creature/SlimeGirl/SlimeGirlProjectileHitEffect";
        public static string PROJECTILE_DEBUF = "Effect/Creature/SlimeGirl/SlimeGirlProjectileDebufEffect";

        /// <summary>
        /// Parents the effect at the parent's local origin with unit scale and no rotation, then
        /// stretches local z by world x over world z. Example: with a world scale of (2,2,1), the
        /// ratio is 2, so local z becomes 2 and world z matches world x at 2.
        /// </summary>
        public static GameObject MakeEffect(string src, GameObject parent)
        {
            GameObject o = Prefab.LoadPrefab(src);
            o.transform.SetParent(parent.transform);
            o.transform.localPosition = Vector3.zero;
            o.transform.localScale = Vector3.one;
            o.transform.localRotation = Quaternion.Euler(Vector3.zero);
            Vector3 curScale = o.transform.lossyScale;
            Vector3 effectScale = o.transform.localScale;

            float scaleRatio = curScale.x / curScale.z;
            effectScale.z *= scaleRatio;

            o.transform.localScale = effectScale;

            return o;
        }
        
        /// <summary>
        /// Places the effect in world space under EffectLayer.currentLayer with a uniform scale,
        /// then applies the same z correction. Example: scale 0.5 under a layer of world scale
        /// (1,1,1) gives a ratio of 1, so nothing changes.
        /// </summary>
        public static GameObject MakeEffect(string src, Vector3 pos, float scale)
        {
            GameObject o = Prefab.LoadPrefab(src);
            o.transform.SetParent(EffectLayer.currentLayer.transform);
            o.transform.position = pos;
            o.transform.localScale = Vector3.one * scale;
            o.transform.localRotation = Quaternion.Euler(Vector3.zero);
            Vector3 curScale = o.transform.lossyScale;
            Vector3 effectScale = o.transform.localScale;

            float scaleRatio = curScale.x / curScale.z;
            effectScale.z *= scaleRatio;

            o.transform.localScale = effectScale;

            return o;
        }
        
    }

    /// <summary>
    /// Each read draws a new random value, so two reads usually differ.
    /// </summary>
    protected static float MotionDelayTime => UnityEngine.Random.Range(_motionDelayTimeMin, _motionDelayTimeMax);
    
    protected static float SoundTerm => UnityEngine.Random.Range(_soundTermMin, _soundTermMax);
    
    /// <summary>
    /// Setting a non-empty value here makes GetName return it instead of the base name.
    /// </summary>
    public string name
    {
        get => _name;
        set => _name = value;
    }
    
    /// <summary>
    /// 특정 범위 내 가장 가까운 타겟 반환
    /// </summary>
    protected UnitModel GetNearest(float range, bool needDir = true)
    {
        // The search starts at 10000, so a target at that distance or farther is never returned
        // even if GetTargets listed it. The comparison is strict, so ties keep the earlier target.
        // Example: distances 3 and 12 return the unit at 3.
        List<UnitModel> targets = GetTargets(range, needDir);
        UnitModel nearest = null;
        float dist = 10000;

        foreach (UnitModel target in targets)
        {
            float tmp = GetDistance(target);
            if (tmp < dist)
            {
                nearest = target;
                dist = tmp;
            }
        }

        return nearest;
    }

    /// <summary>
    /// 특정 범위 내 타겟들 반환
    /// </summary>
    protected List<UnitModel> GetTargets(float range, bool needDir = true)
    {
        List<UnitModel> list = new List<UnitModel>();

        // Without a current passage there is nothing to scan, so GetNearest returns null.
        if (currentPassage == null)
        {
            return list;
        }
        
        // Only units that have entered the same passage as this creature's movable are candidates.
        foreach (MovableObjectNode mov in currentPassage.GetEnteredTargets(movable))
        {
            UnitModel t = mov.GetUnit();
            if (!IsHostile(mov))
            {
                continue;
            }
            
            // t가 나와의 사거리보다 멀리 있으면 탈락
            if (!IsInRange(t, range))
            {
                continue;
            }
                
            // t가 내 시야 밖에 있으면 탈락
            if (needDir && !IsInView(t))
            {
                continue;
            }
            
            list.Add(t);
        }

        return list;
    }
    
    /// <summary>
    /// 해당 타겟이 범위 내에 있는가
    /// </summary>
    protected bool IsInRange(UnitModel target, float range)
    {
        // Distance comes from GetDistance, so range is in the same scale-adjusted horizontal
        // units.
        float dist = GetDistance(target);

        // The boundary is inclusive: a target exactly at range counts as in range.
        if (range >= dist)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// 해당 타겟이 시야 내에 있는가
    /// </summary>
    protected bool IsInView(UnitModel target)
    {
        // Only x positions are compared. Facing LEFT needs the target at or left of us, and facing
        // RIGHT needs it at or right of us. Equal x counts as in view, and any other direction
        // lets every target through.
        float x = movable.GetCurrentViewPosition().x;
        float tx = target.GetCurrentViewPosition().x;

        if (model.GetDirection() == UnitDirection.LEFT)
        {
            if (x < tx)
            {
                return false;
            }
        }
        else if(model.GetDirection() == UnitDirection.RIGHT)
        {
            if (x > tx)
            {
                return false;
            }
        }

        return true;
    }

    protected float GetDistance(UnitModel target)
    {
        // The horizontal gap is divided by the current scale. Example: a gap of 6 at scale 2 gives
        // a distance of 3.
        float scale = movable.currentScale;
        float x = movable.GetCurrentViewPosition().x;
        float tx = target.GetCurrentViewPosition().x;

        float dist =  Math.Abs(x - tx);

        return dist / scale;
    }

    protected virtual bool IsHostile(MovableObjectNode mov)
    {
        UnitModel t = mov.GetUnit();
        
        // At most one of these casts succeeds; other unit types skip both blocks below and count
        // as hostile if alive and targetable.
        var targetCreature = t as CreatureModel;
        var targetWorker = t as WorkerModel;
        
        // t가 죽었으면 탈락
        if (t.hp <= 0)
        {
            return false;
        }
                
        //무적, 클로킹 상황에 대한 처리가 추가됨(기본 : CANNOT_TARGETING)
        if (!t.IsAttackTargetable()) 
        {
            return false;
        }

        //사람도 아니면 물어뜯지 않음
        if (targetCreature != null)
        {
            // Any creature whose script is a SlimeCreature, including subclasses, is never a
            // target, whatever its state.
            var BaseScr = targetCreature.script as SlimeCreature; // 슬라임끼리도 해롭지 않음
            if (BaseScr != null)
            {
                return false;
            }
            // Other creatures qualify only while in the ESCAPE state.
            if (targetCreature.state != CreatureState.ESCAPE)
            {
                return false;
            }
        }
        //면역 상황임
        if (targetWorker != null)
        {
            if (targetWorker.HasUnitBuf(UnitBufType.SLIMEGIRL_LOVER))
            {
                return false;
            }
            if (targetWorker.HasUnitBuf(UnitBufType.SLIMEGIRL_TRANSFORM))
            {
                return false;
            }
            if (targetWorker.IsDead())
            {
                return false;
            }
        }
        
        return true;
    }

    /// <summary>
    /// 시야에 관계없이 공격 대상이 자신의 우측 혹은 좌측인지 판단하여 반환함
    /// </summary>
    protected UnitDirection GetTargetDirection(UnitModel target)
    {
        // Flips the facing direction when the target is behind. Example: facing LEFT with the
        // target to the right returns RIGHT.
        UnitDirection direction = model.GetDirection(); // 이동 방향이 아닌 바라보는 방향이 중요함
        if (!IsInView(target))
        {
            direction = direction == UnitDirection.LEFT ? UnitDirection.RIGHT : UnitDirection.LEFT;
        }

        return direction;
    }

    /// <summary>
    /// 해당 Sefira 내부 유닛 가져오기
    /// </summary>
    protected virtual UnitModel[] GetTargetsInSefira(Sefira sefira)
    {
        // Workers are checked first and creatures second. A unit is added only if its movable's
        // passage belongs to the given Sefira.
        List<UnitModel> units = new List<UnitModel>();
        List<WorkerModel> workers = WorkerManager.instance.GetWorkerList();

        foreach (WorkerModel worker in workers)
        {
            if (worker == null)
            {
                continue;
            }
            
            AgentModel agent = worker as AgentModel;
            MovableObjectNode mov = worker.GetMovableNode();

            if (worker.IsDead())
            {
                continue;
            }

            // Agents whose currentSkill is set are skipped.
            if (agent != null && agent.currentSkill != null)
            {
                continue;
            }

            if (worker.invincible)
            {
                continue;
            }

            if (!worker.IsAttackTargetable())
            {
                continue;
            }

            if (mov != null && !IsHostile(mov))
            {
                continue;
            }

            if (mov.currentPassage != null)
            {
                if (mov.currentPassage.GetSefira() == sefira)
                {
                    units.Add(worker);
                }
            }
        }

        // Iterates over a copy of the creature list.
        List<CreatureModel> creatures = new List<CreatureModel>(CreatureManager.instance.GetCreatureList());

        foreach (CreatureModel creature in creatures)
        {
            if (creature == null)
            {
                continue;
            }
            MovableObjectNode mov = creature.GetMovableNode();
            
            // Only creatures for which IsEscapedOnlyEscape holds are considered.
            if (!creature.IsEscapedOnlyEscape())
            {
                continue;
            }
            
            if (!creature.IsAttackTargetable())
            {
                continue;
            }
            
            if (mov != null && !IsHostile(mov))
            {
                continue;
            }
            
            if (mov.currentPassage != null)
            {
                if (mov.currentPassage.GetSefira() == sefira)
                {
                    units.Add(creature);
                }
            }
        }
        
        return units.ToArray();
    }
    
    /// <summary>
    /// 현재 부서를 우선으로, 없으면 열린 전체 부서에서 가장 가까운 타겟 반환
    /// </summary>
    protected virtual UnitModel GetNearestTargetInGlobal()
    {
        UnitModel candidate = null;
        List<UnitModel> candidates = new List<UnitModel>();
        // Distance here is the full Vector3.Distance between view positions, not the
        // scale-adjusted horizontal distance that GetNearest uses.
        float dist = float.MaxValue;
        // If no passage is found, sefira stays null and the search goes straight to the opened
        // areas.
        PassageObjectModel p = movable.GetPassageCheckPrev();
        Sefira sefira = null;
        if (p != null)
        {
            sefira = p.GetSefira();
            candidates.AddRange(GetTargetsInSefira(sefira));
        }

        // The opened areas are searched only when the current Sefira gave no candidates, so a
        // nearer unit elsewhere never beats a local one.
        if (candidates.Count <= 0)
        {
            Sefira[] sefiras = PlayerModel.instance.GetOpenedAreaList();
            
            foreach (Sefira sefira2 in sefiras)
            {
                candidates.AddRange(GetTargetsInSefira(sefira2));
            }
        }

        foreach (UnitModel unit in candidates)
        {
            float viewDist = this.GetViewDist(unit);

            if (viewDist < dist)
            {
                candidate = unit;
                dist = viewDist;
            }
        }
        
        return candidate;
    }

    protected float GetViewDist(UnitModel unit) 
    {
        // Returns float.MaxValue for a null unit or when the position lookup throws. Because the
        // comparison is strict, such a unit never becomes the candidate.
        var dist = float.MaxValue;
        if (unit == null)
        {
            return dist;
        }
        
        try
        {
            Vector3 u = unit.GetCurrentViewPosition();
            Vector3 m = model.GetCurrentViewPosition();
            dist = Vector3.Distance(u, m);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError($"dango dead dist error : {e}"); 
        }
        return dist;
    }
    
    protected virtual void MoveToNearest()
    {
        // The range is unlimited and facing is ignored, but the result is still limited to the
        // current passage and to GetNearest's 10000 cap.
        UnitModel nearest = GetNearest(float.MaxValue, false);
        UnitModel globalNearest = GetNearestTargetInGlobal();

        UnitModel target = null;
        
        // A target in the same passage always wins over the global search result.
        if (nearest != null)
        {
            target = nearest;
        }
        else if (globalNearest != null)
        {
            target = globalNearest;
        }

        if (target != null)
        {
            MovableObjectNode mov = target.GetMovableNode();
            // A target without a movable node cannot be followed, so the creature roams instead.
            if (mov != null)
            {
                model.MoveToMovable(mov);
            }
            else
            {
                RandomMovement();
            }
        }
        else
        {
            RandomMovement();
        }
    }

    protected virtual void RandomMovement()
    {
        // Picks a roaming point from MapGraph and walks to it.
        MapNode tmp = MapGraph.instance.GetCreatureRoamingPoint();
        model.MoveToNode(tmp);
    }
    
    /// <summary>
    /// 애니메이션에서 공격을 마쳤을 때 호출됨
    /// </summary>
    public virtual void OnAttackEnd()
    {
        // Each finished attack starts a new random pause between MotionDelayTime bounds.
        motionDelayTimer.StartTimer(MotionDelayTime);
    }

    /// <summary>
    /// 애니메이션에서 공격 데미지 판정 시점에 호출됨
    /// </summary>
    public virtual void OnAttackDamageTimeCalled()
    {
    }
    
    public virtual void GiveDamage(UnitModel target, DamageInfo dmg)
    {
        // Damage is applied first, then a particle effect is shown for the damage type, with this
        // model as source.
        target.TakeDamage(model, dmg);
        DamageParticleEffect effect = DamageParticleEffect.Invoker(target, dmg.type, model);
    }

    protected virtual void PrepareAttack(UnitModel target)
    {
        // Halts movement before turning, so the facing set here is the one used for the attack.
        StopMovement();
        movable.SetDirection(GetTargetDirection(target));
    }

    /// <summary>
    /// Empty hook that PrepareAttack calls.
    /// </summary>
    protected virtual void StopMovement()
    {
    }

    public override string GetName()
    {
        if (_name == string.Empty)
        {
            return base.GetName();
        }

        return _name;
    }
    
    public virtual string GetSoundSrc(string key)
    {
        string value;
        // A key missing from the sound table yields an empty string, and each SoundMake variant
        // treats that as no sound and returns null.
        if (model.metaInfo.soundTable.TryGetValue(key, out value))
        {
            return value;
        }

        return string.Empty;
    }

    public virtual SoundEffectPlayer SoundMake(string src, Vector3 pos, float vol = 1f)
    {
        string v = GetSoundSrc(src);
        if (v == string.Empty)
        {
            return null;
        }
        return SoundEffectPlayer.PlayOnce(v, pos, vol);
    }
    
    public virtual SoundEffectPlayer SoundMake(string src, float vol = 1f)
    {
        string v = GetSoundSrc(src);
        if (v == string.Empty)
        {
            return null;
        }
        // Plays once at the unit's current position; the overload above takes an explicit position
        // instead.
        return SoundEffectPlayer.PlayOnce(v, this.Unit.transform.position, vol);
    }
    
    public virtual SoundEffectPlayer SoundMakeLoop(string src, float vol = 1f)
    {
        string v = GetSoundSrc(src);
        if (v == string.Empty)
        {
            return null;
        }
        // Uses SoundEffectPlayer.Play with the unit's transform, unlike the PlayOnce calls of the
        // other two overloads.
        return SoundEffectPlayer.Play(v, this.Unit.transform, vol);
    }
    
    public override void UniqueEscape()
    {
        base.UniqueEscape();
        // The first call only starts the timer, so no default sound plays at the very start of an
        // escape.
        if (!defaultSoundTimer.started)
        {
            defaultSoundTimer.StartTimer(SoundTerm);
        }
        
        if (defaultSoundTimer.RunTimer())
        {
            // The timer restarts before the sound plays, so the next interval starts from this
            // call whether or not a sound is found.
            defaultSoundTimer.StartTimer(SoundTerm);
            SoundMake(SoundKey.DEFAULT);
        }
    }
    
}
