/*
 * Plots live temperature, pressure and dewpoint readings against time, and records humidity
 * without drawing it. Init must run once first: it builds the area, legends, series and context
 * menu, seeds placeholder points, sets the time window, and subscribes to data provider events and
 * mouse input. Each reading goes into its ChartSeriesProperties store, and the chart series is
 * then rebound to the whole stored list. Purging, recoloring and moving the window follow later on
 * the UI thread. A zoom index picks the window length and tick spacing from two parallel arrays,
 * and it moves with the mouse wheel or the public zoom methods.
 */
namespace Norvetor.Common.UI {
    #region

    using Device;
    using Eventing;
    using Factories;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;

    #endregion

    internal class NorvetorChart : Chart {
        #region Constants

        private const int MINUTES_TO_SECONDS = 60;

        /// <summary>
        /// Tick spacing in minutes for each zoom step, read at the same index as zoomValues. Both
        /// arrays have 11 entries, so index 2 shows a 60-minute window with ticks every 30 minutes.
        /// </summary>
        private int[] xAxisIntervals = new int[] { 3, 10, 30, 30, 30, 60, 60, 120, 120, 120, 240 };

        /// <summary>
        /// Visible window length in seconds for each zoom step, from 15 minutes at index 0 to 24
        /// hours at index 10.
        /// </summary>
        private double[] zoomValues = new double[] {
            (15 * MINUTES_TO_SECONDS), (30 * MINUTES_TO_SECONDS), (60 * MINUTES_TO_SECONDS),
            (2 * 60 * MINUTES_TO_SECONDS), (4 * 60 * MINUTES_TO_SECONDS), (6 * 60 * MINUTES_TO_SECONDS),
            (8 * 60 * MINUTES_TO_SECONDS), (12 * 60 * MINUTES_TO_SECONDS), (16 * 60 * MINUTES_TO_SECONDS),
            (20 * 60 * MINUTES_TO_SECONDS), (24 * 60 * MINUTES_TO_SECONDS)
        };

        #endregion

        #region Fields

        /// <summary>
        /// Age limit in hours: points older than now minus this many hours are removed, so 1.5
        /// drops anything older than 90 minutes.
        /// </summary>
        private decimal purgeValue = 0; // 0 => disabled

        private Label rangeLabel;

        private int zoomIndex = 0;

        #endregion

        #region Methods

        /// <summary>
        /// Narrows the window by one step, stopping at index 0. The zoom is reapplied even at the
        /// limit, which also slides the window up to the current time.
        /// </summary>
        public void DecreaseChartZoom() {
            if (this.zoomIndex > this.zoomValues.GetLowerBound(0)) {
                this.zoomIndex--;
            }

            this.SetChartZoom();
        }

        /// <summary>
        /// Widens the window by one step, stopping at the last index (24 hours), and reapplies the
        /// zoom either way.
        /// </summary>
        public void IncreaseChartZoom() {
            if (this.zoomIndex < this.zoomValues.GetUpperBound(0)) {
                this.zoomIndex++;
            }

            this.SetChartZoom();
        }

        /// <summary>
        /// Empties the stored and plotted points of the three drawn series and the stored humidity
        /// points. It then re-adds the placeholder points so each Y axis still has a value to scale
        /// to.
        /// </summary>
        internal void ClearPoints() {
            this.ClearPoints(ChartProperties.Temperature);
            this.ClearPoints(ChartProperties.Pressure);
            this.ClearPoints(ChartProperties.Dewpoint);
            ChartProperties.Humidity.ClearDataPoints();

            this.AddEmptyPoints();
        }

        /// <summary>
        /// Tooltip text for a hovered data point: its time and value with a unit. Pressure shows in
        /// hPa because readings are divided by 100 before storage. Any other chart element leaves
        /// the text unchanged.
        /// </summary>
        internal void GetPointText(object sender, ToolTipEventArgs e) {
            if (e.HitTestResult.ChartElementType == ChartElementType.DataPoint) {
                var dataPoint = e.HitTestResult.Series.Points[e.HitTestResult.PointIndex];

                if (ChartProperties.Temperature.Name.Equals(e.HitTestResult.Series.Name)) {
                    e.Text = string.Format("{0}\n{1}°C", DateTime.FromOADate(dataPoint.XValue).ToString("HH:mm:ss"), dataPoint.YValues[0]);
                } else if (ChartProperties.Pressure.Name.Equals(e.HitTestResult.Series.Name)) {
                    e.Text = string.Format("{0}\n{1}hPa", DateTime.FromOADate(dataPoint.XValue).ToString("HH:mm:ss"), dataPoint.YValues[0]);
                } else if (ChartProperties.Dewpoint.Name.Equals(e.HitTestResult.Series.Name)) {
                    e.Text = string.Format("{0}\n{1}°C", DateTime.FromOADate(dataPoint.XValue).ToString("HH:mm:ss"), dataPoint.YValues[0]);
                }
            }
        }

