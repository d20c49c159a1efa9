/*
 * Increments an int and wraps to a start value once it passes max: 5.WrapAdd(5) gives 1,
 * 3.WrapAdd(5) gives 4, and 5.WrapAdd(5, 0) gives 0.
 */
using UnityEngine;

public static class IntegerExtensions {

	public static int WrapAdd (this int i, int max) {
		return WrapAdd (i, max, 1);
	}

	public static int WrapAdd (this int i, int max, int wrap) {
		i ++;
		if (i > max) {
			i = wrap;
		}
		return i;
	}

}
