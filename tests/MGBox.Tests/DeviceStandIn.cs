/*
 * Runs the Python device script as a child process for tests that need a serial device. The
 * constructor passes a link name, collects the script's output line by line under a lock, and
 * waits for the /dev/<link> path to appear. Dispose kills the process if it is still running and
 * deletes that path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace MGBox.Tests
{
    /// <summary>
    /// Starts stubs/mgbox-device on its own link name and collects what it prints.
    /// </summary>
    internal sealed class DeviceStandIn : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder output = new StringBuilder();

        internal DeviceStandIn(string link, string arguments = "")
        {
            Port = "/dev/" + link;
            process = Process.Start(new ProcessStartInfo("python3", $"-u \"{Path.Combine(RepositoryRoot(), "stubs", "mgbox-device", "mgbox_device.py")}\" --link {link} {arguments}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Output lines arrive on another thread, so Output takes the same lock; python's -u
            // stops the script from buffering them.
            process.OutputDataReceived += (s, e) => { lock (output) { output.AppendLine(e.Data); } };
            process.BeginOutputReadLine();
            // WaitFor's result is not checked, so the constructor returns after five seconds
            // either way.
            WaitFor(() => File.Exists(Port), 5);
        }

        internal string Port { get; private set; }

        internal string Output
        {
            get { lock (output) { return output.ToString(); } }
        }

        internal static string RepositoryRoot()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binary's folder to the first one that contains stubs.
            while (!Directory.Exists(Path.Combine(folder, "stubs")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }
            return folder;
        }

        internal static bool WaitFor(Func<bool> condition, int seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
            return true;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit(2000);
            }
            if (File.Exists(Port))
            {
                File.Delete(Port);
            }
        }
    }
}
