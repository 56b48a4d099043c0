/// <summary>
/// Receives an event that carries one untyped parameter object.
/// </summary>
public interface IEventReceiver
{
		void OnEvent(object param);
}
