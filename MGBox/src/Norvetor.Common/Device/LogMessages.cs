/*
 * Holds the format strings for serial search and connection logging. The {0} slot takes a port
 * name, or the command text for sending, and {1} takes the received text; the serial classes fill
 * them with string.Format.
 */
namespace Norvetor.Common.Device
{
    /// <summary>
    /// All the log messages all together.
    /// </summary>
    internal static class LogMessages
    {
        internal static readonly string AddingWorker = "Adding worker for port {0}";
        internal static readonly string ConnectingToDevice = "Connecting to device on port {0}";
        /// <summary>
        /// The slot gets "unknown" when no device port exists at disconnect.
        /// </summary>
        internal static readonly string DeviceDisconnected = "Device on port {0} disconnected";
        /// <summary>
        /// Logged as is, with no placeholder, just before connecting to a found device.
        /// </summary>
        internal static readonly string EndingSearch = "Ending search for device";
        internal static readonly string FindingOnPort = "Trying to find Device on Port: {0}";
        internal static readonly string FoundDeviceOnPort = "Found device on port: {0}";
        internal static readonly string RemovingWorker = "Removing worker for port {0}";
        internal static readonly string SearchErrorReceivingData = "Error receiving data on port: {0}";
        /// <summary>
        /// Logs the whole raw text read during the one second search wait.
        /// </summary>
        internal static readonly string SearchReceiveData = "Searching: Received from port {0}: {1}";
        internal static readonly string SearchReplyTimeout = "Timeout waiting for data on port: {0}";
        internal static readonly string SendingCommandToDevice = "Sending command to device: {0}";
    }
}
