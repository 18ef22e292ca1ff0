/*
 * Reads weather and GPS values from an ASCOM driver and passes them on through the event registry.
 * StartSearch starts a one-second timer. Its handler connects the driver and starts a background
 * task that loops in UpdateData, refreshing the shared sensorData dictionary about once a second
 * until collectData is cleared. The IDataSource getters read that dictionary, so handlers that
 * receive this instance as the data source see the latest poll. Disconnect and Dispose clear
 * collectData, which ends the loop after its current pass.
 */
using Norvetor.Common.Device.DeviceCommands;
using Norvetor.Common.Device.NMEA;
using Norvetor.Common.Device.Serial;
using Norvetor.Common.Eventing;
using Norvetor.Common.Factories;
using Norvetor.Common.LoggerUtility;
using Norvetor.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;

namespace Norvetor.Common.Device.ASCOM
{
    internal sealed class AscomConnector : AbstractDeviceConnection, IDataSource, IDisposable
    {
        private const string AscomName = "Ascom";

        /// <summary>
        /// Created in the constructor and set to null only by Dispose. Members that use it check
        /// for null or IsConnected first, except GetCustomASCOMData, which is only called inside
        /// UpdateData's connected branch.
        /// </summary>
        private AscomCOM ascomDriver;
        /// <summary>
        /// Loop flag shared by the timer thread, the polling task and callers of Disconnect and
        /// Dispose. It is set before polling starts, and UpdateData exits once it reads false.
        /// </summary>
        private bool collectData = false;
        /// <summary>
        /// Keyed by the DataConstants strings and written only by UpdateData. Indexer lookups in
        /// the getters throw KeyNotFoundException before the first poll, and for GPS keys when the
        /// product name lacks "MGBox".
        /// </summary>
        private Dictionary<string, string> sensorData = new Dictionary<string, string>();
        /// <summary>
        /// Stays DateTime.MinValue until the first poll that finds the driver connected.
        /// </summary>
        private DateTime lastUpdate;
        private System.Timers.Timer secondTimer;
        /// <summary>
        /// Starts at the maximum, so the first valid PXDR reading raises an event at once instead
        /// of after five polls.
        /// </summary>
        private short pollsSincePXDREvent = Int16.MaxValue;

        /// <summary>
        /// The timer is configured but not started, so nothing connects until StartSearch runs.
        /// </summary>
        internal AscomConnector()
        {
            ascomDriver = new AscomCOM(AscomUtility.GetFoundDriverName());

            this.secondTimer = new System.Timers.Timer();
            this.secondTimer.Interval = 1000;
            this.secondTimer.Elapsed += SecondTimer;
        }

        /// <summary>
        /// Stops and detaches the timer first, then disconnects and drops the driver. Afterwards
        /// IsConnected returns false, and SecondTimer, if it is still invoked, only clears
        /// collectData.
        /// </summary>
        public void Dispose()
        {
            this.collectData = false;
            if (secondTimer != null)
            {
                this.secondTimer.Stop();
                this.secondTimer.Elapsed -= SecondTimer;
                this.secondTimer.Dispose();
                this.secondTimer = null;
            }

            if (ascomDriver != null)
            {
                if (ascomDriver.Connected)
                {
                    ascomDriver.Connected = false;
                }
            }

            this.ascomDriver = null;
        }

        /// <summary>
        /// UpdateData stores the altitude lowercased with every "m" removed, so "123.4M" is stored
        /// as "123.4". This method uppercases it again and maps the not-available forms to "N/A",
        /// so a reported "N/AFT" comes back as "N/A".
        /// </summary>
        public string GetAntennaAltitude()
        {
            string altitude = sensorData[DataConstants.Altitude].ToUpper();

            if (altitude.Equals("N/AM") || altitude.Equals("N/AFT"))
            {
                return "N/A";
            }

            return altitude;
        }

        public string GetAntennaAltitudeUnits()
        {
            return "m";
        }

        public int GetCurrentGPSMode()
        {
            try
            {
                // Any failure, whether the key is absent or the text is not an integer, yields -1.
                return Int32.Parse(sensorData[DataConstants.CurrentGPSMode]);
            }
            catch
            {
                return -1;
            }
        }

        public double GetDewpoint()
        {
            return ParseUtility.ParseDouble(sensorData[DataConstants.Dewpoint]);
        }

