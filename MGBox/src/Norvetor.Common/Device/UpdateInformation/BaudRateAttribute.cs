using System;

namespace Norvetor.Common.Device.UpdateInformation
{
    /// <summary>
    /// BaudRate attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class BaudRateAttribute : Attribute
    {
        /// <summary>
        /// get or sets the baud rate.
        /// </summary>
        public string BaudRate
        {
            get;
            private set;
        }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="rate">serial connection baudrate</param>
        public BaudRateAttribute(string rate)
        {
            // The rate is stored as given and not validated. Callers must parse it, turning
            // "57600" into 57600.
            this.BaudRate = rate;
        }
    }
}
