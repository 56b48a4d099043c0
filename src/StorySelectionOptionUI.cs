/*
 * Slides one selection option horizontally between a fixed hiding X of 600 and the X it had when
 * loaded. Awake records the starting local position and moves the option to the hiding X. Show and
 * Hide only set the direction. Update then moves a shared progress value _cur between 0 and time
 * and lerps X by _cur / time. Because _cur is never reset, reversing in the middle of a slide
 * continues from the current spot.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorySelectionOptionUI : MonoBehaviour {
    public Text textUI;
    public float time = 1.0f;
    float _hidingPositionX = 600;
    
    Vector3 _basePosition;

    enum AnimationState {
        STOP,
        HIDE_TO_SHOW,
        SHOW_TO_HIDE
    }

    AnimationState _state = AnimationState.STOP;
    float _cur = 0f;

    void Awake() {
        _basePosition = transform.localPosition;
        transform.localPosition = new Vector3(_hidingPositionX, _basePosition.y, _basePosition.z);
        _cur = 0.0f;
    }

    void Update() {
        if (_state == AnimationState.HIDE_TO_SHOW) {
            _cur += Time.deltaTime;
            transform.localPosition = new Vector3(Mathf.Lerp(_hidingPositionX, _basePosition.x, _cur / time), _basePosition.y, _basePosition.z);
            // Clamping holds _cur within 0 to time, so a later reverse starts exactly from the end
            // the slide reached.
            if (_cur >= time) {
                _cur = time;
                _state = AnimationState.STOP;
            }
        }
        else if (_state == AnimationState.SHOW_TO_HIDE) {
            _cur -= Time.deltaTime;
            transform.localPosition = new Vector3(Mathf.Lerp(_hidingPositionX, _basePosition.x, _cur / time), _basePosition.y, _basePosition.z);
            if (_cur <= 0.0f) {
                _cur = 0.0f;
                _state = AnimationState.STOP;
            }
        }
    }

    public void Show(string text) {
        _state = AnimationState.HIDE_TO_SHOW;
        textUI.text = text;
    }
    public void Hide() {
        _state = AnimationState.SHOW_TO_HIDE;
    }
}
