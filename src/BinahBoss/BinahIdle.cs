/*
 * Waits a set time and then ends. It can also be a groggy pause, which plays the groggy animation
 * and, in phase P3, switches the blizzard to its groggy form for the whole wait. OnEnd turns both
 * back.
 */
namespace BinahBoss
{
    public class BinahIdle : BinahAction
    {
        private float time;

        private bool isGroggy;

        private Timer _dutrationTimer = new Timer();

        public BinahIdle(BinahCoreScript binah, float time, bool groggy = false) : base(binah) 
        {
            this.time = time;
            this.isGroggy = groggy;
            AnimScript.TurnOffAttackType();
        }

        public override void OnStart()
        {
            base.OnStart();
            // The timer starts here rather than in the constructor, so the wait counts from when
            // the action begins, not from when it was built.
            _dutrationTimer.StartTimer(time);

            if(isGroggy)
            {
                AnimScript.OnGroggy();
                if (binah.Phase == BinahPhase.P3)
                {
                    binah.BossBase.StartBlizzardEffect(BinahBossBase.BlizzardEffect.GROGGY);
                }
            }
        }

        public override void OnExecute()
        {
            if (_dutrationTimer.RunTimer())
            {
                EndAction();
            }
        }

        public override void OnEnd()
        {
            base.OnEnd();
            if (isGroggy)
            {
                AnimScript.OnGroggyEnd();
                if (binah.Phase == BinahPhase.P3)
                {
                    binah.BossBase.StartBlizzardEffect(BinahBossBase.BlizzardEffect.DEFAULT);
                }
            }
        }
    }
}
