public class BlueStarAnim : CreatureAnimScript
{
}
