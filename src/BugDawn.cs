public class BugDawn : BugOrdealCreature
{
}
