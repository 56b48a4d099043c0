/*
 * Slides the background and standing transforms together along y over a set time. Each frame it
 * interpolates linearly from the background's current y to a target, and holds x and z at 0.
 */
using UnityEngine;

public class StoryCGCanvas : MonoBehaviour {

    public Transform background;
    public Transform standing;

    private bool _moving = false;
    private float _time;
    private float _moveT = 0;
    private float _fromY = 0;
    private float _toY = 0;

	// Update is called once per frame
	void Update () {
        if(_moving)
        {
            _moveT += Time.deltaTime;
            // At the end both snap exactly onto the target; a time of 0 or less snaps on the first
            // frame.
            if (_moveT >= _time)
            {
                _moving = false;
                background.transform.localPosition = new Vector3(0, _toY, 0);
                standing.transform.localPosition = new Vector3(0, _toY, 0);
            }
            else
            {
                background.transform.localPosition = new Vector3(0, Mathf.Lerp(_fromY, _toY,_moveT/_time),0);
                standing.transform.localPosition = new Vector3(0, Mathf.Lerp(_fromY, _toY, _moveT / _time), 0);
            }
        }
	}

    public void MoveBackground(float time, float toY)
    {
        // A move that has not finished jumps to its target first, so the new move starts from
        // there.
        if (_moving)
        {
            background.transform.localPosition = new Vector3(0, _toY, 0);
            standing.transform.localPosition = new Vector3(0, _toY, 0);
        }
        _time = time;
        _moveT = 0;
        _moving = true;
        _toY = toY;
        _fromY = background.transform.localPosition.y;
    }
}
