/*
 * Exposes temperature, humidity, pressure and dew point from PXDR sentences, parsed with
 * ParseUtility, plus the firmware field as text.
 */
using Norvetor.Common.Utilities;

namespace Norvetor.Common.Device.NMEA
{
	internal class PXDR : AbstractTicketData
	{
		internal PXDR()
		{
			data = new string[EnumUtility.GetEnumSize(default(PXDRStructure))];
			eventMessage = DataChangeEvents.NewPXDRDataAvailable;
		}

		public override double GetDewpoint()
		{
			return ParseUtility.ParseDouble(GetData(PXDRStructure.Dewpoint));
		}

		public override string GetFirmwareVersion()
		{
			// Every "M" in the firmware field is removed, not just a leading one.
			return GetData(PXDRStructure.Firmware).Replace("M", "");
		}

		public override double GetHumidity()
		{
			return ParseUtility.ParseDouble(GetData(PXDRStructure.Humidity));
		}

		public override double GetPressure()
		{
			return ParseUtility.ParseDouble(GetData(PXDRStructure.Pressure));
		}

		public override double GetTemperature()
		{
			return ParseUtility.ParseDouble(GetData(PXDRStructure.Temperature));
		}
	}
}
