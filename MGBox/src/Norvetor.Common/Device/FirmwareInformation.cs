using System;

namespace Norvetor.Common.Device
{
	internal class FirmwareInformation
	{
		internal Version version;

		///<summary>
		/// Initializes a new instance of the FirmwareInformation class.
		///</summary>
		internal FirmwareInformation(String versionString)
		{
			// A null or unparsable string leaves version null instead of throwing, so callers of
			// Version() must handle null.
			System.Version.TryParse(versionString, out version);
		}

		internal Version Version()
		{
			return version;
		}
	}
}
