/*
 * Opens the real MainForm with serial settings naming the port NoSuchPort, feeds it device
 * sentences through DeviceDataTests.Send and reads the resulting control texts by control name.
 * Open resets shared device data and Settings.Default before each form is built. Text pumps the
 * message loop before every read so that queued UI updates have reached the controls.
 */
using System.Windows.Forms;
using Norvetor.Common.Device;
using Norvetor.Common.LoggerUtility;
using Norvetor.Common.Properties;
using Norvetor.Common.UI;
using Xunit;

namespace MGBox.Tests
{
    public class MainFormTests
    {
        private static MainForm Open()
        {
            DeviceDataTests.Reset();
            // Settings.Default is shared across tests, so each value is set here rather than left
            // over from an earlier test.
            Settings.Default.connectionMode = ConnectionMode.Serial;
            Settings.Default.connectionPort = "NoSuchPort";
            Settings.Default.dataUnits = DataUnits.Metric;
            var form = new MainForm();
            form.Show();
            return form;
        }

        private static string Text(Form form, string name)
        {
            // Twenty DoEvents passes are a fixed budget for queued updates to reach the controls;
            // nothing waits on a condition.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
            }
            // Find searches child controls recursively, and an unknown name makes the [0] index
            // throw.
            return form.Controls.Find(name, true)[0].Text;
        }

        [Fact]
        public void SentencesShowTheirMeteoCalibrationAndGPSTexts()
        {
            using (var form = Open())
            {
                DeviceDataTests.Send("PXDR,P,101325,P,0,C,21.5,C,1,H,45.2,P,2,C,9.1,C,3,2.4");
                DeviceDataTests.Send("PCAL,P,12,T,15,H,30,M,0,G,1");
                DeviceDataTests.Send("GPGGA,123519.00,4807.0380,N,01131.0000,E,1,08,0.9,545.4,M,46.9,M,,");
                DeviceDataTests.Send("GPGSA,A,3,04,05,,,,,,,,,,,2.5,1.3,2.1");
                DeviceDataTests.Send("GPGSV,1,1,02,01,40,083,46,02,17,308,41");
                DeviceDataTests.Send("PGPS,M,0;1;2,C,1");

                Assert.Equal("21.5\u00B0C", Text(form, "lblTemperature"));
                // 101325 over 100 is 1013.25, which the form is expected to show as 1013.3hPa.
                Assert.Equal("1013.3hPa", Text(form, "lblPressure"));
                Assert.Equal("V2.4", Text(form, "lblFirmware"));
                // PCAL values are in tenths, so T,15 shows as 1.5°C and P,12 as 1.2hPa; the serial
                // test uses the same scale when -0.5 is sent as -5.
                Assert.Equal("1.5\u00B0C", Text(form, "olTemperature"));
                Assert.Equal("1.2hPa", Text(form, "olPressure"));
                // The GGA latitude 4807.0380 splits into 48 degrees and 7.0380 minutes.
                Assert.Equal("48\u00B0 7.0380' N", Text(form, "lblLatitude"));
                Assert.Equal("545.4m", Text(form, "lblAltitude"));
                Assert.Equal("3D", Text(form, "lblFix"));
                Assert.Equal("GPS and GLONASS", Text(form, "lblGPSMode"));
                // The GSV sentence lists two satellites, 01 and 02, so two rows are expected.
                Assert.Equal(2, ((ListView)form.Controls.Find("lvSatellites", true)[0]).Items.Count);
                form.Close();
            }
        }

        [Fact]
        public void UpdateWithNoTypeChosenLogsTheFault()
        {
            using (var form = Open())
            {
                // No update type is selected, so SelectedValue is null before the click.
                Assert.Null(((ComboBox)form.Controls.Find("dtsUpdateType", true)[0]).SelectedValue);
                ((Button)form.Controls.Find("btnUpdate", true)[0]).PerformClick();
                // The click must not throw out of the form; the ArgumentNullException is expected
                // only as a log entry under the Updater category.
                Assert.Contains(Logger.GetInstance().GetAllLogItems(false), i => i.Category == LogCategory.Updater && i.LogText.Contains("ArgumentNullException"));
                form.Close();
            }
        }

        [Fact]
        public void AChangedUnitShowsFahrenheit()
        {
            using (var form = Open())
            {
                ((UnitsSelect)form.Controls.Find("usUnits", true)[0]).SelectedItem = DataUnits.Imperial;
                DeviceDataTests.Send("PXDR,P,101325,P,0,C,20.0,C,1,H,45.2,P,2,C,9.1,C,3,2.4");
                // 20.0°C converts to 20 × 9/5 + 32 = 68.0°F.
                Assert.Equal("68.0\u00B0F", Text(form, "lblTemperature"));
                // Choosing a unit in the control also stores it in Settings.Default.
                Assert.Equal(DataUnits.Imperial, Settings.Default.dataUnits);
                form.Close();
            }
        }
    }
}
