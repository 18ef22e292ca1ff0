namespace Norvetor.Common.Device.UpdateInformation
{
    /// <summary>
    /// MGBoxV2 firmware information
    /// </summary>
    internal class MGBoxV2UpdateInformation : AbstractDeviceUpdateInformation
    {
        /// <summary>
        /// C'tor
        /// </summary>
        public MGBoxV2UpdateInformation()
        {
            // This base prefixes every update key, as in "MGBoxV2FirmwareDownloadStandard".
            this.Base = "MGBoxV2";
        }
    }
}
