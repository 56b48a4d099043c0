/*
 * UnitStep gives 1 for positive input, and 0 for zero, negative or NaN. Power squares its
 * argument.
 */
using UnityEngine;

public class MathUtil{

	public static int UnitStep(float n){

		return n>0?1:0;
		
	}

	public static float Power(float power){

		return power*power;
	}


}
