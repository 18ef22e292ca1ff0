namespace Norvetor.Common.Device.Serial
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Timers;
    using Norvetor.Common.Device.DeviceCommands;
    using Norvetor.Common.Eventing;
    using Norvetor.Common.Factories;
    using Norvetor.Common.LoggerUtility;
    using Norvetor.Common.Utilities;

    /// <summary>
    /// Handles connection and search features for serial devices.
    /// </summary>
    internal class SerialPortConnector : AbstractDeviceConnection, IDisposable
    {
        /// <summary>
        /// The sentinel value for manualSearchPort that lets a worker be added on every port name.
        /// </summary>
        private static readonly string AutoDetect = "AutoDetect";

        private ConnectionMode connectionMode = ConnectionMode.Serial;
        private string manualSearchPort = AutoDetect;

        private SerialPort devicePort = null;
        private List<SerialSearchTask> findDeviceTasks;
        private Timer searchDeviceTimer = null;

        private bool wasConnected = false;
        private bool isConnected = false;
        private SerialDataReceiver dataReceiver;
        /// <summary>
        /// Mono is detected by the presence of the Mono.Runtime type; under it incoming data is
        /// polled on the search timer.
        /// </summary>
        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        internal SerialPortConnector()
        {
            // The capacity is only the port count at construction; the list grows as ports appear.
            findDeviceTasks = new List<SerialSearchTask>(SerialPort.GetPortNames().Length);
            searchDeviceTimer = new Timer();
            // Elapsed runs on a thread-pool thread each second, so SearchDevice can overlap with a
            // slow previous tick.
            searchDeviceTimer.Interval = 1000;
            searchDeviceTimer.Elapsed += SearchDevice;
        }

        /// <summary>
        /// Disposes of the object instance.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (devicePort != null)
                {
                    devicePort.DataReceived -= new SerialDataReceiver().ProcessData;
                    // The buffers are discarded before Close because discarding on a closed port
                    // throws.
                    devicePort.DiscardInBuffer();
                    devicePort.DiscardOutBuffer();
                    devicePort.Close();
                    devicePort.Dispose();
                    devicePort = null;
                }
            }
            catch
            {
                //eat
            }
            finally
            {
                if (searchDeviceTimer != null)
                {
                    searchDeviceTimer.Stop();
                    searchDeviceTimer.Dispose();
                    searchDeviceTimer = null;
                }
            }
        }

        /// <summary>
        /// Closes and disposes the port if it is open.
        /// </summary>
        /// <param name="port"></param>
        internal static void CloseAndDisposePort(ref SerialPort port)
        {
            // A port that is not open is left as is and the caller's reference is not cleared.
            if (port != null && port.IsOpen)
            {
                port.DataReceived -= new SerialDataReceiver().ProcessData;
                port.DiscardInBuffer();
                port.DiscardOutBuffer();
                port.Close();
                port.Dispose();
                // Clearing through ref nulls the caller's field, so IsConnected and GetPortName
                // then report no port.
                port = null;
            }
        }

        /// <summary>
        /// Applies the serial settings of the device to the port.
        /// </summary>
        /// <param name="port"></param>
        internal static void InitializePort(ref SerialPort port)
        {
            // These settings must be applied before Open.
            port.BaudRate = SerialPortProperties.SerialBaudRate;
            port.Parity = SerialPortProperties.SerialParity;
            port.StopBits = SerialPortProperties.SerialStopBits;
            port.DataBits = SerialPortProperties.SerialDataBits;
            port.Handshake = SerialPortProperties.SerialHandShake;
            port.DtrEnable = SerialPortProperties.DtrEnable;
            port.ReadTimeout = SerialPortProperties.ReadTimeout;
        }

        /// <summary>
        /// Disconnects the device and broadcasts the disconnect.
        /// </summary>
        internal override void Disconnect()
        {
            // The port name is read for the log before CloseAndDisposePort nulls devicePort.
            LogInfo(
                string.Format(
                    LogMessages.DeviceDisconnected,
                    devicePort == null ? "unknown" : devicePort.PortName));
            CloseAndDisposePort(ref devicePort);
            // Clearing wasConnected keeps SearchDevice from reporting the same disconnect again.
            wasConnected = false;
            isConnected = false;
            EventRegistry.GetInstance().CreateEvent(new ConnectionEventArgs(ConnectionChangeEvents.DeviceDisconnected));
        }

        /// <summary>
        /// Release connection resources
        /// </summary>
        internal override void DisposeInstance()
        {
            Dispose();
        }

        internal void FoundDevice(string port)
        {
            // The lock serializes concurrent search tasks, so only the first finder connects and
            // later ones see IsConnected and return.
            lock (findDeviceTasks)
            {
                if (IsConnected())
                {
                    //An overlapping search found the device again
                    return;
                }
                LogDebug(LogMessages.EndingSearch);
                ConnectToDevice(port);
            }
        }

        /// <summary>
        /// Just return the manual search port
        /// </summary>
        /// <returns></returns>
        internal override string GetConfiguredSearchPort()
        {
            return manualSearchPort;
        }

        /// <summary>
        /// Return the connected port name, or string.empty if the port is not open
        /// </summary>
        /// <returns></returns>
        internal override string GetPortName()
        {
            if (devicePort == null || !devicePort.IsOpen)
            {
                return string.Empty;
            }
            return devicePort.PortName;
        }

        /// <summary>
        /// Used to verify connection prior to allowing or sending messages.
        /// </summary>
        /// <returns></returns>
        internal override bool IsConnected()
        {
            // Both conditions are needed: isConnected is set only after Open succeeded and the
            // calibration request was queued.
            return devicePort != null && isConnected;
        }

        /// <summary>
        /// Sends a command to the device.
        /// </summary>
        /// <param name="command"></param>
        internal override void SendCommand(string command)
        {
            LogDebug(string.Format(LogMessages.SendingCommandToDevice, command));
            // Precondition: devicePort must be non-null, so callers check IsConnected first.
            devicePort.Write(command);
        }

        /// <summary>
        /// Not needed since we will always use serial.  Just used to track with
        /// the AscomConnector.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="searchPort"></param>
        internal override void SetConnectionMode(ConnectionMode mode, string searchPort)
        {
            if (IsConnected())
            {
                // Only a change of mode or port while connected forces a disconnect; the new
                // settings are stored either way and apply on the next search tick.
                if (!connectionMode.Equals(mode) || !manualSearchPort.Equals(searchPort))
                {
                    Disconnect();
                }
            }
            connectionMode = mode;
            manualSearchPort = searchPort;
            LogDebug(string.Format("Connection mode: {0}, port: {1}", mode, searchPort));
        }

        /// <summary>
        /// Starts the search timer.
        /// </summary>
        internal override void StartSearch()
        {
            searchDeviceTimer.Start();
        }

        /// <summary>
        /// Stops the search timer.
        /// </summary>
        internal override void StopSearch()
        {
            searchDeviceTimer.Stop();
        }

        /// <summary>
        /// Add a worker per port to look for the a device on each port.
        /// </summary>
        /// <param name="ports"></param>
        private void AddNewWorkers(string[] ports)
        {
            for (var i = 0; i < ports.Length; i++)
            {
                // At most one worker is kept per port name; a port already holding a worker is
                // skipped.
                if (findDeviceTasks.Find(t => ports[i].Equals(t.PortName)) == null)
                {
                    // In manual mode only the configured port gets a worker.
                    if (AutoDetect.Equals(manualSearchPort) || ports[i].Equals(manualSearchPort))
                    {
                        findDeviceTasks.Add(new SerialSearchTask(ports[i], this));
                        LogDebug(string.Format(LogMessages.AddingWorker, ports[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Connect to the device on the port.
        /// </summary>
        /// <param name="port"></param>
        private void ConnectToDevice(string port)
        {
            LogInfo(string.Format(LogMessages.ConnectingToDevice, port));

            devicePort = new SerialPort();
            InitializePort(ref devicePort);
            devicePort.PortName = port;
            // The handler is attached before Open so that no incoming data is missed; dataReceiver
            // is kept for Mono polling.
            devicePort.DataReceived += (dataReceiver = new SerialDataReceiver()).ProcessData;
            try
            {
                devicePort.Open();
                // wasConnected is set right after Open, so a later close is reported as a
                // disconnect even if the steps below throw.
                wasConnected = devicePort.IsOpen;
                EventRegistry.GetInstance().CreateEvent(
                    new ConnectionEventArgs(ConnectionChangeEvents.DeviceConnected, devicePort.PortName));
                CommandQueue.GetInstance()
                    .AddCommand(CommonCommands.GetCalibrationValues.GetCommand());
                // Set last, so a failure in any earlier step leaves IsConnected false and the next
                // tick searches again.
                isConnected = true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, LogCategory.Communication);
            }
        }

        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="message"></param>
        private void LogDebug(string message)
        {
            Logger.LogDebug(message, LogCategory.Communication);
        }

        /// <summary>
        /// Logs an Info message.
        /// </summary>
        /// <param name="message"></param>
        private void LogInfo(string message)
        {
            Logger.LogInfo(message, LogCategory.Communication);
        }

        /// <summary>
        /// Remove any workers that have disappeared.
        /// </summary>
        /// <param name="ports"></param>
        private void RemoveOldWorkers(string[] ports)
        {
            var portNames = new List<string>(ports);
            // Iterating over a copy is required because removing from the list inside its own
            // ForEach throws.
            findDeviceTasks.ToList().ForEach(
                t =>
                {
                    if (!portNames.Contains(t.PortName))
                    {
                        LogDebug(string.Format(LogMessages.RemovingWorker, t.PortName));
                        findDeviceTasks.Remove(t);
                    }
                });
        }

        /// <summary>
        /// Search for the device on any ports available.
        /// </summary>
        private void SearchDevice(object sender, ElapsedEventArgs e)
        {
            // This detects a port that closed under us, including one closed by the IOException
            // handler below, and broadcasts the disconnect.
            if (wasConnected && devicePort != null && !devicePort.IsOpen)
            {
                Disconnect();
            }

            // Workers are refreshed against the current port names before the tasks are started.
            if (devicePort == null || !devicePort.IsOpen)
            {
                var ports = SerialPort.GetPortNames();
                AddNewWorkers(ports);
                RemoveOldWorkers(ports);
                findDeviceTasks.ForEach(t => StartTask(t));
            }
            else if (IsMono && isConnected)
            {
                //Mono never raises DataReceived on Unix
                try
                {
                    if (devicePort.BytesToRead > 0)
                    {
                        // Null event arguments are passed because polling has no real DataReceived
                        // event behind it.
                        dataReceiver.ProcessData(devicePort, null);
                    }
                }
                catch (System.IO.IOException)
                {
                    //The device is gone: the closed port is reported as a disconnect on the next tick
                    devicePort.Close();
                }
            }
        }

        /// <summary>
        /// Start a specific task.
        /// </summary>
        private void StartTask(SerialSearchTask task)
        {
            // FindDevice runs on the thread pool, so several tasks may reach FoundDevice at once.
            Task.Factory.StartNew(task.FindDevice);
        }
    }
}
