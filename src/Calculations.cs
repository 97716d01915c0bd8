/*
 * Returns the caller's fraction of the total, weighting each persuasion by attitude/10. A positive
 * modifier adds to the caller's weight; a negative one adds its magnitude to the other's.
 */
using UnityEngine;

public static class Calculations
{
	public static float resolveTaxationCalculation( float caller_attitude, int caller_persuasion , float other_attitude, int other_persuasion, float modifier )
	{
		//////////
		/// variables
		float caller_persuasion_calc = 0;
		float other_persuasion_calc = 0;
		float callerShare = 0;

		//////////
		/// the attitudes
		if ( modifier == 0 )
		{
			caller_persuasion_calc = caller_persuasion * (caller_attitude/10);
			other_persuasion_calc = other_persuasion * (other_attitude/10);
		}
		else if ( modifier > 0 )
		{
			caller_persuasion_calc = caller_persuasion * (caller_attitude/10) + modifier;
			other_persuasion_calc = other_persuasion * (other_attitude/10);
		}
		else 
		{
			caller_persuasion_calc = caller_persuasion * (caller_attitude/10);
			// Subtracting a negative modifier adds its magnitude.
			other_persuasion_calc = other_persuasion * (other_attitude/10) - modifier;
		}

		//////////
		/// then calculate 
		callerShare = caller_persuasion_calc / (caller_persuasion_calc + other_persuasion_calc);
		
		// Caller 5 at attitude 10 gives 5; other 5 at attitude 5 gives 2.5; with no modifier the
		// share is 5/7.5 ≈ 0.667. Two zero weights give 0/0, which is NaN.
		return callerShare;
	}
}
