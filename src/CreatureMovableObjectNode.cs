/// <summary>
/// The movable node of a creature: the map position, walking and scale a creature's script reads
/// through its movable (Ppodae and Porccu ask for it by this type).
/// </summary>
public class CreatureMovableObjectNode : MovableObjectNode
{
    public CreatureMovableObjectNode(CreatureModel creature) : base(creature)
    {
    }
}
