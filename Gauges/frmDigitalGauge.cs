/*
 * Keeps the latest display string and unit, plus the lowest and highest numeric readings, that the
 * Gauge base class pushes in through these overrides, and repaints from them. Every change ends in
 * Redraw, which invalidates on the window's thread, so OnPaint only reads the fields.
 * frmAnalogGauge reuses these fields and text helpers and paints its own dial.
 */
using System.Drawing;
using System.Windows.Forms;
using Utils;

namespace Gauges
{
    /// <summary>
    /// Shows the gauge's reading as large text, with the lowest and highest readings when the
    /// settings ask for them.
    /// </summary>
    public class frmDigitalGauge : Gauge
    {
        /// <summary>
        /// NO DATA is shown until the first reading and again after Reset.
        /// </summary>
        protected string _display = "NO DATA", _unit = "";
        /// <summary>
        /// Null means no reading has been kept yet; the analog gauge reads these for its auto
        /// range.
        /// </summary>
        protected double? _min, _max;

        public frmDigitalGauge()
        {
            Text = "Gauge";
            Size = new Size(320, 200);
            DoubleBuffered = true;
            ResizeRedraw = true;
            var options = new Button { Text = "Options", Dock = DockStyle.Bottom };
            options.Click += (s, e) => ShowOptions();
            Controls.Add(options);
            FormClosing += Gauge_FormClosing;
        }

        public override GaugeTypeEnum Type
        {
            get { return GaugeTypeEnum.DIGITAL; }
        }

        /// <summary>The reading as shown: value and unit.</summary>
        public string DisplayText
        {
            // Trim drops the trailing space when the unit is empty, giving "NO DATA" instead of
            // "NO DATA ".
            get { return (_display + " " + _unit).Trim(); }
        }

        public override void ResetMin() { _min = null; Redraw(); }
        public override void ResetMax() { _max = null; Redraw(); }

        protected override void GaugeValue(string DisplayValue)
        {
            _display = DisplayValue;
            // Overload and underload come as double.MaxValue and double.MinValue and are not
            // readings.
            if (Value.HasValue && Value.Value != double.MaxValue && Value.Value != double.MinValue)
            {
                // A comparison with a null double? is false, so the null checks seed the first
                // reading: a first value of 2.5 sets both min and max to 2.5.
                if (_min == null || Value < _min) _min = Value;
                if (_max == null || Value > _max) _max = Value;
            }
            Redraw();
        }

        protected override void GaugeText(string Text)
        {
            _unit = Text;
            Redraw();
        }

        protected override void ReloadSettings()
        {
            Redraw();
        }

        protected override void Reset()
        {
            _min = _max = null;
            _display = "NO DATA";
            _unit = "";
            Redraw();
        }

        /// <summary>Readings arrive on the meter's thread; painting happens on the window's.</summary>
        protected void Redraw()
        {
            // BeginInvoke throws without a window handle, which is why IsHandleCreated is checked
            // first.
            if (!InvokeRequired) Invalidate();
            else if (IsHandleCreated) BeginInvoke(new MethodInvoker(Invalidate));
        }

        protected string MinMaxText()
        {
            string text = "";
            // Each part appears only when its setting is on and a reading exists; the two parts
            // share one line, separated by two spaces.
            if (Settings.ShowMin && _min.HasValue) text += "Min: " + Helper.FormatValueAndUnit(_min.Value, "", "0.####") + "  ";
            if (Settings.ShowMax && _max.HasValue) text += "Max: " + Helper.FormatValueAndUnit(_max.Value, "", "0.####");
            return text;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The bottom 30 pixels are left for the Options button docked there.
            var area = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height - 30);
            using (var font = new Font("Verdana", 24F, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, DisplayText, font, area, Color.DarkGreen);
            TextRenderer.DrawText(e.Graphics, MinMaxText(), Font, new Rectangle(0, area.Bottom - 20, area.Width, 20), Color.Gray);
        }
    }
}
