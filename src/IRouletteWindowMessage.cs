/// <summary>
/// Roulette window hooks for opening and cancelling.
/// </summary>
public interface IRouletteWindowMessage
{
		void RouletteOpen();

		void RouletteCancel();
}
