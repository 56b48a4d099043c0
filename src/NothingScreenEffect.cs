/*
 * Binds the overlay canvas to the camera tagged UICamera when it wakes.
 */
using UnityEngine;

public class NothingScreenEffect : MonoBehaviour
{
    public Canvas canvas;

    private void Awake()
    {
        canvas.worldCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
    }

}
