public class MotherBug : CreatureBase
{
}
