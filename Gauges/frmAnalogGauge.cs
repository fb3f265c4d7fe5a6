/*
 * Paints a dial on top of the digital gauge's state. The range comes from the custom min and max
 * or from the tracked extremes. Point spaces the ticks evenly over the arc, and the needle sits at
 * the reading's fraction of the range, clamped to the two ends. The reading and the min/max line
 * from the base class are drawn under the dial.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Utils;

namespace Gauges
{
    /// <summary>
    /// Draws the reading as a needle on a 270 degree dial, with MajorTick divisions of MinorTick
    /// steps each, a label on every TickFrequency-th division, and the reading below.
    /// </summary>
    public class frmAnalogGauge : frmDigitalGauge
    {
        public frmAnalogGauge()
        {
            Size = new Size(320, 360);
        }

        public override GaugeTypeEnum Type
        {
            get { return GaugeTypeEnum.ANALOG; }
        }

        /// <summary>
        /// The custom range where set, otherwise the lowest and highest readings so far.
        /// </summary>
        public double RangeMin
        {
            // With auto range the lower end is the lowest reading but never above zero: a lowest
            // reading of 3.2 gives 0, -4 gives -4, and no reading gives 0.
            get { return !Settings.AutoRange && Settings.MinValue.HasValue ? Settings.MinValue.Value : Math.Min(_min ?? 0, 0); }
        }

        public double RangeMax
        {
            get
            {
                double max = !Settings.AutoRange && Settings.MaxValue.HasValue ? Settings.MaxValue.Value : (_max ?? 1);
                // Keeps max strictly above min, so the labels and the needle's division by (max -
                // min) never see a zero or negative span. A custom range of 5 to 5 becomes 5 to 6;
                // auto range with no readings gives 0 to 1.
                return max > RangeMin ? max : RangeMin + 1;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The dial is square, fits the width or the height less 90 pixels kept for the text
            // rows, and is never smaller than 40.
            int size = Math.Max(Math.Min(ClientSize.Width, ClientSize.Height - 90), 40);
            var dial = new RectangleF((ClientSize.Width - size) / 2f + 10, 10, size - 20, size - 20);
            var centre = new PointF(dial.X + dial.Width / 2, dial.Y + dial.Height / 2);
            float radius = dial.Width / 2;
            double min = RangeMin, max = RangeMax;
            // Floored at 1 so the loop and the modulo by minor and every never divide by zero.
            int major = Math.Max(Settings.MajorTick, 1), minor = Math.Max(Settings.MinorTick, 1), every = Math.Max(Settings.TickFrequency, 1);

            g.DrawEllipse(Pens.DimGray, dial);
            using (var font = new Font("Verdana", 7F))
                for (int i = 0; i <= major * minor; i++)
                {
                    // With major 10 and minor 5, i runs from 0 to 50 and every fifth step is a
                    // major tick. With every set to 2, labels fall on i = 0, 10, 20, 30, 40 and
                    // 50.
                    bool isMajor = i % minor == 0;
                    PointF outer = Point(centre, radius, i / (double)(major * minor));
                    PointF inner = Point(centre, radius * (isMajor ? 0.85f : 0.92f), i / (double)(major * minor));
                    g.DrawLine(isMajor ? Pens.Black : Pens.Gray, inner, outer);
                    if (isMajor && (i / minor) % every == 0)
                    {
                        PointF text = Point(centre, radius * 0.7f, i / (double)(major * minor));
                        // The label is linear in i: a range of 0 to 100 over 50 steps gives 20 at
                        // i = 10.
                        string label = Helper.FormatValueAndUnit(min + (max - min) * i / (major * minor), "", "0.##");
                        var extent = g.MeasureString(label, font);
                        g.DrawString(label, font, Brushes.Black, text.X - extent.Width / 2, text.Y - extent.Height / 2);
                    }
                }

            if (Value.HasValue)
            {
                // Clamped to 0..1, so an overload reading of double.MaxValue pins the needle at
                // the right end and double.MinValue pins it at the left.
                double position = Math.Max(0, Math.Min(1, (Value.Value - min) / (max - min)));
                using (var needle = new Pen(Color.DarkRed, 3))
                    g.DrawLine(needle, centre, Point(centre, radius * 0.9f, position));
            }
            var valueBox = new Rectangle(0, (int)dial.Bottom, ClientSize.Width, 30);
            using (var font = new Font("Verdana", 14F, FontStyle.Bold))
                TextRenderer.DrawText(g, DisplayText, font, valueBox, Color.DarkGreen);
            TextRenderer.DrawText(g, MinMaxText(), Font, new Rectangle(0, valueBox.Bottom, ClientSize.Width, 20), Color.Gray);
        }

        /// <summary>A point on the dial: fraction 0 is lower left, 1 is lower right.</summary>
        private static PointF Point(PointF centre, float radius, double fraction)
        {
            // Screen y grows downward, so 135 degrees is lower left and 405 is lower right;
            // fraction 0.5 gives 270 degrees, straight up.
            double angle = (135 + 270 * fraction) * Math.PI / 180;
            return new PointF(centre.X + radius * (float)Math.Cos(angle), centre.Y + radius * (float)Math.Sin(angle));
        }
    }
}
