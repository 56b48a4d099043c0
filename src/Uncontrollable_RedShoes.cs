public class Uncontrollable_RedShoes : UncontrollableAction
{
}
