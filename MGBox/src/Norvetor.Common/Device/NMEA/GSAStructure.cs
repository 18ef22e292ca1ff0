namespace Norvetor.Common.Device.NMEA
{
    /// <summary>
    /// N.B. = NMEA Barebone
    /// W.S. = With Sentence identifier
    /// $GPGSA message structure
    /// </summary>
    internal enum GSAStructure
    {
        /// <summary>
        /// Field 2 holds the fix type, and no other GSA field is named.
        /// </summary>
        FixType = 2
    }
}
