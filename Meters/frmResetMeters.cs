/*
 * Shows every meter from MeterManager in a grid and lets the user reset the Min, Max and average
 * statistics of the selected rows. Each row keeps its Meter object in the hidden Meter column,
 * which the reset handlers and the timer refresh cast back to reach the meter. Load subscribes to
 * the meter added and deleted events, fills the grid and starts a one-second timer. FormClosing
 * stops the timer and removes those subscriptions.
 */
namespace Meters
{
    using System;
    using System.Windows.Forms;
    using Infragistics.Win.Misc;

    public partial class frmResetMeters : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private DataGridView grdMeters;
        private UltraButton btnResetMin;
        private Infragistics.Win.Misc.UltraButton btnClose;
        private ToolTip toolTip1;
        private Infragistics.Win.Misc.UltraButton btnResetAll;
        private Infragistics.Win.Misc.UltraButton btnResetAvg;
        private Infragistics.Win.Misc.UltraButton btnResetMax;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Min;
        private System.Windows.Forms.DataGridViewTextBoxColumn Max;
        private System.Windows.Forms.DataGridViewTextBoxColumn Avg;
        private System.Windows.Forms.DataGridViewTextBoxColumn Meter;
        private Timer timer1;
        /// <summary>
        /// Set to true only while UpdateValues rewrites the cells.
        /// </summary>
        private bool _updating = false;

        public frmResetMeters()
        {
            this.InitializeComponent();
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmMeterSetup_Load(object sender, EventArgs e)
        {
            // These subscriptions are removed again in frmResetMeters_FormClosing.
            MeterManager.OnMeterAddedEvent += MeterManager_OnMeterAddedEvent;
            MeterManager.OnMeterDeletedEvent += MeterManager_OnMeterDeletedEvent;
            BindData();

            timer1.Enabled = true;
        }

        private void MeterManager_OnMeterDeletedEvent(object sender, Meter m)
        {
            BindData();
        }

        private void MeterManager_OnMeterAddedEvent(object sender, Meter m)
        {
            BindData();
        }

        /// <summary>
        /// Rebuilds the grid from scratch, so any row selection is lost whenever a meter is added
        /// or deleted.
        /// </summary>
        private void BindData()
        {
            grdMeters.Rows.Clear();
            foreach (Meter m in MeterManager.List())
            {
                // Min and Max show an empty string when they have no value, while Average is
                // always formatted. The last value fills the hidden Meter column with the meter
                // itself.
                grdMeters.Rows.Add(m.Name,
                    m.Min.HasValue ? m.GetFormattedValue(m.Min.Value) : "", 
                    m.Max.HasValue ? m.GetFormattedValue(m.Max.Value) : "", 
                    m.GetFormattedValue(m.Average), 
                    m);
            }

        }

        /// <summary>
        /// Acts only on selected rows; with nothing selected, nothing is reset.
        /// </summary>
        private void btnResetMin_Click(object sender, EventArgs e)
        {
            Meter m;
            foreach (DataGridViewRow row in grdMeters.SelectedRows)
            {
                m = (Meter) row.Cells["Meter"].Value;
                m.ResetMin();
                // The blank cell lasts only until the next timer tick, when UpdateValues rewrites
                // it from the meter.
                row.Cells["Min"].Value = "";
            }
        }

        private void btnResetMax_Click(object sender, EventArgs e)
        {
            Meter m;
            foreach (DataGridViewRow row in grdMeters.SelectedRows)
            {
                m = (Meter)row.Cells["Meter"].Value;
                m.ResetMax();
                row.Cells["Max"].Value = "";
            }
        }

        private void btnResetAvg_Click(object sender, EventArgs e)
        {
            Meter m;
            foreach (DataGridViewRow row in grdMeters.SelectedRows)
            {
                m = (Meter)row.Cells["Meter"].Value;
                m.ResetAverage();
                // Unlike Min and Max, the next refresh puts a formatted value back here, because
                // Average is formatted even when it has no Min or Max style empty state.
                row.Cells["Avg"].Value = "";
            }
        }

        /// <summary>
        /// Applies all three resets to each selected row.
        /// </summary>
        private void btnResetAll_Click(object sender, EventArgs e)
        {
            Meter m;
            foreach (DataGridViewRow row in grdMeters.SelectedRows)
            {
                m = (Meter)row.Cells["Meter"].Value;
                m.ResetMin();
                m.ResetMax();
                m.ResetAverage();

                row.Cells["Min"].Value = "";
                row.Cells["Max"].Value = "";
                row.Cells["Avg"].Value = "";
            }

        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Turning the timer off and on again restarts the interval, so the next tick comes a
            // full 1000 ms after UpdateValues finishes.
            timer1.Enabled = false;
            
            UpdateValues();

            timer1.Enabled = true;
        }

        private void UpdateValues()
        {
            _updating = true;
            foreach (DataGridViewRow row in grdMeters.Rows)
            {
                // Every row holds a Meter object here, because BindData fills this column for each
                // row it adds.
                Meter m = (Meter)row.Cells["Meter"].Value;

                row.Cells["Avg"].Value = m.GetFormattedValue(m.Average);
                row.Cells["Min"].Value = m.Min.HasValue ? m.GetFormattedValue(m.Min.Value) : "";
                row.Cells["Max"].Value = m.Max.HasValue ? m.GetFormattedValue(m.Max.Value) : "";
            }
            _updating = false;
        }

        /// <summary>
        /// Stops the timer and the meter list events so that nothing updates the grid once the
        /// form is closing.
        /// </summary>
        private void frmResetMeters_FormClosing(object sender, FormClosingEventArgs e)
        {
            timer1.Enabled = false;
            MeterManager.OnMeterAddedEvent -= MeterManager_OnMeterAddedEvent;
            MeterManager.OnMeterDeletedEvent -= MeterManager_OnMeterDeletedEvent;
        }
    }
}
