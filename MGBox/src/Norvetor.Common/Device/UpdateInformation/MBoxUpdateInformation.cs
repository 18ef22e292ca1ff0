namespace Norvetor.Common.Device.UpdateInformation
{
    /// <summary>
    /// MBox firmware information
    /// </summary>
    internal class MBoxUpdateInformation : AbstractDeviceUpdateInformation
    {
        /// <summary>
        /// C'tor
        /// </summary>
        public MBoxUpdateInformation()
        {
            // This base prefixes every update key, as in "MBoxFirmwareVersionStandard".
            this.Base = "MBox";
        }
    }
}
