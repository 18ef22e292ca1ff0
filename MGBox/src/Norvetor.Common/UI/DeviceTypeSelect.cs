/*
 * Fills a combo box with device types and selects the current one, picking the list from the
 * product name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Norvetor.Common.Device;
using Norvetor.Common.Utilities;

namespace Norvetor.Common.UI
{
    internal class DeviceTypeSelect : NorvetorComboBox
    {
        internal void Init(DeviceType current)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // For an MBox product the only item is DeviceType.MBox, bound as a plain array, so
            // dict stays empty; otherwise every type above MBox is keyed by enum name and shown by
            // its description.
            if (Application.ProductName.Contains("MBox"))
            {
                this.DataSource = Enum.GetValues(typeof(DeviceType)).Cast<DeviceType>().Where(d => d.Equals(DeviceType.MBox)).ToArray();
            }
            else
            {
                Enum.GetValues(typeof(DeviceType)).Cast<DeviceType>().Where(d => d > DeviceType.MBox).ToList().ForEach(e =>
                {
                    dict.Add(e.ToString(), e.GetDescriptionFromEnum());
                });

                this.DisplayMember = "Value";
                this.ValueMember = "Key";
                this.DataSource = new BindingSource(dict, null);
            }

            // An empty dict means the enum value is selected directly; otherwise the pair whose
            // key parses back to current is selected, or a default pair if none matches.
            this.SelectedItem = dict.Count == 0 ? (object)current : dict.SingleOrDefault(p => Enum.Parse(typeof(DeviceType), p.Key).Equals(current));
        }
    }
}
