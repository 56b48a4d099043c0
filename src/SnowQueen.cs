public class SnowQueen : CreatureBase
{
}
