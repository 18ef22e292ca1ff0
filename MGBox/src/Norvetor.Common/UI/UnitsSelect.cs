/*
 * Binds a combo box to every DataUnits value and preselects the given one.
 */
using System;
using Norvetor.Common.Device;

namespace Norvetor.Common.UI
{
    internal class UnitsSelect : NorvetorComboBox
    {
        internal void Init(DataUnits current)
        {
            this.DataSource = Enum.GetValues(typeof(DataUnits));
            this.SelectedItem = current;
        }
    }
}
