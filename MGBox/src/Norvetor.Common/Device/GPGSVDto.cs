namespace Norvetor.Common.Device
{
    using System;
    using System.Collections.Generic;
    using Norvetor.Common.Device.DeviceCommands;
    using Norvetor.Common.Device.NMEA;
    using Norvetor.Common.LoggerUtility;
    using Norvetor.Common.Utilities;

    /// <summary>
    /// The data to transfer from the internal connection to the UI
    /// </summary>
    public class GPGSVDto
    {
        public GPGSVDto()
        {
        }

        internal DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// The constructor does not set this list, so it is null until assigned and readers must
        /// allow for that.
        /// </summary>
        internal List<GSVSatellite> SatelliteList { get; set; }
    }
}
