namespace Norvetor.Common.Device.UpdateInformation
{
    /// <summary>
    /// MGBoxV2_2307 firmware information
    /// </summary>
    internal class MGBoxV22307UpdateInformation : AbstractDeviceUpdateInformation
    {
        /// <summary>
        /// C'tor
        /// </summary>
        public MGBoxV22307UpdateInformation()
        {
            // The base keeps the underscore the class name drops, as in
            // "MGBoxV2_2307FirmwareVersionStandard".
            this.Base = "MGBoxV2_2307";
        }
    }
}
