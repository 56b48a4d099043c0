/*
 * The first stage of Kether's core suppression (E0): it is cleared when the claw of the fixers is
 * suppressed (FixerClaw reports it through OnFixerClawSuppressed).
 */
namespace KetherBoss
{
    public class KetherZeroBossBase : KetherBossBase
    {
        private bool _clawSuppressed;

        public KetherZeroBossBase()
        {
            type = KetherBossType.E0;
            sefiraEnum = SefiraEnum.KETHER;
        }

        public void OnFixerClawSuppressed()
        {
            _clawSuppressed = true;
        }

        public override bool IsCleared()
        {
            return _clawSuppressed;
        }
    }
}
