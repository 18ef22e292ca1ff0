/*
 * Meters to feet rounded to one decimal (545.4 gives 1789.4), Celsius to Fahrenheit without
 * rounding.
 */
using System;

namespace Norvetor.Common.Utilities
{
	internal static class UnitConversions
	{
		internal static double MetersToFeet(double meters)
		{
			return Math.Round(meters * 3.28084, 1);
		}

		internal static double ConvertCelsiusToFahrenheit(double celsius)
		{
			return celsius * 9 / 5 + 32;
		}
	}
}
