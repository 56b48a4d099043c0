/*
 * Counts darkness requests, so the sprite shows at half alpha while any AddDarkness call is
 * unreleased and turns transparent after the last release. While dark, it follows the main
 * camera's x and y.
 */
using UnityEngine;

public class DarkFilterController : MonoBehaviour
{
    public static DarkFilterController instance
    {
        get
        {
            return _instance;
        }
    }
    private static DarkFilterController _instance;

    private int _darkCount;
    
    private void Awake()
    {
        _instance = this;
    }
    
    public void AddDarkness()
    {
        _darkCount++;
        this.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
    }

    public void ReleaseDarkness()
    {
        // Extra releases are ignored, so the count never goes negative.
        if (_darkCount <= 0)
        {
            return;
        }

        _darkCount --;
        if (_darkCount <= 0)
        {
            this.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        }
    }

    void Update()
    {
        if (_darkCount > 0)
        {
            this.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, 0f);
        }
    }
}
