/*
 * Armor that restores 5 mental health every 5 seconds to each living worker in the wearer's
 * current passage, as long as the wearer can act. OnStageStart caches the wearer, and
 * OnFixedUpdate runs the timer and triggers MpHeal.
 */
using UnityEngine;

public class BlueStarArmor : EquipmentScriptBase
{
    const float _mpHealFreq = 5;
    const float _mpHealValue = 5;

    Timer mpHealTimer = new Timer();

    WorkerModel worker;

    public override void OnStageStart()
    {
        base.OnStageStart();
        // Null if the owner isn't a WorkerModel, which keeps CheckCondition false for the whole
        // stage.
        worker = model.owner as WorkerModel;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        // When the wearer can't act, the timer isn't run, so it pauses and doesn't reset.
        if (CheckCondition() == false)
            return;

        if (mpHealTimer.started)
        {
            if (mpHealTimer.RunTimer())
            {
                MpHeal();

                // Restarted after every heal, so heals repeat every 5 seconds while conditions
                // hold.
                mpHealTimer.StartTimer(_mpHealFreq);
            }
        }
        else
        {
            mpHealTimer.StartTimer(_mpHealFreq);
        }
    }

    private void MpHeal()
    {
        var movableNode = worker.GetMovableNode();

        var nowPassage = movableNode.currentPassage;

        if (nowPassage != null)
        {
            // Covers every unit that entered the passage, the wearer included; non-workers and
            // dead workers are skipped.
            foreach (var moveableNode in nowPassage.GetEnteredTargets())
            {
                var targetWorker = moveableNode.GetUnit() as WorkerModel;

                if (targetWorker == null) continue;
                if (targetWorker.IsDead()) continue;

                targetWorker.RecoverMental(_mpHealValue);
            }
        }
    }

    private bool CheckCondition()
    {
        if (worker == null) return false;
        if (worker.IsDead()) return false;
        if (worker.GetMovableNode().currentPassage == null) return false;
        if (worker.IsPanic()) return false;

        if (worker.unconAction != null) return false;
        if (worker.CannotControll()) return false;
        return true;
    }

}
