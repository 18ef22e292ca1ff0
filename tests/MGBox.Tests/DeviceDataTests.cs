/*
 * Feeds checksummed NMEA sentences to NMEAProcessor and checks the DTOs that arrive as
 * DataProviderEventArgs on EventRegistry, where the constructor's consumer collects them. Every
 * shared singleton is reset before and after each test, and parallel test runs are disabled for
 * the assembly because those singletons are process-wide. The tests cover metric and imperial
 * output, PCAL flags that depend on the reported device type, GPS translation, rejection of bad
 * checksums, the fallback from ASCOM mode and calibration re-queueing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norvetor.Common.Device;
using Norvetor.Common.Device.Calibration;
using Norvetor.Common.Device.NMEA;
using Norvetor.Common.Eventing;
using Norvetor.Common.LoggerUtility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MGBox.Tests
{
    /// <summary>
    /// Sentences into NMEAProcessor.ProcessTicket, DataProvider set up with Init, events read from EventRegistry.
    /// </summary>
    public class DeviceDataTests : IDisposable
    {
        /// <summary>
        /// Every event raised during the test, in arrival order; Last searches it from the end.
        /// </summary>
        private readonly List<DataProviderEventArgs> events = new List<DataProviderEventArgs>();

        public DeviceDataTests()
        {
            Reset();
            DataProvider.GetInstance().Init(DataUnits.Metric, ConnectionMode.Serial, "NoSuchPort");
            // Registered after Init, on the freshly reset registry.
            EventRegistry.GetInstance().RegisterEventConsumer(typeof(DataProviderEventArgs), e => events.Add((DataProviderEventArgs)e));
        }

        public void Dispose()
        {
            // Disposed before Reset drops it, so the instance this test used is the one cleaned
            // up.
            DataProvider.GetInstance().Dispose();
            Reset();
        }

        /// <summary>
        /// Also called by ChartTests and DriverTests before they start.
        /// </summary>
        internal static void Reset()
        {
            EventRegistry.Invalidate();
            DataProvider.Invalidate();
            NMEAProcessor.Invalidate();
            CommandQueue.Invalidate();
            CalibrationGuard.Invalidate();
        }

        internal static void Send(string body)
        {
            // NMEA checksum: the XOR of every character between '$' and '*', written as two
            // uppercase hex digits; the body "A" gives 0x41 and so "*41".
            byte checksum = 0;
            foreach (char c in body)
            {
                checksum ^= (byte)c;
            }
            NMEAProcessor.GetInstance().ProcessTicket($"${body}*{checksum:X2}\r\n");
        }

        private T Last<T>(Func<DataProviderEventArgs, T> select) where T : class
        {
            // Returns the newest non-null selection, so events for other sentence types are
            // skipped; the result is null if nothing matched.
            return events.Select(select).LastOrDefault(d => d != null);
        }

        [Fact]
        public void PXDRGivesValuesAndStringsInBothUnitsAndTheFirmwareOnce()
        {
            // The final field is the firmware version, and 101325 Pa is expected as 1013.3hPa at
            // one decimal.
            Send("PXDR,P,101325,P,0,C,21.5,C,1,H,45.2,P,2,C,9.1,C,3,2.4");
            var dto = Last(e => e.PXDRData);
            Assert.Equal(21.5, dto.Temperature);
            Assert.Equal("21.5\u00B0C", dto.TemperatureString);
            Assert.Equal("1013.3hPa", dto.PressureString);
            Assert.Equal("45.2%", dto.HumidityString);
            Assert.Equal("9.1\u00B0C", dto.DewpointString);
            Assert.Equal("V2.4", dto.FirmwareVersion);
            Assert.Equal(new Version(2, 4), DataProvider.GetInstance().GetFirmwareInformation().Version());

            // After switching to imperial, 20.0°C becomes 20 * 9 / 5 + 32 = 68.0°F and 10.0°C
            // becomes 50.0°F.
            DataProvider.GetInstance().SetDataUnits(DataUnits.Imperial);
            Send("PXDR,P,101325,P,0,C,20.0,C,1,H,45.2,P,2,C,10.0,C,3,2.4");
            dto = Last(e => e.PXDRData);
            Assert.Equal("68.0\u00B0F", dto.TemperatureString);
            Assert.Equal("50.0\u00B0F", dto.DewpointString);
            // Both sentences carried version 2.4, yet only one firmware event was raised in the
            // whole test.
            Assert.Single(events, e => e.FirmwareData != null);
        }

        [Fact]
        public void PCALGivesOffsetsAndMountFlagsOnlyAboveMBox()
        {
            // Offsets arrive in tenths: P 12 gives 1.2hPa, T -5 gives -0.5°C and H 30 gives 3%.
            Send("PCAL,P,12,T,-5,H,30,M,1,G,1");
            var dto = Last(e => e.PCALData);
            Assert.Equal("1.2hPa", dto.PressureOffsetString);
            Assert.Equal("-0.5\u00B0C", dto.TemperatureOffsetString);
            Assert.Equal("3%", dto.HumidityOffsetString);
            // No device type is known yet, so the GPS-to-mount flag reads false even though G is
            // 1.
            Assert.False(dto.SendGPSToMount);

            // A LOG line naming MGBoxV2 sets the connected device type before the next PCAL is
            // parsed.
            Send("LOG: Device Type: MGBoxV2");
            Assert.Equal(DeviceType.MGBoxV2, DataProvider.GetInstance().GetConnectedDeviceType());
            Send("PCAL,P,12,T,-5,H,30,M,0,G,1");
            dto = Last(e => e.PCALData);
            // With the type known, G 1 sets SendGPSToMount and M 0 leaves SendMeteoToMount false.
            Assert.True(dto.SendGPSToMount);
            Assert.False(dto.SendMeteoToMount);
            // NorvetorCheckBox reads this same DTO through GetLastPCALData when it is constructed.
            Assert.Same(dto, DataProvider.GetInstance().GetLastPCALData());
        }

        [Fact]
        public void GPSSentencesGiveTranslatedPositionFixSatellitesAndMode()
        {
            // 4807.0380 splits after two degree digits into 48° and 7.0380', while 01131.0000
            // splits after three into 11° and 31.0000'.
            Send("GPGGA,123519.00,4807.0380,N,01131.0000,E,1,08,0.9,545.4,M,46.9,M,,");
            var gga = Last(e => e.GPGGAData);
            Assert.Equal("48\u00B0 7.0380' N", gga.Latitude);
            Assert.Equal("11\u00B0 31.0000' E", gga.Longitude);
            Assert.Equal("545.4m", gga.AntennaAltitude);
            Assert.Equal("08", gga.SatellitesUsed);
            Assert.Equal("123519.00", gga.UTCTime);

            DataProvider.GetInstance().SetDataUnits(DataUnits.Imperial);
            Send("GPGGA,123520.00,4807.0380,N,01131.0000,E,1,08,0.9,545.4,M,46.9,M,,");
            // 545.4 m * 3.28084 = 1789.37, rounded to 1789.4ft.
            Assert.Equal("1789.4ft", Last(e => e.GPGGAData).AntennaAltitude);

            Send("GPGSA,A,3,04,05,,,,,,,,,,,2.5,1.3,2.1");
            Assert.Equal("3D", Last(e => e.GPGSAData).FixType);

            Send("GPGSV,2,1,06,01,40,083,46,02,17,308,41,12,07,344,39,14,22,228,45");
            // Message 1 of 2 yields no satellite list; after message 2 the list holds all six
            // satellites in order.
            Assert.Null(Last(e => e.GPGSVData));
            Send("GPGSV,2,2,06,15,60,120,38,21,33,050,40");
            var satellites = Last(e => e.GPGSVData).SatelliteList;
            Assert.Equal(new[] { "01", "02", "12", "14", "15", "21" }, satellites.Select(s => s.ID));
            // Index 4 is satellite 15, and its azimuth is the third of its four fields.
            Assert.Equal("120", satellites[4].Azimuth);

            Send("PGPS,M,0;1;2,C,1");
            Assert.Equal(1, Last(e => e.GPSModuleData).CurrentGPSMode);
        }

        [Fact]
        public void ASentenceWithAWrongChecksumChangesNothing()
        {
            // Neither line's *00 matches its XOR checksum, so no event is raised and the device
            // type stays unchanged.
            NMEAProcessor.GetInstance().ProcessTicket("$PXDR,P,101325,P,0,C,21.5,C,1,H,45.2,P,2,C,9.1,C,3,2.4*00\r\n");
            NMEAProcessor.GetInstance().ProcessTicket("$LOG: Device Type: MGBoxV2*00\r\n");
            Assert.Empty(events);
            Assert.Equal(DeviceType.None, DataProvider.GetInstance().GetConnectedDeviceType());
        }

        [Fact]
        public void AscomModeWithoutItsDriverFallsBackToSerialAutoDetect()
        {
            // With no usable ASCOM driver, Init is expected to switch to serial mode with the
            // AutoDetect port.
            DataProvider.GetInstance().Init(DataUnits.Metric, ConnectionMode.Ascom, "NoSuchPort");
            Assert.Equal(ConnectionMode.Serial, DataProvider.GetInstance().GetConnectionMode());
            Assert.Equal("AutoDetect", DataProvider.GetInstance().GetConfiguredConnectionPortName());
        }

        [Fact]
        public void CalibrationIsDroppedWhenPCALReportsItAndRequeuedOtherwise()
        {
            // :calt,15* asks for a temperature offset of 15 tenths, which PCAL reports back in its
            // T field.
            CalibrationGuard.GetInstance().StartMonitoring();
            CommandQueue.GetInstance().AddCommand(":calt,15*");
            // T 10 differs from the queued 15, so the command is queued again.
            Send("PCAL,P,0,T,10,H,0,M,0,G,0");
            Assert.Contains("re-queueing :calt,15*", LastCalibrationLog());
            Send("PCAL,P,0,T,15,H,0,M,0,G,0");
            Assert.Contains("Calibration successfully applied", LastCalibrationLog());
            // Once the offset has been applied, a later mismatch is not re-queued: the newest
            // calibration log is still the success message.
            Send("PCAL,P,0,T,10,H,0,M,0,G,0");
            Assert.Contains("Calibration successfully applied", LastCalibrationLog());
        }

        private static string LastCalibrationLog()
        {
            return Logger.GetInstance().GetAllLogItems(false).First(i => i.Category == LogCategory.Calibration).LogText;
        }
    }
}
