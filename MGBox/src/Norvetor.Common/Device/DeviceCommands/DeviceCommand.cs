/*
 * Formats a device command name into a wire string: prefix, name, an optional comma and payload,
 * then the terminator.
 */
using System.Globalization;
using System.Text;

namespace Norvetor.Common.Device.DeviceCommands
{
	internal class DeviceCommand
	{
		private static string prefix = ":";

		private static string separator = ",";

		private static string terminator = "*";

		internal string Command { get; private set; }

		internal DeviceCommand()
		{
		}

		internal DeviceCommand(string command)
		{
			Command = command;
		}

		internal string GetCommand(double payload)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Invariant culture keeps a dot as the decimal mark, so name "calt" with payload 1.5
			// gives ":calt,1.5*".
			stringBuilder.Append(prefix).Append(Command).Append(separator).Append(payload.ToString(CultureInfo.InvariantCulture)).Append(terminator);
			return stringBuilder.ToString();
		}

		internal string GetCommand()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(prefix).Append(Command).Append(terminator);
			return stringBuilder.ToString();
		}
	}
}
