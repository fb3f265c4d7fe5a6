/*
 * A dialog that edits one meter's name, model and connection. Choosing a model loads its default
 * baud rate and USB IDs, and ShowConnection then enables the controls that fit the model and the
 * USB box. On OK, an added meter is built and registered with MeterManager. An edited meter is
 * updated in place and goes through SetNewMeter only when its model or a connection value changed.
 * Mode and, for editing, Meter must be set before the dialog loads.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using DataReader;
using JallaVia;

namespace Meters
{
    /// <summary>
    /// Adds a meter, or edits the one given in Meter: name, model, and either a serial port with
    /// its baud rate or a USB vendor and product ID (hex).
    /// </summary>
    public class frmEditMeter : Form
    {
        public enum ModeEnum { ADD, EDIT }
        public ModeEnum Mode { get; set; }
        /// <summary>
        /// In ADD mode this is replaced on OK by the newly built meter.
        /// </summary>
        public Meter Meter { get; set; }

        private readonly TextBox txtName = new TextBox();
        private readonly ComboBox cboModel = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cboPort = new ComboBox();
        /// <summary>
        /// Raised from NumericUpDown's default maximum of 100 so it can hold baud rates; a value
        /// above the maximum makes the Value setter throw.
        /// </summary>
        private readonly NumericUpDown numBaud = new NumericUpDown { Maximum = 1000000 };
        private readonly CheckBox chkUSB = new CheckBox { Text = "USB" };
        private readonly TextBox txtVID = new TextBox();
        private readonly TextBox txtPID = new TextBox();

        public frmEditMeter()
        {
            Text = "Meter";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // Each pair fills one row of label and control, rows 0 to 7.
            foreach (var row in new Tuple<string, Control>[] {
                Tuple.Create("Name", (Control)txtName), Tuple.Create("Model", (Control)cboModel),
                Tuple.Create("Port", (Control)cboPort), Tuple.Create("Baud", (Control)numBaud),
                Tuple.Create("", (Control)chkUSB), Tuple.Create("VID", (Control)txtVID),
                Tuple.Create("PID", (Control)txtPID), Tuple.Create("", (Control)ok) })
            {
                layout.Controls.Add(new Label { Text = row.Item1, AutoSize = true });
                layout.Controls.Add(row.Item2);
            }
            // Cancel sits in column 1 of row 8, under OK, with no label in its row.
            layout.Controls.Add(cancel, 1, 8);
            Controls.Add(layout);
            AutoSize = true;
            AcceptButton = ok;
            CancelButton = cancel;

            // The items are the model strings themselves, so SelectedItem is the exact name that
            // GetModelInfo looks up.
            cboModel.Items.AddRange(SupportedModel.Models.Select(m => m.Model).ToArray());
            cboPort.Items.AddRange(SerialPort.GetPortNames());
            cboModel.SelectedIndexChanged += cboModel_SelectedIndexChanged;
            chkUSB.CheckedChanged += (s, e) => ShowConnection();
            ok.Click += btnOK_Click;
            Load += frmEditMeter_Load;
        }

        private SupportedModel ModelInfo
        {
            get { return SupportedModel.GetModelInfo((string)cboModel.SelectedItem); }
        }

        private void frmEditMeter_Load(object sender, EventArgs e)
        {
            // Setting the model raises SelectedIndexChanged, which fills in the model defaults
            // first; the port, baud, USB and ID lines after it then put the meter's own values
            // back, so this order matters.
            if (Mode == ModeEnum.EDIT && Meter != null)
            {
                txtName.Text = Meter.Name;
                cboModel.SelectedItem = Meter.Model;
                cboPort.Text = Meter.ComPort;
                numBaud.Value = Meter.Baud;
                chkUSB.Checked = Meter.UseUSB;
                // Four hex digits, so 4660 shows as 1234.
                txtVID.Text = Meter.VID.ToString("X4");
                txtPID.Text = Meter.PID.ToString("X4");
            }
            else if (cboModel.Items.Count > 0) cboModel.SelectedIndex = 0;
            ShowConnection();
        }

        /// <summary>
        /// A new model brings its default baud rate and, for USB models, its IDs.
        /// </summary>
        private void cboModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            SupportedModel info = ModelInfo;
            if (info == null) return;
            numBaud.Value = info.DefaultSerialSpeed;
            txtVID.Text = info.USBVID.ToString("X4");
            txtPID.Text = info.USBPID.ToString("X4");
            // The box is ticked only for USB-only models; a model that supports both links starts
            // on serial.
            chkUSB.Checked = info.IsUSB && !info.IsSerialPort;
            ShowConnection();
        }

        private void ShowConnection()
        {
            SupportedModel info = ModelInfo;
            // The USB box can be changed only when the model supports both links.
            chkUSB.Enabled = info != null && info.IsUSB && info.IsSerialPort;
            // Port and baud apply only to a serial-capable model used over serial.
            cboPort.Enabled = numBaud.Enabled = info != null && info.IsSerialPort && !chkUSB.Checked;
            txtVID.Enabled = txtPID.Enabled = chkUSB.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string model = (string)cboModel.SelectedItem;
            if (string.IsNullOrWhiteSpace(txtName.Text) || model == null)
            {
                MessageBox.Show("Please give the meter a name and a model.", Text);
                return;
            }
            try
            {
                // Hex text is parsed only when USB is ticked; otherwise both IDs are 0, which the
                // code below treats as a serial connection. Any exception from parsing or building
                // the meter reaches the catch and the dialog stays open.
                int vid = chkUSB.Checked ? (int)Converter.HexValueToInt(txtVID.Text) : 0;
                int pid = chkUSB.Checked ? (int)Converter.HexValueToInt(txtPID.Text) : 0;
                if (Mode == ModeEnum.ADD)
                {
                    // vid > 0 picks the USB constructor; a ticked USB box with VID 0 falls back to
                    // the serial one.
                    Meter = vid > 0 ? new Meter(model, vid, pid, txtName.Text) : new Meter(model, cboPort.Text, (int)numBaud.Value, txtName.Text);
                    MeterManager.Add(Meter);
                }
                else
                {
                    // Compared before the fields are overwritten. The name is not part of the
                    // check, so a rename alone does not call SetNewMeter.
                    bool changed = model != Meter.Model || cboPort.Text != Meter.ComPort || (int)numBaud.Value != Meter.Baud || vid != Meter.VID || pid != Meter.PID;
                    Meter.Name = txtName.Text;
                    Meter.ComPort = vid > 0 ? "USB" : cboPort.Text;
                    Meter.Baud = (int)numBaud.Value;
                    Meter.VID = vid;
                    Meter.PID = pid;
                    if (changed) Meter.SetNewMeter(model);
                }
                // The OK button has no DialogResult of its own; setting it here closes the dialog
                // only after success, so validation failures and exceptions keep it open.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Text);
            }
        }
    }
}
