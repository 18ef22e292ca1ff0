namespace Norvetor.Common.Device.NMEA
{
    /// <summary>
    /// N.B. = NMEA Barebone
    /// W.S. = With Sentence identifier
    /// $PXDR message structure
    /// </summary>
    internal enum PXDRStructure
    {
        /// <summary>
        /// Each reading's unit sits at the next index. Firmware has no unit field.
        /// </summary>
        Pressure = 2,
        PressureUnits = 3,
        Temperature = 6,
        TemperatureUnits = 7,
        Humidity = 10,
        HumidityUnits = 11,
        Dewpoint = 14,
        DewpointUnits = 15,
        Firmware = 17
    }
}
