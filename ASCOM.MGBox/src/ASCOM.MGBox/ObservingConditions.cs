/*
 * ASCOM ObservingConditions COM driver that passes all hardware work to the static SharedResources
 * layer. The Connected setter connects or disconnects it on the configured COM port, and the
 * weather properties read its cached temperature, humidity, pressure and dew point.
 * Device-specific features go through CommandBlind and CommandString, which choose a command by
 * substring match on the command text. The trace flag, COM port and log path are loaded from the
 * ASCOM Profile store in the constructor and saved only after the setup dialog returns OK. Sensors
 * the hardware lacks throw the matching ASCOM not-implemented exception.
 */
using ASCOM;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Timers;
using Norvetor.Common.Device.DeviceCommands;
using Norvetor.Common.UI;
using Norvetor.Common.Factories;
using Norvetor.Common.Device;
using Norvetor.Common;
using System.Windows.Forms;

namespace ASCOM.MGBox
{
    /// <summary>
    /// ASCOM ObservingConditions Driver for MGBoxSeries.
    /// </summary>
    [Guid("e2832ae0-ced3-4bb8-9a18-90925c41a59a")]
    [ProgId("ASCOM.MGBox_Server.ObservingConditions")]
    [ServedClassName("Example Instruments MGBox Series ObservingConditions Server")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ObservingConditions : ReferenceCountedObjectBase, IObservingConditions
    {
        /// <summary>
        /// Private variable to hold an ASCOM Utilities object
        /// </summary>
        internal TraceLogger traceLogger;

        /// <summary>
        /// Driver name returned by the Name property.
        /// </summary>
        private static string driverName = "MGBox Series Driver";
        /// <summary>
        /// Log type name given to the TraceLogger created in the constructor.
        /// </summary>
        private static string logType = "MGBox";
        /// <summary>
        /// ProgID generated in the constructor; it keys every Profile read and write. It is static,
        /// so the most recently constructed instance sets it for all.
        /// </summary>
        internal static string driverID;
        /// <summary>
        /// DisplayName of the class's ServedClassName attribute, returned by Description and used
        /// as the start of DriverInfo.
        /// </summary>
        private static string driverDescription;

        /// <summary>
        /// Profile value names and their defaults. When no port is stored, the text "AutoDetect"
        /// becomes comPort and is handed to SharedResources.Connect unchanged.
        /// </summary>
        internal static string comPortProfileName = "COM Port"; // Constants used for Profile persistence
        internal static string comPortDefault = "AutoDetect";
        internal static string traceStateProfileName = "Trace Level";
        /// <summary>
        /// Stored as text and turned into a bool by Convert.ToBoolean in ReadProfile, so it must
        /// stay "true" or "false" in some letter case.
        /// </summary>
        internal static string traceStateDefault = "false";
        internal static string logPathProfileName = "LogPath";
        /// <summary>
        /// Filled in by the constructor from the new logger's path before ReadProfile runs, so it
        /// is the fallback when no path is stored.
        /// </summary>
        internal static string logPathDefault;

        /// <summary>
        /// Port name read by ReadProfile and passed to SharedResources.Connect. It is static, so
        /// every instance in the process shares the last value read.
        /// </summary>
        internal static string comPort;

        /// <summary>
        /// Private member to hold connection state
        /// </summary>
        ConnectionState connectionState;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservingConditions"/> class.
        /// Must be public for COM registration.
        /// </summary>
        public ObservingConditions()
        {
            // Created first because ReadProfile and LogMessage both use it, and LogMessage would
            // fail on a null logger.
            traceLogger = new TraceLogger("", logType);

            // Must be set before ReadProfile, which uses it as the Profile key.
            driverID = Marshal.GenerateProgIdForType(this.GetType());
            // Index 0 is the single ServedClassName attribute declared on this class.
            driverDescription = ((ServedClassNameAttribute)GetType().GetCustomAttributes(typeof(ServedClassNameAttribute), false)[0]).DisplayName;
            // Captured before ReadProfile replaces LogFilePath with the stored value.
            logPathDefault = traceLogger.LogFilePath;

            ReadProfile(); // Read device configuration from the ASCOM Profile store

            LogMessage("ObservingConditions", "Starting initialisation");

            // The Connected setter only starts a connection from NotConnected, so this starting
            // value lets the first connect go ahead.
            connectionState = ConnectionState.NotConnected; // Initialise connected to false

            LogMessage("ObservingConditions", "Completed initialisation");
        }


        /// <summary>
        /// Displays the Setup Dialog form.
        /// If the user clicks the OK button to dismiss the form, then
        /// the new settings are saved, otherwise the old values are reloaded.
        /// THIS IS THE ONLY PLACE WHERE SHOWING USER INTERFACE IS ALLOWED!
        /// </summary>
        public void SetupDialog()
        {
            // The form is given the same logger, and the using block disposes it. Only an OK
            // result calls WriteProfile; any other result leaves the Profile store untouched.
            using (SetupDialogForm F = new SetupDialogForm(traceLogger))
            {
                if (F.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    WriteProfile(); // Persist device configuration values to the ASCOM Profile store
                }
            }
        }

        /// <summary>
        /// Each entry names a command text and, after the arrow, the method that handles it. Action
        /// itself rejects every name.
        /// </summary>
        public ArrayList SupportedActions
        {
            get
            {
                LogMessage("SupportedActions Get", "Returning list of supported actions:");
                List<string> Actions = new List<string>
                {
                    "GetPressure -> CommandString",
                    "GetTemperature -> CommandString",
                    "GetHumidity -> CommandString",
                    "GetDewpoint -> CommandString",
                    "GetTemperatureOffset -> CommandString",
                    "GetPressureOffset -> CommandString",
                    "GetHumidityOffset -> CommandString",
                    "SetTemperatureOffset -> CommandBlind",
                    "SetPressureOffset -> CommandBlind",
                    "SetHumidityOffset -> CommandBlind",
                    "GetCalibrationData -> CommandBlind",
                    "GetFirmwareVersion -> CommandString",
                    "GetGPSLatitude -> CommandString",
                    "GetGPSLongitude -> CommandString",
                    "GetGPSAltitude -> CommandString",
                    "GetSendGPSDataToMount",
                    "GetSendMeteoDataToMount",
                    "SetSendGPSDataToMount -> CommandBlind",
                    "SetSendMeteoDataToMount -> CommandBlind",
                    "GetSattelitesUsed",
                    "GetGPSFixType -> CommandString",
                    "GetGPSUTC -> CommandString",
                    "GetDeviceType -> CommandBlind",

                    "RebootDevice -> CommandBlind",
                    "RebootGPS -> CommandBlind",
                    "GPSOff -> CommandBlind",
                    "GPSOn -> CommandBlind",
                    "Pulse -> CommandBlind",
                };

                // Each entry is logged on its own line under the same identifier.
                Actions.ForEach(a => LogMessage("SupportedActions Get", a));

                // Copied into an ArrayList, the type this interface member returns.
                return new ArrayList(Actions);
            }
        }

        /// <summary>
        /// Rejects every action name: it logs the name and parameters, then throws
        /// ActionNotImplementedException.
        /// </summary>
        public string Action(string actionName, string actionParameters)
        {
            LogMessage("", "Action {0}, parameters {1} not implemented", actionName, actionParameters);
            throw new ASCOM.ActionNotImplementedException("Action " + actionName + " is not implemented by this driver");
        }

        /// <summary>
        /// With raw true the text goes to the device unchanged. Otherwise an optional number is
        /// parsed from between the first comma and the first '*'. The first known name the text
        /// contains picks the device command.
        /// </summary>
        public void CommandBlind(string command, bool raw)
        {
            CheckConnected("CommandBlind");
            
            LogMessage("CommandBlind", "Command: {0}, raw: {1}", command, raw);

            
            if (raw)
            {
                SharedResources.SendCommandToDevice(command);
                return;
            }
            // Worked example: for "SetTemperatureOffset,1.5*" the comma is at index 20, so the
            // payload starts at 21. The '*' is at 24, which gives the substring "1.5".
            var payloadStart = command.IndexOf(',') + 1;
            var payloadEnd = command.IndexOf('*');

            // With no comma or no '*', the value stays 0. Commands such as "RebootDevice"
            // therefore need no payload.
            var value = 0M;
            if (payloadStart > 0 && payloadEnd > 0)
            {
                // Parsing uses the invariant culture, so '.' is the decimal mark. If the payload
                // does not parse, the method returns and nothing is sent to the device.
                if (!decimal.TryParse(command.Substring(payloadStart, payloadEnd - payloadStart), NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                {
                    return;
                }
            }

            // Checks run in order and the first Contains match wins. Text matching none of the
            // names falls through and sends nothing, with no error.
            if (command.Contains("SetTemperatureOffset"))
            {
                SharedResources.SendCommandToDevice(CommonCommands.SetTemperatureCalibration.GetCommand((double)value));
                return;
            }
            if (command.Contains("SetPressureOffset"))
            {
                SharedResources.SendCommandToDevice(CommonCommands.SetPressureCalibration.GetCommand((double)value));
                return;
            }
            if (command.Contains("SetHumidityOffset"))
            {
                SharedResources.SendCommandToDevice(CommonCommands.SetHumidityCalibration.GetCommand((double)value));
                return;
            }
            if (command.Contains("GetCalibrationData"))
            {
                SharedResources.SendCommandToDevice(CommonCommands.GetCalibrationValues.GetCommand());
                return;
            }
            if (command.Contains("SetSendGPSDataToMount"))
            {
                // The decimal-to-int cast truncates toward zero, so a payload of "1.9" sends 1.
                SharedResources.SendCommandToDevice(new DeviceCommand("mg").GetCommand((int)value));
                return;
            }
            if (command.Contains("SetSendMeteoDataToMount"))
            {
                SharedResources.SendCommandToDevice(new DeviceCommand("mm").GetCommand((int)value));
                return;
            }
            if (command.Contains("RebootDevice"))
            {
                SharedResources.SendCommandToDevice(new DeviceCommand("reboot").GetCommand());
                return;
            }
            if (command.Contains("RebootGPS"))
            {
                SharedResources.SendCommandToDevice(new DeviceCommand("rebootgps").GetCommand());
                return;
            }
            if (command.Contains("GPSOff"))
            {
                SharedResources.SendCommandToDevice(new DeviceCommand("gpsoff").GetCommand());
                return;
            }
            if (command.Contains("GPSOn"))
            {
                SharedResources.SendCommandToDevice(new DeviceCommand("gpson").GetCommand());
                return;
            }
            if (command.Contains("Pulse"))
            {
                // The payload goes to the device as a double; with no payload it is 0.
                SharedResources.SendCommandToDevice(new DeviceCommand("pulse").GetCommand((double)value));
                return;
            }
        } // CommandBlind

        /// <summary>
        /// Checks the connection first, so a disconnected caller gets NotConnectedException rather
        /// than MethodNotImplementedException.
        /// </summary>
        public bool CommandBool(string command, bool raw)
        {
            CheckConnected("CommandBool");
            throw new ASCOM.MethodNotImplementedException("CommandBool");
        } // CommandBool

        /// <summary>
        /// The raw flag is ignored. Each answer comes from values already cached in
        /// SharedResources, not from a new device query. The first Contains match in the order
        /// below wins.
        /// </summary>
        public string CommandString(string command, bool raw)
        {
            CheckConnected("CommandString");
            
            LogMessage("CommandString", "Command: {0}, raw: {1}", command, raw);

            // The offset checks must come before GetTemperature, GetPressure and GetHumidity,
            // because "GetTemperatureOffset" also contains "GetTemperature". If they came later,
            // the reading would be returned instead of the offset.
            if (command.Contains("GetTemperatureOffset"))
            {
                // Format "0.0" keeps one decimal place, for example 0.25 gives "0.3". It uses the
                // current culture's decimal separator, unlike the invariant parsing in
                // CommandBlind.
                return SharedResources.TemperatureOffset.ToString("0.0");
            }
            if (command.Contains("GetPressureOffset"))
            {
                return SharedResources.PressureOffset.ToString("0.0");
            }
            if (command.Contains("GetHumidityOffset"))
            {
                return SharedResources.HumidityOffset.ToString("0.0");
            }
            if (command.Contains("GetFirmwareVersion"))
            {
                return SharedResources.DeviceFirmware;
            }

            if (command.Contains("GetPressure"))
            {
                return SharedResources.Pressure.ToString("0.0");
            }
            if (command.Contains("GetTemperature"))
            {
                return SharedResources.Temperature.ToString("0.0");
            }
            if (command.Contains("GetHumidity"))
            {
                return SharedResources.Humidity.ToString("0.0");
            }
            if (command.Contains("GetDewpoint"))
            {
                return SharedResources.Dewpoint.ToString("0.0");
            }
            
            // GPS values are returned exactly as stored, with no formatting applied here.
            if (command.Contains("GetGPSLatitude"))
            {
                return SharedResources.Latitude;
            }
            if (command.Contains("GetGPSLongitude"))
            {
                return SharedResources.Longitude;
            }
            if (command.Contains("GetGPSAltitude"))
            {
                return SharedResources.Altitude;
            }
            if (command.Contains("GetSattelitesUsed"))
            {
                return SharedResources.SatellitesUsed;
            }
            if (command.Contains("GetGPSFixType"))
            {
                return SharedResources.FixType;
            }
            if (command.Contains("GetGPSUTC"))
            {
                return SharedResources.UTCTime;
            }
            // Two command spellings are accepted. The bool becomes "True" or "False".
            if (command.Contains("GetGPSToMount") || command.Contains("GetSendGPSDataToMount"))
            {
                return SharedResources.SendGPSToMount.ToString();
            }
            if (command.Contains("GetMeteoToMount") || command.Contains("GetSendMeteoDataToMount"))
            {
                return SharedResources.SendMeteoToMount.ToString();
            }
            if (command.Contains("GetDeviceType"))
            {
                return SharedResources.GetConnectedDeviceType();
            }

            // Text that matches none of the names above ends here, and the exception message
            // includes it.
            throw new InvalidValueException($"The command '{command}' is unknown");
        } // CommandString

        /// <summary>
        /// The logger is set to null here, so no member that logs may be called after Dispose.
        /// </summary>
        public void Dispose()
        {
            traceLogger.Enabled = false;
            traceLogger.Dispose();
            traceLogger = null;
        }

        /// <summary>
        /// The getter goes through IsConnected, which may move connectionState to Connected as a
        /// side effect.
        /// </summary>
        public bool Connected
        {
            get
            {
                LogMessage("Connected", "Get {0}", IsConnected);
                return IsConnected;
            }
            set
            {
                LogMessage("Connected Set", value ? $"Connecting to port {comPort}" : $"Disconnecting from port {comPort}");
                if (value)
                {
                    // A connect request while TryingToConnect or Connected does nothing, so
                    // repeated calls do not open the port twice.
                    if (!ConnectionState.NotConnected.Equals(connectionState))
                    {
                        return;
                    }
                    // Marked TryingToConnect before the call. The state becomes Connected only
                    // later, when IsConnected sees SharedResources report a connection.
                    connectionState = ConnectionState.TryingToConnect;
                    try
                    {
                        SharedResources.Connect(comPort);
                    }
                    catch
                    {
                        // Reset so the guard above does not block a later retry. A bare throw
                        // keeps the original exception and its stack trace.
                        connectionState = ConnectionState.NotConnected;
                        throw;
                    }
                }
                else
                {
                    // Disconnect resets the state first and always calls
                    // SharedResources.Disconnect, whatever the previous state was.
                    connectionState = ConnectionState.NotConnected;
                    SharedResources.Disconnect();
                }
            }
        }

        public string Description
        {
            get
            {
                LogMessage("Description Get", driverDescription);
                return driverDescription;
            }
        }

        public string DriverInfo
        {
            get
            {
                Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                string driverInfo = driverDescription + ". Version: " +  String.Format(CultureInfo.InvariantCulture, "{0}.{1}", version.Major, version.Minor);
                LogMessage("DriverInfo Get", driverInfo);
                return driverInfo;
            }
        }

        public string DriverVersion
        {
            get
            {
                Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                string driverVersion = String.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", version.Major, version.Minor, version.Build);
                LogMessage("DriverVersion Get", driverVersion);
                return driverVersion;
            }
        }

        public short InterfaceVersion
        {
            // set by the driver wizard
            get
            {
                LogMessage("InterfaceVersion Get", "1");
                // Always reports interface version 1.
                return Convert.ToInt16("1");
            }
        }

        public string Name
        {
            get
            {
                LogMessage("Name Get", driverName);
                return driverName;
            }
        }

        /// <summary>
        /// Only instantaneous readings are offered, so the period is always 0. Setting any other
        /// value throws InvalidValueException.
        /// </summary>
        public double AveragePeriod
        {
            get
            {
                LogMessage("AveragePeriod", "get - 0");
                return 0.0;
            }
            set
            {
                LogMessage("AveragePeriod", "set - {0}", value);
                if (value != 0)
                    throw new ASCOM.InvalidValueException("AveragePeriod", value.ToString(), "0 only");
            }
        }
        public double CloudCover
        {
            get
            {
                LogMessage("CloudCover", "get - not implemented");
                throw new ASCOM.PropertyNotImplementedException("CloudCover", false);
            }
        }
        /// <summary>
        /// The weather getters do not check the connection; they return whatever value
        /// SharedResources currently holds.
        /// </summary>
        public double DewPoint
        {
            get
            {
                var dewPoint = SharedResources.Dewpoint;

                LogMessage("DewPoint", "get {0}", dewPoint);
                return dewPoint;
            }
        }
        public double Humidity
        {
            get
            {
                var humidity = SharedResources.Humidity;
                
                LogMessage("Humidity", "get {0}", humidity);
                return humidity;
            }
        }

        public double Pressure
        {
            get
            {
                var pressure = SharedResources.Pressure;

                LogMessage("Pressure", "get {0}", pressure);
                return pressure;
            }
        }
        public double RainRate
        {
            get
            {
                LogMessage("RainRate", "get - not implemented");
                throw new ASCOM.PropertyNotImplementedException("RainRate", false);
            }
        }
        /// <summary>
        /// Sends the device command named takereading. Unlike the Command methods, it does not
        /// check the connection first.
        /// </summary>
        public void Refresh()
        {
            LogMessage("Refresh", $"Refreshing sensor data");
            SharedResources.SendCommandToDevice(new DeviceCommand("takereading").GetCommand());
        }

        /// <summary>
        /// The name is trimmed and lowercased before comparing, so " Humidity " matches. A null
        /// name fails at Trim with NullReferenceException.
        /// </summary>
        public string SensorDescription(string propertyName)
        {
            if (propertyName.Trim().ToLowerInvariant() == "averageperiod")
            {
                return "Average period in hours, immediate values are only available";
            }
            if (propertyName.Trim().ToLowerInvariant() == "dewpoint" ||
                propertyName.Trim().ToLowerInvariant() == "humidity" ||
                propertyName.Trim().ToLowerInvariant() == "pressure" ||
                propertyName.Trim().ToLowerInvariant() == "temperature")
            {
                LogMessage("SensorDescription", "{0}", propertyName);
                return "MGBox uses a Bosch BME280 sensor";

            }
            // Standard ASCOM sensor names that this hardware lacks throw
            // MethodNotImplementedException. Any other name throws InvalidValueException.
            if (propertyName.Trim().ToLowerInvariant() == "cloudcover" ||
                propertyName.Trim().ToLowerInvariant() == "rainrate" ||
                propertyName.Trim().ToLowerInvariant() == "skybrightness" ||
                propertyName.Trim().ToLowerInvariant() == "skyquality" ||
                propertyName.Trim().ToLowerInvariant() == "skytemperature" ||
                propertyName.Trim().ToLowerInvariant() == "starfwhm" ||
                propertyName.Trim().ToLowerInvariant() == "winddirection" ||
                propertyName.Trim().ToLowerInvariant() == "windgust" ||
                propertyName.Trim().ToLowerInvariant() == "windspeed")
            {
                LogMessage("SensorDescription", "Property " + propertyName + " is not implemented");
                throw new ASCOM.MethodNotImplementedException("SensorDescription - Property " + propertyName + " is not implemented");
            }

            LogMessage("SensorDescription", "Invalid sensor name: " + propertyName);
            throw new ASCOM.InvalidValueException("SensorDescription - Invalid property name: " + propertyName);
        }

        public double SkyBrightness
        {
            get
            {
                LogMessage("SkyBrightness", "get - not implemented");
                throw new ASCOM.PropertyNotImplementedException("SkyBrightness", false);
            }
        }
        public double SkyQuality
        {
            get
            {
                LogMessage("SkyQuality", "get - not implemented");
                throw new ASCOM.PropertyNotImplementedException("SkyQuality", false);
            }
        }
        public double StarFWHM
        {
            get
            {
                LogMessage("StarFWHM", "get - not implemented");
                throw new ASCOM.PropertyNotImplementedException("StarFWHM", false);
            }
        }
        public double SkyTemperature
        {
            get
            {
                LogMessage("SkyTemperature", "get - not implemented");
                throw new ASCOM.PropertyNotImplementedException("SkyTemperature", false);
            }
        }
        public double Temperature
        {
            get
            {
                var temperature = SharedResources.Temperature;

                LogMessage("Temperature", "get {0}", temperature);
                return temperature;
            }
        }
        /// <summary>
        /// The four sensor readings share one timestamp, LastPXDRUpdateTime, and an empty or
        /// whitespace name asks for that same timestamp. The result is the seconds elapsed since
        /// then, for example 12:00:00 to 12:00:05.5 gives 5.5. It is -1 while no update has been
        /// recorded (DateTime.MinValue).
        /// </summary>
        public double TimeSinceLastUpdate(string propertyName)
        {
            LogMessage("TimeSinceLastUpdate", "Property: {0}", propertyName);
            if (!string.IsNullOrWhiteSpace(propertyName))
            {
                if (propertyName.Trim().ToLowerInvariant() == "dewpoint" ||
                    propertyName.Trim().ToLowerInvariant() == "humidity" ||
                    propertyName.Trim().ToLowerInvariant() == "pressure" ||
                    propertyName.Trim().ToLowerInvariant() == "temperature")
                {
                    LogMessage("TimeSinceLastUpdate", "{0}", propertyName);

                    if (SharedResources.LastPXDRUpdateTime.Equals(DateTime.MinValue))
                    {
                        return -1.0;
                    }
                    return DateTime.Now.Subtract(SharedResources.LastPXDRUpdateTime).TotalSeconds;
                }
                // Here averageperiod counts as not implemented, whereas SensorDescription returns
                // a text for it.
                if (propertyName.Trim().ToLowerInvariant() == "averageperiod" ||
                    propertyName.Trim().ToLowerInvariant() == "cloudcover" ||
                    propertyName.Trim().ToLowerInvariant() == "rainrate" ||
                    propertyName.Trim().ToLowerInvariant() == "skybrightness" ||
                    propertyName.Trim().ToLowerInvariant() == "skyquality" ||
                    propertyName.Trim().ToLowerInvariant() == "skytemperature" ||
                    propertyName.Trim().ToLowerInvariant() == "starfwhm" ||
                    propertyName.Trim().ToLowerInvariant() == "winddirection" ||
                    propertyName.Trim().ToLowerInvariant() == "windgust" ||
                    propertyName.Trim().ToLowerInvariant() == "windspeed")
                {
                    LogMessage("TimeSinceLastUpdate", "Property " + propertyName + " is not implemented");
                    throw new ASCOM.MethodNotImplementedException("TimeSinceLastUpdate - Property " + propertyName + " is not implemented");
                }

                LogMessage("TimeSinceLastUpdate", "Invalid sensor name: " + propertyName);
                throw new ASCOM.InvalidValueException("TimeSinceLastUpdate - Invalid property name: " + propertyName);
            }

            // Used when no property name is given: it reports the age of the latest update of any
            // sensor.
            if (SharedResources.LastPXDRUpdateTime.Equals(DateTime.MinValue))
            {
                return -1.0;
            }
            return DateTime.Now.Subtract(SharedResources.LastPXDRUpdateTime).TotalSeconds;
        }
        public double WindDirection
        {
            get
            {
                LogMessage("WindDirection", "get - not implemented");
                throw new ASCOM.PropertyNotImplementedException("WindDirection", false);
            }
        }
        public double WindGust
        {
            get
            {
                LogMessage("WindGust", "get - not implemented");
                throw new ASCOM.PropertyNotImplementedException("WindGust", false);
            }
        }
        public double WindSpeed
        {
            get
            {
                LogMessage("WindSpeed", "get - not implemented");
                throw new ASCOM.PropertyNotImplementedException("WindSpeed", false);
            }
        }

        #region Private properties and methods
        // here are some useful properties and methods that can be used as required
        // to help with driver development

        /// <summary>
        /// Returns true if there is a valid connection to the driver hardware
        /// </summary>
        private bool IsConnected
        {
            // When SharedResources reports a connection, this getter moves the state to Connected.
            // It never moves it back; only the Connected setter resets it to NotConnected.
            get
            {
                bool isConnected = SharedResources.IsConnected();
                if (isConnected && !ConnectionState.Connected.Equals(connectionState))
                {
                    connectionState = ConnectionState.Connected;
                }
                return isConnected;
            }
        }

        /// <summary>
        /// Use this function to throw an exception if we aren't connected to the hardware
        /// </summary>
        /// <param name="message"></param>
        private void CheckConnected(string message)
        {
            // The caller's name becomes the exception message, which shows which member was called
            // while disconnected.
            if (!IsConnected)
            {
                throw new ASCOM.NotConnectedException(message);
            }
        }

        /// <summary>
        /// Read the device configuration from the ASCOM Profile store
        /// </summary>
        internal void ReadProfile()
        {
            // Each GetValue returns the given default when the driver has no stored value under
            // that name.
            using (Profile driverProfile = new Profile() { DeviceType = "ObservingConditions" })
            {
                // Reads back the "True" or "False" text that WriteProfile stores.
                traceLogger.Enabled = Convert.ToBoolean(driverProfile.GetValue(driverID, traceStateProfileName, string.Empty, traceStateDefault));
                comPort = driverProfile.GetValue(driverID, comPortProfileName, string.Empty, comPortDefault);
                traceLogger.LogFilePath = driverProfile.GetValue(driverID, logPathProfileName, string.Empty, logPathDefault);
            }
        }

        /// <summary>
        /// Write the device configuration to the  ASCOM  Profile store
        /// </summary>
        internal void WriteProfile()
        {
            using (Profile driverProfile = new Profile() { DeviceType = "ObservingConditions" })
            {
                driverProfile.WriteValue(driverID, traceStateProfileName, traceLogger.Enabled.ToString());
                // With a null port nothing is written, so any previously stored port stays in
                // place.
                if (comPort != null)
                {
                    driverProfile.WriteValue(driverID, comPortProfileName, comPort.ToString());
                }
                driverProfile.WriteValue(driverID, logPathProfileName, traceLogger.LogFilePath);
            }
        }

        /// <summary>
        /// Log helper function that takes formatted strings and arguments
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="message"></param>
        /// <param name="args"></param>
        internal void LogMessage(string identifier, string message, params object[] args)
        {
            // The message is a composite format string, so callers pass values as args rather than
            // joining them into the text.
            string msg = string.Format(message, args);
            traceLogger.LogMessage(identifier, msg);
        }
        #endregion
    }
}
