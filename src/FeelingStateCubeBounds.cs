/*
 * Turns an energy cube count into a creature mood by finding which threshold range in upperBounds
 * the count falls into.
 */
using UnityEngine;

public class FeelingStateCubeBounds{
	public int[] upperBounds=new int[]{};
	public FeelingStateCubeBounds(){}

	public CreatureFeelingState CalculateFeelingState(int energyCubeNum){
		int feelingStateNum = upperBounds.Length -1;

		// Scanning down from the second-last bound leaves the lowest index whose bound is at least
		// the count. The last bound is never compared, so a count above every earlier bound falls
		// to the last index. With bounds {3,6,10}, a count of 5 gives 1 (NORM) and 12 gives 2
		// (GOOD).
		for(int i = upperBounds.Length - 2;i >= 0;i--){
			if(energyCubeNum<=upperBounds[i]){
				feelingStateNum = i;
			}
		}

		// An empty array gives -1, and any index above 2 also ends up here as NONE.
		switch (feelingStateNum) {
		case 0:
			return CreatureFeelingState.BAD;
		case 1:
			return CreatureFeelingState.NORM;
		case 2:
			return CreatureFeelingState.GOOD;
		default:
			return CreatureFeelingState.NONE;
		}
	}
	public int GetLastBound(){
		if (upperBounds.Length == 0)
			return 0;
		return upperBounds [upperBounds.Length - 1];
	}
}
