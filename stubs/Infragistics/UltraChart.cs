/*
 * Stand-in for the Infragistics chart control, which cannot be had here. It keeps the settings the
 * graph window's designer gives it and draws the bound NumericSeries itself with GDI+ as a line,
 * column, area or spline chart. Axis labels go through the LabelHash renderers named by
 * <KEY> format strings, as the graph window sets them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Shared.Styles
{
    public enum ChartType { ColumnChart, LineChart, AreaChart, SplineChart }
    public enum AxisLabelLayoutBehaviors { Auto }
    public enum AxisRangeType { Automatic, Custom }
    public enum AxisTickStyle { Smart }
    public enum ColorModels { LinearRange }
    public enum LineDrawStyle { Dot }
    public enum PaintElementType { None }
    public enum TextOrientation { Horizontal, Vertical }
}

namespace Infragistics.UltraChart.Shared.Events
{
    public class ChartDataInvalidEventArgs : EventArgs
    {
        public string Text { get; set; }
    }
    public delegate void ChartDataInvalidEventHandler(object sender, ChartDataInvalidEventArgs e);
}

namespace Infragistics.UltraChart.Resources
{
    /// <summary>Turns a label context (DATA_VALUE, ITEM_LABEL, SERIES_LABEL) into its text.</summary>
    public interface IRenderLabel
    {
        string ToString(Hashtable context);
    }
}

namespace Infragistics.UltraChart.Data
{
}

namespace Infragistics.UltraChart.Resources.Appearance
{
    public class PaintElement
    {
        public PaintElementType ElementType { get; set; }
        public Color Fill { get; set; }
    }

    public class GradientEffect { }

    public class SeriesData
    {
        public object DataSource { get; set; }
        public string LabelColumn { get; set; }
        public string ValueColumn { get; set; }
    }

    /// <summary>Values and labels read from its DataSource table at each DataBind.</summary>
    public class NumericSeries
    {
        public SeriesData Data { get; } = new SeriesData();
        public string Label { get; set; }
        internal List<KeyValuePair<string, double>> Points = new List<KeyValuePair<string, double>>();
        internal Control Owner;

        public void DataBind()
        {
            var table = Data.DataSource as DataTable;
            if (table == null) return;
            lock (table)
                Points = table.Rows.Cast<DataRow>().Select(r => new KeyValuePair<string, double>(
                    Convert.ToString(r[Data.LabelColumn]), Convert.ToDouble(r[Data.ValueColumn]))).ToList();
            if (Owner != null) Owner.Invalidate();
        }
    }
}

namespace Infragistics.Win.UltraWinChart
{
    public class LabelStyle
    {
        public Font Font { get; set; }
        public Color FontColor { get; set; }
        public StringAlignment HorizontalAlign { get; set; }
        public StringAlignment VerticalAlign { get; set; }
        public string FormatString { get; set; }
        public string ItemFormatString { get; set; }
        public TextOrientation Orientation { get; set; }
        public int OrientationAngle { get; set; }
        public bool Visible { get; set; } = true;
        public LayoutSettings Layout { get; } = new LayoutSettings();
    }

    public class AxisLabels : LabelStyle
    {
        public LabelStyle SeriesLabels { get; } = new LabelStyle();
    }

    public class LayoutSettings { public AxisLabelLayoutBehaviors Behavior { get; set; } }

    public class GridLines
    {
        public byte AlphaLevel { get; set; }
        public Color Color { get; set; }
        public LineDrawStyle DrawStyle { get; set; }
        public bool Visible { get; set; }
    }

    public class MarginValue { public double Value { get; set; } }
    public class AxisMargin { public MarginValue Far { get; } = new MarginValue(); }

    public class ScrollScaleSettings
    {
        public bool Visible { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class AxisItem
    {
        public AxisLabels Labels { get; } = new AxisLabels();
        public GridLines MajorGridLines { get; } = new GridLines();
        public GridLines MinorGridLines { get; } = new GridLines();
        public AxisMargin Margin { get; } = new AxisMargin();
        public ScrollScaleSettings ScrollScale { get; } = new ScrollScaleSettings();
        public int LineThickness { get; set; }
        public AxisTickStyle TickmarkStyle { get; set; }
        public double TickmarkInterval { get; set; }
        public bool Visible { get; set; }
        public AxisRangeType RangeType { get; set; }
        public double RangeMin { get; set; }
        public double RangeMax { get; set; }
        public int Extent { get; set; }
    }

    public class AxisAppearance
    {
        public Color BackColor { get; set; }
        public PaintElement PE { get; set; }
        public AxisItem X { get; } = new AxisItem();
        public AxisItem X2 { get; } = new AxisItem();
        public AxisItem Y { get; } = new AxisItem();
        public AxisItem Y2 { get; } = new AxisItem();
        public AxisItem Z { get; } = new AxisItem();
        public AxisItem Z2 { get; } = new AxisItem();
    }

    public class ColorAppearance
    {
        public byte AlphaLevel { get; set; }
        public Color ColorBegin { get; set; }
        public Color ColorEnd { get; set; }
        public ColorModels ModelStyle { get; set; }
        public Color[] CustomPalette { get; set; }
    }

    public class EffectsAppearance { public List<GradientEffect> Effects { get; } = new List<GradientEffect>(); }

    public class TooltipsAppearance
    {
        public Color HighlightFillColor { get; set; }
        public Color HighlightOutlineColor { get; set; }
        public string FormatString { get; set; }
    }

    public class SeriesCollection : System.Collections.ObjectModel.Collection<NumericSeries>
    {
        private readonly Control _owner;
        internal SeriesCollection(Control owner) { _owner = owner; }

        protected override void InsertItem(int index, NumericSeries item)
        {
            item.Owner = _owner;
            base.InsertItem(index, item);
        }
    }

    public class ChartData
    {
        private readonly UltraChart _chart;
        internal ChartData(UltraChart chart) { _chart = chart; }
        public void DataBind() { _chart.Invalidate(); }
    }

    public class UltraChart : Control, ISupportInitialize
    {
        public ChartType ChartType { get; set; }
        public AxisAppearance Axis { get; } = new AxisAppearance();
        public ColorAppearance ColorModel { get; } = new ColorAppearance();
        public EffectsAppearance Effects { get; } = new EffectsAppearance();
        public TooltipsAppearance Tooltips { get; } = new TooltipsAppearance();
        public string EmptyChartText { get; set; }
        public Hashtable LabelHash { get; set; } = new Hashtable();
        public SeriesCollection Series { get; }
        public ChartData Data { get; }
#pragma warning disable 67
        /// <summary>
        /// This stub declares the event but never raises it, whereas the Infragistics chart raises
        /// it when bound data cannot be charted, so a handler attached here never runs.
        /// </summary>
        public event ChartDataInvalidEventHandler InvalidDataReceived;
#pragma warning restore 67

        public UltraChart()
        {
            Data = new ChartData(this);
            Series = new SeriesCollection(this);
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Text of one label: a &lt;KEY&gt; format goes to LabelHash[KEY], any other is used as it is.</summary>
        private string Label(string format, Hashtable context, string fallback)
        {
            // This stub honours only a format that is wholly one <KEY> naming a LabelHash
            // renderer. Any other format, such as a built-in <DATA_VALUE:0.##> token, is not
            // applied and the fallback text is drawn, unlike the Infragistics chart, which fills
            // in such tokens.
            if (format != null && format.StartsWith("<") && format.EndsWith(">") && LabelHash != null)
            {
                var renderer = LabelHash[format.Trim('<', '>')] as IRenderLabel;
                if (renderer != null) return renderer.ToString(context);
            }
            return fallback;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // This stub draws only the first series in the collection, while the Infragistics
            // chart draws every series it holds.
            var series = Series.FirstOrDefault();
            var points = series == null ? null : series.Points;
            if (points == null || points.Count == 0)
            {
                TextRenderer.DrawText(e.Graphics, EmptyChartText, Font, ClientRectangle, ForeColor);
                return;
            }
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            var plot = new Rectangle(70, 10, Math.Max(Width - 80, 10), Math.Max(Height - 20 - Math.Min(Axis.X.Extent, Height / 2), 10));
            using (var back = new SolidBrush(Axis.PE != null ? Axis.PE.Fill : Axis.BackColor))
                g.FillRectangle(back, plot);

            double min = points.Min(p => p.Value), max = points.Max(p => p.Value);
            if (Axis.Y.RangeType == AxisRangeType.Custom) { min = Axis.Y.RangeMin; max = Axis.Y.RangeMax; }
            if (max <= min) { max = min + 1; min -= 1; }

            Color color = ColorModel.CustomPalette != null && ColorModel.CustomPalette.Length > 0 ? ColorModel.CustomPalette[0] : ColorModel.ColorEnd;
            float step = points.Count > 1 ? plot.Width / (float)(points.Count - 1) : plot.Width;
            var pts = points.Select((p, i) => new PointF(plot.Left + i * step,
                (float)(plot.Bottom - (p.Value - min) / (max - min) * plot.Height))).ToArray();

            using (var pen = new Pen(color, 2))
            using (var brush = new SolidBrush(Color.FromArgb(ColorModel.AlphaLevel == 0 ? 255 : ColorModel.AlphaLevel, color)))
            using (var text = new SolidBrush(Color.Gray))
            using (var font = new Font("Verdana", 7F))
            {
                for (int i = 0; i <= 4; i++)
                {
                    double v = min + (max - min) * i / 4;
                    float y = plot.Bottom - plot.Height * i / 4f;
                    g.DrawLine(Pens.Gainsboro, plot.Left, y, plot.Right, y);
                    var context = new Hashtable { { "DATA_VALUE", v }, { "SERIES_LABEL", series.Label ?? "" } };
                    g.DrawString(Label(Axis.Y.Labels.ItemFormatString, context, v.ToString("0.##")), font, text, 2, y - 6);
                }
                // Labels are spaced by the width of the first one, so they never overlap.
                int every = 1;
                for (int i = 0; i < points.Count; i += every)
                {
                    var context = new Hashtable { { "ITEM_LABEL", points[i].Key }, { "DATA_VALUE", points[i].Value } };
                    string label = Label(Axis.X.Labels.ItemFormatString, context, points[i].Key);
                    if (i == 0) every = Math.Max(1, (int)Math.Ceiling((g.MeasureString(label, font).Width + 6) / step));
                    g.DrawString(label, font, text, pts[i].X - 20, plot.Bottom + 4);
                }
                if (pts.Length == 1) { g.FillEllipse(brush, pts[0].X - 3, pts[0].Y - 3, 6, 6); return; }
                switch (ChartType)
                {
                    case ChartType.ColumnChart:
                        float w = Math.Max(step * 0.8f, 1);
                        foreach (var p in pts) g.FillRectangle(brush, p.X - w / 2, p.Y, w, plot.Bottom - p.Y);
                        break;
                    case ChartType.AreaChart:
                        g.FillPolygon(brush, pts.Concat(new[] { new PointF(pts.Last().X, plot.Bottom), new PointF(pts[0].X, plot.Bottom) }).ToArray());
                        break;
                    case ChartType.SplineChart:
                        g.DrawCurve(pen, pts);
                        break;
                    default:
                        g.DrawLines(pen, pts);
                        break;
                }
            }
        }
    }
}
