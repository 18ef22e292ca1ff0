using ASCOM.DeviceInterface;
using System;
using System.IO;
using System.Threading;

namespace ASCOM.MGBox.Example
{
    /// <summary>
    /// Does what an ASCOM client does with the MGBox ObservingConditions driver: connect, read, disconnect.
    ///     MGBox.Example.exe [--setup]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // The driver's own log lines go to the console too: keep this program's output apart
            TextWriter output = Console.Out;
            Console.SetOut(TextWriter.Null);

            IObservingConditions driver = new ObservingConditions();
            if (Array.IndexOf(args, "--setup") >= 0)
            {
                driver.SetupDialog();
            }
            driver.Connected = true;
            // Polls every 100 ms for at most 300 rounds, about 30 seconds. Connected is tested
            // first so CommandString, which throws while not connected, is reached only once the
            // link is up.
            for (int i = 0; i < 300 && !(driver.Connected && driver.CommandString("GetFirmwareVersion", false).StartsWith("V") && driver.CommandString("GetGPSFixType", false) != string.Empty && driver.CommandString("GetDeviceType", false) != "None"); i++)
            {
                Thread.Sleep(100);
            }
            // After the wait, only the link decides the exit code. Firmware, GPS or device type
            // may still be unreported.
            if (!driver.Connected)
            {
                output.WriteLine("No device found");
                return 1;
            }

            output.WriteLine("Description:          " + driver.Description);
            output.WriteLine("DriverInfo:           " + driver.DriverInfo);
            output.WriteLine("Temperature:          " + driver.Temperature);
            output.WriteLine("Humidity:             " + driver.Humidity);
            output.WriteLine("Pressure:             " + driver.Pressure);
            output.WriteLine("DewPoint:             " + driver.DewPoint);
            foreach (string command in new[] { "GetTemperatureOffset", "GetPressureOffset", "GetHumidityOffset", "GetFirmwareVersion",
                "GetGPSLatitude", "GetGPSLongitude", "GetGPSAltitude", "GetGPSFixType", "GetGPSUTC", "GetDeviceType" })
            {
                // The -22 alignment left-aligns the label in a 22-character field, matching the
                // labels above.
                output.WriteLine($"{command + ":",-22}{driver.CommandString(command, false)}");
            }
            // Disconnect before Dispose. Dispose drops the trace logger, and the Connected setter
            // logs.
            driver.Connected = false;
            driver.Dispose();
            return 0;
        }
    }
}
