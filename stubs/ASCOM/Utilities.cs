// Stand-in for ASCOM.Utilities of the ASCOM Platform: TraceLogger writes a driver's trace to a file, Profile keeps a
// driver's settings per user, in one plain file per device type and driver:
// <ApplicationData>/ASCOM/Profile/<DeviceType>/<driver id>.txt, one "name=value" a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ASCOM.Utilities
{
    public class TraceLogger : IDisposable
    {
        private readonly string logFileType;
        private string logFileName;

        public TraceLogger(string logFileName, string logFileType)
        {
            this.logFileName = logFileName;
            this.logFileType = logFileType;
            // Logs go under ApplicationData here, while the ASCOM TraceLogger writes under the
            // user's Documents, in a dated Logs folder.
            LogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ASCOM", "Logs");
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// The folder of the log file.
        /// </summary>
        public string LogFilePath { get; set; }

        public void LogMessage(string identifier, string message)
        {
            if (!Enabled)
            {
                return;
            }
            if (string.IsNullOrEmpty(logFileName))
            {
                logFileName = $"ASCOM.{logFileType}.{DateTime.Now:yyyyMMdd.HHmmss.fff}.txt";
            }
            Directory.CreateDirectory(LogFilePath);
            File.AppendAllText(Path.Combine(LogFilePath, logFileName), $"{DateTime.Now:HH:mm:ss.fff} {identifier,-25} {message}{Environment.NewLine}");
        }

        public void Dispose()
        {
            Enabled = false;
        }
    }

    public class Profile : IDisposable
    {
        public string DeviceType { get; set; }

        /// <summary>
        /// The subKey argument is ignored, so every value sits at the driver's top level, while the
        /// ASCOM Profile reads it from that subkey.
        /// </summary>
        public string GetValue(string driverId, string name, string subKey, string defaultValue)
        {
            string value;
            return Read(driverId).TryGetValue(name, out value) ? value : defaultValue;
        }

        public void WriteValue(string driverId, string name, string value)
        {
            Dictionary<string, string> values = Read(driverId);
            values[name] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FileOf(driverId)));
            File.WriteAllLines(FileOf(driverId), values.Select(v => v.Key + "=" + v.Value));
        }

        public void Dispose()
        {
        }

        private string FileOf(string driverId)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ASCOM", "Profile", DeviceType, driverId + ".txt");
        }

        private Dictionary<string, string> Read(string driverId)
        {
            if (!File.Exists(FileOf(driverId)))
            {
                return new Dictionary<string, string>();
            }
            return File.ReadAllLines(FileOf(driverId)).Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
        }
    }
}
