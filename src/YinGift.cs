/// <summary>
/// After a hit, with an 8% chance, heals the worker who owns this gift by the full amount just
/// taken. R, P and N damage restore HP, W damage restores mental, and B damage restores both.
/// OnTakeDamage adds nothing beyond the base handler.
/// </summary>
public class YinGift : EquipmentScriptBase
{
    public override bool OnTakeDamage(UnitModel actor, ref DamageInfo dmg)
    {
        return base.OnTakeDamage(actor, ref dmg);
    }

    public override bool OnTakeDamage_After(float value, RwbpType type)
    {
        // The roll comes before the owner checks, so about 92% of hits go straight to the base
        // handler. On a winning roll, 8 B damage restores 8 HP and 8 mental.
        if (UnityEngine.Random.value < 0.08f)
        {
            WorkerModel worker = model.owner as WorkerModel;
            if (worker == null)
            {
                return false;
            }
            if (worker.IsDead())
            {
                return false;
            }
            switch (type)
            {
                case RwbpType.R:
                    worker.RecoverHP(value);
                    break;
                case RwbpType.W:
                    worker.RecoverMental(value);
                    break;
                case RwbpType.B:
                    worker.RecoverHP(value);
                    worker.RecoverMental(value);
                    break;
                case RwbpType.P:
                    worker.RecoverHP(value);
                    break;
                case RwbpType.N:
                    worker.RecoverHP(value);
                    break;
            }
        }
        return base.OnTakeDamage_After(value, type);
    }
}
