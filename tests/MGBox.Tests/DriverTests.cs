/*
 * Runs the ASCOM ObservingConditions driver against the DeviceStandIn process. It connects through
 * the static comPort, reads values and command strings, and sends calibration, pulse and mount
 * commands. It also clicks the setup dialog's check box and checks the exception types for
 * unsupported sensors. The second test writes the profile, checks that a new driver reads back the
 * port and trace settings, and then restores the old values.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ASCOM;
using ASCOM.MGBox;
using Xunit;

namespace MGBox.Tests
{
    /// <summary>
    /// The ASCOM driver as a client uses it, on the device stand-in.
    /// </summary>
    public class DriverTests
    {
        [Fact]
        public void AConnectedDriverReadsTheDeviceAndSendsItsCommands()
        {
            DeviceDataTests.Reset();
            using (var device = new DeviceStandIn("ttyUSB8"))
            {
                var driver = new ObservingConditions();
                // Before Connected is set, commands throw NotConnectedException.
                Assert.Throws<NotConnectedException>(() => driver.CommandString("GetDeviceType", false));
                // comPort is static, so the setting applies to every driver instance.
                ObservingConditions.comPort = device.Port;
                driver.Connected = true;
                try
                {
                    // Allows up to 20 seconds for the connection and for the device to report its
                    // type and model.
                    Assert.True(DeviceStandIn.WaitFor(() => driver.Connected && driver.CommandString("GetDeviceType", false) == "MGBoxV2 Model 17-2", 20));
                    // Then waits for a first pressure reading and a 3D GPS fix.
                    Assert.True(DeviceStandIn.WaitFor(() => driver.TimeSinceLastUpdate("pressure") >= 0 && driver.CommandString("GetGPSFixType", false) == "3D", 5));
                    Assert.InRange(driver.Pressure, 1000, 1030);
                    Assert.Equal("V2.4", driver.CommandString("GetFirmwareVersion", false));

                    driver.CommandBlind("SetTemperatureOffset,15*", false);
                    // The offset goes out as :calt,15* and is read back as 1.5 once the device
                    // reports it.
                    Assert.True(DeviceStandIn.WaitFor(() => driver.CommandString("GetTemperatureOffset", false) == "1.5", 5));
                    var culture = Thread.CurrentThread.CurrentCulture;
                    // In de-DE the decimal separator is a comma, yet the device must still receive
                    // :calp,12* and :pulse,2.5*.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                    try
                    {
                        driver.CommandBlind("SetPressureOffset,12.0*", false);
                        driver.CommandBlind("Pulse,2.5*", false);
                    }
                    finally
                    {
                        // Restored in finally so later code runs in the original culture even
                        // after a failure.
                        Thread.CurrentThread.CurrentCulture = culture;
                    }
                    Assert.True(DeviceStandIn.WaitFor(() => device.Output.Contains(":calp,12*") && device.Output.Contains(":pulse,2.5*"), 5));
                    // With raw set to true, the text is sent exactly as given.
                    driver.CommandBlind(":mg,1*", true);
                    Assert.True(DeviceStandIn.WaitFor(() => driver.CommandString("GetGPSToMount", false) == "True", 5));
                    using (var setup = new SetupDialogForm(driver.traceLogger))
                    {
                        var gpsToMount = (CheckBox)setup.Controls.Find("gpsToMount", true)[0];
                        // DoEvents lets queued UI work run so the box can pick up the device's
                        // GPS-to-mount flag.
                        Assert.True(DeviceStandIn.WaitFor(() => { Application.DoEvents(); return gpsToMount.Checked; }, 3));
                        // OnClick is protected, so reflection raises the click a user would make;
                        // unticking the box must send :mg,0*.
                        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gpsToMount, new object[] { EventArgs.Empty });
                        Assert.True(DeviceStandIn.WaitFor(() => device.Output.Contains(":mg,0*"), 3));
                    }
                    // Refresh is expected to make the device take a new reading, seen as
                    // :takereading* in its output.
                    driver.Refresh();
                    Assert.True(DeviceStandIn.WaitFor(() => device.Output.Contains(":takereading*"), 3));
                    Assert.Contains(":calt,15*", device.Output);

                    // Wind speed is unsupported: CommandString throws InvalidValueException and
                    // SensorDescription throws MethodNotImplementedException.
                    Assert.Throws<InvalidValueException>(() => driver.CommandString("GetWindSpeed", false));
                    Assert.Throws<MethodNotImplementedException>(() => driver.SensorDescription("windspeed"));
                }
                finally
                {
                    driver.Connected = false;
                    // The DataProvider singleton is disposed too, so the next test starts without
                    // it.
                    Norvetor.Common.Device.DataProvider.GetInstance().Dispose();
                }
            }
        }

        [Fact]
        public void TheProfileKeepsThePortAndTheTraceState()
        {
            var driver = new ObservingConditions();
            string oldPort = ObservingConditions.comPort;
            // The old values are saved so that finally can write them back to the profile.
            bool oldTrace = driver.traceLogger.Enabled;
            string oldLogPath = driver.traceLogger.LogFilePath;
            string logFolder = Path.Combine(Path.GetTempPath(), "mgbox-trace-" + Guid.NewGuid());
            try
            {
                ObservingConditions.comPort = "/dev/ttyUSB3";
                driver.traceLogger.Enabled = true;
                driver.traceLogger.LogFilePath = logFolder;
                driver.WriteProfile();

                var another = new ObservingConditions();
                Assert.Equal("/dev/ttyUSB3", ObservingConditions.comPort);
                Assert.True(another.traceLogger.Enabled);
                Assert.Equal("MGBox Series Driver", another.Name);
                // With tracing on, reading Name is logged to a file in the new folder.
                Assert.Contains("Name Get", File.ReadAllText(Directory.GetFiles(logFolder)[0]));
            }
            finally
            {
                ObservingConditions.comPort = oldPort;
                driver.traceLogger.Enabled = oldTrace;
                driver.traceLogger.LogFilePath = oldLogPath;
                // Writing the profile again stores the original values.
                driver.WriteProfile();
            }
        }
    }
}
