public class Uncontrollable_Baku : UncontrollableAction
{
}
