/*
 * Shows a small dialog that tracks an update download through updater events on the shared event
 * registry. The constructor subscribes a handler: changed events move the bar to the reported
 * percentage, and a complete event closes the form, whose closing handler removes the
 * subscription.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Norvetor.Common.Factories;
using Norvetor.Common.Eventing;
using Norvetor.Common.Update;

namespace Norvetor.Common.UI
{
    internal class DownloadProgressBar : Form
    {
        private IContainer components = null;
        private ProgressBar progressBar1;
        private Label label1;

        internal DownloadProgressBar()
        {
            InitializeComponent();
            // This registration is undone in ProgressBar_FormClosing; without that, the registry
            // would keep calling into the closed form.
            SingletonFactory<EventRegistry>.GetInstance().RegisterEventConsumer(typeof(UpdaterEventArgs), DownloadProgressChanged);
            this.CenterToScreen();
        }

        private void DownloadProgressChanged(EventArgs e)
        {
            UpdaterEventArgs args = (UpdaterEventArgs)e;

            if (UpdaterChangeEvents.Changed.Equals(args.Message))
            {
                // The update is posted to the control's thread with BeginInvoke, so the handler
                // also works when raised from another thread.
                progressBar1.BeginInvoke(new MethodInvoker(() =>
                {
                    // The bar keeps its default 0 to 100 range, so DownloadPercentage must fall
                    // within it.
                    progressBar1.Value = args.DownloadPercentage;
                }));
            }
            else if (UpdaterChangeEvents.Complete.Equals(args.Message))
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    Close();
                }));
            }
        }

        private void ProgressBar_FormClosing(object sender, FormClosingEventArgs e)
        {
            SingletonFactory<EventRegistry>.GetInstance().UnregisterEventConsumer(typeof(UpdaterEventArgs), DownloadProgressChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 32);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(467, 23);
            this.progressBar1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Download:";
            // 
            // DownloadProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size(493, 76);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadProgressBar";
            this.ShowIcon = false;
            this.Text = "Download Progress";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressBar_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
