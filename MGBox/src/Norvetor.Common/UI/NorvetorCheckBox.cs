namespace Norvetor.Common.UI {
    #region

    using System;
    using System.Windows.Forms;
    using Device;
    using Eventing;
    using Factories;

    #endregion

    /// <summary>
    /// A check box that shows a device flag from PCAL and sends the user's click to the device.
    /// </summary>
    public abstract class NorvetorCheckBox : CheckBox {
        #region Constants

        // The device still reports the old state for a few seconds after a click
        private const int SecondsAfterClick = 5;

        #endregion

        #region Fields

        /// <summary>
        /// Shown text. It is applied in OnCreateControl, so subclasses set it before the handle is
        /// created.
        /// </summary>
        protected string label;

        protected DateTime lastClick = DateTime.MinValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Abstract UpdateCheckboxState runs here, before the subclass constructor body, so
        /// subclass fields are not yet set. Only Click sends to the device. Setting Checked in code
        /// does not raise Click.
        /// </summary>
        protected NorvetorCheckBox() {
            this.AutoSize = true;
            this.Click += this.CheckedStateChanged;
            SingletonFactory<EventRegistry>.GetInstance().RegisterEventConsumer(typeof(DataProviderEventArgs), this.DataProviderChanged);

            PCALDto last = SingletonFactory<DataProvider>.GetInstance().GetLastPCALData();
            if (last != null) {
                this.UpdateCheckboxState(last);
            }
        }
        #endregion

        #region Methods

        protected abstract void CheckedStateChanged(object sender, EventArgs e);

        protected abstract void UpdateCheckboxState(PCALDto dto);

        /// <summary>
        /// Unregisters so the registry no longer calls into a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            SingletonFactory<EventRegistry>.GetInstance().UnregisterEventConsumer(typeof(DataProviderEventArgs), this.DataProviderChanged);
            base.Dispose(disposing);
        }

        protected override void OnCreateControl() {
            this.Text = this.label;
            base.OnCreateControl();
        }

        /// <summary>
        /// Sets the box without sending a command, unless the user has just clicked it.
        /// </summary>
        protected void SetCheckboxState(bool state) {
            // With lastClick at MinValue the state is always applied. After a click, device
            // updates are ignored for 5 seconds.
            if (DateTime.Now.Subtract(this.lastClick).TotalSeconds > SecondsAfterClick) {
                this.Checked = state;
            }
        }

        /// <summary>
        /// Events without PCAL data are ignored.
        /// </summary>
        private void DataProviderChanged(EventArgs e) {
            var args = (DataProviderEventArgs)e;
            if (args.PCALData != null) {
                this.UpdateCheckboxState(args.PCALData);
            }
        }
        #endregion
    }
}
