/*
 * Changes only the case of a string's first character, using the current culture, and returns null
 * for null input.
 */
using UnityEngine;

public static class StringExtensions {
	
    public static string FirstCharToUpper (this string str) {
        if (str == null) {
            return null;
        }

        if (str.Length > 1) {
            return char.ToUpper(str[0]) + str.Substring(1);
        }
        // For strings of length zero or one, changing the whole string gives the same result, and
        // an empty string stays empty.
        return str.ToUpper();
    }

    public static string FirstCharToLower (this string str) {
        if (str == null) {
            return null;
        }

        if (str.Length > 1) {
            return char.ToLower(str[0]) + str.Substring(1);
        }
        return str.ToLower();
    }

}
