namespace WhiteNightSpace
{
    public class DeathAngel : CreatureBase
    {
    }
}
