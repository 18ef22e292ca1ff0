namespace Norvetor.Common.Device.UpdateInformation
{
    /// <summary>
    /// MGBox firmware information
    /// </summary>
    internal class MGBoxUpdateInformation : AbstractDeviceUpdateInformation
    {
        /// <summary>
        /// C'tor
        /// </summary>
        public MGBoxUpdateInformation()
        {
            // This base prefixes every update key, as in "MGBoxFirmwareVersionStandard".
            this.Base = "MGBox";
        }
    }
}
