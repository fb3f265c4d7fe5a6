/*
 * Turns readings from one or two meters into the text a gauge form shows, either from the first
 * meter alone or from both combined through the settings' function. Assigning Settings rebinds the
 * meters by key, and each meter's update handler passes its chosen reading into UpdateGauge.
 * UpdateGauge fills the side that did not change from the last stored value, so the two meters can
 * update at different times. Subclasses draw the result through GaugeValue and GaugeText, and
 * clear their own state through Reset when a meter starts or changes mode.
 */
using System;
using System.Windows.Forms;
using DataReader;
using Meters;
using Utils;
using static Utils.Enums;

namespace Gauges
{
    public abstract class Gauge : Form
    {
        public abstract GaugeTypeEnum Type { get; }
        public abstract void ResetMin();
        public abstract void ResetMax();
        protected abstract void GaugeValue(string DisplayValue);
        protected abstract void GaugeText(string Text);
        protected abstract void ReloadSettings();
        protected abstract void Reset();

        /// <summary>
        /// The setter rebinds a meter only when the key in the new settings differs from the bound
        /// meter's key. An unbound meter reports an empty key, so a key that found no meter is
        /// looked up again on the next assignment.
        /// </summary>
        public GaugeSettings Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;

                if (_settings.Meter1Key != Meter1Key)
                    Meter1Key = _settings.Meter1Key;

