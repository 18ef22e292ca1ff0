/*
 * Bundles what an update download needs: the file to fetch, the MD5 hash it must match, and where
 * to save it.
 */
namespace Norvetor.Common.Update {
    #region


    #endregion

    internal class UpdaterDownloadInformation {
        #region Properties

        internal string DownloadDestination {
            get;
            set;
        }

        internal string ExpectedMD5 {
            get;
            set;
        }

        internal string FileToDownload {
            get;
            set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves all three properties null so they can be set one by one afterwards.
        /// </summary>
        internal UpdaterDownloadInformation() { }

        internal UpdaterDownloadInformation(string toDownload, string md5, string destination) {
            FileToDownload = toDownload;
            ExpectedMD5 = md5;
            DownloadDestination = destination;
        }
        #endregion
    }
}
