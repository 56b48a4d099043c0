public class Yang : CreatureBase
{
}
