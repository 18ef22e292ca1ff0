using System.Configuration;

namespace Norvetor.Common.Properties
{
	internal sealed partial class Settings
	{
		/// <summary>
		/// Mono writes unchanged Color, Point and Size settings back empty: assigning each value again makes it write them.
		/// </summary>
		public override void Save()
		{
			foreach (SettingsPropertyValue value in PropertyValues)
			{
				value.PropertyValue = value.PropertyValue;
			}
			base.Save();
		}
	}
}
