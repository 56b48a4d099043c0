/*
 * Serializable counters of how observations went, by outcome, plus a temporary flag for whether
 * the point is observable.
 */
using System;
using UnityEngine;

[Serializable]
public class ObservePointInfo
{
	public int successCount;

	public int failureCount;

	public int attackCount;

	public int escapeCount;

	public int specialAttackCount;

	public int observationFailureCount;

	public bool tempObservable;
}