        public string GetEWIndicator()
        {
            return string.Empty;
        }

        public string GetFirmwareVersion()
        {
            return sensorData[DataConstants.FirmwareVersion];
        }

        public string GetFixType()
        {
            return sensorData[DataConstants.FixType];
        }

        /// <summary>
        /// Unlike most getters, this one tolerates a missing key and returns an empty string.
        /// </summary>
        public string GetGPSModes()
        {
            return sensorData.TryGetValue(DataConstants.GPSModes, out string modes) ? modes : string.Empty;
        }

        public double GetHumidity()
        {
            return ParseUtility.ParseDouble(sensorData[DataConstants.Humidity]);
        }

        public double GetHumidityOffset()
        {
            return ParseUtility.ParseDouble(sensorData[DataConstants.HumidityOffset]) * 10;
        }

        public DateTime GetLastUpdateTime()
        {
            return this.lastUpdate;
        }

        public string GetLatitude()
        {
            return sensorData[DataConstants.Latitude];
        }

        public string GetLongitude()
        {
            return sensorData[DataConstants.Longitude];
        }

        public string GetNSIndicator()
        {
            return string.Empty;
        }

        public double GetPressure()
        {
            // The parsed reading is multiplied by 100, so 1013.25 becomes 101325. PXDRValid tests
            // this scaled value against InvalidPressure.
            return ParseUtility.ParseDouble(sensorData[DataConstants.Pressure]) * 100;
        }

        public double GetPressureOffset()
        {
            return ParseUtility.ParseDouble(sensorData[DataConstants.PressureOffset]) * 10;
        }

        /// <summary>
        /// No satellite details come through ASCOM, so callers receive null, not an empty list.
        /// </summary>
        public List<GSVSatellite> GetSatelliteDetails()
        {
            return null;
        }

        public string GetSatellitesUsed()
        {
            return sensorData[DataConstants.SatellitesUsed];
        }

        public bool GetSendGPSToMount()
        {
            return ParseUtility.ParseBool(sensorData[DataConstants.GPSToMount]);
        }

        public bool GetSendMeteoToMount()
        {
            return ParseUtility.ParseBool(sensorData[DataConstants.MeteoToMount]);
        }

        public double GetTemperature()
        {
            return ParseUtility.ParseDouble(sensorData[DataConstants.Temperature]);
        }

        public double GetTemperatureOffset()
        {
            return ParseUtility.ParseDouble(sensorData[DataConstants.TemperatureOffset]) * 10;
        }

        public string GetUTCTime()
        {
            return sensorData[DataConstants.UTC];
        }

        /// <summary>
        /// Clears the flag, closes the driver and raises DeviceDisconnected. If the search timer is
        /// still running, its next tick finds the driver disconnected with collectData false and
        /// connects again.
        /// </summary>
        internal override void Disconnect()
        {
            if (ascomDriver != null)
            {
                this.collectData = false;
                ascomDriver.Connected = false;
                this.LogInfo("Ascom-Device disconnected");
                SingletonFactory<EventRegistry>.GetInstance().CreateEvent(new ConnectionEventArgs(ConnectionChangeEvents.DeviceDisconnected));
            }
        }

        internal override void DisposeInstance()
        {
            this.Dispose();
        }

        internal override string GetConfiguredSearchPort()
        {
            return AscomConnector.AscomName;
        }

        internal override string GetPortName()
        {
            return AscomConnector.AscomName;
        }

        internal override bool IsConnected()
        {
            return ascomDriver != null && ascomDriver.Connected;
        }

        /// <summary>
        /// Runs on a timer thread every second and handles three cases. If the driver is present
        /// but disconnected, it connects and starts polling once. If it is connected but not
        /// collecting, polling starts without reconnecting. If the driver is gone, the flag is
        /// cleared.
        /// </summary>
        internal void SecondTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (ascomDriver != null)
            {
                if (!ascomDriver.Connected)
                {            
                    try
                    {
                        // A connection attempt happens only while collectData is false. Exceptions
                        // from setting Connected are discarded.
                        if (!this.collectData)
                        {
                            this.collectData = true;
                            ascomDriver.Connected = true;
                            this.StartPolling();
                        }
                    }
                    catch
                    {
                    }
                }
                else if (!this.collectData)
                {
                    this.collectData = true;
                    this.StartPolling();
                    return;
                }
            }
            else
            {
                this.collectData = false;
            }
        }

