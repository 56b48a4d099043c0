public class RedShoes : CreatureBase
{
}
