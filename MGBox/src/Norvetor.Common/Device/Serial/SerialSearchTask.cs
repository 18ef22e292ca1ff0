namespace Norvetor.Common.Device.Serial
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading;
    using Norvetor.Common.LoggerUtility;
    using Norvetor.Common.Utilities;

    /// <summary>
    /// Object to execute each search thread
    /// </summary>
    internal class SerialSearchTask
    {
        internal SerialSearchTask(string portName, SerialPortConnector parent)
        {
            PortName = portName;
            Parent = parent;
        }

        /// <summary>
        /// Gets the port name for this object instance
        /// </summary>
        internal string PortName { get; private set; }

        /// <summary>
        /// Gets the parent object instance
        /// </summary>
        private SerialPortConnector Parent { get; set; }

        /// <summary>
        /// Opens a fresh port for this task, reads whatever arrives within one second, and reports
        /// to the parent only when that text holds a known identifier.
        /// </summary>
        internal void FindDevice()
        {
            var port = new SerialPort();
            // Shared settings are applied first and the name is set afterwards, so each task opens
            // its own port.
            SerialPortConnector.InitializePort(ref port);
            port.PortName = PortName;
            LogDebug(string.Format(LogMessages.FindingOnPort, port.PortName));
            TestIsNorvetorDevice(ReadPortData(ref port));

        }

        /// <summary>
        /// Gets the data from the found port, eats exceptions per port.
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private string ReadPortData(ref SerialPort port)
        {
            // Every failure path falls through to an empty result, and the port is closed
            // whichever way the block exits, so one bad port does not stop the other search tasks.
            try
            {
                port.Open();
                //Wait for the data to come in.
                Thread.Sleep(1000);
                // ReadExisting returns only what is already buffered and does not wait, so the
                // sleep above sets the listening window.
                string data = port.ReadExisting();
                LogDebug(string.Format(LogMessages.SearchReceiveData, PortName, data));
                return data;
            }
            catch (TimeoutException)
            {
                LogDebug(string.Format(LogMessages.SearchReplyTimeout, PortName));
            }
            catch (ThreadAbortException)
            {
                //Do Nothing-- Shutdown
            }
            catch (Exception)
            {
                LogDebug(string.Format(LogMessages.SearchErrorReceivingData, PortName));
            }
            finally
            {
                // Closed on success too, so the port is free again once the search is done.
                SerialPortConnector.CloseAndDisposePort(ref port);
            }
            return string.Empty;
        }

        /// <summary>
        /// Logs a debug message
        /// </summary>
        private void LogDebug(string message)
        {
            Logger.LogDebug(message, LogCategory.Communication);
        }

        /// <summary>
        /// Tests to see if the string contains a device specifier
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool TestIsNorvetorDevice(string data)
        {
            // Matching is by substring anywhere in the buffer, so a partial burst of data still
            // counts if it contains one tag.
            if (norvetorDeviceIdentifiers.Any(i => data.Contains(i)))
            {
                //Device identified.
                LogDebug(string.Format(LogMessages.FoundDeviceOnPort, PortName));
                Parent.FoundDevice(PortName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The last two entries come from the assembly info; the fallback keeps a null out of
        /// Contains, which would throw.
        /// </summary>
        private readonly List<string> norvetorDeviceIdentifiers = new List<string>()
        {
            "PXDR", "PCAL",
            "GPGGA", "GPVTG",
            "GPGSA", "GPRMC",
            "GPGSV", "GNGGA",
            "GNGSA", "GNGSV",
            "GNRMC", "GPZDA",
            "GNZDA",
            AssemblyInfo.GetApplicationName() ?? string.Empty, AssemblyInfo.GetManufacturer() ?? string.Empty
        };
    }
}
