namespace Norvetor.Common.Device.UpdateInformation
{
    /// <summary>
    /// Holds firmware update information for supported devices
    /// </summary>
    public abstract class AbstractDeviceUpdateInformation
    {
        /// <summary>
        /// URI of the firmware changelog url.
        /// </summary>
        internal string FirmwareChangelogStandard
        {
            get
            {
                // The key is Base followed directly by the suffix, so "MBox" gives
                // "MBoxFirmwareChangelogStandard". An unset Base yields the suffix alone.
                return this.Base + "FirmwareChangelogStandard";
            }
        }

        /// <summary>
        /// URI of the firmware download folder
        /// </summary>
        internal string FirmwareDownloadStandard
        {
            get
            {
                return this.Base + "FirmwareDownloadStandard";
            }
        }

        /// <summary>
        /// URI of the firmware version number file
        /// </summary>
        internal string FirmwareVersionStandard
        {
            get
            {
                return this.Base + "FirmwareVersionStandard";
            }
        }

        /// <summary>
        /// URI of the MD5 firmware version number file
        /// </summary>
        internal string FirmwareVersionStandardMD5
        {
            get
            {
                return this.Base + "FirmwareVersionStandardMD5";
            }
        }

        /// <summary>
        /// BaseName of the update info.
        /// This base name is used in generating the uri.
        /// </summary>
        protected string Base
        {
            // The getter is private, so derived classes can only set Base, normally once in their
            // constructor. Only this class reads it to build keys.
            private get;
            set;
        }
    }
}
