public class RedHood : CreatureBase
{
}