        /// <summary>
        /// Order matters here. The chart area must exist before the series, since each series looks
        /// it up by name. The series must exist before placeholder points are added by series name.
        /// The range label must be created before its text is set.
        /// </summary>
        internal void Init() {
            this.ChartAreas.Clear();
            this.Series.Clear();
            this.Legends.Clear();

            this.BackColor = ChartProperties.BackgroundColor;

            this.SetupChartArea();
            this.SetupChartLegends();
            this.SetupChartSeries();

            this.ContextMenu = new ChartContextMenu(this);

            this.AddEmptyPoints();

            // Replaces the initial X range set in SetupChartArea with the window of the current
            // zoom step.
            this.SetChartXAxisMaximumMinimum();

            this.CreateRangeLabel();
            this.SetChartRangeLabel();

            // From here on, DataProviderEventArgs events published through the registry are
            // delivered to PXDRDataChanged.
            SingletonFactory<EventRegistry>.GetInstance().RegisterEventConsumer(typeof(DataProviderEventArgs), this.PXDRDataChanged);

            this.MouseWheel += this.MouseWheelEvent;
            this.MouseMove += this.MouseMoveEvent;
        }

        /// <summary>
        /// The value is in hours and is read at the next purge, so it takes effect when the next
        /// reading arrives; 0 or less turns purging off.
        /// </summary>
        internal void SetAutoPurgeValue(decimal value) {
            this.purgeValue = value;
        }

        /// <summary>
        /// Readings may arrive off the UI thread, so in that case the call reposts itself there
        /// with BeginInvoke and returns. On the UI thread it stores the point and rebinds the chart
        /// series to the full stored list. This keeps chart points in the same order and at the
        /// same indexes as the store.
        /// </summary>
        private void AddDataPoint(ChartSeriesProperties series, double x, double y) {
            if (this.InvokeRequired) {
                this.BeginInvoke(new MethodInvoker(() => this.AddDataPoint(series, x, y)));
            } else {
                series.AddDataPoint(x, y);

                Series chartSeries = this.Series.FindByName(series.Name);

                List<ChartSeriesProperties.PointData> seriesList = series.GetPointList();

                // Rebinding copies all stored points each time, so the work grows with the number
                // of points kept.
                chartSeries.Points.DataBind(seriesList, "XPos", "YPos", string.Empty);

                // Queuing through a task and then BeginInvoke runs the follow-up steps on the UI
                // thread after this call has returned. Points purged here leave the store at once
                // but stay drawn until the next rebind.
                System.Threading.Tasks.Task.Factory.StartNew(() => {
                    this.BeginInvoke((MethodInvoker)delegate {
                        this.PurgePointsIfNeeded(series);

                        this.Update();

                        // Binding to series sets back points to default color so we need to color
                        // them back again
                        this.RestorePointColor(series, chartSeries);

                        // Slides the window so its right edge sits ChartRightBuffer seconds after
                        // now.
                        this.SetChartXAxisMaximumMinimum();
                    });
                });
            }
        }

        /// <summary>
        /// Adds one placeholder point at the current time to temperature (15) and to pressure
        /// (1013), colored black like the default background. It stays unseen but gives each Y axis
        /// a value to scale to. Dewpoint gets no placeholder.
        /// </summary>
        private void AddEmptyPoints() {
            var pointNo = this.Series[ChartProperties.Temperature.Name].Points.AddXY(DateTime.Now.ToOADate(), 15);
            this.Series[ChartProperties.Temperature.Name].Points[pointNo].Color = Color.Black;

            pointNo = this.Series[ChartProperties.Pressure.Name].Points.AddXY(DateTime.Now.ToOADate(), 1013);
            this.Series[ChartProperties.Pressure.Name].Points[pointNo].Color = Color.Black;
        }

        private void ClearPoints(ChartSeriesProperties properties) {
            properties.ClearDataPoints();

            this.Series.FindByName(properties.Name)
            .Points.Clear();
        }

