/*
 * Log texts for NMEAProcessor. Processing takes the ticket through its {0} placeholder.
 */
namespace Norvetor.Common.Device.NMEA
{
	internal static class LogMessages
	{
		internal static readonly string Processing = "Processing: {0}";
		internal static readonly string TicketInvalid = "Ticket has invalid checksum!";
	}
}
