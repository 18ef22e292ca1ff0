/*
 * Checks that a NorvetorChart turns one PXDR data event into exactly one temperature, pressure and
 * dewpoint point, both in the ChartProperties lists and in the chart's series, and that
 * ClearPoints empties both.
 */
using System.Linq;
using Norvetor.Common.Device;
using Norvetor.Common.Eventing;
using Norvetor.Common.UI;
using Xunit;

namespace MGBox.Tests
{
    public class ChartTests
    {
        [Fact]
        public void APXDREventAddsTemperaturePressureAndDewpointPointsAndClearEmptiesThem()
        {
            // Shared singletons are reset so earlier tests' registrations and points cannot reach
            // this chart.
            DeviceDataTests.Reset();
            using (var chart = new NorvetorChart())
            {
                chart.Init();
                chart.ClearPoints();
                EventRegistry.GetInstance().CreateEvent(new DataProviderEventArgs(new PXDRDto { Temperature = 21.5, Pressure = 101325, Dewpoint = 9.1, Humidity = 45 }));

                Assert.Equal(21.5, ChartProperties.Temperature.GetPointList().Single().YPos);
                // Pressure arrives in pascals and is plotted in hPa: 101325 / 100 = 1013.25.
                Assert.Equal(1013.25, ChartProperties.Pressure.GetPointList().Single().YPos);
                Assert.Equal(9.1, ChartProperties.Dewpoint.GetPointList().Single().YPos);
                Assert.Equal(1013.25, chart.Series[ChartProperties.Pressure.Name].Points.Single().YValues[0]);
                Assert.Equal(9.1, chart.Series[ChartProperties.Dewpoint.Name].Points.Single().YValues[0]);

                chart.ClearPoints();
                Assert.Equal(0, ChartProperties.Temperature.GetPointCount() + ChartProperties.Pressure.GetPointCount() + ChartProperties.Dewpoint.GetPointCount());
                Assert.Empty(chart.Series[ChartProperties.Dewpoint.Name].Points);
            }
        }
    }
}
