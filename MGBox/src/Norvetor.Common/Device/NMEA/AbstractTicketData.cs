/*
 * Base for the parsed sentence types: it stores the comma-split fields of the latest sentence and
 * raises a DataChangeEvent carrying its own message key, with itself as the source. Every
 * IDataSource getter defaults to NaN, an empty string, -1, false or null. Each subclass overrides
 * only the values its sentence holds, reading fields by enum position through GetData.
 */
using Norvetor.Common.Factories;
using System;
using System.Collections.Generic;

namespace Norvetor.Common.Device.NMEA
{
	internal abstract class AbstractTicketData : IDataSource
	{
		protected static readonly char Separator = ',';
		protected string[] data;
		protected string eventMessage;
		protected DateTime lastUpdate;

		public virtual string GetAntennaAltitude()
		{
			return string.Empty;
		}

		public virtual string GetAntennaAltitudeUnits()
		{
			return string.Empty;
		}

		public virtual int GetCurrentGPSMode()
		{
			return -1;
		}

		public virtual double GetDewpoint()
		{
			return double.NaN;
		}

		public virtual string GetEWIndicator()
		{
			return string.Empty;
		}

		public virtual string GetFirmwareVersion()
		{
			return string.Empty;
		}

		public virtual string GetFixType()
		{
			return string.Empty;
		}

		public virtual string GetGPSModes()
		{
			return string.Empty;
		}

		public virtual double GetHumidity()
		{
			return double.NaN;
		}

		public virtual double GetHumidityOffset()
		{
			return double.NaN;
		}

		public DateTime GetLastUpdateTime()
		{
			return lastUpdate;
		}

		public virtual string GetLatitude()
		{
			return string.Empty;
		}

		public virtual string GetLongitude()
		{
			return string.Empty;
		}

		public virtual string GetNSIndicator()
		{
			return string.Empty;
		}

		public virtual double GetPressure()
		{
			return double.NaN;
		}

		public virtual double GetPressureOffset()
		{
			return double.NaN;
		}

		public virtual List<GSVSatellite> GetSatelliteDetails()
		{
			return null;
		}

		public virtual string GetSatellitesUsed()
		{
			return string.Empty;
		}

		public virtual bool GetSendGPSToMount()
		{
			return false;
		}

		public virtual bool GetSendMeteoToMount()
		{
			return false;
		}

		public virtual double GetTemperature()
		{
			return double.NaN;
		}

		public virtual double GetTemperatureOffset()
		{
			return double.NaN;
		}

		public virtual string GetUTCTime()
		{
			return string.Empty;
		}

		internal void CreateEvent()
		{
			SingletonFactory<Eventing.EventRegistry>.GetInstance().CreateEvent(new DataChangeEventArgs(eventMessage, this));
		}

		/// <summary>
		/// The enum's numeric value is the field index. An index beyond the fields of the last
		/// sentence yields an empty string instead of an exception.
		/// </summary>
		internal string GetData(Enum pos)
		{
			try
			{
				return data[Convert.ToInt32(pos)];
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Fields are split at every comma, so index 0 holds the sentence identifier. The timestamp
		/// is set before the event, so consumers see the new update time.
		/// </summary>
		internal virtual void ProcessData(string data)
		{
			this.data = data.Split(Separator);
			lastUpdate = DateTime.Now;
			CreateEvent();
		}
	}
}
