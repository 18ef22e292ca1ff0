/*
 * Constants for the application updater: four short keys for looking up version, download, MD5 and
 * changelog information, status messages for progress and hash checks, and the path of the
 * downloaded ZIP.
 */
namespace Norvetor.Common.Update {
    #region


    #endregion

    internal class AppUpdaterProperties {
        #region Constants

        internal const string AppChangelogURL = "AppChangelog";

        internal const string AppDownloadMD5Hash = "AppMD5";

        internal const string AppDownloadURL = "AppDownload";

        internal const string AppVersionInfo = "AppVersion";

        internal const string CheckingForUpdate = "Checking for updates...";

        internal const string ExtractingZipFile = "Exracting zip file";

        internal const string NoUpdateAvailable = "No updates available";

        internal const string StartingUpdateDownload = "Starting download of update file";

        internal const string UpdateAvailable = "Update is available, new version:";

        internal const string VerifyFailed = "Failed to verify integrity of downloaded file!";

        internal const string VerifySuccessful = "File verified";

        internal const string Verifying = "Verifying downloaded file";

        #endregion

        #region Fields

        /// <summary>
        /// GetTempPath ends with a directory separator, so plain concatenation yields a file
        /// directly inside the temp folder. The path is computed once, when the class is first
        /// used.
        /// </summary>
        internal static readonly string DownloadFileName = System.IO.Path.GetTempPath() + "NorvetorT.zip";
        #endregion
    }
}
