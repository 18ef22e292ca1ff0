namespace Norvetor.Common.Device
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Norvetor.Common.Device.ASCOM;
    using Norvetor.Common.Device.DeviceCommands;
    using Norvetor.Common.Device.NMEA;
    using Norvetor.Common.Device.Serial;
    using Norvetor.Common.Eventing;
    using Norvetor.Common.Factories;
    using Norvetor.Common.LoggerUtility;
    using Norvetor.Common.Utilities;

    /// <summary>
    /// Provides data to and from the device.
    /// </summary>
    internal class DataProvider : SingletonFactory<DataProvider>, IDisposable
    {
        /// <summary>
        /// None until a DeviceTypeEventArgs arrives. It is reset by any connection event other than
        /// DeviceConnected.
        /// </summary>
        private DeviceType connectedDeviceType = DeviceType.None;
        private AbstractDeviceConnection connection = null;
        private ConnectionMode connectionMode;
        private DataUnits dataUnits = DataUnits.Metric;
        private FirmwareInformation firmwareInformation = null;
        private PCALDto lastPCALData = null;

        private DataProvider()
        {
        }

        public void Dispose()
        {
            if (connection != null)
            {
                connection.DisposeInstance();
                connection = null;
            }
        }

        /// <summary>
        /// Sets the DeviceType flag.
        /// </summary>
        /// <param name="type"></param>
        public void SetConnectedDeviceType(DeviceType type)
        {
            connectedDeviceType = type;
        }

        /// <summary>
        /// Disconnects the device
        /// </summary>
        internal void DisconnectDevice()
        {
            if (connection != null)
            {
                connection.Disconnect();
            }
        }

        /// <summary>
        /// Returns the configured search port of the connection
        /// </summary>
        /// <returns></returns>
        internal string GetConfiguredConnectionPortName()
        {
            if (connection != null)
            {
                return connection.GetConfiguredSearchPort();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the connected device type
        /// </summary>
        /// <returns></returns>
        internal DeviceType GetConnectedDeviceType()
        {
            return connectedDeviceType;
        }

        /// <summary>
        /// Gets the current connection mode
        /// </summary>
        /// <returns></returns>
        internal ConnectionMode GetConnectionMode()
        {
            return connectionMode;
        }

        /// <summary>
        /// Gets the current connection port name
        /// </summary>
        /// <returns></returns>
        internal string GetConnectionPortName()
        {
            if (IsConnected())
            {
                return connection.GetPortName();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the current data unites.
        /// </summary>
        /// <returns></returns>
        internal DataUnits GetDataUnits()
        {
            return dataUnits;
        }

        /// <summary>
        /// Gets the currently detected firmware information about the device.
        /// Null if nothing is detected.
        /// </summary>
        /// <returns></returns>
        internal FirmwareInformation GetFirmwareInformation()
        {
            return firmwareInformation;
        }

        /// <summary>
        /// Gets the last PCALDto data read
        /// </summary>
        /// <returns></returns>
        internal PCALDto GetLastPCALData()
        {
            return lastPCALData;
        }

        /// <summary>
        /// Sets the DataUnits, conneciton mode, and initializes data retrieval.
        /// </summary>
        /// <param name="units"></param>
        /// <param name="connectionMode"></param>
        /// <param name="connectionPort"></param>
        internal void Init(DataUnits units, ConnectionMode connectionMode, string connectionPort)
        {
            dataUnits = units;
            string appName = AssemblyInfo.GetApplicationName();
            // If this application's device type may not use ASCOM, it falls back to serial with
            // port auto-detection.
            if (
                ConnectionMode.Ascom.Equals(connectionMode)
                && !AscomUtility.AscomConnectionAllowed(EnumUtility.GetEnumFromString<DeviceType>(appName)))
            {
                connectionMode = ConnectionMode.Serial;
                connectionPort = SerialPortProperties.AutoDetectName;
                SetConnectionMode(connectionMode, SerialPortProperties.AutoDetectName);
            }
            SetConnectionMode(connectionMode, connectionPort);

            EventRegistry.GetInstance().RegisterEventConsumer(
                typeof(DataChangeEventArgs),
                DataChanged);
            EventRegistry.GetInstance().RegisterEventConsumer(
                typeof(DeviceTypeEventArgs),
                DeviceTypeChanged);
            EventRegistry.GetInstance().RegisterEventConsumer(
                typeof(ConnectionEventArgs),
                ConnectionChanged);
        }

        /// <summary>
        /// Gets whether there is a current connection and it is connected.
        /// </summary>
        /// <returns></returns>
        internal bool IsConnected()
        {
            return connection != null && connection.IsConnected();
        }

        /// <summary>
        /// Sends the command to the device if it is connected
        /// </summary>
        /// <param name="command"></param>
        internal void SendCommand(string command)
        {
            // Commands are dropped when there is no live connection.
            if (connection != null && connection.IsConnected())
            {
                connection.SendCommand(command);
            }
        }

        /// <summary>
        /// Sets the connection mode and port, initializing if necessary.
        /// </summary>
        /// <param name="newMode"></param>
        /// <param name="port"></param>
        internal void SetConnectionMode(ConnectionMode newMode, string port)
        {
            InitializeConnection(newMode, port);
            // InitializeConnection guarantees a connection here.
            connection.SetConnectionMode(newMode, port);
        }

        /// <summary>
        /// Sets the DataUnits
        /// </summary>
        /// <param name="units"></param>
        internal void SetDataUnits(DataUnits units)
        {
            dataUnits = units;
        }

        /// <summary>
        /// Start searching for device.
        /// </summary>
        internal void StartSearch()
        {
            if (connection != null)
            {
                connection.StartSearch();
            }
        }

        /// <summary>
        /// Stops the search for devices
        /// </summary>
        internal void StopSearch()
        {
            if (connection != null)
            {
                connection.StopSearch();
            }
        }

        /// <summary>
        /// Handles connection messages
        /// </summary>
        /// <param name="e"></param>
        private void ConnectionChanged(EventArgs e)
        {
            var data = (ConnectionEventArgs)e;
            if (ConnectionChangeEvents.DeviceConnected.Equals(data.Message))
            {
                // Queues the device-type query about every 5 s until a type arrives. The loop only
                // ends when connectedDeviceType leaves None.
                Task.Factory.StartNew(
                    () =>
                    {
                        while (DeviceType.None.Equals(connectedDeviceType))
                        {
                            if (IsConnected())
                            {
                                CommandQueue.GetInstance().AddCommand(CommonCommands.GetDeviceType.GetCommand());
                                Thread.Sleep(5000);
                            }
                        }
                    });
                return;
            }
            // Any other connection event forgets the type and firmware, so the next connect
            // queries them again, and drops pending commands.
            connectedDeviceType = DeviceType.None;
            firmwareInformation = null;
            CommandQueue.GetInstance().ClearCommands();
        }

        /// <summary>
        /// Converts the altitude from meters (from the device) to feet if the mode is imperial.
        /// </summary>
        /// <param name="toConvert"></param>
        /// <returns></returns>
        private string ConvertAltitude(string toConvert)
        {
            // Values that do not parse, such as "N/A", pass through unchanged.
            if (DataUnits.Imperial.Equals(dataUnits)
                && double.TryParse(toConvert, out double metersToConvert))
            {
                return UnitConversions.MetersToFeet(metersToConvert).ToString();
            }

            return toConvert;
        }

        /// <summary>
        /// Handles temperature related conversion, there are a lot of scenarios I didn't
        /// think of when I started this side project.
        /// </summary>
        /// <param name="toConvert"></param>
        /// <returns></returns>
        private double ConvertTemperature(double toConvert, double offset)
        {
            //Metric doesn't need anything
            if (DataUnits.Metric.Equals(dataUnits))
            {
                // With a NaN offset the value is converted directly, as for the dewpoint.
                // Otherwise the offset is removed, the rest converted, and the offset added back
                // unscaled. For example, 21.0 with offset 1.0 gives 20.0, then 68.0°F, then 69.0.
                return toConvert;
            }

            //If the offset is Nan, then we are converting the dewpoint and its already made the offset.
            if (double.IsNaN(offset))
            {
                return UnitConversions.ConvertCelsiusToFahrenheit(toConvert);
            }
            else
            {
                //Fahrenheit gets derived off the offset temperature, not value - offset
                toConvert -= offset;
                toConvert = UnitConversions.ConvertCelsiusToFahrenheit(toConvert);
                return toConvert += offset;
            }
        }

        /// <summary>
        /// Converts the temperature string for display
        /// </summary>
        /// <param name="toConvert"></param>
        /// <returns></returns>
        private string ConvertTemperatureString(double toConvert)
        {
            if (DataUnits.Metric.Equals(dataUnits))
            {
                // One decimal, so 21.37 shows as "21.4°C".
                return string.Format("{0}\u00B0C", toConvert.ToString("0.0"));
            }

            return string.Format("{0}\u00B0F", toConvert.ToString("0.0"));
        }

        /// <summary>
        /// Creates a GPGGA Dto and broadcasts the event
        /// </summary>
        /// <param name="source"></param>
        private void CreateGPGGAEvent(IDataSource source)
        {
            var data = new GPGGADto();

            string convertedAlt = ConvertAltitude(source.GetAntennaAltitude());

            // In imperial mode ConvertAltitude already gave feet, so the unit is forced to "ft".
            data.AntennaAltitude = GPSTranslator.Altitude(convertedAlt,
                    DataUnits.Metric.Equals(dataUnits) ? source.GetAntennaAltitudeUnits() : "ft");
            data.Latitude = GPSTranslator.Latitude(source.GetNSIndicator(), source.GetLatitude());
            data.Longitude = GPSTranslator.Longitude(source.GetEWIndicator(), source.GetLongitude());
            data.SatellitesUsed = source.GetSatellitesUsed();
            data.UTCTime = source.GetUTCTime();
            data.LastUpdateTime = source.GetLastUpdateTime();
            EventRegistry.GetInstance().CreateEvent(new DataProviderEventArgs(data));
        }

        /// <summary>
        /// Creates a GPGSA Dto and broadcasts the event
        /// </summary>
        /// <param name="source"></param>
        private void CreateGPGSAEvent(IDataSource source)
        {
            var data = new GPGSADto();
            data.FixType = GPSTranslator.FixType(source.GetFixType());
            data.LastUpdateTime = source.GetLastUpdateTime();
            EventRegistry.GetInstance().CreateEvent(new DataProviderEventArgs(data));
        }

        /// <summary>
        /// Creates a GPGSV Dto and broadcasts the event
        /// </summary>
        /// <param name="source"></param>
        private void CreateGPGSVEvent(IDataSource source)
        {
            var data = new GPGSVDto();
            data.SatelliteList = source.GetSatelliteDetails();
            data.LastUpdateTime = source.GetLastUpdateTime();
            EventRegistry.GetInstance().CreateEvent(new DataProviderEventArgs(data));
        }

        /// <summary>
        /// Creates a GPS module Dto and broadcasts the event
        /// </summary>
        /// <param name="source"></param>
        private void CreateGPSModuleEvent(IDataSource source)
        {
            var data = new GPSModuleDataDto();
            data.CurrentGPSMode = source.GetCurrentGPSMode();
            data.GPSModes = source.GetGPSModes();
            data.LastUpdateTime = source.GetLastUpdateTime();
            EventRegistry.GetInstance().CreateEvent(new DataProviderEventArgs(data));
        }

        /// <summary>
        /// Creates a PCAL Dto and broadcasts the event
        /// </summary>
        /// <param name="source"></param>
        private void CreatePCALEvent(IDataSource source)
        {
            var data = new PCALDto();

            double humOffset = source.GetHumidityOffset();
            // Offsets arrive in tenths; for example 15 shows as "1.5%", "1.5hPa" or 1.5 degrees.
            data.HumidityOffsetString = $"{humOffset / 10}%";
            data.HumidityOffset = humOffset;
            double tempOffset = source.GetTemperatureOffset();
            data.TemperatureOffsetString = ConvertTemperatureString(tempOffset / 10);
            data.TemperatureOffset = tempOffset;
            double pressureOffset = source.GetPressureOffset();
            data.PressureOffsetString = string.Format("{0}hPa", (pressureOffset / 10).ToString("0.0"));
            data.PressureOffset = pressureOffset;
            // Relies on enum order. For MBox and earlier types the mount flags keep their
            // defaults.
            if (connectedDeviceType > DeviceType.MBox)
            {
                data.SendGPSToMount = source.GetSendGPSToMount();
                data.SendMeteoToMount = source.GetSendMeteoToMount();
            }
            data.LastUpdateTime = source.GetLastUpdateTime();
            EventRegistry.GetInstance().CreateEvent(new DataProviderEventArgs(data));
            lastPCALData = data;
        }

        /// <summary>
        /// Creates a PXDR Dto and broadcasts the event
        /// </summary>
        /// <param name="source"></param>
        private void CreatePXDREvent(IDataSource source)
        {
            var data = new PXDRDto();

            // The dewpoint takes no offset, hence NaN.
            data.Dewpoint = ConvertTemperature(source.GetDewpoint(), double.NaN);
            data.DewpointString = ConvertTemperatureString(data.Dewpoint);
            // Tenths to degrees; for example 15 becomes 1.5.
            double offset = source.GetTemperatureOffset() / 10;
            //I don't like storing the value without the offset
            data.Temperature = ConvertTemperature(source.GetTemperature(), offset);
            data.TemperatureString = ConvertTemperatureString(data.Temperature);
            data.Humidity = source.GetHumidity();
            // The "%" format multiplies by 100, so 45.3 becomes 0.453 and shows as "45.3%".
            data.HumidityString = (data.Humidity / 100).ToString("0.0%");
            data.Pressure = source.GetPressure();
            // The source reports pressure times 100, so 101320 shows as "1013.2hPa".
            data.PressureString = string.Format("{0}hPa", (data.Pressure / 100).ToString("0.0"));
            data.FirmwareVersion = $"V{source.GetFirmwareVersion()}";
            data.LastUpdateTime = source.GetLastUpdateTime();
            EventRegistry.GetInstance().CreateEvent(new DataProviderEventArgs(data));

            // Built once per connection. It is cleared by any connection event other than
            // DeviceConnected.
            if (firmwareInformation == null)
            {
                firmwareInformation = new FirmwareInformation(source.GetFirmwareVersion());
                EventRegistry.GetInstance().CreateEvent(new DataProviderEventArgs(firmwareInformation));
            }
        }

        /// <summary>
        /// Handles all new data events
        /// </summary>
        /// <param name="e"></param>
        private void DataChanged(EventArgs e)
        {
            var data = (DataChangeEventArgs)e;
            // Messages not listed here are ignored.
            if (DataChangeEvents.NewPXDRDataAvailable.Equals(data.Message))
            {
                CreatePXDREvent(data.Source);
            }
            else if (DataChangeEvents.NewPCALDataAvailable.Equals(data.Message))
            {
                CreatePCALEvent(data.Source);
            }
            else if (DataChangeEvents.NewGPGGADataAvailable.Equals(data.Message))
            {
                CreateGPGGAEvent(data.Source);
            }
            else if (DataChangeEvents.NewGPGSADataAvailable.Equals(data.Message))
            {
                CreateGPGSAEvent(data.Source);
            }
            else if (DataChangeEvents.NewGPGSVDataAvailable.Equals(data.Message))
            {
                CreateGPGSVEvent(data.Source);
            }
            else if (DataChangeEvents.NewGPSDataAvailable.Equals(data.Message))
            {
                CreateGPSModuleEvent(data.Source);
            }
        }

        /// <summary>
        /// Sets the DeviceType
        /// </summary>
        /// <param name="e"></param>
        private void DeviceTypeChanged(EventArgs e)
        {
            var data = (DeviceTypeEventArgs)e;
            Logger.LogInfo(
                $"Device Type: {EnumUtility.GetDescriptionFromEnum(data.Type)}",
                LogCategory.General);
            connectedDeviceType = data.Type;
        }

        /// <summary>
        /// Initializes or reinitializes the connection instance.
        /// </summary>
        /// <param name="newMode"></param>
        /// <param name="newPort"></param>
        private void InitializeConnection(ConnectionMode newMode, string newPort)
        {
            //Test connection data changes
            if (connection != null)
            {
                //Switching from Ascom, or switching ascom ports
                if (ConnectionMode.Ascom.Equals(connectionMode))
                {
                    // Staying on ASCOM keeps the connection whatever the port. Serial keeps it
                    // only for the same configured port.
                    if (ConnectionMode.Ascom.Equals(newMode))
                    {
                        return;
                    }
                }

                //Switching from Serial, or switching serial ports
                if (ConnectionMode.Serial.Equals(connectionMode))
                {
                    if (ConnectionMode.Serial.Equals(newMode) &&
                        connection.GetConfiguredSearchPort().Equals(newPort))
                    {
                        return;
                    }
                }
                // The old connection is disconnected and disposed before it is replaced.
                connection.Disconnect();
                connection.DisposeInstance();
                connection = null;
            }

            if (ConnectionMode.Serial.Equals(newMode))
            {
                connection = new SerialPortConnector();
            }
            else
            {
                connection = new AscomConnector();
            }
            // The new connection starts searching at once. The mode is recorded afterwards.
            connection.StartSearch();
            connectionMode = newMode;
        }
    }
}
