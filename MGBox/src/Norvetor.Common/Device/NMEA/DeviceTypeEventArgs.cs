/*
 * Event payload announcing the device type reported by the device. Its message is always the
 * new-device-type key.
 */
using System;

namespace Norvetor.Common.Device.NMEA
{
	internal class DeviceTypeEventArgs : EventArgs
    {
        internal string Message { get; private set; }

        internal DeviceType Type { get; private set; }

        internal DeviceTypeEventArgs(DeviceType type)
        {
            this.Type = type;
            Message = DeviceTypeChangeEvents.NewDeviceType;
        }
	}
}
