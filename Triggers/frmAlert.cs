using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using Utils;

namespace Triggers
{
    /// <summary>
    /// Carries out a tripped trigger's alerts: a popup in the alert's colour with its custom
    /// message (or the trigger's message), a sound from the Sounds folder for AUDIO_VISUAL, or a log
    /// line for LOG. A reset of the trigger stops its sounds and closes its popups.
    /// </summary>
    public class frmAlert : Form
    {
        private static readonly List<frmAlert> _open = new List<frmAlert>();
        private readonly SoundPlayer _player;

        public Trigger Trigger { get; private set; }

        private frmAlert(Trigger trigger, TriggerAlert alert, string message)
        {
            Trigger = trigger;
            Text = trigger.Name;
            BackColor = alert.AlertColor;
            Size = new Size(300, 150);
            TopMost = true;
            Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = JallaVia.Common.ContrastColor(alert.AlertColor) });
            if (alert.Mode == TriggerAlert.ModeEnum.AUDIO_VISUAL && !string.IsNullOrEmpty(alert.SoundFile))
            {
                _player = new SoundPlayer(Path.Combine(Constants.SOUND_PATH, alert.SoundFile));
                try
                {
                    // Mono's Play loads the file on a thread of its own, out of this catch's reach.
                    _player.Load();
                    if (alert.Loop) _player.PlayLooping(); else _player.Play();
                }
                catch (System.Exception ex)
                {
                    Global.Instance.AddLog(string.Format("Error: {0}:{1}", alert.SoundFile, ex.Message));
                }
            }
            FormClosed += (s, e) =>
            {
                if (_player != null) _player.Stop();
                _open.Remove(this);
            };
        }

        public static frmAlert[] Open { get { return _open.ToArray(); } }

        /// <summary>
        /// Runs on the UI thread, with the trigger's message as it was when it tripped (the next
        /// reading of any meter clears TriggerMessage).
        /// </summary>
        public static void Trip(Trigger trigger, string triggerMessage)
        {
            foreach (TriggerAlert alert in trigger.Alerts)
            {
                string message = string.IsNullOrWhiteSpace(alert.CustomMessage) ? triggerMessage : alert.CustomMessage;
                if (alert.Mode == TriggerAlert.ModeEnum.LOG)
                    Global.Instance.AddLog(string.Format("{0}: {1}", trigger.Name, message));
                else
                {
                    var popup = new frmAlert(trigger, alert, message);
                    _open.Add(popup);
                    popup.Show();
                }
            }
        }

        /// <summary>Runs on the UI thread.</summary>
        public static void Reset(Trigger trigger)
        {
            foreach (frmAlert popup in _open.Where(p => p.Trigger == trigger).ToArray()) popup.Close();
        }
    }
}
