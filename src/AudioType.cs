/*
 * Serializable UI audio cue kinds, POINTER_OVER (0) through TAPCLICK (7).
 */
using System;

[Serializable]
public enum AudioType
{
		POINTER_OVER,
		CLICK,
		TAPOVER,
		CANCEL,
		CONVERSATION,
		CHECK_OVER,
		CHECK_CONFIRM,
		TAPCLICK
}
