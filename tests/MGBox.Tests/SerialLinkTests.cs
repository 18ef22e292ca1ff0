using System.Collections.Generic;
using System.Linq;
using Norvetor.Common.Device;
using Norvetor.Common.Device.Calibration;
using Norvetor.Common.Eventing;
using Norvetor.Common.LoggerUtility;
using Xunit;

namespace MGBox.Tests
{
    public class SerialLinkTests
    {
        [Fact]
        public void TheStandInsSentencesArriveAndACalibrationComesBackInPCAL()
        {
            DeviceDataTests.Reset();
            var events = new List<DataProviderEventArgs>();
            using (var device = new DeviceStandIn("ttyUSB7"))
            {
                try
                {
                    CalibrationGuard.GetInstance().StartMonitoring();
                    DataProvider.GetInstance().Init(DataUnits.Metric, ConnectionMode.Serial, device.Port);
                    EventRegistry.GetInstance().RegisterEventConsumer(typeof(DataProviderEventArgs), e => { lock (events) { events.Add((DataProviderEventArgs)e); } });

                    Assert.True(DeviceStandIn.WaitFor(() => DataProvider.GetInstance().GetConnectedDeviceType() == DeviceType.MGBoxV2, 20));
                    Assert.Equal(device.Port, DataProvider.GetInstance().GetConnectionPortName());
                    Assert.True(DeviceStandIn.WaitFor(() => { lock (events) { return events.Any(e => e.PXDRData != null && e.PXDRData.FirmwareVersion == "V2.4"); } }, 5));

                    int applied = CalibrationsApplied();
                    CommandQueue.GetInstance().AddCommand(":calt,15*");
                    Assert.True(DeviceStandIn.WaitFor(() => CalibrationsApplied() > applied, 5));
                    Assert.True(DeviceStandIn.WaitFor(() => device.Output.Contains(":calt,15*"), 2));
                    Assert.Contains(":calget*", device.Output);
                }
                finally
                {
                    DataProvider.GetInstance().Dispose();
                }
            }
        }

        private static int CalibrationsApplied()
        {
            return Logger.GetInstance().GetAllLogItems(false).Count(i => i.LogText.Contains("Calibration successfully applied"));
        }
    }
}
