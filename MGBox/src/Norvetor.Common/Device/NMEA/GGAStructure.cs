namespace Norvetor.Common.Device.NMEA
{
    /// <summary>
    /// N.B. = NMEA Barebone
    /// W.S. = With Sentence identifier
    /// $GPGGA message structure
    /// </summary>
    internal enum GGAStructure
    {
        /// <summary>
        /// Indexes count the sentence identifier as field 0, so the first data field is 1.
        /// </summary>
        UTCTime = 1,
        Latitude = 2,
        NSIndicator = 3,
        Longitude = 4,
        EWIndicator = 5,
        FixIndicator = 6,
        SatellitesUsed = 7,
        HDOP = 8,
        AntAltitude = 9,
        AntAltitudeUnits = 10,
        GeodialSep = 11,
        GeodialSepUnits = 12,
        AgeOfDiffCorr = 13
    }
}
