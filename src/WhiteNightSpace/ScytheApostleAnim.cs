/*
 * Extends the shared apostle animation with the scythe's instant-kill events. Event 3010 opens and
 * 3011 closes the window in which ScytheApostle looks for a worker to grab, and 3012 ends the
 * attack if none was grabbed. The InstantKill animator bool is set on a successful grab and
 * cleared on reset or attack end.
 */
using UnityEngine;

namespace WhiteNightSpace
{
    public class ScytheApostleAnim : DeathAngelApostleAnim
    {
        public ScytheApostle ScytheApostle { get { return DeathAngelApostle as ScytheApostle; } }

        public override void OnCalled(int i)
        {
            // Base handling runs first so the shared sounds for the same id still play.
            base.OnCalled(i);
            switch (i)
            {
                case 3002: // ScytheApostle_Step
                    break;

                case 3010:
                    this.ScytheApostle.CheckInstantKill(true);
                    break;

                case 3011:
                    this.ScytheApostle.CheckInstantKill(false);
                    break;

                case 3012:
                    this.ScytheApostle.OnCheckInstantState();
                    break;
                default:
                    break;
            }
        }

        public override void ResetParam()
        {
            animator.SetBool("InstantKill", false);
            base.ResetParam();
        }

        public void OnSuccessPick()
        {
            animator.SetBool("InstantKill", true);
        }

        public void ResetInstantKill()
        {
            animator.SetBool("InstantKill", false);
        }
    }
}
