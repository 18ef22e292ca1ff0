namespace Norvetor.Common.Device.Serial
{
    /// <summary>
    /// Connection change events
    /// </summary>
    internal static class ConnectionChangeEvents
    {
        /// <summary>
        /// DeviceConnect event
        /// </summary>
        internal const string DeviceConnected = "DeviceConnected";

        /// <summary>
        /// DeviceDisconnect event
        /// </summary>
        internal const string DeviceDisconnected = "DeviceDisconnected";
    }
}
