/*
 * Label that, when double-clicked while a device is connected, asks for a calibration offset
 * prefilled from its own text and queues the matching device command. DeviceCommand and OffsetType
 * must be set before use.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Norvetor.Common.Device;
using Norvetor.Common.Device.DeviceCommands;
using Norvetor.Common.Factories;
using Norvetor.Common.LoggerUtility;
using Norvetor.Common.Utilities;

namespace Norvetor.Common.UI
{
    internal class OffsetLabel : NorvetorLabel
    {
        internal DeviceCommand DeviceCommand { get; set; }

        internal OffsetType OffsetType { get; set; }

        internal OffsetLabel()
        {
            this.MouseDoubleClick += EnterOffsetValue;
        }

        private static string GetDescription(DeviceCommand command)
        {
            // Any command other than the three calibration setters gives an empty description,
            // which only affects the log text.
            return command.Equals(CommonCommands.SetTemperatureCalibration) ? "temperature" :
                command.Equals(CommonCommands.SetHumidityCalibration) ? "humiditiy" :
                command.Equals(CommonCommands.SetPressureCalibration) ? "pressure" : string.Empty;
        }

        private void EnterOffsetValue(object sender, MouseEventArgs e)
        {
            // With no connection, nothing is shown and nothing is queued.
            if (!SingletonFactory<DataProvider>.GetInstance().IsConnected())
            {
                return;
            }

            InputDialog dialog = new InputDialog(this.OffsetType.GetDescriptionFromEnum(), this.GetNumbers());
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // For example, an entered offset of -1.5 reaches GetCommand as -15.0.
                Logger.LogInfo($"Applying new calibration setting, {GetDescription(this.DeviceCommand)}: {dialog.GetOffset()}", LogCategory.General);
                //Command requires an integer so shift the decimal right once.
                SingletonFactory<CommandQueue>.GetInstance().AddCommand(this.DeviceCommand.GetCommand(dialog.GetOffset() * 10.0));
            }
        }

        private string GetNumbers()
        {
            // Keeps digits, dots and minus signs only, so "Offset: -1.5 C" becomes "-1.5".
            return new string(this.Text.Where(p => Char.IsDigit(p) || '.'.Equals(p) || '-'.Equals(p)).ToArray());
        }
    }
}
