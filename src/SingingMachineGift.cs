/// <summary>
/// After the owner takes W damage, restores 20% of it as mental and applies SingingMachineGiftBuf,
/// so 15 W damage restores 3 mental. A non-worker or dead owner returns false and skips the base
/// handler.
/// </summary>
public class SingingMachineGift : EquipmentScriptBase
{
    public override bool OnTakeDamage_After(float value, RwbpType type)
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
        if (type == RwbpType.W)
        {
            worker.RecoverMental(value * 0.2f);
            worker.AddUnitBuf(new SingingMachineGiftBuf());
        }
        return base.OnTakeDamage_After(value, type);
    }
}
