public class BugDusk : BugOrdealCreature
{
}