                if (_settings.Meter2Key != Meter2Key)
                    Meter2Key = _settings.Meter2Key;
            }
        }

        protected GaugeSettings _settings;

        protected Meter _meter1, _meter2;

        /// <summary>
        /// The last values feed UpdateGauge when an update brings only one side; _meterValue holds
        /// the last result, null when there is no data or on division by zero.
        /// </summary>
        protected double? _lastM1Value = null, _lastM2Value = null, _meterValue;
        public double? Value { get { return _meterValue; } }

        protected ModeEnum _m1Mode, _m2Mode;


        protected Gauge()
            : base()
        {
            _settings = new GaugeSettings();
        }

        /// <summary>
        /// The setter drops the old meter's handlers before the lookup, so the old meter no longer
        /// drives this gauge. It clears the stored value so no reading from the previous meter is
        /// combined with the new one.
        /// </summary>
        internal string Meter1Key
        {
            get { return _meter1 == null ? string.Empty : _meter1.Key; }
            set
            {
                if (_meter1 != null)
                {
                    _meter1.OnUpdateEvent -= _meter1_OnUpdateEvent;
                    _meter1.OnStartEvent -= Meter_OnStartEvent;
                    _meter1.OnStopEvent -= Meter_OnStopEvent;
                }
                _meter1 = MeterManager.Get(value);
                _lastM1Value = null;
                if (_meter1 != null)
                {
                    _meter1.OnUpdateEvent += _meter1_OnUpdateEvent;
                    _meter1.OnStartEvent += Meter_OnStartEvent;
                    _meter1.OnStopEvent += Meter_OnStopEvent;
                }
            }
        }

        internal string Meter2Key
        {
            get { return _meter2 == null ? string.Empty : _meter2.Key; }
            set
            {
                if (_meter2 != null)
                {
                    _meter2.OnUpdateEvent -= _meter2_OnUpdateEvent;
                    _meter2.OnStartEvent -= Meter_OnStartEvent;
                    _meter2.OnStopEvent -= Meter_OnStopEvent;
                }
                _meter2 = MeterManager.Get(value);
                if (_meter2 != null)
                {
                    _meter2.OnUpdateEvent += _meter2_OnUpdateEvent;
                    _meter2.OnStartEvent += Meter_OnStartEvent;
                    _meter2.OnStopEvent += Meter_OnStopEvent;
                }
            }
        }

        /// <summary>
        /// The meter's Overload and Underload levels become the markers double.MaxValue and
        /// double.MinValue, which UpdateGauge shows as OVERLOAD and UNDERLOAD. Any value type not
        /// listed in the switch causes no update.
        /// </summary>
        protected void _meter1_OnUpdateEvent(object sender)
        {
            Meter meter = sender as Meter;
            if (meter == null) return;

            // Reset runs before the new mode is stored, so earlier readings in the old mode are
            // cleared first.
            if (meter.Mode != _m1Mode)
            {
                Reset();
                _m1Mode = meter.Mode;
            }
            if (meter.Level == LevelEnum.Overload)
                UpdateGauge(double.MaxValue, null);
            else if (meter.Level == LevelEnum.Underload)
                UpdateGauge(double.MinValue, null);
            else
            {
                switch (_settings.Meter1ValueType)
                {
                    case ValueTypeEnum.DELTA:
                        UpdateGauge(meter.Delta, null);
                        break;
                    case ValueTypeEnum.MINIMUM:
                        UpdateGauge(meter.Min, null);
                        break;
                    case ValueTypeEnum.SMOOTHED:
                        UpdateGauge(meter.Smoothed, null);
                        break;
                    case ValueTypeEnum.AVERAGE:
                        UpdateGauge(meter.Average, null);
                        break;
                    case ValueTypeEnum.VALUE:
                        UpdateGauge(meter.Value, null);
                        break;
                    case ValueTypeEnum.MAXIMUM:
                        UpdateGauge(meter.Max, null);
                        break;
                }
            }
        }
        /// <summary>
        /// Same as the first meter's handler, but the reading goes to the second argument of
        /// UpdateGauge and the value type comes from Meter2ValueType.
        /// </summary>
        protected void _meter2_OnUpdateEvent(object sender)
        {
            Meter meter = sender as Meter;
            if (meter == null) return;

            if (meter.Mode != _m2Mode)
            {
                Reset();
                _m2Mode = meter.Mode;
            }
            if (meter.Level == LevelEnum.Overload)
                UpdateGauge(null, double.MaxValue);
            else if (meter.Level == LevelEnum.Underload)
                UpdateGauge(null, double.MinValue);
            else
            {
                switch (_settings.Meter2ValueType)
                {
                    case ValueTypeEnum.DELTA:
                        UpdateGauge(null, meter.Delta);
                        break;
                    case ValueTypeEnum.MINIMUM:
                        UpdateGauge(null, meter.Min);
                        break;
                    case ValueTypeEnum.SMOOTHED:
                        UpdateGauge(null, meter.Smoothed);
                        break;
                    case ValueTypeEnum.AVERAGE:
                        UpdateGauge(null, meter.Average);
                        break;
                    case ValueTypeEnum.VALUE:
                        UpdateGauge(null, meter.Value);
                        break;
                    case ValueTypeEnum.MAXIMUM:
                        UpdateGauge(null, meter.Max);
                        break;
                }
            }
        }
        /// <summary>
        /// A meter starting clears the gauge through the subclass's Reset.
        /// </summary>
        private void Meter_OnStartEvent(object sender, EventArgs eventArgs)
        {
            Reset();
        }
        private void Meter_OnStopEvent(object sender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// A null argument means that meter sent no new reading, so its last value is used. For
        /// example, with ADD, a first-meter update of 2.5 and a stored second value of 1.5 gives
        /// _meterValue 4.0, shown with the pattern {0:0.0000}.
        /// </summary>
        protected void UpdateGauge(double? M1Value, double? M2Value)
        {
            double? meter1 = M1Value ?? _lastM1Value, meter2 = M2Value ?? _lastM2Value;
            if (_settings.CombineMeters)
            {
                // Combining needs both sides; until each meter has reported once, the gauge shows
                // NO DATA.
                if ((meter1 == null) || (meter2 == null))
                {
                    _meterValue = null;
                    GaugeValue("NO DATA");
                    GaugeText("N/A");
                }
                else if ((meter1 == double.MaxValue) || (meter2 == double.MaxValue))
                {
                    _meterValue = double.MaxValue;
                    GaugeValue("OVERLOAD");
                    GaugeText("");
                }
                else if ((meter1 == double.MinValue) || (meter2 == double.MinValue))
                {
                    _meterValue = double.MinValue;
                    GaugeValue("UNDERLOAD");
                    GaugeText("");
                }
                else
                {
                    // Only ADD and SUBTRACT fall back to the first meter's mode symbol when the
                    // settings' symbol is blank.
                    string symbol = _settings.Symbol;
                    switch (_settings.CombineFunction)
                    {
                        case FunctionEnum.ADD:
                            _meterValue = (double)meter1 + (double)meter2;
                            if (string.IsNullOrWhiteSpace(symbol)) symbol = Helper.GetModeSymbol((_meter1 == null) ? "" : _meter1.Mode.ToString(), "");
                            GaugeValue(Helper.FormatValueOnly((double)meter1 + (double)meter2, "{0:0.0000}"));
                            GaugeText(Helper.FormatUnit((double)meter1 + (double)meter2, symbol, ""));
                            break;
                        case FunctionEnum.SUBTRACT:
                            _meterValue = (double)meter1 - (double)meter2;
                            if (string.IsNullOrWhiteSpace(symbol)) symbol = Helper.GetModeSymbol((_meter1 == null) ? "" : _meter1.Mode.ToString(), "");
                            GaugeValue(Helper.FormatValueOnly((double)meter1 - (double)meter2, "{0:0.0000}"));
                            GaugeText(Helper.FormatUnit((double)meter1 - (double)meter2, symbol, ""));
                            break;
                        case FunctionEnum.DIVIDE:
                            // The unit text is cleared first so that the DIV ZERO case shows no
                            // stale unit.
                            GaugeText("");
                            // If the divisor is exactly zero, _meterValue becomes null and no
                            // division is done.
                            if (meter2 == 0)
                            {
                                _meterValue = null;
                                GaugeValue("DIV ZERO");
                            }
                            else
                            { 
                                _meterValue = (double)meter1 / (double)meter2;
                                GaugeValue(Helper.FormatValueOnly((double)meter1 / (double)meter2, "{0:0.0000}"));
                                GaugeText(Helper.FormatUnit((double)meter1 / (double)meter2, symbol, ""));
                            }
                            break;
                        case FunctionEnum.MULTIPLY:
                            _meterValue = (double)meter1 * (double)meter2;
                            GaugeValue(Helper.FormatValueOnly((double)meter1 * (double)meter2, "{0:0.0000}"));
                            GaugeText(Helper.FormatUnit((double)meter1 * (double)meter2, symbol, ""));
                            break;
                    }
                }
            }
            else
            {
                // Without combining, only the first meter is shown and the second reading is only
                // stored.
                _meterValue = meter1;
                if (meter1 == null)
                {
                    GaugeValue("NO DATA");
                    GaugeText("N/A");
                }
                else if (meter1 == double.MaxValue)
                {
                    GaugeValue("OVERLOAD");
                    GaugeText("");
                }
                else if (meter1 == double.MinValue)
                {
                    GaugeValue("UNDERLOAD");
                    GaugeText("");
                }
                else
                {
                    GaugeValue(Helper.FormatValueOnly((double)meter1, "{0:0.0000}"));
                    GaugeText(Helper.FormatUnit((double)meter1, Helper.GetModeSymbol(_meter1.Mode.ToString(), _meter1.FreqMode.ToString()), _meter1.OptionString));
                }
            }
            // Both resolved values are stored, including null, so the next single-sided update can
            // combine with them.
            _lastM1Value = meter1;
            _lastM2Value = meter2;
        }

        /// <summary>
        /// When Global.Instance.Closing is false and the user closes the form, a Yes/No box
        /// confirms the close, and No cancels it.
        /// </summary>
        protected void Gauge_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!Global.Instance.Closing)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    if (MessageBox.Show("Are you sure you want to close this gauge?", "Close", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                }
            }

            // Setting both keys to null detaches the meter handlers, so the closed form no longer
            // gets updates.
            if (!e.Cancel)
            { 
                Meter1Key = null;
                Meter2Key = null;
            }
        }
        /// <summary>
        /// Builds the window title from the gauge type, each bound meter's name and its value type.
        /// An operator symbol joins the second meter, e.g. "X VALUE + Y AVERAGE" for ADD.
        /// </summary>
        private string GetText()
        {
            string text = "";
            if (_meter1 != null)
            {
                text += string.Format("{0} {1} {2}", Type.ToString(), _meter1.Name, Settings.Meter1ValueType);
            }
            if (_meter2 != null)
            {
                switch (Settings.CombineFunction)
                {
                    case FunctionEnum.DIVIDE:
                        text += " ÷ ";
                        break;
                    case FunctionEnum.SUBTRACT:
                        text += " - ";
                        break;
                    case FunctionEnum.ADD:
                        text += " + ";
                        break;
                    case FunctionEnum.MULTIPLY:
                        text += " × ";
                        break;
                }
                text += string.Format("{0} {1}", _meter2.Name, Settings.Meter2ValueType);
            }
            return text;
        }
        /// <summary>
        /// The dialog gets the current settings and the gauge kind; its settings are applied only
        /// on OK, and the dialog is disposed in either case.
        /// </summary>
        public void ShowOptions()
        {
            frmGaugeOptions f = new frmGaugeOptions();
            f.Settings = _settings;
            f.IsDigital = Type == GaugeTypeEnum.DIGITAL;
            f.IsGraph = Type == GaugeTypeEnum.GRAPH;

            if (f.ShowDialog() == DialogResult.OK)
            {
                Settings = f.Settings;
                Reload();
            }
            f.Dispose();
        }

        /// <summary>
        /// Assigning Settings to itself reruns the setter, which retries the meter lookup by key,
        /// before the title and the subclass settings are refreshed.
        /// </summary>
        public void Reload()
        {
            Settings = Settings;
            Text = GetText();
            ReloadSettings();
        }
    }
}
