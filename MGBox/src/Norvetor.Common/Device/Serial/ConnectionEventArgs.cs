namespace Norvetor.Common.Device.Serial
{
    using System;

    /// <summary>
    /// Constructs a custom EventArgs connection status event.
    /// </summary>
    internal class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// Leaves PortName null, so handlers must not assume a port is named; use the two-argument
        /// overload when the port is known.
        /// </summary>
        internal ConnectionEventArgs(string message)
        {
            Message = message;
        }

        internal ConnectionEventArgs(
            string message,
            string portName)
        {
            Message = message;
            PortName = portName;
        }

        /// <summary>
        /// Gets the Event type message
        /// </summary>
        internal string Message { get; private set; }

        /// <summary>
        /// Gets the port that connected
        /// </summary>
        internal string PortName { get; private set; }
    }
}
