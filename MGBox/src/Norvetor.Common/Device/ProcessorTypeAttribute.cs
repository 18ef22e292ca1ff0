namespace Norvetor.Common.Device
{
    using System;

    /// <summary>
    /// Adds a processor string to an enum
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ProcessorTypeAttribute : Attribute
    {
        /// <summary>
        /// Constructor for a class instance
        /// </summary>
        /// <param name="processorType"></param>
        public ProcessorTypeAttribute(string processorType)
        {
            // Stored as given with no validation, so a null or empty value is accepted and only
            // appears when ProcessorType is read.
            ProcessorType = processorType;
        }

        /// <summary>
        /// Gets the processor type
        /// </summary>
        public string ProcessorType { get; private set; }
    }
}
