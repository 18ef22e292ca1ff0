namespace Norvetor.Common.Device.UpdateInformation
{
    /// <summary>
    /// MGPBox_2204 firmware information
    /// </summary>
    internal class MGPBox2204UpdateInformation : AbstractDeviceUpdateInformation
    {
        /// <summary>
        /// C'tor
        /// </summary>
        public MGPBox2204UpdateInformation()
        {
            // The base keeps the underscore the class name drops, as in
            // "MGPBox_2204FirmwareVersionStandard".
            this.Base = "MGPBox_2204";
        }
    }
}