        /// <summary>
        /// Raises DeviceConnected with the port name "Ascom" before polling begins. UpdateData then
        /// runs on a background task, so the timer thread returns at once.
        /// </summary>
        private void StartPolling()
        {
            SingletonFactory<EventRegistry>.GetInstance().CreateEvent(new ConnectionEventArgs(ConnectionChangeEvents.DeviceConnected, AscomConnector.AscomName));
            this.LogInfo("Ascom-Device connected");

            Task.Factory.StartNew(() =>
            {
                try
                {
                    this.UpdateData();
                }
                catch (Exception ex)
                {
                    // An exception from a poll ends the loop by clearing the flag. While the
                    // driver stays connected and the timer runs, the next tick takes the
                    // connected-but-not-collecting branch and restarts polling.
                    this.collectData = false;
                    Logger.LogException(ex, LogCategory.Ascom);
                }
            });
        }

        /// <summary>
        /// Commands are dropped without notice when not connected. If the command contains the
        /// device-type query and the product name contains "MBox", the type is set to MBox locally.
        /// The command is sent to the driver in both cases.
        /// </summary>
        internal override void SendCommand(string command)
        {
            if (IsConnected())
            {
                if (command.Contains(CommonCommands.GetDeviceType.GetCommand()))
                {
                    if (Application.ProductName.Contains("MBox"))
                    {
                        SingletonFactory<DataProvider>.GetInstance().SetConnectedDeviceType(DeviceType.MBox);
                        SingletonFactory<EventRegistry>.GetInstance().CreateEvent(new DeviceTypeEventArgs(DeviceType.MBox));
                    }
                    else
                    {
                        Logger.LogDebug("Querying device type from ASCOM-Driver", LogCategory.Ascom);
                    }
                }

                Logger.LogDebug(string.Format(LogMessages.SendingCommandToDevice, command), LogCategory.Ascom);
                // CommandBlind returns nothing, so any reply to the command is ignored.
                ascomDriver.CommandBlind(command, true);
            }
        }

        internal override void StartSearch()
        {
            this.secondTimer.Start();
        }

        internal override void StopSearch()
        {
            this.secondTimer.Stop();
        }

        /// <summary>
        /// The PCAL event fires on every poll with valid offsets. The PXDR event is throttled with
        /// pollsSincePXDREvent.
        /// </summary>
        private void CreateCommonNewDataEvents()
        {
            if (PCALValid())
            {
                SingletonFactory<EventRegistry>.GetInstance().CreateEvent(new DataChangeEventArgs(DataChangeEvents.NewPCALDataAvailable, this));
            }

            if (PXDRValid())
            {
                // The counter only advances on valid polls. After an event it is reset to 0 and
                // then bumped to 1, and it first exceeds 4 five valid polls later. So the event
                // fires on every fifth valid poll, about every five seconds at the one-second poll
                // rate.
                if (pollsSincePXDREvent > 4)
                {
                    SingletonFactory<EventRegistry>.GetInstance().CreateEvent(new DataChangeEventArgs(DataChangeEvents.NewPXDRDataAvailable, this));
                    pollsSincePXDREvent = 0;
                }

                pollsSincePXDREvent++;
            }
        }

