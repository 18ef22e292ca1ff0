/*
 * Exposes position fields from GGA sentences as raw text: time, latitude and longitude with their
 * hemisphere letters, satellites used and antenna altitude. Updates are announced under the GPGGA
 * event key.
 */
using Norvetor.Common.Utilities;

namespace Norvetor.Common.Device.NMEA
{
	internal class GGA : AbstractTicketData
	{
		internal GGA()
		{
			data = new string[EnumUtility.GetEnumSize(default(GGAStructure))];
			eventMessage = DataChangeEvents.NewGPGGADataAvailable;
		}

		public override string GetAntennaAltitude()
		{
			return GetData(GGAStructure.AntAltitude);
		}

		public override string GetAntennaAltitudeUnits()
		{
			// Units are lower-cased, so an "M" field is returned as "m".
			return GetData(GGAStructure.AntAltitudeUnits).ToLower();
		}

		public override string GetEWIndicator()
		{
			return GetData(GGAStructure.EWIndicator);
		}

		public override string GetLatitude()
		{
			return GetData(GGAStructure.Latitude);
		}

		public override string GetLongitude()
		{
			return GetData(GGAStructure.Longitude);
		}

		public override string GetNSIndicator()
		{
			return GetData(GGAStructure.NSIndicator);
		}

		public override string GetSatellitesUsed()
		{
			return GetData(GGAStructure.SatellitesUsed);
		}

		public override string GetUTCTime()
		{
			return GetData(GGAStructure.UTCTime);
		}
	}
}
