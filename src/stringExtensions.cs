/*
 * Counts how often one character occurs in a string by a linear scan.
 */
using UnityEngine;

public static class stringExtensions{

	public static int CountMatch(this string me,char c){
		int len = me.Length;
		int count = 0;
		for(int i = 0; i < len;++i){
			if(me[i] == c){
				count++;
			}
		}
		return count;
	}
}
