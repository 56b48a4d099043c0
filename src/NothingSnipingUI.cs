/*
 * The sight shown over the screen while Nothing takes aim (NothingAnim.ShowSnipingUI): it follows
 * the pointer and removes itself after showTime seconds.
 */
using UnityEngine;

public class NothingSnipingUI : MonoBehaviour
{
    public float showTime = 4f;
    public Transform sight;

    private float _elapsed;

    private void Update()
    {
        if (sight != null && Camera.main != null)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            sight.position = new Vector3(pos.x, pos.y, 0f);
        }
        _elapsed += Time.deltaTime;
        if (_elapsed >= showTime)
        {
            Destroy(gameObject);
        }
    }
}
