/*
 * Two letter-case tests on strings.
 */
using System;
using System.Linq;

namespace Zenbeto.Utils
{
	public static class StringExtensions
	{
		public static bool IsAllUpper(this string s)
		{
			// Only ASCII A–Z pass. An empty string returns true, because `All` holds on an empty
			// sequence.
			return s.All(x => x >= 'A' && x <= 'Z');
		}

		public static bool StartsUpperCase(this string s)
		{
			// Requires at least two characters, so a null, empty or one-letter string gives false.
			return (s?.Length ?? 0) > 1 && Char.IsUpper(s[0]) && Char.IsUpper(s[1]);
		}

	}
}
