/*
 * Carries the device's calibration offsets to the UI, each as a raw value and a display string;
 * the data provider also keeps the last one built.
 */
namespace Norvetor.Common.Device
{
    using System;

    /// <summary>
    /// The data to transfer from the internal connection to the UI
    /// </summary>
    public class PCALDto
    {
        public PCALDto()
        {
        }

        /// <summary>
        /// Raw offset divided by ten, then a percent sign.
        /// </summary>
        internal string HumidityOffsetString { get; set; }

        internal double HumidityOffset { get; set; }

        internal DateTime LastUpdateTime { get; set; }

        internal string PressureOffsetString { get; set; }

        internal double PressureOffset { get; set; }

        /// <summary>
        /// Set only for device types above MBox, otherwise false.
        /// </summary>
        internal bool SendGPSToMount { get; set; }

        internal bool SendMeteoToMount { get; set; }

        internal string TemperatureOffsetString { get; set; }

        internal double TemperatureOffset { get; set; }
    }
}
