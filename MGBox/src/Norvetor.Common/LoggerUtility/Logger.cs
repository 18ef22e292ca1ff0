/*
 * Keeps the application's log in memory as a list with the newest entry first, guarded by logLock,
 * and exposes static entry points that use the singleton instance and do nothing while Enabled is
 * false. Each new or modified entry is announced through the EventRegistry as a LogEventArgs,
 * which the LogForm uses to update its list. A background worker started by the constructor wakes
 * once a second and appends the entries not yet saved, oldest first, to the file at LogFilePath,
 * with the category description inserted after the timestamp. When the list grows past
 * MAX_DEBUG_LOG_ITEMS, the debug entry at that position is dropped.
 */
using Norvetor.Common.Eventing;
using Norvetor.Common.Factories;
using Norvetor.Common.Threading;
using Norvetor.Common.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Norvetor.Common.LoggerUtility
{
	/// <summary>
	/// Logger singleton class.
	/// </summary>
	internal class Logger : SingletonFactory<Logger>, IDisposable
	{
		/// <summary>
		/// Flag to determine whether logging is enabled
		/// </summary>
		internal static bool Enabled { get; set; } = true;

		/// <summary>
		/// The amount of log items before debug messages will be removed from log window
		/// </summary>
		internal static readonly int MAX_DEBUG_LOG_ITEMS = 500;

		/// <summary>
		/// When true, entries are removed from memory once they have been written to the file.
		/// </summary>
		internal static bool FlushAfterWriting { get; set; } = false;

		/// <summary>
		/// Null or blank disables saving to file; the worker checks it on every pass, so changes
		/// apply within about a second.
		/// </summary>
		private static string LogFilePath { get; set; }

		private LogForm logForm;
		private List<LogItem> logItems;
		private object logLock;
		private AbortableBackgroundWorker logSaver;

		/// <summary>
		/// Initializes a new instance of the <see cref="Logger"/> class.
		/// </summary>
		protected Logger()
		{
			logForm = new LogForm();
			logItems = new List<LogItem>();
			logLock = new object();
			
			logSaver = new AbortableBackgroundWorker();
			logSaver.DoWork += SaveLogToFile;
			logSaver.WorkerSupportsCancellation = true;
			logSaver.RunWorkerAsync();
		}

		/// <summary>
		/// Settings are saved right away, while the form itself is disposed on its own UI thread
		/// through BeginInvoke.
		/// </summary>
		public void Dispose()
		{
			logForm.Cleanup();
			logForm.BeginInvoke(new MethodInvoker(() => { logForm.Dispose(); }));

			if (logSaver != null)
			{
				logSaver.CancelAsync();
				logSaver.Dispose();
			}

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Appends a string to the end of the previous log line.
		/// </summary>
		/// <param name="toAppend">The string to append.</param>
		internal static void AppendLastLogLine(string toAppend, LogCategory category = LogCategory.General)
		{
			if (!Enabled) { return; }

			SingletonFactory<Logger>.GetInstance().ModifyLastLogLine(toAppend, LineMode.AppendLine, category);
		}

		internal static void LogDebug(string text, LogCategory category = LogCategory.General)
		{
			if (!Enabled) { return; }

			SingletonFactory<Logger>.GetInstance().CreateLogEntry(text, LogSeverity.Debug, category);
		}

		/// <summary>
		/// Writes an error message to the log.
		/// </summary>
		/// <param name="text">The text of the error message.</param>
		internal static void LogError(string text, LogCategory category = LogCategory.General)
		{
			if (!Enabled) { return; }

			SingletonFactory<Logger>.GetInstance().CreateLogEntry(text, LogSeverity.Error, category);
		}

		/// <summary>
		/// The logged text is the message, then the full ToString output, then the inner
		/// exception's message if there is one, all written as an error.
		/// </summary>
		internal static void LogException(Exception ex, LogCategory category = LogCategory.General)
		{
			if (!Enabled) { return; }

			StringBuilder sb = new StringBuilder();
			sb.Append(ex.Message);
			sb.Append(Environment.NewLine);
			sb.Append(ex.ToString());

			if (ex.InnerException != null)
			{
				sb.Append(Environment.NewLine);
				sb.Append(ex.InnerException.Message);
			}

			LogError(sb.ToString(), category);
		}

		/// <summary>
		/// Writes an informational message to the log.
		/// </summary>
		/// <param name="text">The text of the information message.</param>
		internal static void LogInfo(string text, LogCategory category = LogCategory.General)
		{
			if (!Enabled) { return; }

			SingletonFactory<Logger>.GetInstance().CreateLogEntry(text, LogSeverity.Info, category);
		}

		internal static void LogNotice(string text, LogCategory category = LogCategory.General)
		{
			if (!Enabled) { return; }

			SingletonFactory<Logger>.GetInstance().CreateLogEntry(text, LogSeverity.Notice, category);
		}

		/// <summary>
		/// Writes a warning message to the log.
		/// </summary>
		/// <param name="text">The text of the warning message.</param>
		internal static void LogWarning(string text, LogCategory category = LogCategory.General)
		{
			if (!Enabled) { return; }

			SingletonFactory<Logger>.GetInstance().CreateLogEntry(text, LogSeverity.Warning, category);
		}

		internal static void ReplaceLastLogLine(string newText, LogCategory category = LogCategory.General)
		{
			if (!Enabled) { return; }

			SingletonFactory<Logger>.GetInstance().ModifyLastLogLine(newText, LineMode.ReplaceLine, category);
		}

		internal static void SetLogFilePath(string fullPath)
		{
			LogFilePath = fullPath;
		}

		/// <summary>
		/// Aborts the saver worker and detaches its handler, so nothing more is written to file
		/// after this call.
		/// </summary>
		internal void Cleanup()
		{
			logSaver.Abort();
			logSaver.DoWork -= SaveLogToFile;
			logSaver = null;
			Invalidate();
		}

		internal List<LogItem> GetAllLogItems(bool includeDebug)
		{
			// With debug entries included, the live list is returned, not a copy, so callers see
			// later changes to it.
			if (includeDebug)
			{
				return logItems;
			}
			else
			{
				lock (logLock)
				{
					return logItems.FindAll(i => !i.Severity.Equals(LogSeverity.Debug));
				}
			}
		}

		internal string GetLogEntriesAsString()
		{
			StringBuilder sb = new StringBuilder();
			lock (logLock)
			{
				this.logItems.ForEach(delegate (LogItem entry)
				{
					sb.Append(entry.LogText);
					sb.Append(Environment.NewLine);
				});
			}

			return sb.ToString();
		}

		internal Form GetLogForm()
		{
			return this.logForm;
		}

		internal void ShowLogWindow(bool forceShow = false)
		{
			// Without forceShow this toggles visibility; with it the window is always shown.
			this.logForm.ShowLogWindow(forceShow ? forceShow : !logForm.Visible);
		}

		///<summary>
		/// Appends a log item to the internal log list.
		/// </summary>
		/// <param name="text">The text of the item.</param>
		/// <param name="severity">The severity of the log item.</param>
		private void CreateLogEntry(string text, LogSeverity severity, LogCategory category)
		{
			LogItem newItem = new LogItem(text, severity, category);

			lock (logLock)
			{
				// Inserting at index 0 keeps the newest entry first, which the form and
				// ModifyLastLogLine rely on.
				this.logItems.Insert(0, newItem);

				// Remove the old debug messages if the list gets too large
				if (this.logItems.Count > MAX_DEBUG_LOG_ITEMS)
				{
					if (LogSeverity.Debug.Equals(this.logItems[MAX_DEBUG_LOG_ITEMS].Severity))
					{
						this.logItems.RemoveAt(MAX_DEBUG_LOG_ITEMS);
					}
				}
			}

			// The event is raised outside the lock so that subscribers, which run synchronously,
			// cannot block other log writers.
			RaiseLogEvent(new LogEventArgs(LogChangeEvents.LogNewEntry, newItem));
			Console.WriteLine(newItem.LogText);
		}

		/// <summary>
		/// Collects the unsaved entries under the lock, reverses them into oldest-first order and
		/// formats each line with the category description placed right after the timestamp and its
		/// following space, marking each as written.
		/// </summary>
		private string GetNewLogEntriesAsString()
		{
			StringBuilder sb = new StringBuilder();

			List<LogItem> newEntries;
			lock (logLock)
			{
				newEntries = logItems.FindAll(l => !l.WrittenToFile);
			}
			newEntries.Reverse();

			newEntries.ForEach(delegate (LogItem entry)
			{
				sb.Append(entry.LogText.Insert(entry.Time.Length + 1, EnumUtility.GetDescriptionFromEnum(entry.Category) + " - ")).Append(Environment.NewLine);
				entry.WrittenToFile = true;
			});

			if (FlushAfterWriting)
			{
				lock (logLock)
				{
					// Except removes by reference, so only the entries just formatted leave
					// memory; anything added meanwhile is kept.
					logItems = logItems.Except(newEntries).ToList();
				}
			}

			return sb.ToString();
		}

		private void ModifyLastLogLine(string newText, LineMode mode, LogCategory category)
		{
			LogItem lastLogItem;
			lock (logLock)
			{
				// The search runs from the newest entry, so the match is the most recent non-debug
				// entry in that category.
				lastLogItem = this.logItems.Find(e => !e.Severity.Equals(LogSeverity.Debug) && e.Category.Equals(category));

				if (lastLogItem == null)
				{
					return;
				}

				ModifyLogLine(mode, ref lastLogItem, newText);
			}
			// The event carries index 0 for the form, which replaces its top row with this item.
			RaiseLogEvent(new LogEventArgs(LogChangeEvents.LogModified, lastLogItem, 0));
		}

		private void ModifyLogLine(LineMode mode, ref LogItem item, string newText)
		{
			StringBuilder sb = new StringBuilder();

			if (LineMode.ReplaceLine.Equals(mode))
			{
				// Replace mode keeps everything up to and including the first '-': "14:03:07: Info
				// - old" becomes "14:03:07: Info -" and then " new" is added, giving "14:03:07:
				// Info - new".
				sb.Append(item.LogText.Remove(item.LogText.IndexOf('-') + 1));
			}
			else
			{
				sb.Append(item.LogText);
			}

			sb.Append(' ');
			sb.Append(newText);
			item.LogText = sb.ToString();
		}

		private void RaiseLogEvent(LogEventArgs args)
		{
			SingletonFactory<EventRegistry>.GetInstance().CreateEvent(args);
		}

		/// <summary>
		/// Runs on the worker thread until cancellation is requested, saving at most once per
		/// second; any exception from writing the file is swallowed and the loop continues.
		/// </summary>
		private void SaveLogToFile(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			while (!((BackgroundWorker)sender).CancellationPending)
			{
				if (Enabled && !String.IsNullOrWhiteSpace(Logger.LogFilePath))
				{
					try
					{
						File.AppendAllText(Logger.LogFilePath, this.GetNewLogEntriesAsString());
					}
					catch { }
				}

				System.Threading.Thread.Sleep(1000);
			}
		}
	}
}
