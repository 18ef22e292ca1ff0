using ASCOM.Utilities;
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace ASCOM.MGBox
{
    /// <summary>
    /// The driver's setup: COM port, trace, and the device's send-to-mount flags.
    /// </summary>
    public class SetupDialogForm : Form
    {
        private Button btnCancel;
        private Button btnOk;
        private ComboBox cbPort;
        private CheckBox chkTrace;
        private GPSToMountCheckbox gpsToMount;
        private Label lblPort;
        private MeteoToMountCheckbox meteoToMount;
        private TraceLogger traceLogger;

        public SetupDialogForm(TraceLogger traceLogger)
        {
            InitializeComponent();
            this.traceLogger = traceLogger;
            // "AutoDetect" always heads the list. A saved port no longer attached is added back so
            // it still shows as selected.
            cbPort.Items.Add(ObservingConditions.comPortDefault);
            cbPort.Items.AddRange(SerialPort.GetPortNames());
            if (ObservingConditions.comPort != null && !cbPort.Items.Contains(ObservingConditions.comPort))
            {
                cbPort.Items.Add(ObservingConditions.comPort);
            }
            cbPort.SelectedItem = ObservingConditions.comPort;
            chkTrace.Checked = traceLogger.Enabled;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Runs before the dialog closes with OK, and the caller's WriteProfile persists the
            // value. SelectedItem is null when nothing is selected.
            ObservingConditions.comPort = (string)cbPort.SelectedItem;
            // The logger is the driver's own, so the change takes effect at once, not only after
            // saving.
            traceLogger.Enabled = chkTrace.Checked;
        }

        private void InitializeComponent()
        {
            this.lblPort = new Label();
            this.cbPort = new ComboBox();
            this.chkTrace = new CheckBox();
            this.gpsToMount = new GPSToMountCheckbox();
            this.meteoToMount = new MeteoToMountCheckbox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(12, 15);
            this.lblPort.Text = "COM Port";
            // 
            // cbPort
            // 
            this.cbPort.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPort.Location = new System.Drawing.Point(90, 12);
            this.cbPort.Name = "cbPort";
            this.cbPort.Size = new System.Drawing.Size(180, 21);
            // 
            // chkTrace
            // 
            this.chkTrace.AutoSize = true;
            this.chkTrace.Location = new System.Drawing.Point(12, 45);
            this.chkTrace.Name = "chkTrace";
            this.chkTrace.Text = "Trace on";
            // 
            // gpsToMount
            // 
            this.gpsToMount.Location = new System.Drawing.Point(12, 70);
            this.gpsToMount.Name = "gpsToMount";
            // 
            // meteoToMount
            // 
            this.meteoToMount.Location = new System.Drawing.Point(12, 95);
            this.meteoToMount.Name = "meteoToMount";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(114, 130);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(195, 130);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // SetupDialogForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 165);
            this.Controls.AddRange(new Control[] { this.lblPort, this.cbPort, this.chkTrace, this.gpsToMount, this.meteoToMount, this.btnOk, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupDialogForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "MGBox Setup";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
