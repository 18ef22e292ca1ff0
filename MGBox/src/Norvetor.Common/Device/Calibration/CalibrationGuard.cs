/*
 * Keeps a list of calibration commands sent to the device and checks them each time a new PCAL
 * sentence arrives, dropping those whose value the device reports back and re-queueing the rest.
 * StartMonitoring must run first: it creates the list and subscribes DataChanged, and
 * AddGuardedSetting ignores calls made before that. Humidity, pressure and temperature commands
 * are checked here. Any other entry goes to every guard added with RegisterGuard, which receives
 * the command and the data source.
 */
using Norvetor.Common.Device.DeviceCommands;
using Norvetor.Common.Device.NMEA;
using Norvetor.Common.Factories;
using Norvetor.Common.LoggerUtility;
using System;
using System.Collections.Generic;

namespace Norvetor.Common.Device.Calibration
{
	internal class CalibrationGuard : SingletonFactory<CalibrationGuard>, IDisposable
	{
		private List<string> guardedSettings;
		private List<Action<string, IDataSource>> registeredGuards;

		public void AddGuardedSetting(string value)
		{
			if (guardedSettings != null)
			{
				// Settings without a comma carry no payload and are not tracked. For ":calt,1.5*"
				// the command part is ":calt", and an earlier ":calt,0.5*" entry is overwritten so
				// only the latest value is awaited.
				int indexOfPayload = value.IndexOf(',');
				if (indexOfPayload > -1)
				{
					// Only the command part before the payload
					string commandPart = value.Substring(0, indexOfPayload);

					// Replace any previous setting of the same command
					string previousValue = guardedSettings.Find((string e) => { return e.Contains(commandPart); });
					// Find returns null when nothing matches. IndexOf(null) then gives -1 and the
					// value is appended.
					int previousLocation = guardedSettings.IndexOf(previousValue);
					if (previousLocation > -1)
					{
						guardedSettings[previousLocation] = value;
					}
					else
					{
						guardedSettings.Add(value);
					}
				}
			}
		}

		public void Dispose()
		{
			if (registeredGuards != null)
			{
				registeredGuards = null;
			}
			if (guardedSettings != null)
			{
				guardedSettings = null;
			}
			SingletonFactory<Eventing.EventRegistry>.GetInstance().UnregisterEventConsumer(typeof(DataChangeEventArgs), DataChanged);
		}

		public void RegisterGuard(Action<string, IDataSource> action)
		{
			if (registeredGuards == null)
			{
				registeredGuards = new List<Action<string, IDataSource>>();
			}
			if (!registeredGuards.Contains(action))
			{
				registeredGuards.Add(action);
			}
		}

		/// <summary>
		/// Compares the device's reported offset text with the payload text of the command. A
		/// resent command stays in the guarded list, so it is checked again on the next PCAL
		/// sentence.
		/// </summary>
		public void RemoveOrResend(string deviceValue, string command)
		{
			var setValue = GetValue(command);
			if (deviceValue.Equals(setValue))
			{
				guardedSettings.Remove(command);
				LogInfo("Calibration successfully applied");
			}
			else
			{
				SingletonFactory<CommandQueue>.GetInstance().AddCommand(command);
				LogInfo("Failed to apply calibration, re-queueing " + command);
			}
		}

		public void StartMonitoring()
		{
			guardedSettings = new List<string>();
			SingletonFactory<Eventing.EventRegistry>.GetInstance().RegisterEventConsumer(typeof(DataChangeEventArgs), DataChanged);
		}

		private void DataChanged(EventArgs e)
		{
			DataChangeEventArgs eventArgs = (DataChangeEventArgs)e;
			if (DataChangeEvents.NewPCALDataAvailable.Equals(eventArgs.Message))
			{
				VerifyCalibrationApplied(eventArgs.Source);
			}
		}

		private string GetValue(string command)
		{
			// Returns the text between the first comma and the first asterisk, e.g. "1.5" from
			// ":calt,1.5*". If either character is absent, the result is empty.
			int indexOfPayload = command.IndexOf(',');
			int indexOfStops = command.IndexOf('*');
			if (indexOfPayload > -1 && indexOfStops > -1)
			{
				return command.Substring(indexOfPayload + 1, indexOfStops - indexOfPayload - 1);
			}
			return string.Empty;
		}

		private void LogInfo(string message)
		{
			Logger.LogInfo(message, LogCategory.Calibration);
		}

		private void VerifyCalibrationApplied(IDataSource source)
		{
			// Iterates over a copy because RemoveOrResend removes entries from guardedSettings
			// during the loop.
			var copyOfMessageQueue = new List<string>(guardedSettings);
			copyOfMessageQueue.ForEach((string e) =>
			{
				if (e.Contains(DeviceCommands.CommonCommands.SetHumidityCalibration.Command))
				{
					RemoveOrResend(source.GetHumidityOffset().ToString(), e);
				}
				else if (e.Contains(DeviceCommands.CommonCommands.SetPressureCalibration.Command))
				{
					RemoveOrResend(source.GetPressureOffset().ToString(), e);
				}
				else if (e.Contains(DeviceCommands.CommonCommands.SetTemperatureCalibration.Command))
				{
					RemoveOrResend(source.GetTemperatureOffset().ToString(), e);
				}
				else if (registeredGuards != null)
				{
					registeredGuards.ForEach((Action<string, IDataSource> g) =>
					{
						g.Invoke(e, source);
					});
				}
			});
		}
	}
}
