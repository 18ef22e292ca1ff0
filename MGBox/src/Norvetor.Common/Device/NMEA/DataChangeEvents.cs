namespace Norvetor.Common.Device.NMEA
{
    /// <summary>
    /// Data change events
    /// </summary>
    internal static class DataChangeEvents
    {
        /// <summary>
        /// new data available event
        /// </summary>
        internal const string NewGPGGADataAvailable = "NewGPGGADataAvailable";

        /// <summary>
        /// new data available event
        /// </summary>
        internal const string NewGPGSADataAvailable = "NewGPGSADataAvailable";

        /// <summary>
        /// new data available event
        /// </summary>
        internal const string NewGPGSVDataAvailable = "NewGPGSVDataAvailable";

        /// <summary>
        /// new data available event
        /// </summary>
        internal const string NewGPSDataAvailable = "NewGPSDataAvailable";

        /// <summary>
        /// new data available event
        /// </summary>
        internal const string NewPCALDataAvailable = "NewPCALDataAvailable";

        /// <summary>
        /// new data available event
        /// </summary>
        internal const string NewPXDRDataAvailable = "NewPXDRDataAvailable";
    }
}
