/*
 * The first stage of Kether's core suppression (E0): the claw of the fixers comes into Kether's main
 * room as the stage starts, and the stage is cleared when the claw is suppressed (FixerClaw reports
 * it through OnFixerClawSuppressed).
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

        public override void OnStageStart()
        {
            base.OnStageStart();
            new FixerOrdeal().MakeOrdealCreature("FixerClaw", SefiraManager.instance.GetSefira(SefiraEnum.KETHER).sefiraPassage.centerNode);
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
