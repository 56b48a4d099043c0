/*
 * A static shadow switch, on by default, shared across the whole game.
 */
using UnityEngine;
using WorkerSpine;


public class _2DxFX : MonoBehaviour
{
    public static bool ActiveShadow = true;
}
