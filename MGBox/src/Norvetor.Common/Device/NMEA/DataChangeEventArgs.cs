/*
 * Event payload naming which sentence type changed and the data source that consumers query for
 * the new values.
 */
using System;

namespace Norvetor.Common.Device.NMEA
{
	internal class DataChangeEventArgs : EventArgs
    {
        internal string Message { get; private set; }

        internal IDataSource Source { get; private set; }

        internal DataChangeEventArgs(string message, IDataSource source)
        {
            this.Message = message;
            this.Source = source;
        }
	}
}
