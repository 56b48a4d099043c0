public class BossBird : CreatureBase
{
}
