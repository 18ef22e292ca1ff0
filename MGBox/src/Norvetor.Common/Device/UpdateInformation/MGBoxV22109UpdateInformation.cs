namespace Norvetor.Common.Device.UpdateInformation
{
    /// <summary>
    /// MGBoxV2_2109 firmware information
    /// </summary>
    internal class MGBoxV22109UpdateInformation : AbstractDeviceUpdateInformation
    {
        /// <summary>
        /// C'tor
        /// </summary>
        public MGBoxV22109UpdateInformation()
        {
            // The base keeps the underscore the class name drops, as in
            // "MGBoxV2_2109FirmwareVersionStandard".
            this.Base = "MGBoxV2_2109";
        }
    }
}
