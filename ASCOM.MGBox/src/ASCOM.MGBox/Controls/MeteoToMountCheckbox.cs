/*
 * Checkbox that mirrors and controls the device's send-meteo-data-to-mount setting. A change to
 * its checked state queues device command "mm" on the CommandQueue instance from SingletonFactory,
 * with argument 1 when checked and 0 when cleared. Incoming PCALDto updates set its display from
 * SendMeteoToMount.
 */
using Norvetor.Common.Device;
using Norvetor.Common.Device.DeviceCommands;
using Norvetor.Common.Factories;
using Norvetor.Common.UI;
using System;
using System.Windows.Forms;

namespace ASCOM.MGBox
{
    public class MeteoToMountCheckbox : NorvetorCheckBox
    {
        public MeteoToMountCheckbox() : base()
        {
            label = "Send Meteo Data to Mount";
        }

        protected override void CheckedStateChanged(object sender, EventArgs e)
        {
            lastClick = DateTime.Now;
            var command = new DeviceCommand("mm");
            SingletonFactory<CommandQueue>.GetInstance().AddCommand(command.GetCommand(Checked ? 1 : 0));
        }

        protected override void UpdateCheckboxState(PCALDto dto)
        {
            if (InvokeRequired)
            {
                // Updates can arrive off the UI thread, so the state change is posted to the
                // control's thread with BeginInvoke, and this call returns without waiting.
                BeginInvoke(new MethodInvoker(() => SetCheckboxState(dto.SendMeteoToMount)));
                return;
            }
            SetCheckboxState(dto.SendMeteoToMount);
        }
    }
}
