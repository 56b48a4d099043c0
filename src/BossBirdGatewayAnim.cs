public class BossBirdGatewayAnim : CreatureAnimScript
{
}
