namespace Norvetor.Common.Device
{
    /// <summary>
    /// Data provider change events
    /// </summary>
    internal static class DataProviderChangeEvents
    {
        /// <summary>
        /// new NewFirmware data available event.
        /// </summary>
        internal const string NewFirmwareDataAvailable = "NewFirmwareDataAvailable";

        /// <summary>
        /// new NewGGA data available event.
        /// </summary>
        internal const string NewGGADataAvailable = "NewGGADataAvailable";

        /// <summary>
        /// new NewGSA data available event.
        /// </summary>        
        internal const string NewGSADataAvailable = "NewGSADataAvailable";

        /// <summary>
        /// new NewGSV data available event.
        /// </summary>
        internal const string NewGSVDataAvailable = "NewGSVDataAvailable";

        /// <summary>
        /// new NewPCAL data available event.
        /// </summary>
        internal const string NewPCALDataAvailable = "NewPCALDataAvailable";

        /// <summary>
        /// new NewPXDR data available event.
        /// </summary>
        internal const string NewPXDRDataAvailable = "NewPXDRDataAvailable";

        /// <summary>
        /// new NewtGPSModule data available event.
        /// </summary>
        internal const string NewGPSModuleDataAvailable = "NewGPSModuleDataAvailable";
    }
}
