/*
 * Exposes calibration offsets and the send-GPS and send-meteo flags from PCAL sentences, parsed
 * with ParseUtility. CalibrationGuard reads the offsets on each update under the PCAL event key to
 * confirm that calibration was applied.
 */
using Norvetor.Common.Utilities;

namespace Norvetor.Common.Device.NMEA
{
	internal class PCAL : AbstractTicketData
	{
		internal PCAL()
		{
			data = new string[EnumUtility.GetEnumSize(default(PCALStructure))];
			eventMessage = DataChangeEvents.NewPCALDataAvailable;
		}

		public override double GetHumidityOffset()
		{
			return ParseUtility.ParseDouble(GetData(PCALStructure.HumidityOffset));
		}

		public override double GetPressureOffset()
		{
			return ParseUtility.ParseDouble(GetData(PCALStructure.PressureOffset));
		}

		public override bool GetSendGPSToMount()
		{
			return ParseUtility.ParseBool(GetData(PCALStructure.SendGPSToMount));
		}

		public override bool GetSendMeteoToMount()
		{
			return ParseUtility.ParseBool(GetData(PCALStructure.SendMeteoToMount));
		}

		public override double GetTemperatureOffset()
		{
			return ParseUtility.ParseDouble(GetData(PCALStructure.TemperatureOffset));
		}
	}
}
