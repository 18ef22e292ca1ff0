/*
 * Downloads firmware from the update server and reports each stage through EventRegistry as
 * UpdaterEventArgs. ReadText fetches a small text file, such as a version or MD5 value, with
 * surrounding whitespace trimmed. Download streams the zip to its destination in 4096-byte chunks
 * and raises percentage events while the length is known. It then raises Complete and checks the
 * file's MD5. Only if the check passes does it extract the first archive entry to the temp folder,
 * delete the zip and raise an event carrying the extracted path.
 */
namespace Norvetor.Common.Update {
    #region

    using Eventing;
    using Factories;
    using LoggerUtility;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net;

    #endregion

    /// <summary>
    /// Reads the update server's files, downloads the firmware zip, verifies it and extracts the firmware file.
    /// </summary>
    internal class FirmwareDownloader {
        #region Methods

        /// <summary>
        /// Reads a file of the update server as text (version and MD5 files).
        /// </summary>
        internal static string ReadText(string uri) {
            using (var client = new WebClient()) {
                return client.DownloadString(uri).Trim();
            }
        }

        /// <summary>
        /// Downloads, verifies and extracts; the extracted file's name is handed on in an UpdaterEventArgs.
        /// </summary>
        internal void Download(UpdaterDownloadInformation information) {
            Logger.LogInfo(AppUpdaterProperties.StartingUpdateDownload, LogCategory.Updater);

            using (var client = new WebClient())
            using (Stream source = client.OpenRead(information.FileToDownload))
            using (FileStream target = File.Create(information.DownloadDestination)) {
                // A missing Content-Length header becomes "0", and a total of 0 turns progress
                // events off instead of dividing by zero.
                long total = long.Parse(client.ResponseHeaders[HttpResponseHeader.ContentLength] ?? "0");
                long done = 0;
                var buffer = new byte[4096];
                int read;

                while ((read = source.Read(buffer, 0, buffer.Length)) > 0) {
                    target.Write(buffer, 0, read);
                    done += read;

                    if (total > 0) {
                        // Multiplying before dividing, in long, keeps the integer percentage
                        // exact: 2048 of 8192 bytes gives 2048 * 100 / 8192 = 25.
                        RaiseEvent(new UpdaterEventArgs(UpdaterChangeEvents.Changed, (int)(done * 100 / total)));
                    }
                }
            }

            // Raised after the using blocks close the file, so the verifier reads a fully flushed
            // zip.
            RaiseEvent(new UpdaterEventArgs(UpdaterChangeEvents.Complete));

            Logger.LogInfo(AppUpdaterProperties.Verifying, LogCategory.Updater);

            // When the hash differs, nothing is extracted and no file-name event follows.
            if (!MD5Verifier.Verify(information.DownloadDestination, information.ExpectedMD5)) {
                return;
            }

            Logger.LogInfo(AppUpdaterProperties.ExtractingZipFile, LogCategory.Updater);
            string fileName;

            using (ZipArchive archive = ZipFile.OpenRead(information.DownloadDestination)) {
                // Only the first entry is used; an empty archive makes First throw.
                ZipArchiveEntry entry = archive.Entries.First();
                fileName = Path.Combine(Path.GetTempPath(), entry.Name);
                // Overwrite is on, so an earlier extraction with the same name is replaced.
                entry.ExtractToFile(fileName, true);
            }

            // The zip is deleted only after the archive handle has been disposed.
            File.Delete(information.DownloadDestination);
            RaiseEvent(new UpdaterEventArgs(AppUpdaterProperties.ExtractingZipFile, fileName));
        }

        private static void RaiseEvent(UpdaterEventArgs args) {
            SingletonFactory<EventRegistry>.GetInstance().CreateEvent(args);
        }
        #endregion
    }
}
