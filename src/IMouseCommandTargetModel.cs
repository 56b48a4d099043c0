/// <summary>
/// A model the player can point an order at with the mouse (what a mouse command target stands
/// for).
/// </summary>
public interface IMouseCommandTargetModel
{
}
