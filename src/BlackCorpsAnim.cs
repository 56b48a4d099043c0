public class BlackCorpsAnim : CreatureAnimScript
{
}
