using System;

namespace Norvetor.Common.Device
{
    /// <summary>
    /// Invalid data constants.
    /// If any NMEA message containes this values 
    /// it is set to be invalid.
    /// </summary>
    internal static class InvalidData
    {
        /// <summary>
        /// Invalid value for offset
        /// </summary>
        public const Double InvalidValue = -1000000.0000000;

        /// <summary>
        /// Invalid firmware version
        /// </summary>
        public const double InvalidFirmware = 0.0000000000;

        /// <summary>
        /// Inavlid pressure value
        /// </summary>
        public const double InvalidPressure = 0.0000000000;

        /// <summary>
        /// Invalid temperature value
        /// </summary>
        public const double InvalidTemperature = -273.1500000000;
    }
}
