/*
 * Lets the boss move freely for a set time: OnStart releases the movement module, and OnExecute
 * ends the action once the timer set in the constructor runs out.
 */
namespace BinahBoss
{
    public class BinahMovement : BinahAction
    {
        private Timer _durationTimer = new Timer();
        public BinahMovement(BinahCoreScript binah, float time) : base(binah) 
        {
            _durationTimer.StartTimer(time);
        }

        public override void OnStart()
        {
            base.OnStart();
            binah.MovementModule.RelaseMovement();
        }

        public override void OnExecute()
        {
            if(_durationTimer.RunTimer())
            {
                EndAction();
            }
        }
    }
}
