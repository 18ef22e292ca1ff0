namespace Norvetor.Common.Device
{
    /// <summary>
    /// Available data units of the application
    /// If Imperial is set the incoming NMEA data needs to 
    /// be converted in the UI. No Core data conversion is necessary.
    /// Device data ist always set in metric.
    /// </summary>
    internal enum DataUnits
    {
        /// <summary>
        /// Metric is member zero, so it is the default value.
        /// </summary>
        Metric,
        Imperial
    }
}
