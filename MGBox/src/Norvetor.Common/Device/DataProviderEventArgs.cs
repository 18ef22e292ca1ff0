namespace Norvetor.Common.Device
{
    using System;
    using Norvetor.Common.Device.DeviceCommands;
    using Norvetor.Common.Device.NMEA;

    /// <summary>
    /// Constructs a custom EventArgs data provider event.
    /// Uses the type of the Dto to determine what is being send as the event data.
    /// </summary>
    internal class DataProviderEventArgs : EventArgs
    {
        /// <summary>
        /// Only the property matching the constructor's argument type is set and the rest stay
        /// null, so handlers should switch on Message before reading a payload.
        /// </summary>
        internal DataProviderEventArgs(PXDRDto dto)
        {
            PXDRData = dto;
            Message = DataProviderChangeEvents.NewPXDRDataAvailable;
        }

        internal DataProviderEventArgs(PCALDto dto)
        {
            PCALData = dto;
            Message = DataProviderChangeEvents.NewPCALDataAvailable;
        }

        internal DataProviderEventArgs(GPGGADto dto)
        {
            GPGGAData = dto;
            Message = DataProviderChangeEvents.NewGGADataAvailable;
        }

        internal DataProviderEventArgs(GPGSADto dto)
        {
            GPGSAData = dto;
            Message = DataProviderChangeEvents.NewGSADataAvailable;
        }

        /// <summary>
        /// This is the one constructor taking a FirmwareInformation rather than a Dto, but it
        /// follows the same pattern of one payload plus its matching message.
        /// </summary>
        internal DataProviderEventArgs(FirmwareInformation data)
        {
            FirmwareData = data;
            Message = DataProviderChangeEvents.NewFirmwareDataAvailable;
        }

        internal DataProviderEventArgs(GPGSVDto dto)
        {
            GPGSVData = dto;
            Message = DataProviderChangeEvents.NewGSVDataAvailable;
        }

        internal DataProviderEventArgs(GPSModuleDataDto dto)
        {
            GPSModuleData = dto;
            Message = DataProviderChangeEvents.NewGPSModuleDataAvailable;
        }

        /// <summary>
        /// Gets the FirmwareInformation, if available
        /// </summary>
        internal FirmwareInformation FirmwareData { get; private set; }

        /// <summary>
        /// Gets the GPGGADto, if available
        /// </summary>
        internal GPGGADto GPGGAData { get; private set; }

        /// <summary>
        /// Gets the GPSModuleDto, if available
        /// </summary>
        internal GPSModuleDataDto GPSModuleData { get; private set; }

        /// <summary>
        /// Gets the GPGSADto, if available
        /// </summary>
        internal GPGSADto GPGSAData { get; private set; }

        /// <summary>
        /// Gets the Event type message
        /// </summary>
        internal string Message { get; private set; }

        /// <summary>
        /// Gets the PCALDto, if available
        /// </summary>
        internal PCALDto PCALData { get; private set; }

        /// <summary>
        /// Gets the PXDRDto, if available
        /// </summary>
        internal PXDRDto PXDRData { get; private set; }

        /// <summary>
        /// Gets the GPGSVDto, if available
        /// </summary>
        internal GPGSVDto GPGSVData { get; private set; }
    }
}
