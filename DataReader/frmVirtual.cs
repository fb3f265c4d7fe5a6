/*
 * Form that drives a Virtual meter. The user picks a mode and option, a minimum and maximum, and a
 * slider position that maps linearly into that range unless random values are on. Each change is
 * written straight to VirtualMeter, and readings come back through its OnUpdateReceived event to
 * be shown in lblValue. VirtualMeter must be assigned before the form loads, because Load
 * subscribes to it. When the user closes the form it is only minimized, while Unload closes it for
 * real.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Utils;

namespace DataReader
{
    internal partial class frmVirtual : Form
    {
        #region Variables

        private Virtual _virtualMeter;
        /// <summary>
        /// Set only by Unload, to let FormClosing go ahead.
        /// </summary>
        private bool _forceClose;

        #endregion

        #region Properties

        public Virtual VirtualMeter { get => _virtualMeter; set => _virtualMeter = value; }
        public int TrackValue { get => trackValue.Value; set => trackValue.Value = value; }
        private bool ForceClose { get => _forceClose; set => _forceClose = value; }

        #endregion

        #region Constructor

        public frmVirtual()
        {
            InitializeComponent();
        }

        #endregion


        private void frmVirtual_Load(object sender, EventArgs e)
        {
            VirtualMeter.OnUpdateReceived += VirtualMeter_OnUpdateReceived;

            //Setup control values

            var modeList = Enum.GetValues(typeof(ModeEnum)).OfType<ModeEnum>().ToList();
            modeList.RemoveAt(0); //Remove none
            cboMode.DataSource = modeList;
            // Selecting the first mode fires cboMode_ValueChanged, which sets VirtualMeter.Mode
            // and fills cboOption.
            cboMode.SelectedIndex = 0;
        }

        private void VirtualMeter_OnUpdateReceived(object sender)
        {
            // The value is scaled by a multiplier from Helper, and the unit prefix comes from the
            // reciprocal of that multiplier. The format shows thousands separators and two to four
            // decimals.
            double multiplier = Helper.GetMultiplier(VirtualMeter.Value);
            double val = VirtualMeter.Value * multiplier;

            var strUnit = Helper.GetMultiplierUnit(1 / multiplier);
            string str = string.Format("{0:#,##0.00##} {1}{2}", val, strUnit, Helper.GetModeSymbol(VirtualMeter.Mode.ToString(), ""));

            SetValue(str);
        }

        private void SetValue(string value)
        {
            // The update event may arrive on a thread that does not own lblValue, so the method
            // calls itself again through Invoke.
            if (lblValue.InvokeRequired) lblValue.Invoke(new Action<string>(SetValue), value);
            else
                lblValue.Text = value;
        }

        private void frmVirtual_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close by the user becomes a minimize, unless the application is shutting down or
            // Unload has set ForceClose. Closes for other reasons go through unchanged.
            if (!Global.Instance.Closing)
            {
                if (!_forceClose)
                    if (e.CloseReason == CloseReason.UserClosing)
                    {
                        e.Cancel = true;
                        WindowState = FormWindowState.Minimized;
                    }
            }

        }

        private void txtMax_OnValueChanged(object sender)
        {
            // An empty box falls back to 1. The value is then recomputed so the slider position
            // maps onto the new range.
            VirtualMeter.Max = txtMax.Value.HasValue ? txtMax.Value.Value : 1;

            trackValue_ValueChanged(sender, EventArgs.Empty);

        }

        private void txtMin_OnValueChanged(object sender)
        {
            // An empty box falls back to 0, followed by the same recomputation as for Max.
            VirtualMeter.Min = txtMin.Value.HasValue ? txtMin.Value.Value : 0;

            trackValue_ValueChanged(sender, EventArgs.Empty);

        }

        private void cboMode_ValueChanged(object sender, EventArgs e)
        {

            // cboOption lists FreqModeEnum values for Frequency and VoltageTypeEnum values for
            // Voltage and Current. For any other mode it is cleared and disabled.
            VirtualMeter.Mode = (ModeEnum)cboMode.SelectedItem;

            switch (VirtualMeter.Mode)
            {
                case ModeEnum.Frequency:
                    cboOption.DataSource = Enum.GetValues(typeof(FreqModeEnum));
                    cboOption.Enabled = true;
                    break;
                case ModeEnum.Voltage:
                case ModeEnum.Current:
                    cboOption.DataSource = Enum.GetValues(typeof(VoltageTypeEnum));
                    cboOption.Enabled = true;
                    break;
                default:
                    cboOption.DataSource = null;
                    cboOption.Enabled = false;
                    break;
            }
        }

        private void chkRandomize_CheckedChanged(object sender, EventArgs e)
        {
            VirtualMeter.IsRandom = chkRandomize.Checked;
            trackValue_ValueChanged(sender, e);
        }

        private void trackValue_ValueChanged(object sender, EventArgs e)
        {
            // With random values on, the slider position is ignored.
            if (chkRandomize.Checked) return;

            // The slider value divided by 100 becomes a fraction of the Min..Max span. For
            // example, Min 0, Max 10 and a slider value of 25 give 2.5.
            double range = trackValue.Value / 100d;
            double span = VirtualMeter.Max - VirtualMeter.Min;
            VirtualMeter.Value = VirtualMeter.Min + (range * span);
        }

        private void cboOption_Format(object sender, ListControlConvertEventArgs e)
        {
            try
            {
                // Shows each enum's description. If that fails, the default text is kept.
                e.Value = Enums.GetEnumDescription((Enum)e.ListItem);
            }
            catch (Exception) { }
        }

        private void cboOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Casts only in the modes for which cboMode_ValueChanged bound a matching enum list.
            switch (VirtualMeter.Mode)
            {
                case ModeEnum.Frequency:
                    VirtualMeter.FreqMode = (FreqModeEnum)cboOption.SelectedItem;
                    break;
                case ModeEnum.Voltage:
                case ModeEnum.Current:
                    VirtualMeter.VoltageType = (VoltageTypeEnum)cboOption.SelectedItem;
                    break;
            }
        }

        /// <summary>
        /// update controls in according to saved settings
        /// </summary>
        public void UpdateControls()
        {
            //control update
            chkRandomize.Checked = VirtualMeter.IsRandom;
            txtMax.Value = VirtualMeter.Max;
            txtMin.Value = VirtualMeter.Min;
            // The mode is selected before the option, so cboOption already holds the matching enum
            // list when its selection is set.
            cboMode.SelectedItem = VirtualMeter.Mode;

            switch (VirtualMeter.Mode)
            {
                case ModeEnum.Frequency:
                    cboOption.SelectedItem = VirtualMeter.FreqMode;
                    break;
                case ModeEnum.Voltage:
                case ModeEnum.Current:
                    cboOption.SelectedItem = VirtualMeter.VoltageType;
                    break;
            }
        }

        public void Unload()
        {
            // Lets FormClosing skip the rule that turns a close into a minimize.
            ForceClose = true;
            Close();
        }
    }
}
