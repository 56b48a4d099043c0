/*
 * Animation side of the wand apostle. It owns the laser object and switches it on when the
 * animation raises event 2010. On charge end, beam end or suppression it fires the matching
 * animator trigger and destroys the looping effect object, so no loop outlives its stage.
 */
using UnityEngine;

namespace WhiteNightSpace
{
    public class WandApostleAnim : DeathAngelApostleAnim
    {

        public ApostleLaser laser;
        
        public WandApostleAnim()
        {
            
        }

        public WandApostle WandApostle => DeathAngelApostle as WandApostle;

        public override void OnCalled(int i)
        {
            base.OnCalled(i);

            switch (i)
            {
                case 2010:
                    WandApostle.Laser.SetActive(true);
                    break;
            }
        }

        public override void SetScript(DeathAngelApostle apostle)
        {
            base.SetScript(apostle);

            // Gives the laser its owner; this must run after base.SetScript so that
            // DeathAngelApostle is already bound.
            laser.SetWandApostle(WandApostle);
        }

        public void OnCastingEnd()
        {
            animator.SetTrigger("CastingEnd");
            if (_castingLoop != null && _castingLoop.gameObject != null)
                Destroy(_castingLoop.gameObject);
            _castingLoop = null;
        }

        public void OnAttackDurationEnd()
        {
            animator.SetTrigger("AttackEnd");
            if (_attackLoop != null && _attackLoop.gameObject != null)
                Destroy(_attackLoop.gameObject);
            _attackLoop = null;
        }

        public override void OnSuppressed()
        {
            // Turns the laser off and clears both loops before the base suppression handling runs.
            ResetParam();
            laser.ClearTarget();
            laser.SetActive(false);
            if (_castingLoop != null && _castingLoop.gameObject != null)
                Destroy(_castingLoop.gameObject);
            _castingLoop = null;
            if (_attackLoop != null && _attackLoop.gameObject != null)
                Destroy(_attackLoop.gameObject);
            _attackLoop = null;
            
            base.OnSuppressed();
        }
    }
}
