/*
 * Sits on each portal instance. It plays the portal sound at the portal with linear rolloff out to
 * 50 units, destroys its own GameObject when asked, and forwards SuccessPortal to the registered
 * callback. When no callback is registered, SuccessPortal does nothing.
 */
using UnityEngine;

public class FreischutzMagicEventHandler : AnimatorEventHandler {
    private EventDelegate _successPortalEvent;

    private readonly string _SOUND_SRC = "creature/Freischutz/Freischutz_";

    public void SetSuccessPortalEvent(EventDelegate e) {
        _successPortalEvent = e;
    }

    public void DestroySelf (int start) {
        DestroyObject (gameObject);
    }

    public void CreateSound () {
	    AudioSource sfx = SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Portal", transform.position).src;
	    sfx.rolloffMode = AudioRolloffMode.Linear;
	    sfx.maxDistance = 50f;
    }

    public void SuccessPortal() {
        if (_successPortalEvent != null)
            _successPortalEvent();
    }
}
