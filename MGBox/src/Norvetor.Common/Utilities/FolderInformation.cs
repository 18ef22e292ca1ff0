using System;
using System.IO;

namespace Norvetor.Common.Utilities
{
	internal static class FolderInformation
	{
		internal static readonly string LogFilename = "Log.txt";

		/// <summary>
		/// The per-user log folder of this application, made if missing.
		/// </summary>
		internal static string GetLogFolderPath()
		{
			// Path is LocalApplicationData\Norvetor\<application name>\Logs, with MGBox used when
			// no application name is found.
			string path = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				"Norvetor",
				AssemblyInfo.GetApplicationName() ?? "MGBox",
				"Logs");
			// CreateDirectory does nothing if the folder exists, so calling this before every
			// write is harmless.
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
