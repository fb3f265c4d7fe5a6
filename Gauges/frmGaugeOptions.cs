/*
 * A modal dialog that maps each GaugeSettings field to one control. The Settings setter loads the
 * controls, and the getter builds a new settings object from them. Meter lists bind to the
 * manager's meters with Key as their value. Enum lists hold the enum values themselves and show
 * their descriptions. IsDigital and IsGraph are read in the Load handler to hide rows, so they
 * must be set before the dialog is shown. OK and Cancel close it through their DialogResult.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CommonControls;
using Meters;
using static Utils.Enums;

namespace Gauges
{
    /// <summary>
    /// Edits a gauge's settings. The scale rows show for analog gauges only, the graph type for
    /// graphs only.
    /// </summary>
    public class frmGaugeOptions : Form
    {
        /// <summary>
        /// Read only in Load, so a change after the dialog is shown has no effect.
        /// </summary>
        public bool IsDigital { get; set; }
        public bool IsGraph { get; set; }

        /// <summary>
        /// Each meter list gets its own snapshot array and binding context, so the two selections
        /// move independently.
        /// </summary>
        private readonly ComboBox cboMeter1 = MeterList(), cboMeter2 = MeterList();
        private readonly ComboBox cboValueType1 = EnumList(typeof(ValueTypeEnum)), cboValueType2 = EnumList(typeof(ValueTypeEnum));
        private readonly ComboBox cboFunction = EnumList(typeof(FunctionEnum)), cboGraphType = EnumList(typeof(GraphTypeEnum));
        private readonly CheckBox chkCombine = new CheckBox(), chkAutoRange = new CheckBox(), chkShowMin = new CheckBox(), chkShowMax = new CheckBox();
        private readonly TextBox txtSymbol = new TextBox();
        private readonly ValueTextBox txtMin = new ValueTextBox(), txtMax = new ValueTextBox();
        /// <summary>
        /// A minimum of 1 matches the analog gauge, which treats anything below 1 as 1.
        /// </summary>
        private readonly NumericUpDown numMajor = new NumericUpDown { Minimum = 1 }, numMinor = new NumericUpDown { Minimum = 1 }, numFrequency = new NumericUpDown { Minimum = 1 };
        private readonly TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };

        public frmGaugeOptions()
        {
            Text = "Gauge Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            AddRow("Meter", cboMeter1); AddRow("Value", cboValueType1);
            AddRow("Combine", chkCombine); AddRow("Function", cboFunction);
            AddRow("Meter 2", cboMeter2); AddRow("Value 2", cboValueType2);
            AddRow("Symbol", txtSymbol); AddRow("Auto Range", chkAutoRange);
            AddRow("Min", txtMin); AddRow("Max", txtMax);
            AddRow("Major Ticks", numMajor); AddRow("Minor Ticks", numMinor); AddRow("Label Every", numFrequency);
            AddRow("Show Min", chkShowMin); AddRow("Show Max", chkShowMax);
            // Rows are added as label then control, the order ShowRow relies on to find a
            // control's label.
            AddRow("Graph", cboGraphType); AddRow("", ok); AddRow("", cancel);
            Controls.Add(layout);
            AcceptButton = ok;
            CancelButton = cancel;
            // Done on Load rather than in the constructor, because IsDigital and IsGraph can only
            // be set after the constructor returns.
            Load += (s, e) =>
            {
                // Tick rows show only for the analog gauge. Show Min and Show Max show for every
                // gauge type except graphs.
                foreach (Control c in new Control[] { numMajor, numMinor, numFrequency }) ShowRow(c, !IsDigital && !IsGraph);
                foreach (Control c in new Control[] { chkShowMin, chkShowMax }) ShowRow(c, !IsGraph);
                ShowRow(cboGraphType, IsGraph);
            };
        }

        public GaugeSettings Settings
        {
            get
            {
                // Each read builds a new object, so nothing the dialog holds is shared with the
                // gauge that receives it.
                return new GaugeSettings
                {
                    Meter1Key = cboMeter1.SelectedValue as string,
                    Meter2Key = cboMeter2.SelectedValue as string,
                    Meter1ValueType = (ValueTypeEnum)cboValueType1.SelectedItem,
                    Meter2ValueType = (ValueTypeEnum)cboValueType2.SelectedItem,
                    CombineMeters = chkCombine.Checked,
                    CombineFunction = (FunctionEnum)cboFunction.SelectedItem,
                    Symbol = txtSymbol.Text,
                    AutoRange = chkAutoRange.Checked,
                    MinValue = txtMin.Value,
                    MaxValue = txtMax.Value,
                    MajorTick = (int)numMajor.Value,
                    MinorTick = (int)numMinor.Value,
                    TickFrequency = (int)numFrequency.Value,
                    ShowMin = chkShowMin.Checked,
                    ShowMax = chkShowMax.Checked,
                    GraphType = (GraphTypeEnum)cboGraphType.SelectedItem,
                };
            }
            set
            {
                cboMeter1.SelectedValue = value.Meter1Key ?? "";
                cboMeter2.SelectedValue = value.Meter2Key ?? "";
                cboValueType1.SelectedItem = value.Meter1ValueType;
                cboValueType2.SelectedItem = value.Meter2ValueType;
                chkCombine.Checked = value.CombineMeters;
                cboFunction.SelectedItem = value.CombineFunction;
                txtSymbol.Text = value.Symbol;
                chkAutoRange.Checked = value.AutoRange;
                txtMin.Value = value.MinValue;
                txtMax.Value = value.MaxValue;
                // NumericUpDown throws when given a value below its Minimum, so a saved 0 is
                // raised to 1 here.
                numMajor.Value = Math.Max(value.MajorTick, 1);
                numMinor.Value = Math.Max(value.MinorTick, 1);
                numFrequency.Value = Math.Max(value.TickFrequency, 1);
                chkShowMin.Checked = value.ShowMin;
                chkShowMax.Checked = value.ShowMax;
                cboGraphType.SelectedItem = value.GraphType;
            }
        }

        private void AddRow(string label, Control control)
        {
            layout.Controls.Add(new Label { Text = label, AutoSize = true });
            layout.Controls.Add(control);
        }

        /// <summary>
        /// Hides a control and its caption together, so no orphan label is left in the table.
        /// </summary>
        private void ShowRow(Control control, bool visible)
        {
            control.Visible = visible;
            // Each row's label was added just before its control.
            layout.Controls[layout.Controls.GetChildIndex(control) - 1].Visible = visible;
        }

        private static ComboBox MeterList()
        {
            var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", ValueMember = "Key", Width = 200 };
            // List() returns a snapshot, so meters added while the dialog is open do not appear.
            box.DataSource = MeterManager.List();
            // The box has no parent form yet, so it is given its own binding context; the data
            // source can then fill it, and the Settings setter can select a meter before the
            // dialog is shown.
            box.BindingContext = new BindingContext();
            return box;
        }

        private static ComboBox EnumList(Type type)
        {
            var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            box.Items.AddRange(Enum.GetValues(type).Cast<object>().ToArray());
            // Format changes only the shown text. Items and SelectedItem remain enum values, which
            // the Settings getter casts back.
            box.Format += (s, e) => e.Value = GetEnumDescription((Enum)e.ListItem);
            // Every enum list starts with a selection, so the getter's casts of SelectedItem have
            // a value to unbox.
            box.SelectedIndex = 0;
            return box;
        }
    }
}
