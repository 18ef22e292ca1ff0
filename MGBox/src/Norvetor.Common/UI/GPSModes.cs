/*
 * Combinations of satellite systems, each with a readable Description. Every mode includes GPS,
 * with GLONASS, BeiDou or Galileo added.
 */
using System.ComponentModel;

namespace Norvetor.Common.UI
{
    /// <summary>
    /// All supported GPS modes
    /// </summary>
    internal enum GPSModes
    {
        [Description("GPS")]
        GPS,
        [Description("GPS and GLONASS")]
        GPSGLO,
        [Description("GPS and BeiDou")]
        GPSBEI,
        [Description("GPS and Galileo")]
        GPSGAL,
        [Description("GPS, Galileo and GLONASS")]
        GPSGALGLO,
        [Description("GPS, Galileo and Beidou")]
        GPSGALBEI
    }
}
