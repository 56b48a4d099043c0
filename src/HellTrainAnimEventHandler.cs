/// <summary>
/// Forwards the animator's Sell event to the registered callback, if any.
/// </summary>
public class HellTrainAnimEventHandler : AnimatorEventHandler {
	private EventDelegate _sellingEvent;

	public void SetSellingEvent(EventDelegate e) {
		_sellingEvent = e;
	}

	public void Sell() {
		if (_sellingEvent != null)
			_sellingEvent();
	}
}
