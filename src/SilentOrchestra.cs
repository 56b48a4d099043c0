public class SilentOrchestra : CreatureBase
{
}
