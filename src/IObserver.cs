/// <summary>
/// Observer that receives a notice string plus any number of untyped arguments.
/// </summary>
public interface IObserver
{
		void OnNotice(string notice, params object[] param);
}
