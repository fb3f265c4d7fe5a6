using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using Infragistics.Win;

namespace Meters
{
    public partial class frmMeters : Form
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public frmMeters()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds a new Meter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            frmEditMeter frm = new frmEditMeter();
            frm.Mode = frmEditMeter.ModeEnum.ADD;
            if (frm.ShowDialog() == DialogResult.OK)
            {
                //rebind data if new setting is saved
                BindData();
            }           
        }

        /// <summary>
        /// Closes the Dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // btnClose also has DialogResult Cancel and is the form's CancelButton, so Escape
            // closes the dialog the same way.
            this.Close();
        }

       /// <summary>
       /// Form Load
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
        private void frmMeterSetup_Load(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Edits a meter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            EditItem();
        }

        /// <summary>
        /// Deletes a meter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (grdMeters.SelectedRows.Count == 0) return;
            // The hidden "Meter" column holds the Meter object itself, so a selected row maps
            // straight back to its instance.
            Meter m = (Meter) grdMeters.SelectedRows[0].Cells["Meter"].Value;
            // Answering No leaves the meter and the grid untouched.
            if (MessageBox.Show("Are you sure you want to delete this meter?", string.Format("Delete {0}",m.Name), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;

            // Deletion is by Key, not by name, so meters that share a display name stay apart.
            MeterManager.Delete(m.Key);
            BindData();

        }

        /// <summary>
        /// Edits the Meter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdMeters_DoubleClick(object sender, EventArgs e)
        {
            EditItem();
        }

        /// <summary>
        /// Bind data to the grid
        /// </summary>
        private void BindData()
        {
            // Rows are cleared first so that each rebind shows the current list without duplicate
            // rows.
            grdMeters.Rows.Clear();
            Meter[] meters = MeterManager.List();
            foreach (Meter m in meters)
            {
                // Values must follow the column order: Name, Model, COM Port, Baud, then the
                // hidden Meter object.
                grdMeters.Rows.Add(new object[] { m.Name, m.Model, m.ComPort, m.Baud, m });
            }
        }

        /// <summary>
        /// Opens the meter edit dialog
        /// </summary>
        private void EditItem()
        {
            // Editing with no row selected does nothing.
            if (grdMeters.SelectedRows.Count == 0) return;
            frmEditMeter frm = new frmEditMeter();
            frm.Mode = frmEditMeter.ModeEnum.EDIT;
            // The dialog gets the same instance the grid shows, not a copy.
            frm.Meter = (Meter)grdMeters.SelectedRows[0].Cells["Meter"].Value;
            if (frm.ShowDialog() == DialogResult.OK)
            {
                //rebind data if new setting is saved
                BindData();
            }
        }
    }
}
