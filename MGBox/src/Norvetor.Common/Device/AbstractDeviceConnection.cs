/*
 * Defines the operations a device connection must provide: connecting and disconnecting, reporting
 * its port, sending text commands, and starting or stopping a search for the device.
 */
using System;

namespace Norvetor.Common.Device
{
	abstract internal class AbstractDeviceConnection
	{
		#region Public Module methods

		internal abstract void Disconnect();

		internal abstract void DisposeInstance();

		internal abstract String GetConfiguredSearchPort();

		internal abstract string GetPortName();

		internal abstract bool IsConnected();

		/// <summary>
		/// The base version ignores both arguments, so subclasses only need to override it if they
		/// support switching modes.
		/// </summary>
		internal virtual void SetConnectionMode(ConnectionMode newMode, string port)
		{
		}

		internal abstract void SendCommand(string command);

		internal abstract void StartSearch();

		internal abstract void StopSearch();

		#endregion Public Module methods
	}
}
