/*
 * Tracks the bleed stacks RedHood's attacks leave on a unit and shows them with a particle effect
 * that follows the unit. Melee hits add stacks up to 3, and a ranged hit on a unit that has stacks
 * starts a half-second timer. When the timer ends, FixedUpdate deals R damage of 5 per stack,
 * spawns a hit effect and clears the stacks. OnSetCount maps the stack count to the particle
 * emission rate, and the particle object is destroyed when the buff is destroyed or the unit dies.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class RedHoodBleedBuf : UnitBuf
{
    public const string _effectSrc = "Effect/Creature/RedHood/Redhood_Bleed";
    public const string _additionalSrc = "Effect/Creature/RedHood/Redhood_AdditionalDamage";
    private const float _DamageDelay = 0.5f;

    public const int MaxStackCount = 3;
    public int CurrentStackCount;
    public RedHood RedHood;
    public GameObject effect;

    ParticleSystem _particle;

    float DamageFactor = 5;

    // Timers
    Timer _delayTimer = new Timer();


    public RedHoodBleedBuf(RedHood redHood) {
        this.RedHood = redHood;
        type = UnitBufType.REDHOOD_BLEED;
    }

    MovableObjectNode movable
    {
        get
        {
            return model.GetMovableNode();
        }
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        var _particleGen = Prefab.LoadPrefab(_effectSrc);
        _particleGen.name = string.Format("RedHoodBleedBuf : {0}", model.GetUnitName());
        _particleGen.transform.SetParent(EffectLayer.currentLayer.transform);
        _particleGen.transform.localScale = Vector3.one;
        _particleGen.transform.localRotation = Quaternion.identity;
        _particle = _particleGen.GetComponent<ParticleSystem>();

        OnSetCount();
        EffectUpdate();
    }

    private void EffectUpdate()
    {
        var _agentPos = movable.GetCurrentViewPosition();
        // The particle sits 1.5 scaled units above the unit with z lowered by 1, and its size
        // follows the unit's scale.
        _agentPos.y += 1.5f * movable.currentScale;
        _agentPos.z -= 1f;
        _particle.transform.position = _agentPos;
        _particle.transform.localScale = Vector3.one * movable.currentScale;
        return;
    }

    public override
    void FixedUpdate()
    {
        EffectUpdate();
        if (_delayTimer.started)
        {
            if (_delayTimer.RunTimer())
            {
                TakeAdditionalDamage();
            }
        }
        // Once hp reaches 0, the stacks and the emission are cleared on every fixed update.
        if (model.hp <= 0)
        {
            CurrentStackCount = 0;
            OnSetCount();
        }
        return;
    }

    public void OnRedHoodAttacked(bool isRanged, int stackCount =1 )
    {
        // A ranged hit adds no stacks and is ignored when there are none; it only starts the
        // delayed damage.
        if (isRanged)
        {
            if (CurrentStackCount == 0)
                return;
            _delayTimer.StartTimer(_DamageDelay);
        }
        else
        {
            // For example, 2 stacks plus a melee hit with stackCount 2 gives min(3, 4) = 3.
            CurrentStackCount = Mathf.Min(MaxStackCount, CurrentStackCount + stackCount);
        }
        OnSetCount();
    }

    public void OnSetCount()
    {
        // Stacks 0 to 3 map to rates of 0, 3, 10 and 20, and any other count keeps 3.
        int _emissionCount = 3;
        switch (CurrentStackCount)
        {
            case 0:
                _emissionCount = 0;
                break;
            case 1:
                _emissionCount = 3;
                break;
            case 2:
                _emissionCount = 10;
                break;
            case 3:
                _emissionCount = 20;
                break;
        }
        // Exceptions raised while setting the emission rate are swallowed, so callers carry on
        // either way.
        try
        {
            var _emission = _particle.emission;
            var _currentRate = _emission.rateOverTime;
            _currentRate.constant = _emissionCount;
            _currentRate.constantMin = _emissionCount;
            _currentRate.constantMax = _emissionCount;
            _emission.rateOverTime = _currentRate;
        }
        catch (System.Exception)
        {
        }
    }

    public void TakeAdditionalDamage()
    {
        // deal damage
        model.TakeDamage(RedHood.model, new DamageInfo(RwbpType.R, CurrentStackCount * DamageFactor));
        CurrentStackCount = 0;

        // make effect
        GameObject _effect = Prefab.LoadPrefab(_additionalSrc);
        _effect.transform.SetParent(EffectLayer.currentLayer.transform);
        _effect.transform.localRotation = Quaternion.identity;
        var _agentPos = movable.GetCurrentViewPosition();
        _agentPos.y += 1.5f * movable.currentScale;
        _effect.transform.position = _agentPos;
        _effect.transform.localScale = Vector3.one * movable.currentScale;

        OnSetCount();
        return;
    }

    public override
    void OnDestroy()
    {
        if (_particle != null)
        {
            if(_particle.gameObject!=null)
                GameObject.Destroy(_particle.gameObject);
        }
    }

    public override void OnUnitDie()
    {
        if (_particle != null)
        {
            if (_particle.gameObject != null)
                GameObject.Destroy(_particle.gameObject);
        }
        return;
    }

}
