/*
 * Entry point for each line received from the device. It logs the line, verifies its NMEA
 * checksum, strips the checksum and hands the line to the single parser object for its sentence
 * type. Standard sentences are matched by type after the talker prefix and proprietary ones by
 * their full prefix. Device-type, log and debug lines go to events or the logger. Dispatch and
 * Cleanup share LOCKOBJ, so the fields are not cleared while a ticket is being dispatched.
 */
using Norvetor.Common.Factories;
using Norvetor.Common.LoggerUtility;
using System;

namespace Norvetor.Common.Device.NMEA
{
	internal class NMEAProcessor : SingletonFactory<NMEAProcessor>
	{
		private GGA theGGA;
		private GPS theGPS;
		private GSA theGSA;
		private PCAL thePCAL;
		private PXDR thePXDR;
		private GSV theGSV;
		private readonly object LOCKOBJ = new object();

		internal void Cleanup()
		{
			lock (LOCKOBJ)
			{
				theGGA = null;
				thePXDR = null;
				thePCAL = null;
				theGSA = null;
				theGPS = null;
				theGSV = null;
			}
		}

		internal void ProcessTicket(string ticket)
		{
			// The last two characters, which are also excluded from the checksum field, are
			// dropped from the logged text.
			LogDebug(string.Format(LogMessages.Processing, ticket.Substring(0, ticket.Length - 2)));
			if (IsTicketValid(ticket))
			{
				ticket = StripChecksum(ticket);
				lock (LOCKOBJ)
				{
					// Skipping the first three characters ignores the "$" and the two-letter
					// talker ID, so "$GPGGA" and "$GNGGA" both reach the GGA parser.
					if (ticket.Substring(3).IndexOf("GGA") == 0)
					{
						theGGA.ProcessData(ticket);
						return;
					}
					if (ticket.Substring(3).IndexOf("GSA") == 0)
					{
						theGSA.ProcessData(ticket);
						return;
					}
					if (ticket.Substring(3).IndexOf("GSV") == 0)
					{
						theGSV.ProcessData(ticket);
						return;
					}
					if (ticket.IndexOf("$PXDR") == 0)
					{
						thePXDR.ProcessData(ticket);
						return;
					}
					if (ticket.IndexOf("$PCAL") == 0)
					{
						thePCAL.ProcessData(ticket);
						return;
					}
					if (ticket.IndexOf("$PGPS") == 0)
					{
						theGPS.ProcessData(ticket);
						return;
					}
					if (ticket.IndexOf("$GPTXT") == 0)
					{
						return;
					}
					if (ticket.IndexOf("$LOG") == 0 || ticket.IndexOf("Device Type:") >= 0)
					{
						if (ticket.IndexOf("Device Type:") >= 0)
						{
							try
							{
								// The type name starts two characters after the last colon, e.g.
								// "Device Type: X" yields "X". Names not in DeviceType are
								// ignored.
								var deviceTypeEvent = new DeviceTypeEventArgs((DeviceType)Enum.Parse(typeof(DeviceType), ticket.Substring(ticket.LastIndexOf(":") + 2)));
								SingletonFactory<Eventing.EventRegistry>.GetInstance().CreateEvent(deviceTypeEvent);
							}
							catch { }

							return;
						}
						if (ticket.Contains("$LOG:"))
						{
							LogInfo(ticket.Substring("$LOG: ".Length));
							return;
						}
						LogInfo(ticket.Substring("$".Length));
						return;
					}

					if (ticket.IndexOf("$DEBUG") == 0)
					{
						LogDebug(ticket.Substring("$DEBUG: ".Length));
						return;
					}
				}
				return;
			}
			LogDebug(LogMessages.TicketInvalid);
		}

		private NMEAProcessor()
		{
			theGGA = new GGA();
			thePXDR = new PXDR();
			thePCAL = new PCAL();
			theGSA = new GSA();
			theGPS = new GPS();
			theGSV = new GSV();
		}

		private string GetChecksum(string sentence)
		{
			// XORs every character between "$" and "*" and formats the result as two upper-case
			// hex digits.
			byte checksum = Convert.ToByte(sentence[sentence.IndexOf('$') + 1]);
			for (int i = sentence.IndexOf('$') + 2; i < sentence.IndexOf('*'); i++)
			{
				checksum ^= Convert.ToByte(sentence[i]);
			}
			return checksum.ToString("X2");
		}

		private bool IsTicketValid(string ticket)
		{
			// The checksum text runs from after "*" to two characters before the end. A line
			// without "*", or without a checksum character, fails.
			int checksumStart = ticket.IndexOf("*") + 1;
			int checksumEnd = ticket.Length - 2;
			if (checksumStart > 0 && checksumEnd > 0 && checksumEnd - checksumStart > 0)
			{
				if (!(ticket.Substring(checksumStart, checksumEnd - checksumStart) == GetChecksum(ticket)))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		private void LogDebug(string message)
		{
			Logger.LogDebug(message, LogCategory.NMEA);
		}

		private void LogInfo(string message)
		{
			Logger.LogInfo(message, LogCategory.NMEA);
		}

		private string StripChecksum(string ticket)
		{
			return ticket.Substring(0, ticket.IndexOf("*"));
		}
	}
}
