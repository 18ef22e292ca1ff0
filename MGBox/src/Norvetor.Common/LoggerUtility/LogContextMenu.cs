/*
 * Right-click menu for the log window that copies or saves the whole log text and lets the user
 * choose the colours used for error and warning lines. The text comes from the Logger singleton,
 * and colour choices are stored in the application settings before the log form is repainted so
 * the owner-drawn rows pick them up.
 */
using Norvetor.Common.Factories;
using Norvetor.Common.Properties;
using Norvetor.Common.Utilities;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Norvetor.Common.LoggerUtility
{
	internal class LogContextMenu : ContextMenuStrip
	{
		private ToolStripMenuItem Configure;
		private ToolStripMenuItem CopyToClipboard;
		private ToolStripMenuItem SaveToFile;
		private ToolStripMenuItem SetErrorColor;
		private ToolStripMenuItem SetWarningColor;

		internal LogContextMenu()
		{
			InitializeComponent();
		}

		private void CopyLogToClipboard(object sender, EventArgs e)
		{
			Clipboard.SetDataObject(SingletonFactory<Logger>.GetInstance().GetLogEntriesAsString());
		}

		/// <summary>
		/// Returns Color.Empty when the dialog is cancelled, which the colour handlers treat as
		/// "keep the current colour".
		/// </summary>
		private Color GetNewFontColor(Color currentColor)
		{
			ColorDialog cd = new ColorDialog();
			cd.Color = currentColor;

			if (cd.ShowDialog() == DialogResult.OK)
			{
				return cd.Color;
			}

			return Color.Empty;
		}

		private void InitializeComponent()
		{
			this.CopyToClipboard = new System.Windows.Forms.ToolStripMenuItem();
			this.SaveToFile = new System.Windows.Forms.ToolStripMenuItem();
			this.Configure = new System.Windows.Forms.ToolStripMenuItem();
			this.SetErrorColor = new System.Windows.Forms.ToolStripMenuItem();
			this.SetWarningColor = new System.Windows.Forms.ToolStripMenuItem();
			this.SuspendLayout();
			// 
			// Configure
			// 
			this.Configure.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SetErrorColor,
            this.SetWarningColor});
			this.Configure.Name = "Configure";
			this.Configure.Size = new System.Drawing.Size(90, 22);
			this.Configure.Text = "Configure";
			// 
			// CopyToClipboard
			// 
			this.CopyToClipboard.Name = "CopyToClipboard";
			this.CopyToClipboard.Size = new System.Drawing.Size(90, 22);
			this.CopyToClipboard.Text = "Copy to clipboard";
			this.CopyToClipboard.Click += new System.EventHandler(this.CopyLogToClipboard);
			// 
			// SaveToFile
			// 
			this.SaveToFile.Name = "SaveToFile";
			this.SaveToFile.Size = new System.Drawing.Size(90, 22);
			this.SaveToFile.Text = "Save to file";
			this.SaveToFile.Click += new System.EventHandler(this.SaveLogToFile);
			// 
			// SetErrorColor
			// 
			this.SetErrorColor.Name = "SetErrorColor";
			this.SetErrorColor.Size = new System.Drawing.Size(100, 22);
			this.SetErrorColor.Text = "Set error color";
			this.SetErrorColor.Click += new System.EventHandler(this.SetErrorColorHandler);
			// 
			// SetWarningColor
			// 
			this.SetWarningColor.Name = "SetWarningColor";
			this.SetWarningColor.Size = new System.Drawing.Size(100, 22);
			this.SetWarningColor.Text = "Set warning color";
			this.SetWarningColor.Click += new System.EventHandler(this.SetWarningColorHandler);
			// 
			// LogContextMenu
			// 
			this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CopyToClipboard,
            this.SaveToFile,
            new System.Windows.Forms.ToolStripSeparator(),
            this.Configure});
			this.Size = new System.Drawing.Size(129, 92);
			this.ResumeLayout(false);
		}

		private void SaveLogToFile(object sender, EventArgs e)
		{
			using (SaveFileDialog sfd = new SaveFileDialog())
			{
				sfd.Filter = "Text file|*.txt";
				sfd.Title = "Save log";
				sfd.ShowDialog();

				// A cancelled dialog leaves FileName empty, so nothing is written in that case; an
				// existing file is overwritten.
				if (!string.IsNullOrEmpty(sfd.FileName))
				{
					File.WriteAllText(sfd.FileName, SingletonFactory<Logger>.GetInstance().GetLogEntriesAsString());
				}
			}
		}

		private void SetErrorColorHandler(object sender, EventArgs e)
		{
			Color newErrorColor = GetNewFontColor(Settings.Default.logErrorColor);

			if (newErrorColor != Color.Empty)
			{
				Settings.Default.logErrorColor = newErrorColor;
			}

			// The repaint runs even when the dialog was cancelled; it is needed because rows read
			// their colour from the settings only while drawing.
			SingletonFactory<Logger>.GetInstance().GetLogForm().Refresh();
		}

		private void SetWarningColorHandler(object sender, EventArgs e)
		{
			Color newWarningColor = GetNewFontColor(Settings.Default.logWarningColor);

			if (newWarningColor != Color.Empty)
			{
				Settings.Default.logWarningColor = newWarningColor;
			}

			SingletonFactory<Logger>.GetInstance().GetLogForm().Refresh();
		}
	}
}
