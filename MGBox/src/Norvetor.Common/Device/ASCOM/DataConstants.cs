namespace Norvetor.Common.Device.ASCOM
{
    /// <summary>
    /// Data constants
    /// </summary>
    internal static class DataConstants
    {
        /// <summary>
        /// get gps altitude command
        /// </summary>
        internal static readonly string Altitude = "GetGPSAltitude";

        /// <summary>
        /// get device type command
        /// </summary>
        internal static readonly string ConnectedDeviceType = "GetDeviceType";
        
        /// <summary>
        /// current gps mode read command
        /// </summary>
        internal static readonly string CurrentGPSMode = "GetCurrentGPSMode";

        /// <summary>
        /// get dewpoint command
        /// </summary>
        internal static readonly string Dewpoint = "Dewpoint";

        /// <summary>
        /// get firmware command
        /// </summary>
        internal static readonly string FirmwareVersion = "GetFirmwareVersion";

        /// <summary>
        /// fix type command
        /// </summary>
        internal static readonly string FixType = "GetGPSFixType";

        /// <summary>
        /// gps modes command
        /// </summary>
        internal static readonly string GPSModes = "GetGPSModes";

        /// <summary>
        /// get gps to mount command
        /// </summary>
        internal static readonly string GPSToMount = "GetGPSToMount";

        /// <summary>
        /// get humidity command
        /// </summary>
        internal static readonly string Humidity = "Humidity";

        /// <summary>
        /// get humidity offset command
        /// </summary>
        internal static readonly string HumidityOffset = "GetHumidityOffset";

        /// <summary>
        /// gps latitude read command
        /// </summary>
        internal static readonly string Latitude = "GetGPSLatitude";

        /// <summary>
        /// gps longitude read command
        /// </summary>
        internal static readonly string Longitude = "GetGPSLongitude";

        /// <summary>
        /// get meteo to mount command
        /// </summary>
        internal static readonly string MeteoToMount = "GetMeteoToMount";

        /// <summary>
        /// mount firmware read command
        /// </summary>
        internal static readonly string MountFirmwareVersion = "GetMountFirmware";

        /// <summary>
        /// mount model read command
        /// </summary>
        internal static readonly string MountModel = "GetMountModel";
        
        /// <summary>
        /// get presssure command
        /// </summary>
        internal static readonly string Pressure = "Pressure";

        /// <summary>
        /// get pressure offset command
        /// </summary>
        internal static readonly string PressureOffset = "GetPressureOffset";

        /// <summary>
        /// get satellites used command
        /// </summary>
        internal static readonly string SatellitesUsed = "GetSattelitesUsed";
        
        /// <summary>
        /// get temperature command
        /// </summary>
        internal static readonly string Temperature = "Temperature";

        /// <summary>
        /// get temperature offset command
        /// </summary>
        internal static readonly string TemperatureOffset = "GetTemperatureOffset";

        /// <summary>
        /// gps time read command
        /// </summary>
        internal static readonly string UTC = "GetGPSUTC";
    }
}
