/*
 * Field positions in a $GPGSV sentence: three header fields, then four satellites of four fields
 * each.
 */
namespace Norvetor.Common.Device.NMEA
{
    /// <summary>
    /// N.B. = NMEA Barebone
    /// W.S. = With Sentence identifier
    /// $GPGSV message structure
    /// </summary>
    internal enum GSVStructure
    {
        NumberOfMessages = 1,
        MessageNumber = 2,
        NumberOfSatellites = 3,
        /// <summary>
        /// Satellite n's PRN is at 4 + 4 × (n − 1), so satellite 3's PRN is at 12.
        /// </summary>
        PRNNumber1 = 4,
        Elevation1 = 5,
        Azimuth1 = 6,
        SNR1 = 7,
        PRNNumber2 = 8,
        Elevation2 = 9,
        Azimuth2 = 10,
        SNR2 = 11,
        PRNNumber3 = 12,
        Elevation3 = 13,
        Azimuth3 = 14,
        SNR3 = 15,
        PRNNumber4 = 16,
        Elevation4 = 17,
        Azimuth4 = 18,
        SNR4 = 19
    }
}
