/*
 * Carries one environmental sensor reading with display strings; temperature and dewpoint are
 * already in Fahrenheit in imperial mode.
 */
namespace Norvetor.Common.Device
{
    using System;

    /// <summary>
    /// The data to transfer from the internal connection to the UI
    /// </summary>
    internal class PXDRDto
    {
        public PXDRDto()
        {
        }

        internal double Dewpoint { get; set; }

        internal string DewpointString { get; set; }

        internal string FirmwareVersion { get; set; }

        /// <summary>
        /// The string divides by 100 before the percent format, so 45.5 shows as 45.5%.
        /// </summary>
        internal double Humidity { get; set; }

        internal string HumidityString { get; set; }

        internal DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// The string divides by 100, so 101320 shows as 1013.2hPa.
        /// </summary>
        internal double Pressure { get; set; }

        internal string PressureString { get; set; }

        internal double Temperature { get; set; }

        internal string TemperatureString { get; set; }
    }
}
