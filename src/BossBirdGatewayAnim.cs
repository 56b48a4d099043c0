/*
 * The look of the gate the birds gather at (BossBirdGateway): it opens one step further each time
 * a bird enters it (OnEnterBird with the gate's new level).
 */
public class BossBirdGatewayAnim : StandingItemAnim
{
    public void OnEnterBird(BossBirdGateway.GateWayState state)
    {
        if (animator != null)
        {
            animator.SetInteger("Level", (int)state);
        }
    }
}
