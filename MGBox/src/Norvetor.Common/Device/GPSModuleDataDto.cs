/*
 * Holds a GPS mode, a mode string and the time of the last update.
 */
using System;

namespace Norvetor.Common.Device
{
	internal class GPSModuleDataDto
	{
		internal int CurrentGPSMode { get; set; }
		internal string GPSModes { get; set; }
		internal DateTime LastUpdateTime { get; set; }
	}
}
