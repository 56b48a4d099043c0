public class PlagueDoctor : CreatureBase
{
}
