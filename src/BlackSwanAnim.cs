public class BlackSwanAnim : CreatureAnimScript
{
}
