/*
 * Drives the serial path end to end: a DeviceStandIn on a named port, DataProvider reading its
 * sentences, CommandQueue sending commands and CalibrationGuard applying calibrations, then an
 * OffsetLabel edited through its InputDialog. Results are read from published
 * DataProviderEventArgs, from the shared Logger and from device.Output, the text written to the
 * port. The singletons are started before the link is initialised. DataProvider is disposed in
 * finally, so it is released even when an assertion fails.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Norvetor.Common.Device;
using Norvetor.Common.Device.Calibration;
using Norvetor.Common.Device.DeviceCommands;
using Norvetor.Common.Eventing;
using Norvetor.Common.LoggerUtility;
using Norvetor.Common.UI;
using Xunit;

namespace MGBox.Tests
{
    public class SerialLinkTests
    {
        [Fact]
        public void TheStandInsSentencesArriveAndACalibrationComesBackInPCAL()
        {
            DeviceDataTests.Reset();
            var events = new List<DataProviderEventArgs>();
            using (var device = new DeviceStandIn("ttyUSB7"))
            {
                try
                {
                    CalibrationGuard.GetInstance().StartMonitoring();
                    DataProvider.GetInstance().Init(DataUnits.Metric, ConnectionMode.Serial, device.Port);
                    // Adding and reading both lock the list, so the consumer and the WaitFor
                    // checks never touch it at the same time.
                    EventRegistry.GetInstance().RegisterEventConsumer(typeof(DataProviderEventArgs), e => { lock (events) { events.Add((DataProviderEventArgs)e); } });

                    // The device must first be detected as an MGBoxV2 on the port, and the later
                    // waits rely on the link being up.
                    Assert.True(DeviceStandIn.WaitFor(() => DataProvider.GetInstance().GetConnectedDeviceType() == DeviceType.MGBoxV2, 20));
                    Assert.Equal(device.Port, DataProvider.GetInstance().GetConnectionPortName());
                    Assert.True(DeviceStandIn.WaitFor(() => { lock (events) { return events.Any(e => e.PXDRData != null && e.PXDRData.FirmwareVersion == "V2.4"); } }, 5));

                    // The Logger is shared across tests, so the count is taken as a baseline and
                    // the wait looks for any increase rather than a fixed total.
                    int applied = CalibrationsApplied();
                    CommandQueue.GetInstance().AddCommand(":calt,15*");
                    Assert.True(DeviceStandIn.WaitFor(() => CalibrationsApplied() > applied, 5));
                    Assert.True(DeviceStandIn.WaitFor(() => device.Output.Contains(":calt,15*"), 2));
                    // Besides the queued command, the device must also have received :calget*.
                    Assert.Contains(":calget*", device.Output);

                    var offset = new OffsetLabel { Text = "-0.5\u00B0C", OffsetType = OffsetType.Temperature, DeviceCommand = CommonCommands.SetTemperatureCalibration };
                    string entered = null;
                    // A WinForms Timer ticks on the UI message loop, so it can act while the
                    // dialog opened by the double-click runs its own loop. It stops once it has
                    // found and confirmed the dialog.
                    var confirm = new Timer { Interval = 100 };
                    confirm.Tick += (s, e) =>
                    {
                        var dialog = Application.OpenForms.OfType<InputDialog>().FirstOrDefault();
                        if (dialog != null)
                        {
                            confirm.Stop();
                            entered = dialog.Controls.Find("tbValue", true)[0].Text;
                            ((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick();
                        }
                    };
                    confirm.Start();
                    // OnMouseDoubleClick is protected, so it is called through reflection. The
                    // call returns only after the dialog is closed, which is why entered is
                    // already set on the next line.
                    typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(offset, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
                    Assert.Equal("-0.5", entered);
                    // The entered -0.5 is sent in tenths, as :calt,-5*.
                    Assert.True(DeviceStandIn.WaitFor(() => device.Output.Contains(":calt,-5*"), 3));
                }
                finally
                {
                    // This runs inside the using, so DataProvider lets go of the port before the
                    // device is disposed.
                    DataProvider.GetInstance().Dispose();
                }
            }
        }

        private static int CalibrationsApplied()
        {
            // Counts every log item carrying this text, in any category.
            return Logger.GetInstance().GetAllLogItems(false).Count(i => i.LogText.Contains("Calibration successfully applied"));
        }
    }
}
