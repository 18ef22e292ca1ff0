namespace Norvetor.Common.UI {
    #region

    using System;
    using System.Windows.Forms;
    using Utilities;

    #endregion

    internal class InputDialog : Form {
        #region Fields

        private Button btnCancel;

        private Button btnOk;

        private Label lblDescription;

        private TextBox tbValue;

        #endregion

        #region Constructors

        internal InputDialog(string description, string value) {
            this.InitializeComponent();
            this.lblDescription.Text = description;
            this.tbValue.Text = value;
        }
        #endregion

        #region Methods

        internal double GetOffset() {
            return ParseUtility.ParseDouble(this.tbValue.Text.Trim());
        }

        private void btnOk_Click(object sender, EventArgs e) {
            // Only a number is taken
            if (!double.IsNaN(this.GetOffset())) {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void InitializeComponent() {
            this.lblDescription = new System.Windows.Forms.Label();
            this.tbValue = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.lblDescription.Location = new System.Drawing.Point(12, 12);
            this.lblDescription.Name = "lblDescription";
            // 
            // tbValue
            // 
            this.tbValue.Location = new System.Drawing.Point(15, 36);
            this.tbValue.Name = "tbValue";
            this.tbValue.Size = new System.Drawing.Size(246, 20);
            this.tbValue.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(105, 66);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(186, 66);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // InputDialog
            // 
            this.AcceptButton = this.btnOk;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(275, 100);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.tbValue);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Offset";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
