/// <summary>
/// Exposes the IMouseCommandTargetModel of a mouse command target.
/// </summary>
public interface IMouseCommandTarget
{
		IMouseCommandTargetModel GetCommandTargetModel();
}
