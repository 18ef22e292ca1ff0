namespace Norvetor.Common.Device.NMEA
{
    /// <summary>
    /// Device type change event
    /// </summary>
    internal static class DeviceTypeChangeEvents
    {
        /// <summary>
        /// new device type event
        /// </summary>
        internal const string NewDeviceType = "NewDeviceType";
    }
}
