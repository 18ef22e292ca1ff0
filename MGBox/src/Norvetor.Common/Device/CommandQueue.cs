namespace Norvetor.Common.Device
{
    using System;
    using System.Collections.Concurrent;
    using System.IO.Ports;
    using System.Linq;
    using System.Timers;
    using Norvetor.Common.Device.Calibration;
    using Norvetor.Common.Device.DeviceCommands;
    using Norvetor.Common.Eventing;
    using Norvetor.Common.Factories;
    using Norvetor.Common.LoggerUtility;
    using Norvetor.Common.Utilities;

    /// <summary>
    /// Facilitates the command queue to the device.
    /// Only one instance of the device is supported at a time so this works.
    /// </summary>
    internal class CommandQueue : SingletonFactory<CommandQueue>, IDisposable
    {
        /// <summary>
        /// Commands are sent one per 500 ms tick, in order, with no duplicates waiting.
        /// </summary>
        ConcurrentQueue<string> commandQueue = new ConcurrentQueue<string>();

        Timer sendCommandTimer = new Timer();

        private CommandQueue()
        {
            sendCommandTimer.Interval = 500;
            sendCommandTimer.Elapsed += SendCommandToDevice;
        }

        /// <summary>
        /// Object Disposer
        /// </summary>
        public void Dispose()
        {
            sendCommandTimer.Stop();
            sendCommandTimer.Elapsed -= SendCommandToDevice;
            sendCommandTimer.Dispose();
            sendCommandTimer = null;
            CalibrationGuard.GetInstance().Dispose();
        }

        /// <summary>
        /// Adds a command to the send queue if it isn't already present.  Starts the timer if it is stopped
        /// </summary>
        /// <param name="command"></param>
        internal void AddCommand(string command)
        {
            // The lock makes check-and-add atomic. ConcurrentQueue alone would let two callers
            // enqueue the same command.
            lock (commandQueue)
            {
                if (commandQueue.Contains(command))
                {
                    return;
                }

                LogDebug($"Enqueueing command to device {command}");
                commandQueue.Enqueue(command);
                // Every command is offered to the guard; only those with a payload are kept.
                CalibrationGuard.GetInstance().AddGuardedSetting(command);
                // The timer runs only while commands are waiting.
                if (!sendCommandTimer.Enabled)
                {
                    sendCommandTimer.Start();
                }
            }
        }

        /// <summary>
        /// Clears all commands, most likely during a disconnect.
        /// </summary>
        internal void ClearCommands()
        {
            // The timer is not stopped here. The next tick finds the queue empty and stops it.
            while (!commandQueue.IsEmpty)
            {
                commandQueue.TryDequeue(out _);
            }
        }

        /// <summary>
        /// Logs a debug message
        /// </summary>
        /// <param name="message"></param>
        private void LogDebug(string message)
        {
            Logger.LogDebug(message, LogCategory.Communication);
        }

        private void SendCommandToDevice(object sender, ElapsedEventArgs e)
        {
            if (commandQueue.TryDequeue(out string command))
            {
                // DataProvider drops the command when not connected, so it is lost.
                SingletonFactory<DataProvider>.GetInstance().SendCommand(command);
            }

            // Checked under the same lock as AddCommand. Either a new command is seen here, or
            // AddCommand finds the timer stopped and restarts it.
            lock (commandQueue)
            {
                if (commandQueue.IsEmpty)
                {
                    sendCommandTimer.Stop();
                }
            }
        }
    }
}
