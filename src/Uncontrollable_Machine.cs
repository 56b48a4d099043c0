public class Uncontrollable_Machine : UncontrollableAction
{
}
