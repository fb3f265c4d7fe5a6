/*
 * Elapsed time lives only in the Stopwatch. A 100 ms WinForms timer just copies it to the label,
 * so a late tick never loses time. Start, Stop and Reset each call the same Stopwatch and then
 * repaint. The timer is disposed when the window closes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace CommonForms
{
    /// <summary>
    /// A stopwatch window: elapsed time with Start, Stop and Reset.
    /// </summary>
    public class frmTimer : Form
    {
        private readonly Stopwatch _watch = new Stopwatch();
        private readonly Timer _tick = new Timer { Interval = 100 };
        private readonly Label lblElapsed = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Verdana", 24F) };

        public frmTimer()
        {
            Text = "Timer";
            Size = new Size(300, 150);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
            foreach (var b in new[] { Tuple.Create("Start", (Action)_watch.Start), Tuple.Create("Stop", (Action)_watch.Stop), Tuple.Create("Reset", (Action)_watch.Reset) })
            {
                var button = new Button { Text = b.Item1 };
                // Repaint at once instead of waiting up to 100 ms for the next tick, so Reset
                // shows zero immediately.
                button.Click += (s, e) => { b.Item2(); ShowElapsed(); };
                buttons.Controls.Add(button);
            }
            Controls.Add(lblElapsed);
            Controls.Add(buttons);
            _tick.Tick += (s, e) => ShowElapsed();
            _tick.Start();
            ShowElapsed();
            FormClosed += (s, e) => _tick.Dispose();
        }

        public TimeSpan Elapsed { get { return _watch.Elapsed; } }

        private void ShowElapsed()
        {
            // 65.34 seconds shows as 00:01:05.3. Only tenths are kept, and hh shows just the hours
            // part without days, so 25 hours reads 01.
            lblElapsed.Text = _watch.Elapsed.ToString(@"hh\:mm\:ss\.f");
        }
    }
}
