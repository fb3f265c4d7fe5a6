using System;
using System.Linq;
using DataReader;
using System.IO.Ports;
using System.Collections;
using JallaVia;

namespace Meters
{
    /// <summary>
    /// Wraps a DataReader.DMMBase driver and keeps running statistics (min, max, average, smoothed,
    /// delta) over its normal-level readings.
    /// </summary>
    [Serializable()]
    public class Meter : IDisposable
    {
        #region class variables
        /// <summary>
        /// A new 10-character key is made per instance and given to each driver; UpdateKey replaces
        /// it so the wrapper and its driver share one key.
        /// </summary>
        private string _uniqueKey = Common.GenerateKey(10);
        private int _smoothSamples = 1; //by default no smothing
        private ArrayList _samples = new ArrayList();
        private int _sampleCount = 0;
        private DateTime _lastSample = DateTime.MinValue;
        private string _name = "";
        private DataReader.DMMBase _meter = null;
        #endregion
        #region events
        public delegate void ErrorEvent(object sender, Exception exception);
        public event ErrorEvent OnErrorEvent;
        public event EventHandler OnStartEvent;
        public event EventHandler OnStopEvent;
        public delegate void ModeChangeEvent(object sender);
        public event ModeChangeEvent OnModeChangeEvent;
        public delegate void UpdateEvent(object sender);
        public event UpdateEvent OnUpdateEvent;
        public event EventHandler OnDataEvent;
        #endregion

        #region properties

        public string Key { get { return _uniqueKey; } }
        /// <summary>
        /// returns or sets Com port the meter is on
        /// </summary>
        public string ComPort { get; set; }
        /// <summary>
        /// returns or sets the baud rate of the meter
        /// </summary>
        public int Baud { get; set; }

