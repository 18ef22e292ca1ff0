/*
 * Flashes firmware onto a connected device by running the avrdude tool, blocking the calling
 * thread until it finishes. StartUpdate sets the order of steps. It shows a warning the user may
 * cancel, then writes avrdude, its config and the USB library from embedded resources to the temp
 * folder. It stops the data provider and disconnects the device, then runs avrdude with arguments
 * built from the device type's attributes. Finally it reports the result in a message box, deletes
 * the tools and the firmware file, and restarts the provider's device search.
 */
namespace Norvetor.Common.Update {
    #region

    using Device;
    using Device.UpdateInformation;
    using Factories;
    using Properties;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Utilities;

    #endregion

    internal class DeviceFirmwareUpdater {
        #region Constants

        /// <summary>
        /// Shown before anything is changed, with OK and Cancel choices.
        /// </summary>
        internal static readonly string WarningDoNotInterruptMessage = "Warning:" + Environment.NewLine +
                                                                       Environment.NewLine +
                                                                       "DO NOT interrupt the Firmware update process! Doing so may cause your device to not function properly anymore.";
        #endregion

        #region Fields

        private static readonly string AVRDudeConf = Path.Combine(Path.GetTempPath(), "avrdude.conf");

        private static readonly string AVRDudeExe = Path.Combine(Path.GetTempPath(), "avrdude.exe");

        private static readonly string AVRDudeProcessName = "avrdude.exe";

        private static readonly string Error = "Error";

        private static readonly string FWUpdateFailed = "Error during Firmware update";

        private static readonly string FWUpdateSuccess = "Firwmare updated successfully";

        private static readonly string Info = "Info";

        private static readonly string LibUSB = Path.Combine(Path.GetTempPath(), "libusb0.dll");

        #endregion

        #region Properties

        private string DevicePort {
            get;
            set;
        }

        private DeviceType DeviceType {
            get;
            set;
        }

        private string FirmwarePath {
            get;
            set;
        }

        #endregion

        #region Constructors

        internal DeviceFirmwareUpdater(string fwpath, DeviceType type, string devicePort) {
            this.FirmwarePath = fwpath;
            this.DeviceType = type;
            this.DevicePort = devicePort;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Disconnecting comes before avrdude runs, so the data provider is not using the device
        /// while it is written. An exception in any later step skips cleanup and the restarted
        /// search.
        /// </summary>
        internal void StartUpdate() {
            // Only Cancel aborts, and it does so before anything is written or disconnected.
            if (WarningDoNotInterrupt() == DialogResult.Cancel) {
                return;
            }

            this.ExtractAVRDude();

            this.DisconnectDevice();

            this.StartProcess();

            this.Cleanup();

            SingletonFactory<DataProvider>.GetInstance().StartSearch();
        }

        /// <summary>
        /// The file at FirmwarePath is deleted too, so callers must not expect it to remain.
        /// File.Delete does not throw for files that are already missing.
        /// </summary>
        private void Cleanup() {
            File.Delete(AVRDudeExe);
            File.Delete(AVRDudeConf);
            File.Delete(LibUSB);
            File.Delete(this.FirmwarePath);
        }

        private void DisconnectDevice() {
            SingletonFactory<DataProvider>.GetInstance().StopSearch();
            SingletonFactory<DataProvider>.GetInstance().DisconnectDevice();
            // Gives the disconnect a quarter second before avrdude is started.
            Thread.Sleep(250);
        }

        /// <summary>
        /// Overwrites any files already at these temp paths.
        /// </summary>
        private void ExtractAVRDude() {
            File.WriteAllBytes(AVRDudeExe, Resources.avrdudeexe);
            File.WriteAllBytes(AVRDudeConf, Resources.avrdudeconf);
            File.WriteAllBytes(LibUSB, Resources.libusb);
        }

        /// <summary>
        /// For port COM3 and baud 115200, the result reads -C"&lt;conf path&gt;" -v
        /// -p&lt;processor&gt; -carduino -P"COM3" -b115200 -D -Uflash:w:"&lt;firmware path&gt;":i.
        /// Quotes are stripped from the port so it stays one quoted argument, and a null port
        /// becomes empty. Baud rate and processor come from attributes on the DeviceType value.
        /// </summary>
        private string GetStartArguments(DeviceType deviceType) {
            string baudRate = deviceType.GetAttribute<BaudRateAttribute>().BaudRate;

            return "-C\"" + AVRDudeConf + "\" -v -p" + deviceType.GetAttribute<ProcessorTypeAttribute>().ProcessorType +
                   " -carduino -P\"" + (this.DevicePort ?? string.Empty).Replace("\"", string.Empty) + "\" -b" + baudRate + " -D -Uflash:w:\"" + this.FirmwarePath +
                   "\":i";
        }

        private void StartProcess() {
            var p = Process.Start(new ProcessStartInfo(AVRDudeExe) { Arguments = this.GetStartArguments(this.DeviceType) });
            p.WaitForExit();
            // Even after the started process exits, this keeps waiting while any process by the
            // avrdude name is listed.
            this.WaitUntilFinished();

            // Exit code 0 counts as success; any other code shows the error message.
            if (p.ExitCode == 0) {
                MessageBox.Show(FWUpdateSuccess, Info, MessageBoxButtons.OK, MessageBoxIcon.None,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            } else {
                MessageBox.Show(FWUpdateFailed, Error, MessageBoxButtons.OK, MessageBoxIcon.None,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            p.Dispose();
        }

        /// <summary>
        /// Polls once a second and returns only when no process with that name is found, whoever
        /// started it.
        /// </summary>
        private void WaitUntilFinished() {
            while (true) {
                Process[] processList = Process.GetProcessesByName(AVRDudeProcessName);

                if (processList.Length == 0) {
                    Console.WriteLine("AVRDude finished");
                    break;
                }

                Console.WriteLine("AVRDude still updating");
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Cancel is the default button, so pressing Enter aborts the update.
        /// </summary>
        private DialogResult WarningDoNotInterrupt() {
            return MessageBox.Show(WarningDoNotInterruptMessage, "Warning", MessageBoxButtons.OKCancel,
                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
        }

        #endregion
    }
}
