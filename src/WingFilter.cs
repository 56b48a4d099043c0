using UnityEngine;

/// <summary>
/// The wing image effect a story's add_filter command puts on the main camera; removing the
/// component removes the effect.
/// </summary>
public class WingFilter : MonoBehaviour
{
}
