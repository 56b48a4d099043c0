public class BirdEggAnim : CreatureAnimScript
{
}
