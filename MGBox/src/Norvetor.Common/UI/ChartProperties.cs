/*
 * Holds the shared look and settings of the sensor chart: axis names and label formats, file
 * dialog filters and default names, colors, the time window, and one ChartSeriesProperties per
 * measured quantity. The static fields are mutable and shared, so the chart that plots points and
 * the context menu that exports them work on the same series objects.
 */
namespace Norvetor.Common.UI {
    #region

    using System.Drawing;
    using System.Windows.Forms.DataVisualization.Charting;

    #endregion

    internal static class ChartProperties {
        #region Constants

        internal const string ChartAreaName = "Sensor data";

        internal const string ChartXAxisLabelStyle = "HH:mm";

        internal const string ChartXAxisName = "Time";

        internal const string ChartY2AxisLabelStyle = "{0:0}";

        internal const string ChartY2AxisName = "Pressure";

        internal const string ChartYAxisLabelStyle = "{0:0}";

        internal const string ChartYAxisName = "Temperature";

        internal const string CSVFileFilter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";

        internal const string CSVFileName = "SensorData";

        internal const string FileSaveError = "Failed to save file";

        internal const string GraphFileFilter = "JPG files (*.jpg)|*.jpg|All files (*.*)|*.*";

        internal const string GraphFileName = "Graph.jpg";

        internal const int XAxisInterval = 3;

        internal const DateTimeIntervalType XAxisIntervalType = DateTimeIntervalType.Minutes;
        #endregion

        #region Fields

        internal static Color BackgroundColor = Color.Black;

        /// <summary>
        /// Seconds before now for the initial X axis minimum, paired with ChartRightBuffer seconds
        /// after now for the maximum.
        /// </summary>
        internal static short ChartRange = 15;

        internal static short ChartRightBuffer = 2;

        internal static ChartColorPalette ColorPalette = ChartColorPalette.Pastel;

        /// <summary>
        /// Green at alpha 120, so axis lines, grids, labels and legend text are semi-transparent.
        /// </summary>
        internal static Color DesignLineColor = Color.FromArgb(120, 0, 255, 0);

        internal static ChartSeriesProperties Dewpoint = new ChartSeriesProperties("Dewpoint", Color.FromArgb(237, 246, 4), "DewpointLegend", AxisType.Primary);

        /// <summary>
        /// Humidity is stored and exported but never added to the chart, so no legend named None is
        /// ever created.
        /// </summary>
        internal static ChartSeriesProperties Humidity = new ChartSeriesProperties("Humidity", Color.Black, "None", AxisType.Primary);

        /// <summary>
        /// Pressure alone uses the secondary Y axis, so its scale is set apart from temperature and
        /// dewpoint.
        /// </summary>
        internal static ChartSeriesProperties Pressure = new ChartSeriesProperties("Pressure", Color.FromArgb(0, 128, 255), "PressureLegend", AxisType.Secondary);

        internal static ChartSeriesProperties Temperature = new ChartSeriesProperties("Temperature", Color.FromArgb(255, 64, 64), "TemperatureLegend", AxisType.Primary);
        #endregion
    }
}
