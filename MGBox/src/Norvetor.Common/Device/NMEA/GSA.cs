/*
 * Exposes only the fix type field of GSA sentences, as raw text, announced under the GPGSA event
 * key.
 */
using Norvetor.Common.Utilities;

namespace Norvetor.Common.Device.NMEA
{
	internal class GSA : AbstractTicketData
	{
		internal GSA()
		{
			data = new string[EnumUtility.GetEnumSize(default(GSAStructure))];
			eventMessage = DataChangeEvents.NewGPGSADataAvailable;
		}

		public override string GetFixType()
		{
			return GetData(GSAStructure.FixType);
		}
	}
}
