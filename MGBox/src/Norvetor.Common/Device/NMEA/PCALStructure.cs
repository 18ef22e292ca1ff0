namespace Norvetor.Common.Device.NMEA
{
    /// <summary>
    /// N.B. = NMEA Barebone
    /// W.S. = With Sentence identifier
    /// $PCAL message structure
    /// </summary>
    internal enum PCALStructure
    {
        /// <summary>
        /// Values sit at even indexes, two fields apart.
        /// </summary>
        PressureOffset = 2,
        TemperatureOffset = 4,
        HumidityOffset = 6,
        SendMeteoToMount = 8,
        SendGPSToMount = 10
    }
}
