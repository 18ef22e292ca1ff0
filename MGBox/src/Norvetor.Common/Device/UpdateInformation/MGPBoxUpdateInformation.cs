namespace Norvetor.Common.Device.UpdateInformation
{
    /// <summary>
    /// MGPBox firmware information
    /// </summary>
    internal class MGPBoxUpdateInformation : AbstractDeviceUpdateInformation
    {
        /// <summary>
        /// C'tor
        /// </summary>
        public MGPBoxUpdateInformation()
        {
            // This base prefixes every update key, as in "MGPBoxFirmwareDownloadStandard".
            this.Base = "MGPBox";
        }
    }
}
