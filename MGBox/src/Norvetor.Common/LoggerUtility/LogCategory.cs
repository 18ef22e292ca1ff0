/*
 * Categories passed to Logger with each entry. The Description gives the displayed category name.
 */
using System.ComponentModel;

namespace Norvetor.Common.LoggerUtility
{
    /// <summary>
    /// All supported log categories
    /// </summary>
    internal enum LogCategory
    {
        [Description("General")]
        General,
        [Description("Mount")]
        Mount,
        [Description("Communication")]
        Communication,
        [Description("NMEA")]
        NMEA,
        [Description("Updater")]
        Updater,
        /// <summary>
        /// Shown as "Utility" despite the member name. AscomServer likewise shows as "Server".
        /// </summary>
        [Description("Utility")] 
        FileWriter,
        [Description("Ascom")]
        Ascom,
        [Description("Calibration")]
        Calibration,
        [Description("Server")]
        AscomServer
    }
}
