/*
 * Shows a stream of numeric readings as a chart on a gauge form. Readings that arrive through
 * GaugeValue are moved to the UI thread and appended to a full history table. While live feed is
 * on, each reading also goes into a display table capped at MAX_ROWS rows, and the chart series is
 * bound to that table. With live feed off, the trackbar picks which MAX_ROWS slice of the history
 * is copied into the display table, and turning live feed back on restores the newest slice. Reset
 * and ReloadSettings drop both tables and the series, and the next reading rebuilds them through
 * Initialize from the current Settings.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Meters;
using System.Diagnostics;
using Utils;

namespace Gauges
{
    public partial class frmGraph : GaugeBase
    {
        /// <summary>
        /// Size of the chart window: both the live feed and the trackbar slice put at most this
        /// many rows into _showValues.
        /// </summary>
        private const int MAX_ROWS = 50;

        /// <summary>
        /// Full history of readings in arrival order; it only grows until Reset.
        /// </summary>
        DataTable _values = NewValueData();
        /// <summary>
        /// The rows the chart series is bound to, either the live window or a slice copied from
        /// _values.
        /// </summary>
        DataTable _showValues = NewValueData();
        /// <summary>
        /// Running minimum and maximum of the readings, updated in AddData and cleared in Reset.
        /// </summary>
        double? _minValue = null;
        double? _maxValue = null;

        public frmGraph()
        {
            InitializeComponent();
        }

        public override GaugeTypeEnum Type
        {
            get { return GaugeTypeEnum.GRAPH; }
        }

        public override void ResetMin() { }
        public override void ResetMax() { }

        /// <summary>
        /// Readings that are null or equal to double.MaxValue or double.MinValue are dropped before
        /// any thread switch. Calls from another thread are sent again through Invoke, so the
        /// tables and the chart are touched only on the UI thread.
        /// </summary>
        protected override void GaugeValue(string DisplayValue)
        {
            if (!Value.HasValue || Value.Value == double.MaxValue || Value.Value == double.MinValue) return;

            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(delegate { GaugeValue(DisplayValue); }));
            else
            {
                AddData();

                // Series[0] exists here because AddData runs Initialize when the tables are null,
                // and Initialize adds the one series; rebinding makes the chart pick up the rows
                // just added.
                Infragistics.UltraChart.Resources.Appearance.NumericSeries ns1
                    = uc1.Series[0] as Infragistics.UltraChart.Resources.Appearance.NumericSeries;
                ns1.DataBind();
            }
        }

        protected override void GaugeText(string Text) { }

        /// <summary>
        /// After the reset, the next reading runs Initialize, which applies chart type, Y range and
        /// series label from Settings again.
        /// </summary>
        protected override void ReloadSettings()
        {
            Reset();
        }

        protected override void Reset()
        {
            this.uc1.Series.Clear();
            // Both tables are nulled rather than cleared. The next AddData sees _values == null
            // and rebuilds the tables and the series through Initialize. Until a new reading
            // arrives, the chart has no series.
            _showValues = null;
            _values = null;
            _minValue = null;
            _maxValue = null;
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            ShowOptions();
        }

        private void AddData()
        {
            if (_values == null)
                Initialize();

            if (!Value.HasValue) return;

            if (_minValue == null || Value.Value < _minValue)
                _minValue = Value;
            if (_maxValue == null || Value.Value > _maxValue)
                _maxValue = Value;

            lock (_values)
            {
                DataRow dr = _values.NewRow();
                // Idx is 1-based: the first reading gets 1 and the 130th gets 130.
                dr["Idx"] = _values.Rows.Count + 1;
                dr["Stamp"] = DateTime.Now;
                dr["Value"] = Value.Value;
                _values.Rows.Add(dr);
                _values.AcceptChanges();
            }

            if (chkLiveFeed.Checked)
            {
                lock (_showValues)
                {
                    DataRow dr = _showValues.NewRow();
                    // This is read after the history row was added, so it equals the Idx of the
                    // matching history row.
                    dr["Idx"] = _values.Rows.Count;
                    dr["Stamp"] = DateTime.Now;
                    dr["Value"] = Value.Value;
                    _showValues.Rows.Add(dr);
                    _showValues.AcceptChanges();

                    // Removing the oldest row keeps the live window at MAX_ROWS: the 51st live
                    // reading evicts the first.
                    if (_showValues.Rows.Count > MAX_ROWS)
                        _showValues.Rows.RemoveAt(0);
                }

                // Initialize disables the checkbox. It becomes usable only once a full window of
                // MAX_ROWS live rows exists.
                if (_showValues.Rows.Count == MAX_ROWS)
                    chkLiveFeed.Enabled = true;
            }

            Debug.WriteLine(_values.Rows.Count);
        }

        /// <summary>
        /// The column names "Stamp" and "Value" must match the LabelColumn and ValueColumn bindings
        /// in Initialize.
        /// </summary>
        private static DataTable NewValueData()
        {
            return new DataTable()
            {
                Columns = {
                                { "Idx", typeof(int) }, 
                                { "Stamp", typeof(DateTime) }, 
                                { "Value", typeof(double) }
                             }
            };
        }

        private void Initialize()
        {
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(delegate { Initialize(); }));
            else
            {
                _values = NewValueData();
                _showValues = NewValueData();

                this.uc1.Series.Clear();

                // Setting Checked raises CheckedChanged, which refills the new, empty display
                // table from the new, empty history.
                chkLiveFeed.Enabled = false;
                chkLiveFeed.Checked = true;

                Infragistics.UltraChart.Resources.Appearance.NumericSeries ns1
                    = new Infragistics.UltraChart.Resources.Appearance.NumericSeries();
                ns1.Data.DataSource = _showValues;
                ns1.Data.LabelColumn = "Stamp";
                ns1.Data.ValueColumn = "Value";
                ns1.DataBind();
                this.uc1.Series.Add(ns1);
                this.uc1.Data.DataBind();

                uc1.ColorModel.CustomPalette = new Color[] { Color.Green };
                // A GraphType not listed here leaves the chart type as it was.
                switch (Settings.GraphType)
                {
                    case GraphTypeEnum.BAR_GRAPH:
                        uc1.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.ColumnChart;
                        break;
                    case GraphTypeEnum.LINE_GRAPH:
                        uc1.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.LineChart;
                        break;
                    case GraphTypeEnum.AREA_GRAPH:
                        uc1.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.AreaChart;
                        break;
                    case GraphTypeEnum.SPLINE_GRAPH:
                        uc1.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.SplineChart;
                        break;
                }

                if (Settings.AutoRange)
                    uc1.Axis.Y.RangeType = Infragistics.UltraChart.Shared.Styles.AxisRangeType.Automatic;
                else
                {
                    // Only non-null bounds are applied; a missing bound keeps the axis's previous
                    // value.
                    uc1.Axis.Y.RangeType = Infragistics.UltraChart.Shared.Styles.AxisRangeType.Custom;

                    if (Settings.MaxValue != null)
                        uc1.Axis.Y.RangeMax = (double)Settings.MaxValue;

                    if (Settings.MinValue != null)
                        uc1.Axis.Y.RangeMin = (double)Settings.MinValue;
                }

                uc1.Axis.X.ScrollScale.Visible = true;
                uc1.Axis.X.ScrollScale.Width = 15;
                uc1.Axis.X.ScrollScale.Height = 15;
                uc1.Axis.X.Extent = 120;
                uc1.Axis.X.Labels.OrientationAngle = 75;

                uc1.Axis.Y.ScrollScale.Visible = true;
                uc1.Axis.Y.ScrollScale.Width = 15;
                uc1.Axis.Y.ScrollScale.Height = 15;

                // The hashtable keys are the tokens used in the format strings below, so Y labels
                // and tooltips go through MyLabelRenderer and X labels through MyXRenderer.
                Hashtable custom = new Hashtable();
                custom.Add("CUSTOM", new MyLabelRenderer());
                custom.Add("CUSTOM2", new MyXRenderer());
                uc1.LabelHash = custom;
                uc1.Axis.Y.Labels.ItemFormatString = "<CUSTOM>";
                uc1.Axis.X.Labels.ItemFormatString = "<CUSTOM2>";
                uc1.Tooltips.FormatString = "<CUSTOM>";

                // With combined meters the label is the configured symbol; otherwise it is derived
                // from the first meter's mode.
                ns1.Label = Settings.CombineMeters ? Settings.Symbol : Helper.GetModeSymbol(_meter1.Mode.ToString(), "");
            }
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            Reset();
        }

        private void uc1_InvalidDataReceived(object sender, Infragistics.UltraChart.Shared.Events.ChartDataInvalidEventArgs e)
        {
            Debug.WriteLine(e.Text);
        }

        /// <summary>
        /// Scrolling re-slices the history only while live feed is off; with live feed on, AddData
        /// fills _showValues.
        /// </summary>
        private void tbProgress_Scroll(object sender, EventArgs e)
        {
            if (!chkLiveFeed.Checked) UpdateShowValues();
        }

        /// <summary>
        /// Copies a MAX_ROWS slice of the history into _showValues, starting at a point set by the
        /// trackbar. Example: 130 history rows give maxOver 80; trackbar 50 of 100 gives minPos 40
        /// and rows 40 to 89; trackbar 100 gives rows 80 to 129. With MAX_ROWS rows or fewer,
        /// maxOver is 0 and the whole history shows.
        /// </summary>
        private void UpdateShowValues()
        {
            // Null tables mean Reset ran and no reading has rebuilt them yet.
            if (_values == null || _showValues == null) return;

            int maxOver = 0;
            int minPos = 0;

            if (tbProgress.Value != 0)
            {
                lock (_values)
                {
                    if (_values.Rows.Count > MAX_ROWS)
                        maxOver = _values.Rows.Count - MAX_ROWS;
                    else
                        maxOver = 0;
                }

                double percent = (double)tbProgress.Value / tbProgress.Maximum;
                minPos = (int)((maxOver) * percent);
            }

            // Locks are taken history first, then display, the same order as in
            // chkLiveFeed_CheckedChanged.
            lock(_values)
            lock (_showValues)
            {
                _showValues.Rows.Clear();
                // The break ends the copy at the end of the history when fewer than MAX_ROWS rows
                // follow minPos.
                for (int i = minPos; i < minPos + MAX_ROWS; i++)
                {
                    if (i >= _values.Rows.Count)
                        break;

                    DataRow dr = _showValues.NewRow();
                    dr["Value"] = _values.Rows[i]["Value"];
                    dr["Stamp"] = _values.Rows[i]["Stamp"];
                    dr["Idx"] = _values.Rows[i]["Idx"];
                    _showValues.Rows.Add(dr);
                }
                _showValues.AcceptChanges();
            }
        }

        /// <summary>
        /// Unchecking freezes the view at the slice the trackbar selects. Checking refills it with
        /// the newest MAX_ROWS history rows, for example rows 80 to 129 of 130, after which AddData
        /// resumes appending.
        /// </summary>
        private void chkLiveFeed_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkLiveFeed.Checked) UpdateShowValues();
            else
            {
                if (_values == null || _showValues == null) return;

                lock (_values)
                lock (_showValues)
                {
                    _showValues.Rows.Clear();
                    int minPos = 0;
                    if (_values.Rows.Count > MAX_ROWS)
                        minPos = _values.Rows.Count - MAX_ROWS;

                    for (int i = minPos; i < minPos + MAX_ROWS; i++)
                    {
                        if (i >= _values.Rows.Count)
                            break;

                        DataRow dr = _showValues.NewRow();
                        dr["Value"] = _values.Rows[i]["Value"];
                        dr["Stamp"] = _values.Rows[i]["Stamp"];
                        dr["Idx"] = _values.Rows[i]["Idx"];
                        _showValues.Rows.Add(dr);
                    }
                    _showValues.AcceptChanges();
                }
            }
        }

        private void frmGraph_Load(object sender, EventArgs e)
        {
            // The tooltip text is built from MAX_ROWS, so it matches the window size.
            toolTip1.SetToolTip(this.chkLiveFeed, string.Format("Show Last {0} Live Values",MAX_ROWS));
        }

        private void frmGraph_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is handled by the base gauge handler.
            Gauge_FormClosing(sender, e);
        }
    }
}
