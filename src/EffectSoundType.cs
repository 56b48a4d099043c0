/*
 * Serializable effect sound kinds, CLICK (0) through ALARM (7).
 */
using System;

[Serializable]
public enum EffectSoundType
{
		CLICK,
		POINTER_ENTER,
		POINTER_EXIT,
		CANNOT,
		CONFIRM,
		START,
		CANNOT_HAMMER,
		ALARM
}
