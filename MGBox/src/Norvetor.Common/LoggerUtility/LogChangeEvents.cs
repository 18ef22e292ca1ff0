namespace Norvetor.Common.LoggerUtility
{
    /// <summary>
    /// Log change events
    /// </summary>
    internal static class LogChangeEvents
    {
        /// <summary>
        /// log modified event
        /// </summary>
        internal const string LogModified = "LogModified";

        /// <summary>
        /// new LogNewEntry available event
        /// </summary>
        internal const string LogNewEntry = "LogNewEntry";
    }
}
