/*
 * Wraps an ASCOM driver created from a COM ProgID and reaches every member by late binding through
 * Type.InvokeMember, reading Connected, the four weather values and the two command methods by
 * name. Each member swallows any exception and falls back to a neutral result. Callers therefore
 * never see driver errors, and cannot tell a failure from a real false, zero or empty reply.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace Norvetor.Common.Device.ASCOM
{
	/// <summary>
	/// Used to connect to the ASCOM device.
	/// </summary>
	internal class AscomCOM
	{
		private object comObject;
		private Type objType;

		internal bool Connected
		{
			get
			{
				try
				{
					return Convert.ToBoolean(objType.InvokeMember("Connected", BindingFlags.GetProperty, null, comObject, new object[] { }, CultureInfo.InvariantCulture));
				}
				catch
				{
					return false;
				}
			}
			set
			{
				try
				{
					objType.InvokeMember("Connected", BindingFlags.SetProperty, null, comObject, new object[] { value }, CultureInfo.InvariantCulture);
				}
				catch { }
			}
		}

		internal double DewPoint
		{
			get
			{
				return GetDoubleValue("DewPoint");
			}
		}

		internal double Humidity
		{
			get
			{
				return GetDoubleValue("Humidity");
			}
		}

		internal double Pressure
		{
			get
			{
				return GetDoubleValue("Pressure");
			}
		}

		internal double Temperature
		{
			get
			{
				return GetDoubleValue("Temperature");
			}
		}

		/// <summary>
		/// Unlike the members, this is not guarded. An unregistered ProgID makes GetTypeFromProgID
		/// return null, and CreateInstance then throws.
		/// </summary>
		internal AscomCOM(string progID)
		{
			this.objType = Type.GetTypeFromProgID(progID);
			this.comObject = Activator.CreateInstance(this.objType);
		}

		internal void CommandBlind(string command, bool raw)
		{
			try
			{
				objType.InvokeMember("CommandBlind", BindingFlags.InvokeMethod, null, this.comObject, new object[] { command, raw }, CultureInfo.InvariantCulture);
			}
			catch { }
		}
		internal string CommandString(string command, bool raw)
		{
			try
			{
				return Convert.ToString(objType.InvokeMember("CommandString", BindingFlags.InvokeMethod, null, this.comObject, new object[] { command, raw }, CultureInfo.InvariantCulture));
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Shared getter for the four weather properties. A missing property or an unconvertible
		/// value yields 0.0.
		/// </summary>
		private double GetDoubleValue(string propertyName)
		{
			try
			{
				return Convert.ToDouble(objType.InvokeMember(propertyName, BindingFlags.GetProperty, null, comObject, new object[] { }, CultureInfo.InvariantCulture));
			}
			catch
			{
				return 0.0;
			}
		}
	}
}
