using Norvetor.Common.Device;
using Norvetor.Common.Device.Calibration;
using Norvetor.Common.Eventing;
using Norvetor.Common.Utilities;
using System;

namespace ASCOM.MGBox
{
    /// <summary>
    /// The one device link that every driver instance shares, and the latest values the device sent.
    /// </summary>
    internal static class SharedResources
    {
        /// <summary>
        /// Each value starts at an InvalidData marker so readers can tell nothing has arrived yet.
        /// Each group is replaced only when its own kind of data arrives.
        /// </summary>
        internal static double Temperature { get; private set; } = InvalidData.InvalidTemperature;
        internal static double Humidity { get; private set; } = InvalidData.InvalidValue;
        internal static double Pressure { get; private set; } = InvalidData.InvalidPressure;
        internal static double Dewpoint { get; private set; } = InvalidData.InvalidTemperature;
        internal static string DeviceFirmware { get; private set; } = InvalidData.InvalidFirmware.ToString();
        internal static DateTime LastPXDRUpdateTime { get; private set; } = DateTime.MinValue;
        internal static double TemperatureOffset { get; private set; } = InvalidData.InvalidValue;
        internal static double PressureOffset { get; private set; } = InvalidData.InvalidValue;
        internal static double HumidityOffset { get; private set; } = InvalidData.InvalidValue;
        internal static bool SendGPSToMount { get; private set; }
        internal static bool SendMeteoToMount { get; private set; }
        internal static string Latitude { get; private set; } = string.Empty;
        internal static string Longitude { get; private set; } = string.Empty;
        internal static string Altitude { get; private set; } = string.Empty;
        internal static string SatellitesUsed { get; private set; } = string.Empty;
        internal static string UTCTime { get; private set; } = string.Empty;
        internal static string FixType { get; private set; } = string.Empty;

        /// <summary>
        /// Order matters. CalibrationGuard must create its list first, or commands queued before
        /// that are not guarded. The consumer is registered before Init, because Init already
        /// creates the connection and starts its search.
        /// </summary>
        internal static void Connect(string comPort)
        {
            CalibrationGuard.GetInstance().StartMonitoring();
            EventRegistry.GetInstance().RegisterEventConsumer(typeof(DataProviderEventArgs), DataChanged);
            DataProvider.GetInstance().Init(DataUnits.Metric, ConnectionMode.Serial, comPort);
            DataProvider.GetInstance().StartSearch();
        }

        internal static void Disconnect()
        {
            // The search timer is stopped before disconnecting. The ASCOM connector's timer would
            // otherwise reconnect the driver on its next tick.
            DataProvider.GetInstance().StopSearch();
            DataProvider.GetInstance().DisconnectDevice();
        }

        internal static bool IsConnected()
        {
            return DataProvider.GetInstance().IsConnected();
        }

        internal static void SendCommandToDevice(string command)
        {
            CommandQueue.GetInstance().AddCommand(command);
        }

        internal static string GetConnectedDeviceType()
        {
            return DataProvider.GetInstance().GetConnectedDeviceType().GetDescriptionFromEnum();
        }

        /// <summary>
        /// An event may carry only some payloads. A null group leaves its fields at their last
        /// values.
        /// </summary>
        private static void DataChanged(EventArgs e)
        {
            var args = (DataProviderEventArgs)e;
            if (args.PXDRData != null)
            {
                Temperature = args.PXDRData.Temperature;
                Humidity = args.PXDRData.Humidity;
                // Same /100 scaling that DataProvider uses for PressureString, so this holds hPa;
                // for example 101320 becomes 1013.2.
                Pressure = args.PXDRData.Pressure / 100;
                Dewpoint = args.PXDRData.Dewpoint;
                DeviceFirmware = args.PXDRData.FirmwareVersion;
                LastPXDRUpdateTime = args.PXDRData.LastUpdateTime;
            }
            if (args.PCALData != null)
            {
                // PCAL sends tenths
                TemperatureOffset = args.PCALData.TemperatureOffset / 10;
                PressureOffset = args.PCALData.PressureOffset / 10;
                HumidityOffset = args.PCALData.HumidityOffset / 10;
                // CreatePCALEvent fills these two only for device types after MBox, so for other
                // devices they stay false.
                SendGPSToMount = args.PCALData.SendGPSToMount;
                SendMeteoToMount = args.PCALData.SendMeteoToMount;
            }
            if (args.GPGGAData != null)
            {
                Latitude = args.GPGGAData.Latitude;
                Longitude = args.GPGGAData.Longitude;
                Altitude = args.GPGGAData.AntennaAltitude;
                SatellitesUsed = args.GPGGAData.SatellitesUsed;
                UTCTime = args.GPGGAData.UTCTime;
            }
            if (args.GPGSAData != null)
            {
                FixType = args.GPGSAData.FixType;
            }
        }
    }
}
