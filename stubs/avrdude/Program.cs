// Stand-in for avrdude: reads the arguments the firmware updater gives it (-C config, -p part, -P port, -b baud,
// -U flash:w:<file>:i), checks that the config names the part and that the port exists, reads the Intel HEX file and
// verifies every record's checksum, then prints how many bytes it would write. Nothing is written to a device.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

internal static class Program
{
    private static int Main(string[] args)
    {
        string Option(string name) => args.Where(a => a.StartsWith(name, StringComparison.Ordinal)).Select(a => a.Substring(name.Length).Trim('"')).FirstOrDefault() ?? string.Empty;
        string config = Option("-C"), part = Option("-p"), port = Option("-P"), flash = Option("-Uflash:w:");
        string hexFile = flash.EndsWith(":i") ? flash.Substring(0, flash.Length - 2).Trim('"') : flash;
        try
        {
            if (!File.ReadAllText(config).Contains("\"" + part + "\""))
            {
                return Fail($"AVR Part \"{part}\" not found in {config}");
            }
            if (!File.Exists(port))
            {
                return Fail($"ser_open(): can't open device \"{port}\"");
            }
            int bytes = 0;
            foreach (string line in File.ReadAllLines(hexFile).Where(l => l.Trim().Length > 0))
            {
                string record = line.Trim();
                if (!record.StartsWith(":") || record.Length < 11 || record.Length % 2 == 0)
                {
                    return Fail($"invalid record in {hexFile}: {record}");
                }
                byte[] data = Enumerable.Range(0, (record.Length - 1) / 2).Select(i => byte.Parse(record.Substring(1 + i * 2, 2), NumberStyles.HexNumber)).ToArray();
                if (data.Aggregate(0, (sum, b) => sum + b) % 256 != 0)
                {
                    return Fail($"checksum mismatch in {hexFile}: {record}");
                }
                if (data[3] == 0)
                {
                    bytes += data[0];
                }
            }
            Console.WriteLine($"avrdude: {part} on {port} at {Option("-b")} baud: {bytes} bytes of flash written");
            return 0;
        }
        catch (Exception ex)
        {
            return Fail(ex.Message);
        }
    }

    private static int Fail(string message)
    {
        Console.WriteLine("avrdude: " + message);
        return 1;
    }
}
