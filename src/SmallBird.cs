public class SmallBird : CreatureBase
{
}
