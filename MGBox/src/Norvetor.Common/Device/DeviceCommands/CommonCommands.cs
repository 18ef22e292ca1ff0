/*
 * Holds the fixed command names for the device. CalibrationGuard looks for the three
 * set-calibration names inside guarded command strings to choose which offset to compare.
 */
namespace Norvetor.Common.Device.DeviceCommands
{
	internal class CommonCommands
	{
		internal static DeviceCommand GetCalibrationValues = new DeviceCommand("calget");
		internal static DeviceCommand GetDeviceType = new DeviceCommand("devicetype");
		internal static DeviceCommand ResetCalibration = new DeviceCommand("calreset");
		internal static DeviceCommand SetHumidityCalibration = new DeviceCommand("calh");
		internal static DeviceCommand SetPressureCalibration = new DeviceCommand("calp");
		internal static DeviceCommand SetTemperatureCalibration = new DeviceCommand("calt");
	}
}
