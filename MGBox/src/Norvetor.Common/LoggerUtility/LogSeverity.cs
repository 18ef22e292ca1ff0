namespace Norvetor.Common.LoggerUtility
{
    /// <summary>
    /// Supported log serverities
    /// </summary>
    internal enum LogSeverity
    {
        /// <summary>
        /// Values follow declaration order, and Debug and DebugGPS come after Error.
        /// </summary>
        Info,
        Notice,
        Warning,
        Error,
        Debug,
        DebugGPS,
    }
}