        /// <summary>
        /// Docks the legend on the right, outside the plot area. Its back color is set twice, and
        /// the later value, the chart background color, is the one kept.
        /// </summary>
        private Legend CreateChartLegend(string legendName, float maximumAutoSize) {
            var legend = new Legend();
            legend.Name = legendName;
            legend.Alignment = StringAlignment.Far;
            legend.IsDockedInsideChartArea = false;
            legend.MaximumAutoSize = maximumAutoSize;
            legend.Docking = Docking.Right;
            legend.BackColor = SystemColors.Control;
            legend.Enabled = true;
            legend.BackColor = ChartProperties.BackgroundColor;
            legend.ForeColor = ChartProperties.DesignLineColor;

            return legend;
        }

        private Series CreateChartSeries(ChartSeriesProperties properties) {
            return new Series() {
                Name = properties.Name,
                BorderWidth = 2,
                ChartArea = this.ChartAreas[ChartProperties.ChartAreaName].Name,
                ChartType = SeriesChartType.Line,
                Legend = properties.LegendName,
                YAxisType = properties.AxisType,
                XValueType = ChartValueType.Time,
                Palette = ChartProperties.ColorPalette,
                Color = properties.Color,
            };
        }

        /// <summary>
        /// A child control of the chart at a fixed pixel position; SetChartRangeLabel fills in its
        /// text.
        /// </summary>
        private void CreateRangeLabel() {
            this.rangeLabel = new Label();
            this.rangeLabel.Location = new Point(36, 229);
            this.rangeLabel.BackColor = Color.Transparent;
            this.rangeLabel.Parent = this;
            this.rangeLabel.ForeColor = Color.FromArgb(120, 0, 160, 0);
        }