        public bool UseUSB
        {
            // USB is chosen by VID alone: any VID above zero selects the USB driver, here and in
            // SetNewMeter.
            get { return VID > 0; }
        }
        /// <summary>
        /// Returns USB VID
        /// </summary>
        public int VID { get; set; }
        /// <summary>
        /// Returns USB PID
        /// </summary>
        public int PID { get; set; }
        /// <summary>
        /// returns or sets the unique name for the meter
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // Inside the constructors _meter is still null when Name is set, so they call
                // SetName again after creating the driver.
                if (_meter != null) _meter.SetName(value);
            }
        }
        /// <summary>
        /// returns the meter model
        /// </summary>
        public string Model { get; private set; }
        /// <summary>
        /// Returns Full Model String
        /// </summary>
        public string MeterModel { get { return _meter.ToString(); } }
        /// <summary>
        /// returns or sets the sample delay
        /// </summary>
        public int SampleDelay { get; set; }
        /// <summary>
        /// returns if the meter is virtual or not
        /// </summary>
        public bool IsVirtual
        {
            get { return _meter is DataReader.Virtual; }
        }
        /// <summary>
        /// returns if the meter is running or not
        /// </summary>
        public bool IsRunning { get; private set; }
        /// <summary>
        /// Returns the measuring mode of the meter
        /// </summary>
        public DataReader.ModeEnum Mode
        {
            get { return _lastMode; }
        }
        /// <summary>
        /// Returns the current voltage mode of the meter
        /// </summary>
        public DataReader.VoltageTypeEnum VoltageType
        {
            get
            {
                return _lastVoltageType;
            }
        }
        /// <summary>
        /// Returns the current frequency mode of the meter
        /// </summary>
        public DataReader.FreqModeEnum FreqMode
        {
            get
            {
                return _lastFreqMode;
            }
        }
        /// <summary>
        /// Returns the level of the meter
        /// </summary>
        public DataReader.LevelEnum Level
        {
            get
            {
                return _lastLevel;
            }
        }
        /// <summary>
        /// Returns the meter buffer
        /// </summary>
        public string Buffer
        {
            get { return _meter == null ? string.Empty : _meter.Buffer; }
        }
        /// <summary>
        /// Returns the current value of the meter
        /// </summary>
        public double Value { get; private set; }
        /// <summary>
        /// Returns the minumum value of the meter or null if not there
        /// </summary>        
        public double? Min { get; private set; }
        /// <summary>
        /// Returns the maximum value of the meter or null if not there
        /// </summary>
        public double? Max { get; private set; }
        /// <summary>
        /// Returns the average of the meter
        /// </summary>
        public double Average { get; private set; }
        /// <summary>
        /// Returns the Delta of the Meter
        /// </summary>
        public double Delta { get; private set; }

        /// <summary>
        /// Returns the smoothed value
        /// </summary>
        public double Smoothed
        {
            get
            {
                if (_samples.Count == 0) return 0;
                // Mean of the last SmoothSamples normal readings; it is 0 before any reading.
                return _samples.Cast<double>().Sum() / _samples.Count;
            }
        }

        /// <summary>
        /// sets or returns the number of smoothing samples
        /// </summary>
        public int SmoothSamples
        {
            get { return _smoothSamples; }
            set
            {
                // At least one sample is needed, or the smoothing window would be empty.
                if (value < 1) throw new System.IO.InvalidDataException("Value can not be less than 1");
                _smoothSamples = value;
                // Changing the window size drops the stored samples, so Smoothed reads 0 until the
                // next normal reading.
                _samples = new ArrayList();
            }
        }
        /// <summary>
        /// Returns or sets the Ignore under load status
        /// </summary>
        public bool IgnoreUnderload { get; set; }
        /// <summary>
        /// Gets or sets whether or not the meter will ignore overload errors
        /// </summary>
        public bool IgnoreOverload { get; set; }

        /// <summary>
        /// Returns the Option String
        /// </summary>
        public string OptionString
        {
            get
            {
                // Only voltage and temperature modes carry an option; every other mode gives an
                // empty string.
                switch (Mode)
                {
                    case ModeEnum.Voltage:
                        return _lastVoltageType.ToString();
                    case ModeEnum.Temperature:
                        return _lastTemperatureType.ToString();
                }
                return string.Empty;
            }
        }
        #endregion

        #region private variables for trapping
        private DataReader.ModeEnum _lastMode = DataReader.ModeEnum.NotSet;
        private DataReader.FreqModeEnum _lastFreqMode = DataReader.FreqModeEnum.NotSet;
        private DataReader.LevelEnum _lastLevel = DataReader.LevelEnum.NotSet;
        private DataReader.PeakEnum _lastPeak = DataReader.PeakEnum.NotSet;
        private DataReader.RangeModeEnum _lastRangeMode = DataReader.RangeModeEnum.NotSet;
        private DataReader.VoltageTypeEnum _lastVoltageType = DataReader.VoltageTypeEnum.NotSet;
        private DataReader.TempModeEnum _lastTemperatureType = TempModeEnum.NotSet;
        #endregion

        #region constructor and destructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Model">must match one in supported model list</param>
        /// <param name="ComPort">name of the com port</param>
        /// <param name="Baud">baud rate. pick one</param>
        /// <param name="Name">friendly name</param>
        public Meter(string Model, string ComPort, int Baud, string Name)
        {
            IgnoreOverload = true;
            IgnoreUnderload = true;
            SmoothSamples = 1;

            this.Model = Model;
            this.ComPort = ComPort;
            this.Baud = Baud;
            this.Name = Name;
            _meter = DataReader.SupportedModel.GetMeter(Model, ComPort, Baud);
            _meter.SetName(Name);
            _meter.Key = _uniqueKey;
        }

        public Meter(string Model, int VID, int PID, string Name)
        {
            IgnoreOverload = true;
            IgnoreUnderload = true;
            SmoothSamples = 1;

            this.Model = Model;
            this.Name = Name;
            this.VID = VID;
            this.PID = PID;
            // "USB" stands in for a port name so the grid's COM Port column and ToString have
            // something to show.
            this.ComPort = "USB";
            _meter = DataReader.SupportedModel.GetMeter(Model, VID, PID);
            _meter.SetName(Name);
            _meter.Key = _uniqueKey;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~Meter()
        {
            // Dispose sets _meter to null, so after an explicit Dispose this does nothing.
            if (_meter != null)
            {
                _meter.Dispose();
            }
            _meter = null;
        }

        /// <summary>
        /// Sets the connection to the specified meter
        /// </summary>
        /// <param name="ComPort"></param>
        /// <param name="Baud"></param>
        private void SetConnection(string ComPort, int Baud)
        {

        }

        /// <summary>
        /// Sets connect to the specified USB meter
        /// </summary>
        /// <param name="VID"></param>
        /// <param name="PID"></param>
        private void SetConnection(string VID, string PID)
        {

        }
        #endregion

        #region public methods
        /// <summary>
        /// Disposes meter connections
        /// </summary>
        public void Dispose()
        {
            if (_meter != null)
            {
                _meter.Dispose();
            }
            _meter = null;
        }

        /// <summary>
        /// Starts the meter
        /// </summary>
        public void Start()
        {
            // Without this guard a second Start would attach the handlers twice, and every update
            // would be counted twice.
            if (IsRunning) return;
            // Handlers are attached before Open so that readings arriving right after the port
            // opens are not lost. Any left by an Open that threw are removed first.
            _meter.OnErrorEvent -= new DataReader.ErrorEvent(_meter_OnErrorEvent);
            _meter.OnUpdateReceived -= new DataReader.UpdateReceived(_meter_OnUpdateReceived);
            _meter.OnDataReceived -= new DataReader.DataReceived(_meter_OnDataReceived);
            _meter.OnUpdateReceived += new DataReader.UpdateReceived(_meter_OnUpdateReceived);
            _meter.OnErrorEvent += new DataReader.ErrorEvent(_meter_OnErrorEvent);
            _meter.OnDataReceived += new DataReader.DataReceived(_meter_OnDataReceived);
            _meter.Open();
            IsRunning = true;
            if (OnStartEvent != null) OnStartEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stops the meter
        /// </summary>
        public void Stop()
        {
            if (!IsRunning) return;
            // Removing a fresh delegate works because delegates compare equal when target and
            // method match.
            _meter.OnErrorEvent -= new DataReader.ErrorEvent(_meter_OnErrorEvent);
            _meter.OnUpdateReceived -= new DataReader.UpdateReceived(_meter_OnUpdateReceived);
            _meter.OnDataReceived -= new DataReader.DataReceived(_meter_OnDataReceived);
            _meter.Close();
            IsRunning = false;
            if (OnStopEvent != null) OnStopEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Resets the minimum value
        /// </summary>
        public void ResetMin()
        {
            Min = null;
        }

        /// <summary>
        /// reset the maximum value
        /// </summary>
        public void ResetMax()
        {
            Max = null;
        }

        /// <summary>
        /// resets the average
        /// </summary>
        public void ResetAverage()
        {
            Average = 0;
            _sampleCount = 0;
        }

        /// <summary>
        /// resets the min, max, and average
        /// </summary>
        public void ResetValues()
        {
            Min = null;
            Max = null;
            Average = 0;
            Value = 0;
            Delta = 0;
            _sampleCount = 0;
            _samples = new ArrayList();
        }

        /// <summary>
        /// Runs unit test, returns function output
        /// </summary>
        public string Test()
        {
            // Returns an empty string when the driver's test fails.
            if (_meter.Test()) return GetFormattedValue(_meter.Value); else return string.Empty;
        }

        /// <summary>
        /// Returns the value formatted with symbol
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetFormattedValue(double value)
        {
            // Overload and Underload are taken from the driver's current level, not from the value
            // passed in.
            if (_meter.Level == DataReader.LevelEnum.Overload) return "Overload";
            if (_meter.Level == DataReader.LevelEnum.Underload) return "Underload";
            double multiplier = Utils.Helper.GetMultiplier(value);
            double formatted = value * multiplier;
            // The unit prefix is looked up from the inverse of the scaling factor applied to the
            // value.
            string multiplierUnit = Utils.Helper.GetMultiplierUnit(1.0 / multiplier);
            return String.Format("{0:#,##0.0000} {1}{2}", formatted, multiplierUnit, Utils.Helper.GetModeSymbol(_meter.Mode.ToString(),_meter.FreqMode.ToString()));
        }

        /// <summary>
        /// Updates the key so that everything is linked
        /// </summary>
        public void UpdateKey(string Key)
        {
            // Blank keys are ignored, so the current key is never cleared.
            if (string.IsNullOrWhiteSpace(Key)) return;
            _uniqueKey = Key;
            _meter.Key = Key;
        }
        public override string ToString()
        {
            DataReader.SupportedModel info = DataReader.SupportedModel.GetModelInfo(Model);
            // Port and baud are shown only for serial models; an unknown model falls back to name
            // and model.
            if (info != null && info.IsSerialPort)
                return string.Format("{0} - {1} on {2} @ {3}", Name, Model, ComPort, Baud);
            else
                return string.Format("{0} - {1}",Name, Model);
        }

        /// <summary>
        /// Returns the value based on the value type
        /// </summary>
        /// <param name="valueType"></param>
        /// <returns></returns>
        public double? GetValue(Utils.Enums.ValueTypeEnum valueType)
        {
            switch (valueType)
            {
                case Utils.Enums.ValueTypeEnum.DELTA:
                    return Delta;
                case Utils.Enums.ValueTypeEnum.MINIMUM:
                    return Min;
                case Utils.Enums.ValueTypeEnum.SMOOTHED:
                    return Smoothed;
                case Utils.Enums.ValueTypeEnum.AVERAGE:
                    return Average;
                case Utils.Enums.ValueTypeEnum.VALUE:
                    return Value;
                case Utils.Enums.ValueTypeEnum.MAXIMUM:
                    return Max;                    
                default:
                    // Min and Max may also be null, before any normal reading or after a reset.
                    return null;
            }
        }

        /// <summary>
        /// Sets a new meter type for the current connector
        /// </summary>
        /// <param name="Model"></param>
        public void SetNewMeter(string Model)
        {
            this.Model = Model;
            // The running state is kept so the new driver is restarted only if the old one was
            // running.
            bool isStarted = IsRunning;
            if (IsRunning) Stop();

            _meter.Dispose();
            if (VID > 0)
                _meter = DataReader.SupportedModel.GetMeter(Model, VID, PID);
            else
                _meter = DataReader.SupportedModel.GetMeter(Model, ComPort, Baud);
            _meter.SetName(Name);
            _meter.Key = _uniqueKey;
            if (isStarted) Start();
        }
        #endregion
        #region private methods
        /// <summary>
        /// Event triggered on a meter error
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="error"></param>
        void _meter_OnErrorEvent(object sender, Exception error)
        {
            Utils.Global.Instance.AddLog(string.Format("Error: {0}:{1}:{2}",Name, error.Message, error.StackTrace));
            if (OnErrorEvent != null) OnErrorEvent(sender, error);
        }

        /// <summary>
        /// Manages the updates from the meter
        /// </summary>
        /// <param name="sender"></param>
        void _meter_OnUpdateReceived(object sender)
        {
            DataReader.DMMBase meter = (DataReader.DMMBase)sender;
            //mode changed
            if (_lastMode != DataReader.ModeEnum.NotSet && meter.Mode != _lastMode)
            {
                // Statistics are reset before the new reading is counted, so they never mix two
                // modes; the first reading, when _lastMode is still NotSet, does not trigger a
                // reset.
                ResetValues();
                if (OnModeChangeEvent != null) OnModeChangeEvent(this);
            }
            //update value
            if (meter.Level == LevelEnum.Normal)
            {
                // While hold is on, Value and Delta keep their last values, but the held value
                // still feeds min, max, average and samples below.
                if (!meter.IsHold)
                {
                    // Delta is previous minus new: going from 10 to 12 gives -2.
                    Delta = Value - meter.Value;
                    Value = meter.Value;
                }
               
                //update maximum
                if (Max == null || Value > Max) Max = Value;
                //update minimum
                if (Min == null || Value < Min) Min = Value;
                //update average
                if (_sampleCount == 0) Average = Value; else Average = ((_sampleCount * Average) + Value) / (_sampleCount + 1);
                // Incremental mean: with 2 samples averaging 5, a reading of 8 gives (2*5+8)/3 =
                // 6.
                _sampleCount++;
                //update samples
                if (_samples.Count >= _smoothSamples) _samples.RemoveAt(0);
                // Sliding window: with SmoothSamples 3 and samples [1,2,3], a reading of 4 drops
                // the 1 and leaves [2,3,4].
                _samples.Add(Value);               
            }

            // Mode and level are recorded even for overload or underload readings, which otherwise
            // leave the statistics alone.
            _lastFreqMode = meter.FreqMode;
            _lastLevel = meter.Level;
            _lastMode = meter.Mode;
            _lastPeak = meter.Peak;
            _lastRangeMode = meter.RangeMode;
            _lastVoltageType = meter.VoltageType;
            _lastTemperatureType = meter.TempMode;

            // Updates are throttled to one per SampleDelay seconds; _lastSample starts at MinValue
            // so the first update always fires, and a delay of 0 or less fires on every update.
            if ((DateTime.Now - _lastSample).TotalSeconds >= SampleDelay)
            {
                if (OnUpdateEvent != null) OnUpdateEvent(this);
                _lastSample = DateTime.Now;
            }

        }

        /// <summary>
        /// Manages data received event
        /// </summary>
        /// <param name="sender"></param>
        void _meter_OnDataReceived(object sender)
        {
            if (OnDataEvent != null) OnDataEvent(this, EventArgs.Empty);
        }


        #endregion
    }
}
