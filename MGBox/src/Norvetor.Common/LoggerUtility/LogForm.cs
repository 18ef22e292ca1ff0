/*
 * Shows the in-memory log as an owner-drawn list, newest entry at the top, with colours chosen by
 * severity. While visible it subscribes to LogEventArgs through the EventRegistry and applies each
 * new or modified entry on the UI thread, and it refills the whole list from the Logger whenever
 * the debug filter changes or the window is shown. Window position, size, font size and the two
 * checkbox states are kept in the application settings. Closing by the user only hides the form,
 * so the single instance owned by the Logger can be shown again.
 */
using Norvetor.Common.Factories;
using Norvetor.Common.Properties;
using Norvetor.Common.Utilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Norvetor.Common.LoggerUtility
{
	internal class LogForm : Form
	{
		private Button btnClose;
		private ContextMenuStrip contextMenu;
		private IContainer components;
		private ListBox lbLog;
		private CheckBox cbDebug;
		private CheckBox cbLogAutoSave;

		internal bool AutoSave
		{
			get;
			set;
		}

		internal LogForm()
		{
			InitializeComponent();

			// The font size comes from the settings, so a size changed with Ctrl and the mouse
			// wheel is kept between sessions.
			lbLog.Font = new Font(lbLog.Font.FontFamily, Settings.Default.logFontSize);

			contextMenu = new LogContextMenu();

			// Reading Handle forces the native window to be created now, because Invoke and
			// BeginInvoke on this form fail until a handle exists.
			IntPtr handle = this.Handle; // Kind of a hack: to make sure the log dialog is also called if it is shown in another thread
		}

		internal void Cleanup()
		{
			Settings.Default.Save();
		}

		internal void ShowLogWindow(bool show)
		{
			if (show)
			{
				// Marshals onto the UI thread so callers on any thread can show the window;
				// registering LogChanged here means log events only reach the form while it is
				// shown.
				this.Invoke(new MethodInvoker(() =>
				{
					this.Show();
					this.BringToFront();
					cbDebug.Checked = Settings.Default.showDebugMessagesInLogWindow;
					cbLogAutoSave.Checked = Settings.Default.autoSaveLog;
					SingletonFactory<Eventing.EventRegistry>.GetInstance().RegisterEventConsumer(typeof(LogEventArgs), LogChanged);
				}));

				// Runs after the checkbox is restored from the settings, so the refill uses the
				// saved debug filter.
				RefreshLogInformation();
			}
			else
			{
				this.Invoke(new MethodInvoker(() =>
				{
					Settings.Default.logWindowLocation = this.Location;
					Settings.Default.logWindowSize = this.Size;

					this.Hide();
					SingletonFactory<Eventing.EventRegistry>.GetInstance().UnregisterEventConsumer(typeof(LogEventArgs), LogChanged);
				}));
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Settings.Default.logWindowLocation = this.Location;
			Settings.Default.logWindowSize = this.Size;
			this.Hide();
		}

		private void cbDebug_CheckedChanged(object sender, EventArgs e)
		{
			Settings.Default.showDebugMessagesInLogWindow = cbDebug.Checked;
			Settings.Default.Save();
			RefreshLogInformation();
		}

		private void cbLogAutoSave_CheckedChanged(object sender, EventArgs e)
		{
			Settings.Default.autoSaveLog = cbLogAutoSave.Checked;
			Settings.Default.Save();

			if (cbLogAutoSave.Checked)
			{
				Logger.SetLogFilePath(Path.Combine(FolderInformation.GetLogFolderPath(), FolderInformation.LogFilename));
			}
			else
			{
				Logger.SetLogFilePath(null);
			}
		}

		/// <summary>
		/// Returns true only if the whole form rectangle fits inside the working area of one single
		/// screen; a window spanning two monitors counts as off screen.
		/// </summary>
		private bool IsOnScreen(Form form)
		{
			foreach (Screen screen in Screen.AllScreens)
			{
				Rectangle formRectangle = new Rectangle(form.Left, form.Top, form.Width, form.Height);

				if (screen.WorkingArea.Contains(formRectangle))
				{
					return true;
				}
			}

			return false;
		}

		private void lbLog_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Index is -1 when the list is empty, and there is no item to draw then.
			if (e.Index < 0) return;

			e.DrawBackground();

			Graphics g = e.Graphics;
			ListBox box = (ListBox)sender;
			LogItem li = (LogItem)box.Items[e.Index];

			// Notice lines are drawn bold in the normal text colour, warnings and errors in the
			// colours from the settings, and everything else in the normal colour.
			if (LogSeverity.Notice.Equals(li.Severity))
			{
				g.DrawString(li.LogText, new Font(e.Font.FontFamily, e.Font.Size, FontStyle.Bold), new SolidBrush(SystemColors.ControlLight), new PointF(e.Bounds.X, e.Bounds.Y));
			}
			else if (LogSeverity.Warning.Equals(li.Severity))
			{
				g.DrawString(li.LogText, e.Font, new SolidBrush(Settings.Default.logWarningColor), new PointF(e.Bounds.X, e.Bounds.Y));
			}
			else if (LogSeverity.Error.Equals(li.Severity))
			{
				g.DrawString(li.LogText, e.Font, new SolidBrush(Settings.Default.logErrorColor), new PointF(e.Bounds.X, e.Bounds.Y));
			}
			else
			{
				g.DrawString(li.LogText, e.Font, new SolidBrush(SystemColors.ControlLight), new PointF(e.Bounds.X, e.Bounds.Y));
			}

			e.DrawFocusRectangle();
		}

		/// <summary>
		/// Row height is the font size truncated to an integer plus 7, plus 2 from 11.75 and 3 from
		/// 14.25; for example 12 gives 12 + 7 + 2 = 21 pixels and 15 gives 15 + 7 + 3 = 25.
		/// </summary>
		private void lbLog_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			int additionalOffset = 0;

			if (Settings.Default.logFontSize >= 11.75)
			{
				additionalOffset = 2;
			}
			if (Settings.Default.logFontSize >= 14.25)
			{
				additionalOffset = 3;
			}

			e.ItemHeight = (int)Settings.Default.logFontSize + 7 + additionalOffset;
		}

		/// <summary>
		/// Ctrl plus wheel changes the font size by 0.5 per notch instead of scrolling; marking the
		/// event handled stops the list from scrolling too, and the size never goes below 0.5.
		/// </summary>
		private void lbLog_MouseWheel(object sender, EventArgs e)
		{
			if (ModifierKeys.HasFlag(Keys.Control))
			{
				if (e is HandledMouseEventArgs handled)
				{
					handled.Handled = true;
				}
				float fontSizeStep = 0.5f;

				if (((MouseEventArgs)e).Delta < 0)
				{
					Settings.Default.logFontSize = Math.Max(fontSizeStep, Settings.Default.logFontSize - fontSizeStep);
				}
				else
				{
					Settings.Default.logFontSize += fontSizeStep;
				}

				lbLog.Font = new Font(lbLog.Font.FontFamily, Settings.Default.logFontSize);
				lbLog.Refresh();
			}
		}

		private void listBox_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				contextMenu.Show((Control)sender, e.Location);
			}
		}

		/// <summary>
		/// A close by the user is cancelled and turned into a hide, keeping the form alive; any
		/// other close reason lets it close and saves its geometry.
		/// </summary>
		private void Log_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				this.Hide();
				e.Cancel = true;
			}
			else
			{
				Settings.Default.logWindowLocation = this.Location;
				Settings.Default.logWindowSize = this.Size;
			}
		}

		private void Log_Load(object sender, EventArgs e)
		{
			this.Location = Settings.Default.logWindowLocation;

			// A saved location of (0,0), the setting's default, or one not fully on a screen,
			// resets the window to a centred 680 by 380.
			if (IsOnScreen(this) && (this.Location.X > 0 || this.Location.Y > 0))
			{
				this.Size = Settings.Default.logWindowSize;
			}
			else
			{
				this.CenterToScreen();
				this.WindowState = FormWindowState.Normal;
				this.Size = new Size(680, 380);
			}
		}

		private void LogChanged(EventArgs e)
		{
			LogEventArgs args = (LogEventArgs)e;

			// Debug entries are dropped early when the debug checkbox is off; the check is
			// repeated on the UI thread because the box may change before the queued update runs.
			if (LogSeverity.Debug.Equals(args.Item.Severity) && !cbDebug.Checked)
			{
				return;
			}

			if (LogChangeEvents.LogNewEntry.Equals(args.Message))
			{
				lbLog.BeginInvoke(new MethodInvoker(() =>
				{
					if (!LogSeverity.Debug.Equals(args.Item.Severity) || cbDebug.Checked)
					{
						this.lbLog.Items.Insert(0, args.Item);

						// Keeps the list in step with the Logger's trimming: once it holds more
						// than MAX_DEBUG_LOG_ITEMS rows, the row at that index is removed only if
						// it is a debug entry, so the list can keep growing with other severities.
						if (this.lbLog.Items.Count > Logger.MAX_DEBUG_LOG_ITEMS)
						{
							if (LogSeverity.Debug.Equals(((LogItem)lbLog.Items[Logger.MAX_DEBUG_LOG_ITEMS]).Severity))
							{
								this.lbLog.Items.RemoveAt(Logger.MAX_DEBUG_LOG_ITEMS);
							}
						}
					}
				}));
			}
			else if (LogChangeEvents.LogModified.Equals(args.Message))
			{
				lbLog.BeginInvoke(new MethodInvoker(() =>
				{
					this.ReplaceLogLine(args.Item);
				}));
			}
		}

		/// <summary>
		/// Clears the rows and reloads them from the Logger with the current debug filter, queued
		/// on the UI thread.
		/// </summary>
		private void RefreshLogInformation()
		{
			lbLog.BeginInvoke(new MethodInvoker(() =>
			{
				lbLog.Items.Clear();
				this.lbLog.Items.AddRange(SingletonFactory<Logger>.GetInstance().GetAllLogItems(cbDebug.Checked).ToArray());
				lbLog.Invalidate();
			}));
		}

		/// <summary>
		/// Replaces the top row with the given item and repaints only that row's rectangle.
		/// </summary>
		private void ReplaceLogLine(LogItem li)
		{
			this.lbLog.Items[0] = li;
			this.lbLog.Invalidate(this.lbLog.GetItemRectangle(0));
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The designer-style disposal only releases the components container when disposing
			// explicitly; base.Dispose handles the controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogForm));
			this.btnClose = new System.Windows.Forms.Button();
			this.lbLog = new System.Windows.Forms.ListBox();
			this.cbDebug = new System.Windows.Forms.CheckBox();
			this.cbLogAutoSave = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(576, 309);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lbLog
			// 
			this.lbLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lbLog.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.lbLog.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.lbLog.FormattingEnabled = true;
			this.lbLog.IntegralHeight = false;
			this.lbLog.Location = new System.Drawing.Point(13, 13);
			this.lbLog.Name = "lbLog";
			this.lbLog.Size = new System.Drawing.Size(638, 290);
			this.lbLog.TabIndex = 1;
			this.lbLog.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbLog_DrawItem);
			this.lbLog.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lbLog_MeasureItem);
			this.lbLog.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseUp);
			this.lbLog.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.lbLog_MouseWheel);
			// 
			// cbDebug
			// 
			this.cbDebug.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbDebug.AutoSize = true;
			this.cbDebug.ForeColor = System.Drawing.SystemColors.ControlLight;
			this.cbDebug.Location = new System.Drawing.Point(89, 313);
			this.cbDebug.Name = "cbDebug";
			this.cbDebug.Size = new System.Drawing.Size(58, 17);
			this.cbDebug.TabIndex = 5;
			this.cbDebug.Text = "Debug";
			this.cbDebug.UseVisualStyleBackColor = true;
			this.cbDebug.CheckedChanged += new System.EventHandler(this.cbDebug_CheckedChanged);
			// 
			// cbLogAutoSave
			// 
			this.cbLogAutoSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbLogAutoSave.AutoSize = true;
			this.cbLogAutoSave.ForeColor = System.Drawing.SystemColors.ControlLight;
			this.cbLogAutoSave.Location = new System.Drawing.Point(12, 313);
			this.cbLogAutoSave.Name = "cbLogAutoSave";
			this.cbLogAutoSave.Size = new System.Drawing.Size(71, 17);
			this.cbLogAutoSave.TabIndex = 6;
			this.cbLogAutoSave.Text = "Autosave";
			this.cbLogAutoSave.UseVisualStyleBackColor = true;
			this.cbLogAutoSave.CheckedChanged += new System.EventHandler(this.cbLogAutoSave_CheckedChanged);
			// 
			// LogForm
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(663, 340);
			this.Controls.Add(this.cbLogAutoSave);
			this.Controls.Add(this.cbDebug);
			this.Controls.Add(this.lbLog);
			this.Controls.Add(this.btnClose);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "LogForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Log";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Log_FormClosing);
			this.Load += new System.EventHandler(this.Log_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
