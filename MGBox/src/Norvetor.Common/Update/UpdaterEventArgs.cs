/*
 * Event data for updater notifications: every constructor sets a message, and two of them add
 * either a download percentage or the name of a file extracted from the ZIP. Values a constructor
 * does not set stay at their defaults, 0 and null. None can be changed after construction from
 * outside this class.
 */
namespace Norvetor.Common.Update {
    #region

    using System;

    #endregion

    internal class UpdaterEventArgs : EventArgs {
        #region Properties

        internal int DownloadPercentage {
            get;
            private set;
        }

        internal string ExtractedFileName {
            get;
            private set;
        }

        internal string Message {
            get;
            private set;
        }

        #endregion

        #region Constructors

        internal UpdaterEventArgs(string message) {
            Message = message;
        }

        // Message and percentage for progress update
        internal UpdaterEventArgs(string message, int percentage) {
            Message = message;
            DownloadPercentage = percentage;
        }

        // Message for ZIP extract update
        internal UpdaterEventArgs(string message, string fileName) {
            Message = message;
            ExtractedFileName = fileName;
        }

        #endregion Constructors
    }
}
