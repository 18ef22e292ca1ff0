namespace Norvetor.Common.Utilities
{
	/// <summary>
	/// Translates NMEA GPS fields into readable text.
	/// </summary>
	internal static class GPSTranslator
	{
		private const string NotAvailable = "N/A";

		internal static string Altitude(string value, string units)
		{
			// An empty or null altitude still gets its unit, as in "N/A" + "M".
			return (string.IsNullOrEmpty(value) ? NotAvailable : value) + units;
		}

		/// <summary>
		/// ddmm.mmmm and N/S into degrees and minutes.
		/// </summary>
		internal static string Latitude(string ns, string value)
		{
			return DegreesMinutes(ns, value, 2);
		}

		/// <summary>
		/// dddmm.mmmm and E/W into degrees and minutes.
		/// </summary>
		internal static string Longitude(string ew, string value)
		{
			return DegreesMinutes(ew, value, 3);
		}

		internal static string FixType(string value)
		{
			switch (value)
			{
				case "1": return "No fix";
				case "2": return "2D";
				case "3": return "3D";
				default: return value;
			}
		}

		private static string DegreesMinutes(string hemisphere, string value, int degreeDigits)
		{
			if (string.IsNullOrEmpty(value))
			{
				return NotAvailable;
			}
			// With no hemisphere, or a field too short to hold more than the degree digits, the
			// raw field is shown unchanged.
			if (string.IsNullOrEmpty(hemisphere) || value.Length <= degreeDigits)
			{
				return value;
			}
			// Minutes are parsed with the invariant culture, so "07.0380" reads the same under any
			// locale.
			double minutes = ParseUtility.ParseDouble(value.Substring(degreeDigits));
			// 4807.0380 with N and 2 degree digits gives 48° 7.0380' N. 01131.0000 with E and 3
			// digits gives 11° 31.0000' E, because int.Parse drops the leading zero.
			return string.Format("{0}\u00B0 {1}' {2}", int.Parse(value.Substring(0, degreeDigits)), minutes.ToString("0.0000"), hemisphere);
		}
	}
}
