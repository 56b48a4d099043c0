public class Nothing : CreatureBase
{
}