        /// <summary>
        /// Polls in the MGBox product also raise the GGA and GSA events every time, without
        /// validity checks, and report the device type.
        /// </summary>
        private void CreateNewMGBoxDataEvents()
        {
            this.CreateCommonNewDataEvents();

            SingletonFactory<EventRegistry>.GetInstance().CreateEvent(new DataChangeEventArgs(DataChangeEvents.NewGPGGADataAvailable, this));
            SingletonFactory<EventRegistry>.GetInstance().CreateEvent(new DataChangeEventArgs(DataChangeEvents.NewGPGSADataAvailable, this));

            try
            {
                // The reported type string is mapped to DeviceType through its Description
                // attribute. If the lookup or the event creation throws, the exception is
                // discarded and no type event is raised.
                if (!"None".Equals(sensorData[DataConstants.ConnectedDeviceType]))
                {
                    // Fire only one single time 
                    if (DeviceType.None.Equals(SingletonFactory<DataProvider>.GetInstance().GetConnectedDeviceType()))
                    {
                        DeviceTypeEventArgs eventArgs = new DeviceTypeEventArgs((DeviceType)EnumUtility.GetEnumFromDescription(sensorData[DataConstants.ConnectedDeviceType], typeof(DeviceType)));
                        SingletonFactory<EventRegistry>.GetInstance().CreateEvent(eventArgs);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends a custom command name, such as a DataConstants string, and returns the driver's
        /// reply string unchanged.
        /// </summary>
        private string GetCustomASCOMData(string what, bool raw = false)
        {
            return ascomDriver.CommandString(what, raw);
        }

        private void LogInfo(string message)
        {
            Logger.LogInfo(message, LogCategory.Ascom);
        }

        /// <summary>
        /// Runs after each poll, so all four values come from the current snapshot.
        /// </summary>
        private bool PCALValid()
        {
            return GetPressureOffset() != InvalidData.InvalidValue &&
                GetTemperatureOffset() != InvalidData.InvalidValue &&
                GetHumidityOffset() != InvalidData.InvalidValue &&
                !GetFirmwareVersion().Equals(InvalidData.InvalidFirmware);
        }

        /// <summary>
        /// The dewpoint is compared with the invalid temperature marker, -273.15, since it is also
        /// a temperature.
        /// </summary>
        private bool PXDRValid()
        {
            return !GetTemperature().Equals(InvalidData.InvalidTemperature) &&
                !GetPressure().Equals(InvalidData.InvalidPressure) &&
                !GetDewpoint().Equals(InvalidData.InvalidTemperature);
        }

        // creates the snapshot for all devices
        private void UpdateData()
        {
            // Each pass reads the standard weather properties first, then the custom commands.
            // While the driver reports disconnected, a pass only sleeps, so the loop keeps waiting
            // instead of exiting.
            while (this.collectData)
            {
                if (this.IsConnected())
                {
                    sensorData[DataConstants.Dewpoint] = ascomDriver.DewPoint.ToString();
                    sensorData[DataConstants.Temperature] = ascomDriver.Temperature.ToString();
                    sensorData[DataConstants.Pressure] = ascomDriver.Pressure.ToString();
                    sensorData[DataConstants.Humidity] = ascomDriver.Humidity.ToString();

                    sensorData[DataConstants.HumidityOffset] = GetCustomASCOMData(DataConstants.HumidityOffset);
                    sensorData[DataConstants.TemperatureOffset] = GetCustomASCOMData(DataConstants.TemperatureOffset);
                    sensorData[DataConstants.PressureOffset] = GetCustomASCOMData(DataConstants.PressureOffset);

                    sensorData[DataConstants.FirmwareVersion] = GetCustomASCOMData(DataConstants.FirmwareVersion);
                    // Stamped before the GPS values are read, so it times the weather part of the
                    // snapshot.
                    lastUpdate = DateTime.Now;

                    // update MGBox device specific values
                    if (Application.ProductName.Contains("MGBox"))
                    {                      
                        // These keys are written only when the product name contains "MGBox". In
                        // other products they stay absent and their getters throw.
                        sensorData[DataConstants.ConnectedDeviceType] = GetCustomASCOMData(DataConstants.ConnectedDeviceType);
                        sensorData[DataConstants.Latitude] = GetCustomASCOMData(DataConstants.Latitude);
                        sensorData[DataConstants.Longitude] = GetCustomASCOMData(DataConstants.Longitude);
                        // Lowercasing first makes the removal catch both "M" and "m".
                        sensorData[DataConstants.Altitude] = GetCustomASCOMData(DataConstants.Altitude).ToLower().Replace("m", "");
                        sensorData[DataConstants.SatellitesUsed] = GetCustomASCOMData(DataConstants.SatellitesUsed);
                        sensorData[DataConstants.FixType] = GetCustomASCOMData(DataConstants.FixType);
                        sensorData[DataConstants.UTC] = GetCustomASCOMData(DataConstants.UTC);
                        sensorData[DataConstants.GPSToMount] = GetCustomASCOMData(DataConstants.GPSToMount);
                        sensorData[DataConstants.MeteoToMount] = GetCustomASCOMData(DataConstants.MeteoToMount);

                        // events only for MGBox devices
                        this.CreateNewMGBoxDataEvents();
                    }
                    else
                    {
                        // events for all other devices
                        this.CreateCommonNewDataEvents();
                    }
                }

                // One-second pause between passes, which sets the rate at which the data events
                // are raised.
                Thread.Sleep(1000);
            }
        }
    }
}
