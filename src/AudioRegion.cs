/*
 * Audio region choice, GLOBAL (0) or LOCAL (1), marked Serializable.
 */
using System;

[Serializable]
public enum AudioRegion
{
		GLOBAL,
		LOCAL
}
