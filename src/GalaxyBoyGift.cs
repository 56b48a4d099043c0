/// <summary>
/// Restores 1.8 HP and 1.8 mental to a worker owner each time the timer started with _recoverFreq
/// completes. RunTimer is checked before the restart test, so each fixed update advances the timer
/// first and then restarts it whenever it is not running.
/// </summary>
public class GalaxyBoyGift : EquipmentScriptBase
{
    const float _recoverFreq = 5f;
    const float _recoverValue = 1.8f;

    Timer _recoverTimer = new Timer();

    public GalaxyBoyGift()
    {

    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        if (_recoverTimer.RunTimer())
        {
            WorkerModel owner = model.owner as WorkerModel;
            if (owner!=null)
            {
                owner.RecoverHP(_recoverValue);
                owner.RecoverMental(_recoverValue);
            }
        }

        if (!_recoverTimer.started)
            _recoverTimer.StartTimer(_recoverFreq);


    }
}
