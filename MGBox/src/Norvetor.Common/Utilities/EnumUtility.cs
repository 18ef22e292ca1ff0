using System;
using System.ComponentModel;
using System.Linq;

namespace Norvetor.Common.Utilities
{
	internal static class EnumUtility
	{
		/// <summary>
		/// Size of the sentence array of a structure enum: its highest field index + 1.
		/// </summary>
		internal static int GetEnumSize(Enum structure)
		{
			// Values 0 to 4 give 5. Gaps still count toward the highest value. Max throws for an
			// enum with no values.
			return Enum.GetValues(structure.GetType()).Cast<object>().Max(v => Convert.ToInt32(v)) + 1;
		}

		/// <summary>
		/// The value of that name, default(T) when there is none.
		/// </summary>
		internal static T GetEnumFromString<T>(string name) where T : struct, Enum
		{
			// TryParse is case-sensitive and also accepts numeric strings, even ones with no named
			// value.
			return Enum.TryParse(name, out T value) ? value : default(T);
		}

		internal static string GetDescriptionFromEnum(this Enum value)
		{
			DescriptionAttribute description = value.GetAttribute<DescriptionAttribute>();
			return description != null ? description.Description : value.ToString();
		}

		internal static object GetEnumFromDescription(string description, Type enumType)
		{
			foreach (Enum value in Enum.GetValues(enumType))
			{
				if (value.GetDescriptionFromEnum().Equals(description))
				{
					return value;
				}
			}
			// Falls back to the member name. Enum.Parse throws when neither matches.
			return Enum.Parse(enumType, description);
		}

		internal static T GetAttribute<T>(this Enum value) where T : Attribute
		{
			// GetField finds nothing for values without a single name, such as combined flags, so
			// null is returned.
			var field = value.GetType().GetField(value.ToString());
			return field == null ? null : (T)Attribute.GetCustomAttribute(field, typeof(T));
		}
	}
}
