using System.IO;

namespace Norvetor.Common.Properties
{
	/// <summary>
	/// The files embedded in the assembly under their resource names.
	/// </summary>
	internal static class Resources
	{
		internal static byte[] avrdudeexe
		{
			get { return GetResource("avrdudeexe"); }
		}

		internal static byte[] avrdudeconf
		{
			get { return GetResource("avrdudeconf"); }
		}

		internal static byte[] libusb
		{
			get { return GetResource("libusb"); }
		}

		private static byte[] GetResource(string name)
		{
			using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream(name))
			using (MemoryStream memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}
	}
}
