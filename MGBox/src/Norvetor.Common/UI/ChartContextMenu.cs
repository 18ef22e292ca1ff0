/*
 * Provides a chart's right-click menu with three actions: saving the rendered chart as a JPEG,
 * exporting sensor data to CSV, and clearing the chart. Clearing works only when the owning chart
 * is a NorvetorChart, because the handler casts to it. The CSV export does not read the chart's
 * own series. It reads the point lists held by the shared ChartProperties series, including
 * humidity, which has no plotted series. It writes the file on a background task once the user has
 * picked a path.
 */
namespace Norvetor.Common.UI {
    #region

    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;

    #endregion

    internal class ChartContextMenu : ContextMenu {
        #region Fields

        /// <summary>
        /// The chart this menu belongs to; it is the image source for saving and the target of
        /// clearing.
        /// </summary>
        private Chart parent;

        #endregion

        #region Constructors

        internal ChartContextMenu(Chart parent) {
            this.parent = parent;
            this.MenuItems.Add("Save as JPG", this.SaveChartAsJPG);
            this.MenuItems.Add("Export to CSV", this.ExportDataPoints);
            this.MenuItems.Add("Clear", this.ClearChart);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Throws InvalidCastException if the menu was built for a Chart that is not a
        /// NorvetorChart.
        /// </summary>
        private void ClearChart(object sender, EventArgs e) {
            ((NorvetorChart)this.parent).ClearPoints();
        }

        private void ExportDataPoints(object sender, EventArgs e) {
            var savefile = new SaveFileDialog();
            savefile.Filter = ChartProperties.CSVFileFilter;
            savefile.FileName = ChartProperties.CSVFileName;

            if (savefile.ShowDialog() == DialogResult.OK) {
                // The CSV text is built and written on a thread-pool task, so the UI stays
                // responsive while the file is produced.
                System.Threading.Tasks.Task.Factory.StartNew(() => SaveSeriesToFile(savefile.FileName));
            }
        }

        private void SaveChartAsJPG(object sender, EventArgs e) {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = ChartProperties.GraphFileName;
            saveFileDialog.Filter = ChartProperties.GraphFileFilter;

            if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                this.parent.SaveImage(saveFileDialog.FileName, ImageFormat.Jpeg);
            }
        }

        private void SaveSeriesToFile(string filename) {
            List<ChartSeriesProperties.PointData> tempPoints = ChartProperties.Temperature.GetPointList();
            List<ChartSeriesProperties.PointData> pressurePoints = ChartProperties.Pressure.GetPointList();
            List<ChartSeriesProperties.PointData> dewpointPoints = ChartProperties.Dewpoint.GetPointList();
            List<ChartSeriesProperties.PointData> humidityPoints = ChartProperties.Humidity.GetPointList();

            // Rows stop at the shortest series, so with 10, 10, 9 and 12 points the file holds 9
            // data rows.
            int seriesLength = Math.Min(tempPoints.Count, Math.Min(pressurePoints.Count, Math.Min(dewpointPoints.Count, humidityPoints.Count)));

            StringBuilder builder = new StringBuilder(); // Using StringBuilder because strings are immutable
            // Each series takes a Date/Time column and a value column, and the empty field between
            // pairs leaves a blank column separating the four blocks.
            string headerLine = "\"Date/Time\",\"" + ChartProperties.Temperature.Name + "\",,\"Date/Time\",\"" + ChartProperties.Pressure.Name + "\"" + ",,\"Date/Time\",\"" + ChartProperties.Dewpoint.Name + "\"" + ",,\"Date/Time\",\"" + ChartProperties.Humidity.Name + "\"";

            builder.AppendLine(headerLine);

            for (int i = 0; i < seriesLength; i++) {
                // Every block's timestamp in a row comes from the temperature point at that index,
                // formatted as day.month.year with 24-hour time.
                var dateTime = DateTime.FromOADate(tempPoints[i].XPos)
                    .ToString("dd.MM.yyyy HH:mm:ss");

                string dataLine = string.Format("\"{0}\",\"{1}\",,\"{2}\",\"{3}\",,\"{4}\",\"{5}\",,\"{6}\",\"{7}\"", dateTime, tempPoints[i].YPos, dateTime, pressurePoints[i].YPos, dateTime, dewpointPoints[i].YPos, dateTime, humidityPoints[i].YPos);

                builder.AppendLine(dataLine);
            }

            // Passing false overwrites any existing file at the path.
            using (StreamWriter file = new StreamWriter(filename, false)) {
                file.Write(builder.ToString());
            }
        }
        #endregion
    }
}
