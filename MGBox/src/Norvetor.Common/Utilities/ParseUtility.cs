/*
 * Parses device text: numbers use the invariant culture and give NaN when unreadable; booleans are
 * true for "1" or "true" in any case.
 */
using System.Globalization;

namespace Norvetor.Common.Utilities
{
	internal static class ParseUtility
	{
		internal static double ParseDouble(string value)
		{
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : double.NaN;
		}

		/// <summary>
		/// The device sends 0/1, the driver True/False.
		/// </summary>
		internal static bool ParseBool(string value)
		{
			return "1".Equals(value) || "true".Equals(value?.ToLowerInvariant());
		}
	}
}
