public class BigBadWolf : CreatureBase
{
}
