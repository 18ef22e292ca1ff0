using System.ComponentModel;

namespace Norvetor.Common.Device
{
    /// <summary>
    /// Connetion modes of the application
    /// </summary>
    internal enum ConnectionMode
    {
        /// <summary>
        /// The Description text is the display name, so renaming a member does not change it.
        /// </summary>
        [Description("Serial")]
        Serial,
        [Description("Ascom")]
        Ascom
    }
}
