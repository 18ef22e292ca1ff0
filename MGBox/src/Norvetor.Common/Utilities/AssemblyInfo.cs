using System.Reflection;

namespace Norvetor.Common.Utilities
{
	internal static class AssemblyInfo
	{
		internal static string GetApplicationName()
		{
			return Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
		}

		internal static string GetManufacturer()
		{
			return Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;
		}
	}
}
