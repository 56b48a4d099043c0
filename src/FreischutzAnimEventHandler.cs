/// <summary>
/// Relays animator events to callbacks that the creature script registers. Create, Shoot and
/// WaitAndShoot call the delegates stored by SetCreatePortalEvent, SetShootEvent and
/// SetContinuousEvent. An event that fires before its setter has run is silently ignored, and
/// calling a setter again replaces the earlier delegate.
/// </summary>
public class FreischutzAnimEventHandler : AnimatorEventHandler {
    private EventDelegate _createPortalEvent;
    private EventDelegate _endShootingEvent;
    private EventDelegate _waitAndShootEvent;
    private EventDelegate _destroyPortalEvent;
    private EventDelegate _shootBulletEvent;

	public void SetCreatePortalEvent(EventDelegate e) {
        _createPortalEvent = e;
    }

    public void SetEndShootingEvent(EventDelegate e) {
        _endShootingEvent = e;
    }

    public void SetContinuousEvent(EventDelegate e) {
        _waitAndShootEvent = e;
    }

    public void SetDestroyPortalEvent(EventDelegate e) {
        _destroyPortalEvent = e;
    }

    public void SetShootEvent(EventDelegate e) {
        _shootBulletEvent = e;
    }

    public void Create() {
        if(_createPortalEvent != null)
            _createPortalEvent();
    }

    public void Shoot() {
        if(_shootBulletEvent != null)
            _shootBulletEvent();
    }

    public void WaitAndShoot() {
        if(_waitAndShootEvent != null)
            _waitAndShootEvent();
    }
    
}
