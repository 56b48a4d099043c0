/*
 * Chooses the attack pattern from the owner's mental ratio, so lower mental gives fewer hits. An
 * owner that isn't a worker falls back to the base attack.
 */
using System.Collections.Generic;

public class BlueStarWeapon : EquipmentScriptBase
{
    private const float _pattern_1_ratio = 0.3f;
    private const float _pattern_2_ratio = 0.6f;
    private const int _pattern_1_hit = 1;
    private const int _pattern_2_hit = 2;
    private const int _pattern_3_hit = 3;

    private WorkerModel _worker;

    /// <summary>
    /// Caches the cast owner on first use; while the cast result is null, it is retried on every
    /// access.
    /// </summary>
    private WorkerModel worker
    {
        get
        {
            if (_worker == null)
            {
                _worker = model.owner as WorkerModel;
            }
            return _worker;
        }
    }

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        if (worker == null)
        {
            return base.OnAttackStart(actor, target);
        }
        List<DamageInfo> damages = new List<DamageInfo>();
        string animationName = string.Empty;
        float mentalRatio = worker.mental / worker.maxMental;
        int hitCount = _pattern_3_hit;
        // A ratio at or below 0.3 gives one hit with animation 0, at or below 0.6 gives two hits
        // with animation 1, and above that gives three hits with animation 2. For example, 45 of
        // 100 mental is 0.45, so the attack deals two hits.
        if (mentalRatio <= _pattern_1_ratio)
        {
            animationName = model.metaInfo.animationNames[0];
            hitCount = _pattern_1_hit;
        }
        else if (mentalRatio <= _pattern_2_ratio)
        {
            animationName = model.metaInfo.animationNames[1];
            hitCount = _pattern_2_hit;
        }
        else
        {
            animationName = model.metaInfo.animationNames[2];
            hitCount = _pattern_3_hit;
        }
        // Hits take damage entries 0 to hitCount - 1 in order, so the metadata needs at least
        // three entries.
        for (int i = 0; i < hitCount; i++)
        {
            damages.Add(model.metaInfo.damageInfos[i].Copy());
        }
        return new WeaponDamageInfo(animationName, damages.ToArray());
    }
}