        /// <summary>
        /// Shows a crosshair pointer over the plot and its elements, but not over scrollbars or
        /// legends. The chart's cursor lines follow the mouse only while the data provider reports
        /// a connection. Away from the plot they are hidden by setting NaN positions. The pointer
        /// is set on the parent control, so the chart must have a parent.
        /// </summary>
        private void MouseMoveEvent(object sender, MouseEventArgs e) {
            Chart chart = (Chart)sender;
            var hitTest = chart.HitTest(e.X, e.Y);
            var area = chart.ChartAreas[0];

            bool showCross = hitTest.ChartElementType != ChartElementType.Nothing &&
                             hitTest.ChartElementType != ChartElementType.ScrollBarLargeDecrement &&
                             hitTest.ChartElementType != ChartElementType.ScrollBarLargeIncrement &&
                             hitTest.ChartElementType != ChartElementType.ScrollBarSmallDecrement &&
                             hitTest.ChartElementType != ChartElementType.ScrollBarSmallIncrement &&
                             hitTest.ChartElementType != ChartElementType.ScrollBarThumbTracker &&
                             hitTest.ChartElementType != ChartElementType.ScrollBarZoomReset &&
                             hitTest.ChartElementType != ChartElementType.LegendArea &&
                             hitTest.ChartElementType != ChartElementType.LegendHeader &&
                             hitTest.ChartElementType != ChartElementType.LegendItem &&
                             hitTest.ChartElementType != ChartElementType.LegendTitle;

            if (showCross) {
                if (SingletonFactory<DataProvider>.GetInstance()
                .IsConnected()) {
                    area.CursorX.Position = area.AxisX.PixelPositionToValue(e.X);
                    area.CursorY.Position = area.AxisY.PixelPositionToValue(e.Y);
                }

                this.Parent.Cursor = Cursors.Cross;
            } else {
                area.CursorX.Position = double.NaN;
                area.CursorY.Position = double.NaN;

                this.Parent.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Scrolling up (positive Delta) zooms in to a shorter window; scrolling down, or a Delta
        /// of 0, zooms out.
        /// </summary>
        private void MouseWheelEvent(object sender, MouseEventArgs e) {
            if (e.Delta > 0) {
                this.DecreaseChartZoom();
            } else {
                this.IncreaseChartZoom();
            }
        }

        /// <summary>
        /// Finds every stored point whose X time is before now minus purgeValue hours, then removes
        /// each one after the search has finished. At 14:00 with a value of 2, points before 12:00
        /// are removed.
        /// </summary>
        private void PurgePointsIfNeeded(ChartSeriesProperties series) {
            if (this.purgeValue > 0) {
                List<ChartSeriesProperties.PointData> pointsToRemove = series.GetPointList()
                .FindAll(p => p.XPos < DateTime.Now.AddHours((double)-this.purgeValue).ToOADate());

                if (pointsToRemove.Count > 0) {
                    pointsToRemove.ForEach(p => {
                        series.RemoveDataPoint(p);
                    });
                }
            }
        }

        /// <summary>
        /// Only the NewPXDRDataAvailable message adds points. Pressure is divided by 100, so a
        /// reading of 101325 becomes about 1013, matching the hPa tooltip. Each series takes its
        /// own DateTime.Now, so their timestamps may differ slightly. Humidity is only stored, and
        /// its purge runs on a thread-pool task rather than the UI thread.
        /// </summary>
        private void PXDRDataChanged(EventArgs e) {
            var dataArgs = (DataProviderEventArgs)e;
            var data = dataArgs.PXDRData;

            if (DataProviderChangeEvents.NewPXDRDataAvailable.Equals(dataArgs.Message)) {
                this.AddDataPoint(ChartProperties.Temperature, DateTime.Now.ToOADate(), data.Temperature);
                this.AddDataPoint(ChartProperties.Pressure, DateTime.Now.ToOADate(), data.Pressure / 100);
                this.AddDataPoint(ChartProperties.Dewpoint, DateTime.Now.ToOADate(), data.Dewpoint);
                ChartProperties.Humidity.AddDataPoint(DateTime.Now.ToOADate(), data.Humidity);

                System.Threading.Tasks.Task.Factory.StartNew(() => PurgePointsIfNeeded(ChartProperties.Humidity));
            }
        }

        /// <summary>
        /// Sets each chart point's color from the store, matching points by their index in the
        /// stored list. This relies on the chart series having been bound from that same list in
        /// the same order.
        /// </summary>
        private void RestorePointColor(ChartSeriesProperties series, Series chartSeries) {
            List<ChartSeriesProperties.PointData> seriesList = series.GetPointList();

            seriesList.ForEach(p => {
                var pIndex = seriesList.IndexOf(p);

                if (pIndex >= 0) {
                    chartSeries.Points[pIndex].Color = series.Color;
                }
            });
        }

        /// <summary>
        /// Windows below one hour read in minutes, so 1800 seconds gives 30'. Longer ones read in
        /// hours, so 7200 seconds gives 2h.
        /// </summary>
        private void SetChartRangeLabel() {
            if (this.zoomValues[this.zoomIndex] < 3600) {
                this.rangeLabel.Text = string.Format("{0}'", this.zoomValues[this.zoomIndex] / MINUTES_TO_SECONDS);
            } else {
                this.rangeLabel.Text = string.Format("{0}h", this.zoomValues[this.zoomIndex] / MINUTES_TO_SECONDS / MINUTES_TO_SECONDS);
            }
        }

        /// <summary>
        /// Sets the X range to run from the zoom window's length before now to ChartRightBuffer
        /// seconds after now. When called from another thread, it reposts itself to the UI thread.
        /// </summary>
        private void SetChartXAxisMaximumMinimum() {
            if (this.InvokeRequired) {
                this.BeginInvoke(new MethodInvoker(() => this.SetChartXAxisMaximumMinimum()));
            } else {
                this.ChartAreas[ChartProperties.ChartAreaName].AxisX.Maximum = DateTime.Now.AddSeconds(ChartProperties.ChartRightBuffer)
                .ToOADate();
                this.ChartAreas[ChartProperties.ChartAreaName].AxisX.Minimum = DateTime.Now.AddSeconds(-this.zoomValues[this.zoomIndex])
                .ToOADate();

                this.ChartAreas[ChartProperties.ChartAreaName].RecalculateAxesScale();
            }
        }

        /// <summary>
        /// Tick spacing is set before the range, so the recalculated scale and the redraw use both
        /// new values; the label is updated last.
        /// </summary>
        private void SetChartZoom() {
            this.ChartAreas[ChartProperties.ChartAreaName].AxisX.Interval = this.xAxisIntervals[this.zoomIndex];

            this.SetChartXAxisMaximumMinimum();
            this.ChartAreas[ChartProperties.ChartAreaName].RecalculateAxesScale();
            this.Update();

            this.SetChartRangeLabel();
        }

        /// <summary>
        /// Position values are percentages of the chart control, leaving a margin of 1 at the top
        /// and left and room below the plot. NaN minimum and maximum let the Y axes scale to the
        /// data. IsStartedFromZero set to false keeps them from stretching down to zero.
        /// </summary>
        private void SetupChartArea() {
            var chartArea = new ChartArea();
            chartArea.Name = ChartProperties.ChartAreaName;
            chartArea.Position.X = 1;
            chartArea.Position.Y = 1;
            chartArea.Position.Width = 98;
            chartArea.Position.Height = 85;
            chartArea.BackColor = SystemColors.Control;

            chartArea.AxisX.Interval = ChartProperties.XAxisInterval;
            chartArea.AxisX.IntervalType = ChartProperties.XAxisIntervalType;
            chartArea.AxisX.Name = ChartProperties.ChartXAxisName;
            chartArea.AxisX.LabelStyle.Format = ChartProperties.ChartXAxisLabelStyle;
            chartArea.AxisX.MajorGrid.LineWidth = 0;
            chartArea.AxisX.IsStartedFromZero = false;
            chartArea.AxisX.Minimum = DateTime.Now.AddSeconds(-ChartProperties.ChartRange)
            .ToOADate();
            chartArea.AxisX.Maximum = DateTime.Now.AddSeconds(ChartProperties.ChartRightBuffer)
            .ToOADate();

            chartArea.AxisY.Name = ChartProperties.ChartYAxisName;
            chartArea.AxisY.Minimum = Double.NaN;
            chartArea.AxisY.Maximum = Double.NaN;
            chartArea.AxisY.Interval = 5;
            chartArea.AxisY.LabelStyle.Format = ChartProperties.ChartYAxisLabelStyle;
            chartArea.AxisY.IsStartedFromZero = false;
            chartArea.AxisY.IsMarginVisible = true;

            chartArea.AxisY2.Name = ChartProperties.ChartY2AxisName;
            chartArea.AxisY2.Minimum = Double.NaN;
            chartArea.AxisY2.Maximum = Double.NaN;
            chartArea.AxisY2.Interval = 3;
            chartArea.AxisY2.LabelStyle.Format = ChartProperties.ChartY2AxisLabelStyle;
            chartArea.AxisY2.MajorGrid.LineWidth = 0;
            chartArea.AxisY2.IsStartedFromZero = false;
            chartArea.AxisY2.IsMarginVisible = true;

            chartArea.BackColor = ChartProperties.BackgroundColor;
            chartArea.AxisX.LineColor = ChartProperties.DesignLineColor;
            chartArea.AxisY.LineColor = ChartProperties.DesignLineColor;
            chartArea.AxisY2.LineColor = ChartProperties.DesignLineColor;
            chartArea.AxisX.MinorGrid.LineColor = ChartProperties.DesignLineColor;
            chartArea.AxisY.MinorGrid.LineColor = ChartProperties.DesignLineColor;
            chartArea.AxisY2.MinorGrid.LineColor = ChartProperties.DesignLineColor;
            chartArea.AxisX.MajorGrid.LineColor = ChartProperties.DesignLineColor;
            chartArea.AxisY.MajorGrid.LineColor = ChartProperties.DesignLineColor;
            chartArea.AxisY2.MajorGrid.LineColor = ChartProperties.DesignLineColor;
            chartArea.AxisX.LabelStyle.ForeColor = ChartProperties.DesignLineColor;
            chartArea.AxisY.LabelStyle.ForeColor = ChartProperties.DesignLineColor;
            chartArea.AxisY2.LabelStyle.ForeColor = ChartProperties.DesignLineColor;

            this.ChartAreas.Add(chartArea);
        }

        /// <summary>
        /// Only the three plotted series get legends; the size limits are percentages of the chart.
        /// </summary>
        private void SetupChartLegends() {
            this.Legends.Add(this.CreateChartLegend(ChartProperties.Temperature.LegendName, 35));
            this.Legends.Add(this.CreateChartLegend(ChartProperties.Pressure.LegendName, 35));
            this.Legends.Add(this.CreateChartLegend(ChartProperties.Dewpoint.LegendName, 40));
        }

        private void SetupChartSeries() {
            this.Series.Add(this.CreateChartSeries(ChartProperties.Temperature));
            this.Series.Add(this.CreateChartSeries(ChartProperties.Pressure));
            this.Series.Add(this.CreateChartSeries(ChartProperties.Dewpoint));
        }

        #endregion
    }
}
