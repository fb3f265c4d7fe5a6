/*
 * Hooks the log window to the update event of each meter that exists when the window is built and
 * of each meter added later, and writes one line per update through AddLine. On close it leaves
 * the manager's events first, then unhooks every meter still listed, so meters stop calling into
 * the closed window.
 */
using Meters;

namespace CommonForms
{
    /// <summary>
    /// Logs each update of every meter as its name and formatted value, following meters as they
    /// are added and deleted.
    /// </summary>
    public class frmMeterLog : frmLog
    {
        public frmMeterLog() : base("Meter Log")
        {
            foreach (Meter m in MeterManager.List()) MeterAdded(this, m);
            MeterManager.OnMeterAddedEvent += MeterAdded;
            MeterManager.OnMeterDeletedEvent += MeterDeleted;
            FormClosed += (s, e) =>
            {
                MeterManager.OnMeterAddedEvent -= MeterAdded;
                MeterManager.OnMeterDeletedEvent -= MeterDeleted;
                foreach (Meter m in MeterManager.List()) MeterDeleted(this, m);
            };
        }

        private void MeterAdded(object sender, Meter m)
        {
            m.OnUpdateEvent += Meter_OnUpdateEvent;
        }

        private void MeterDeleted(object sender, Meter m)
        {
            m.OnUpdateEvent -= Meter_OnUpdateEvent;
        }

        private void Meter_OnUpdateEvent(object sender)
        {
            Meter m = (Meter)sender;
            // The sender is the meter that raised the update, and the meter formats its own
            // current Value.
            AddLine(string.Format("{0}: {1}", m.Name, m.GetFormattedValue(m.Value)));
        }
    }
}
