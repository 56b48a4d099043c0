public class BloodyTreeAnim : CreatureAnimScript
{
}
