using System.IO.Ports;

namespace Norvetor.Common.Device.Serial
{
    /// <summary>
    /// Default seriap port properties
    /// </summary>
    internal static class SerialPortProperties
    {
        /// <summary>
        /// Defines the auto connect capability of this application
        /// </summary>
        internal const string AutoDetectName = "AutoDetect";

        /// <summary>
        /// RTS/DTR Enable
        /// </summary>
        internal const bool DtrEnable = false;

        /// <summary>
        /// Read timeout in ms
        /// </summary>
        internal const int ReadTimeout = 1500;

        /// <summary>
        /// Baudrate in Bit/s
        /// Handshake 
        /// </summary>
        internal const int SerialBaudRate = 38400;

        /// <summary>
        /// Data bit in Bit
        /// Handshake 
        /// </summary>
        internal const int SerialDataBits = 8;

        /// <summary>
        /// Data transfer format
        /// Handshake 
        /// </summary>
        internal const Handshake SerialHandShake = Handshake.None;

        /// <summary>
        /// Parity transfer bit format
        /// Handshake 
        /// </summary>
        internal const Parity SerialParity = Parity.None;

        /// <summary>
        /// Stop bit format
        /// Handshake 
        /// </summary>
        internal const StopBits SerialStopBits = StopBits.One;

    }
}
