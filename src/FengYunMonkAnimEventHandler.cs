/*
 * Relays the monk's transformation animation events: one plays the transform sound at the current
 * position, and the other invokes the registered transform-end callback if one is set.
 */
using UnityEngine;

public class FengYunMonkAnimEventHandler : AnimatorEventHandler {
   

    private EventDelegate _transEndEvent;

    private const string _SOUND_TRANSFORM = "creature/FengYun/Templer_Transform";


    public void SetTransEndEvent(EventDelegate e) {
        _transEndEvent = e;
    }

   
    public void PlayTransformSound() {
        SoundEffectPlayer.PlayOnce(_SOUND_TRANSFORM, transform.position);
    }
    public void TransEndEvent() {
        if (_transEndEvent != null) {
            _transEndEvent();
        }
    }
}
