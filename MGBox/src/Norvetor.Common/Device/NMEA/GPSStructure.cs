namespace Norvetor.Common.Device.NMEA
{
    /// <summary>
    /// N.B. = NMEA Barebone
    /// W.S. = With Sentence identifier
    /// $GPGPS message structure
    /// </summary>
    internal enum GPSStructure
    {
        /// <summary>
        /// These indexes are not contiguous, and the fields between them have no member.
        /// </summary>
        SupportedModes = 2,
        CurrentMode = 4
    }
}
