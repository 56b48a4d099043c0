public class GrandmaBug : CreatureBase
{
}
