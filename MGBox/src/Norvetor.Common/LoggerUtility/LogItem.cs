/*
 * Defines the log entry, the event argument that announces changes to it, and an attribute that
 * tags enum fields with a log category. A LogItem fixes its severity, category and timestamp when
 * created and builds its display text from them, while the text itself can later be rewritten and
 * the item marked as saved.
 */
using System;

namespace Norvetor.Common.LoggerUtility
{
	/// <summary>
	/// Attribute to mark enum fields with a log category.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal class CategoryAttribute : Attribute
	{
		internal LogCategory LogCategory { get; private set; }
		
		internal CategoryAttribute(LogCategory logCategory)
		{
			this.LogCategory = logCategory;
		}
	}

	internal class LogEventArgs : EventArgs
	{
		/// <summary>
		/// Only set by the three-argument constructor; otherwise it stays 0.
		/// </summary>
		internal int Index { get; set; }
		
		internal string Message { get; set; }

		internal LogItem Item { get; set; }

		internal LogEventArgs(string message, LogItem affected)
		{
			this.Message = message;
			this.Item = affected;
		}

		internal LogEventArgs(string message, LogItem affected, int index) :
			this(message, affected)
		{
			this.Index = index;
		}
	}

	internal class LogItem
	{
		internal LogCategory Category { get; private set; }

		internal string LogText { get; set; }
		
		internal LogSeverity Severity { get; private set; }

		internal string Time { get; private set; }

		internal bool WrittenToFile { get; set; }

		internal LogItem(string logText, LogSeverity severity, LogCategory category)
		{
			this.Severity = severity;
			this.Category = category;
			// The time is formatted with a trailing colon, for example "14:03:07:"; the Logger
			// uses its length to find where the category goes in the saved line.
			this.Time = string.Format("{0:HH:mm:ss}:", DateTime.Now);
			// Example: an error "Port closed" at 14:03:07 gives "14:03:07: Error - Port closed";
			// the first '-' here marks where the Logger cuts when it replaces the text.
			this.LogText = string.Format("{0} {1} - {2}", Time, severity, logText);
		}
	}
}
