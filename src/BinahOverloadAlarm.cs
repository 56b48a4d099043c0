using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the image array used by the alarm; every method here currently has an empty body.
/// </summary>
public class BinahOverloadAlarm : MonoBehaviour
{
    public Image[] imgs;
    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetColor(Color c)
    {
    }

    public void SetColor(string colorCode)
    {

    }
}
