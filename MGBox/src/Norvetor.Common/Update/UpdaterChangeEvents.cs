/*
 * Names three updater notifications as string constants: download progress changed, download
 * complete, and update check complete.
 */
namespace Norvetor.Common.Update {
    #region


    #endregion

    internal class UpdaterChangeEvents {
        #region Constants

        internal const string Changed = "ProgressChanged";

        internal const string Complete = "DownloadComplete";

        internal const string UpdateCheckComplete = "UpdateCheckComplete";
        #endregion
    }
}
