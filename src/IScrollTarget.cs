/// <summary>
/// Scroll target lifecycle calls: Regist, DeRegist and AddTrigger.
/// </summary>
public interface IScrollTarget
{
		void Regist();

		void DeRegist();

		void AddTrigger();
}
