namespace Norvetor.Common.Device
{
    using System;

    /// <summary>
    /// Attributes the driver question of a device type in the ascom chooser.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AscomDriverNameAttribute : Attribute
    {
        /// <summary>
        /// Constructor for a class instance
        /// </summary>
        /// <param name="driverName"></param>
        public AscomDriverNameAttribute(string driverName)
        {
            // Stored as given with no check, so a null or empty name is accepted and only shows up
            // when DriverName is read.
            DriverName = driverName;
        }

        /// <summary>
        /// Gets the driver name
        /// </summary>
        public string DriverName { get; private set; }
    }
}
