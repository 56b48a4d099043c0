/*
 * The 2D prototype's elevator narration clock: time counts the seconds since the narration began;
 * ResetSlide starts it again.
 */
using UnityEngine;

public class ElevatorNarratior : MonoBehaviour
{
    public static float time;

    void Update()
    {
        time += Time.deltaTime;
    }
}
