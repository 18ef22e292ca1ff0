using Norvetor.Common.Device;
using System;

namespace Norvetor.Common.Utilities
{
	internal static class AscomUtility
	{
		/// <summary>
		/// Set on each successful check and never cleared, so it can still name an earlier driver
		/// after a failed check.
		/// </summary>
		private static string foundDriverName;

		/// <summary>
		/// True when the device type names an ASCOM driver that COM knows.
		/// </summary>
		internal static bool AscomConnectionAllowed(DeviceType type)
		{
			// Any exception during the lookup counts as not allowed.
			try
			{
				string driverName = type.GetAttribute<AscomDriverNameAttribute>()?.DriverName;
				if (driverName != null && Type.GetTypeFromProgID(driverName) != null)
				{
					foundDriverName = driverName;
					return true;
				}
			}
			catch { }
			return false;
		}

		internal static string GetFoundDriverName()
		{
			return foundDriverName;
		}
	}
}
