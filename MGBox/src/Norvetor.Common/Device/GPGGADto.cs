/*
 * Carries one GGA position fix from the data provider to event consumers as display strings, built
 * new for each GGA sentence.
 */
namespace Norvetor.Common.Device
{
    using System;

    /// <summary>
    /// The object to transfer for GPGGA Data
    /// </summary>
    internal class GPGGADto
    {
        public GPGGADto()
        {
        }

        /// <summary>
        /// In imperial mode this is built from the altitude already converted to feet, with "ft" as
        /// its unit.
        /// </summary>
        internal string AntennaAltitude { get; set; }

        internal string GeodialSep { get; set; }

        internal DateTime LastUpdateTime { get; set; }

        internal string Latitude { get; set; }

        internal string Longitude { get; set; }

        internal string SatellitesUsed { get; set; }

        internal string UTCTime { get; set; }
    }
}
