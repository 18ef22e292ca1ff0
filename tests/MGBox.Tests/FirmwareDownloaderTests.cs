/*
 * Runs the firmware downloader against a local HTTP server process started from the repository's
 * stubs folder on port 8799, and judges the outcome only through the UpdaterEventArgs it publishes
 * to the EventRegistry. The constructor starts the server, waits until the port accepts
 * connections and subscribes to updater events. Dispose ends the server. Since xUnit builds a new
 * instance for each test, each test gets its own server and its own event list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Norvetor.Common.Eventing;
using Norvetor.Common.Update;
using Xunit;

namespace MGBox.Tests
{
    /// <summary>
    /// The firmware downloader against the update server stand-in on 127.0.0.1.
    /// </summary>
    public class FirmwareDownloaderTests : IDisposable
    {
        /// <summary>
        /// The port 8799 here must match the --port argument and the connection probe in the
        /// constructor.
        /// </summary>
        private const string Server = "http://127.0.0.1:8799/MGBoxV2";
        private readonly Process server;
        private readonly List<UpdaterEventArgs> events = new List<UpdaterEventArgs>();

        public FirmwareDownloaderTests()
        {
            server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(DeviceStandIn.RepositoryRoot(), "stubs", "update-server", "serve.py")}\" --port 8799")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Polls until a TCP connect succeeds, with 10 as WaitFor's limit, so no request is
            // made before the server listens.
            DeviceStandIn.WaitFor(() => { try { new TcpClient("127.0.0.1", 8799).Close(); return true; } catch (SocketException) { return false; } }, 10);
            DeviceDataTests.Reset();
            EventRegistry.GetInstance().RegisterEventConsumer(typeof(UpdaterEventArgs), e => events.Add((UpdaterEventArgs)e));
        }

        public void Dispose()
        {
            server.Kill();
            // Waiting after Kill lets the process end before the next test starts another server
            // on the same port.
            server.WaitForExit(2000);
        }

        [Fact]
        public void TheZipIsDownloadedVerifiedAndItsFirmwareExtracted()
        {
            Assert.Equal("2.5", FirmwareDownloader.ReadText(Server + "FirmwareVersionStandard"));
            string md5 = FirmwareDownloader.ReadText(Server + "FirmwareVersionStandardMD5");
            new FirmwareDownloader().Download(new UpdaterDownloadInformation(Server + "FirmwareDownloadStandard", md5, AppUpdaterProperties.DownloadFileName));

            // The last Changed event must report 100, not just any of them, so progress has to
            // finish at full.
            Assert.Equal(100, events.Last(e => e.Message == UpdaterChangeEvents.Changed).DownloadPercentage);
            Assert.Contains(events, e => e.Message == UpdaterChangeEvents.Complete);
            // Single also fails if the extraction reported more than one file name or none.
            string firmware = events.Single(e => e.ExtractedFileName != null).ExtractedFileName;
            Assert.EndsWith(":00000001FF", File.ReadAllText(firmware).Trim());
            File.Delete(firmware);
        }

        [Fact]
        public void AWrongMD5StopsBeforeExtracting()
        {
            // Passes a checksum other than the one the server publishes.
            new FirmwareDownloader().Download(new UpdaterDownloadInformation(Server + "FirmwareDownloadStandard", new string('0', 32), AppUpdaterProperties.DownloadFileName));

            // Complete is still expected after the failed check, but no event may carry an
            // extracted file name.
            Assert.Contains(events, e => e.Message == UpdaterChangeEvents.Complete);
            Assert.DoesNotContain(events, e => e.ExtractedFileName != null);
        }
    }
}
