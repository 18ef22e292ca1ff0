namespace Norvetor.Common.LoggerUtility
{
    /// <summary>
    /// Available modes for the logger.
    /// Depnding on that mode data is appended or 
    /// replaced in the UI depending on mode and type.
    /// </summary>
    internal enum LineMode
    {
        /// <summary>
        /// Member order sets the values, so AppendLine is 0 and the default.
        /// </summary>
        AppendLine,
        ReplaceLine
    }
}
