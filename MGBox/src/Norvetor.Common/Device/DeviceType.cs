/*
 * Lists the device models the application knows. Attributes give each one its description text,
 * processor, ASCOM driver name, firmware update class and serial baud rate. AscomConnector matches
 * the Description strings against the type string the device reports, so changing one breaks that
 * mapping.
 */
using Norvetor.Common.Device.UpdateInformation;
using System.ComponentModel;

namespace Norvetor.Common.Device
{
    /// <summary>
    /// Available device types
    /// </summary>
    internal enum DeviceType
    {
        /// <summary>
        /// Zero is the default and means no device type has been detected yet. AscomConnector
        /// raises a type event only while the provider still reports None.
        /// </summary>
        None = 0,
        /// <summary>
        /// The UpdateInformation name is resolved as a class in the attribute's own namespace and
        /// instantiated. A misspelled name leaves Information null.
        /// </summary>
        [Description("MBox")]
        [ProcessorType("atmega328p")]
        [AscomDriverName("ASCOM.MBox.ObservingConditions")]
        [UpdateInformation("MBoxUpdateInformation")]
        [BaudRate("38400")]
        MBox = 1,
        [Description("MGBox")]
        [ProcessorType("atmega644p")]
        [AscomDriverName("ASCOM.MGBox_Server.ObservingConditions")]
        [UpdateInformation("MGBoxUpdateInformation")]
        [BaudRate("38400")]
        MGBox = 2,
        [Description("MGBoxV2 Model 17-2")]
        [ProcessorType("atmega2560")]
        [AscomDriverName("ASCOM.MGBox_Server.ObservingConditions")]
        [UpdateInformation("MGBoxV2UpdateInformation")]
        [BaudRate("57600")]
        MGBoxV2 = 3,
        [Description("MGBoxV2 Model 17-2 (2109)")]
        [ProcessorType("atmega2560")]
        [AscomDriverName("ASCOM.MGBox_Server.ObservingConditions")]
        [UpdateInformation("MGBoxV22109UpdateInformation")]
        [BaudRate("38400")]
        MGBoxV2_2109 = 4,
        [Description("MGBoxV2 Model 23-7")]
        [ProcessorType("atmega2560")]
        [AscomDriverName("ASCOM.MGBox_Server.ObservingConditions")]
        [UpdateInformation("MGBoxV22307UpdateInformation")]
        [BaudRate("115200")]
        MGBoxV2_2307 = 5,
        [Description("MGPBox Model 17-3")]
        [ProcessorType("atmega2560")]
        [AscomDriverName("ASCOM.MGBox_Server.ObservingConditions")]
        [UpdateInformation("MGPBoxUpdateInformation")]
        [BaudRate("57600")]
        MGPBox = 6,
        [Description("MGPBox Model 22-4")]
        [ProcessorType("atmega2560")]
        [AscomDriverName("ASCOM.MGBox_Server.ObservingConditions")]
        [UpdateInformation("MGPBox2204UpdateInformation")]
        [BaudRate("115200")]
        MGPBox_2204 = 7
    }
}
