/*
 * Turns meter frames arriving over a serial port or a USB HID device into readings that subclasses
 * parse, and raises events around each frame. Open or Test calls _OpenPort, which closes any
 * previous link and calls InitPort to build the port or find the device. It then opens that link
 * and starts one background listener thread. For each frame the listener stores Buffer, raises
 * OnDataReceived, calls the subclass's UpdateValue and then raises OnUpdateReceived. Errors from
 * any step go to OnErrorEvent. _ClosePort stops the loop through the shared _isRunning and _inLoop
 * flags before it releases the port.
 */
using System;

using System.Threading;
using System.IO.Ports;

using System.IO;
using HidSharp;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JallaVia;

namespace DataReader
{
    public abstract class DMMBase : IDisposable
    {


        protected SerialPort _port;
        protected HidDevice _usb;
        protected HidStream _usbStream;
        protected Thread _listenThread;
        /// <summary>
        /// Only the listener thread sets this, and only while it is inside its read loop.
        /// _ClosePort polls it to know when the thread has left. It is volatile because two threads
        /// read and write it.
        /// </summary>
        protected volatile bool _inLoop;
        /// <summary>
        /// Serves as the listener's loop condition. It also gates the data and update events, so no
        /// handler runs once a close has started.
        /// </summary>
        protected volatile bool _isRunning;


        public event UpdateReceived OnUpdateReceived;
        public event ErrorEvent OnErrorEvent;
        public event DataReceived OnDataReceived;

        public string ComPort { get; set; }
        public int Baud { get; set; }
        public int? VID { get; set; }
        public int? PID { get; set; }


        /// <summary>
        /// Both IDs must be set. When they are, InitPort looks for a HID device and _OpenPort
        /// starts _USBListener; otherwise the serial path is used.
        /// </summary>
        public bool IsUSB
        {
            get
            {
                return VID.HasValue && PID.HasValue;
            }
        }

        public bool Hidden
        {
            get; set;
        }

        public string Model
        {
            get;
            set;
        }


        public double Value { get; internal set; }
        public double RawValue { get; internal set; }
        public double Multiplier { get; internal set; }
        public string Name { get; internal set; }

        public string Key
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the last frame as text, always ending in '\n' whether it came from the serial or
        /// the USB path, so UpdateValue sees the same shape from both.
        /// </summary>
        public string Buffer { get; protected set; }
        public bool IsHold { get; protected set; }
        public bool IsBatteryWarn { get; protected set; }
        public bool IsRelativeMode { get; protected set; }


        public ModeEnum Mode { get; internal set; }

        public FreqModeEnum FreqMode { get; internal set; }
        public VoltageTypeEnum VoltageType { get; internal set; }
        public RangeModeEnum RangeMode { get; internal set; }
        public LevelEnum Level { get; internal set; }
        public PeakEnum Peak { get; internal set; }
        public TempModeEnum TempMode { get; internal set; }


        protected DMMBase(string ComPort, int Baud)
        {
            this.ComPort = ComPort;
            this.Baud = Baud;
        }

        protected DMMBase(int VID, int PID)
        {
            this.VID = VID;
            this.PID = PID;
        }

        protected DMMBase()
        {
        }



        /// <summary>
        /// Runs on the finalizer thread when Dispose was never called, and goes through the same
        /// stop-and-wait close.
        /// </summary>
        ~DMMBase()
        {
            Close();
        }



        public virtual void SetName(string Name)
        {
            this.Name = Name;
        }

        /// <summary>
        /// Clears Buffer, opens the link and polls Buffer every 100 ms for up to 4 seconds. It
        /// returns true as soon as any frame text appears. The port is closed in every case, and
        /// any exception just yields false.
        /// </summary>
        public virtual bool Test()
        {
            try
            {
                Buffer = string.Empty;
                _OpenPort();
                var st = DateTime.Now;
                while ((DateTime.Now - st).TotalSeconds < 4)
                {
                    Thread.Sleep(100);
                    if (!String.IsNullOrEmpty(Buffer))
                    {
                        _ClosePort();
                        return true;
                    }
                }
            }
            catch
            {

            }
            _ClosePort();
            return false;
        }

        public virtual void Open()
        {
            // && binds tighter than ||, so this reads as "USB IDs set, or both a COM port and a
            // positive baud rate set".
            if (IsUSB || !String.IsNullOrEmpty(ComPort) && Baud > 0)
            {
                _OpenPort();
                return;
            }

            ApplicationException ex = new ApplicationException("Com Port or Baud Rate not set");
            CallOnError(this, ex);
            throw ex;
        }

        public virtual void Close()
        {
            _ClosePort();
        }

        /// <summary>
        /// Resets only Value, IsHold and Buffer; the mode, flag and multiplier properties keep
        /// their last decoded values.
        /// </summary>
        public virtual void Clear()
        {
            Value = 0;
            IsHold = false;
            Buffer = string.Empty;
        }

        public virtual void Dispose()
        {
            _ClosePort();
            _Cleanup();
        }



        internal void CallUpdateReceivedEvent()
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot leave a null to invoke.
            UpdateReceived handler = OnUpdateReceived;
            if (handler != null && _isRunning)
                handler(this);
        }

        internal void CallOnDataReceived(DMMBase meter)
        {
            DataReceived handler = OnDataReceived;
            if (handler != null && _isRunning)
                handler(this);
        }

        internal void CallOnError(DMMBase meter, Exception ex)
        {
            // Unlike the other two events, errors are raised even when _isRunning is false, so
            // failures during open and close still reach listeners.
            ErrorEvent handler = OnErrorEvent;
            if (handler != null)
                handler(this, ex);
        }



        protected virtual void _OpenPort()
        {
            // Reopening releases the previous port or device and stops its listener first, so two
            // threads never read the same link.
            if (_port != null || _usb != null)
                _ClosePort();

            try
            {
                InitPort();

                if (_port != null)
                    _port.Open();

                if (_usb != null &&
                    !_usb.TryOpen(out _usbStream))
                {
                    throw new ApplicationException(
                        string.Format("Unable to Open USB Port for {0}",
                        Name));
                }
            }
            catch (Exception ex)
            {
                // On failure the error is reported and no listener thread starts, so _isRunning is
                // not set here.
                CallOnError(this, ex);
                return;
            }

            _isRunning = true;
            // IsBackground keeps this thread from holding the process open at exit.
            _listenThread = IsUSB ? new Thread(_USBListener) : new Thread(_SerialListener);
            _listenThread.IsBackground = true;
            _listenThread.Start();
        }

        protected virtual void _ClosePort()
        {

            // Clearing this first makes the listener leave its loop after its current read. The
            // loop below then waits up to 3 seconds, in 10 ms steps, for _inLoop to drop.
            _isRunning = false;
            var start = DateTime.Now;

            do
            {
                Thread.Sleep(10);
                Thread.Yield();
            }
            while (_inLoop && (DateTime.Now - start).TotalSeconds < 3);

            try
            {
                // Only the device reference is dropped here; the HID stream is closed by
                // _USBListener itself when its loop ends.
                if (_usb != null)
                {
                    _usb = null;
                }

                if (_port != null)
                {
                    if (_port.IsOpen) _port.Close();
                    Thread.Sleep(100);
                    _port = null;
                }
            }
            catch
            {

            }
            try
            {
                // If the listener is still inside its loop after the 3 second wait, the thread is
                // aborted; failures there are ignored.
                if (_listenThread != null && _inLoop)
                    _listenThread.Abort();
            }
            catch
            {

            }
            _listenThread = null;
            _inLoop = false;
        }

        protected virtual void InitPort()
        {
            if (IsUSB)
            {
                var loader = new HidDeviceLoader();
                // Takes the first device matching both IDs; with none, _usb stays null and
                // _USBListener returns at once.
                _usb = loader.GetDevices(VID, PID).FirstOrDefault();
            }
            else
            {
                _port = new SerialPort(ComPort, Baud);
                // The serial frame is 7 data bits, odd parity and one stop bit, with DTR on. Lines
                // end at '\n', and text is decoded as ISO-8859-1 so each byte maps to one char.
                _port.Parity = Parity.Odd;
                _port.StopBits = StopBits.One;
                _port.DataBits = 7;
                _port.DtrEnable = true;
                _port.NewLine = "\n";
                // A read with no line for 2 seconds throws TimeoutException, which _SerialListener
                // reports through OnErrorEvent before looping again.
                _port.ReadTimeout = 2000;
                _port.Encoding = Encoding.GetEncoding("iso-8859-1");
            }
        }


        protected virtual void _Cleanup()
        {

        }

        protected virtual void _USBListener()
        {
            if (_usb == null)
                return;

            _inLoop = true;

            do
            {
                // Each pass allocates a fresh buffer sized to the device's largest input report,
                // so a frame handed on is never overwritten by the next read.
                byte[] buffer = new byte[_usb.MaxInputReportLength];
                int count;
                try
                {
                    count = _usbStream.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    // In a do-while, continue still evaluates _isRunning, so a timeout also gives
                    // a pending close its chance to stop the loop.
                    continue;
                }
                catch (IOException)
                {
                    // An I/O failure, such as the device going away, ends the loop without raising
                    // an error event.
                    break;
                }

                if (count > 0)
                    _usb_DataReceived(buffer);

                Thread.Sleep(0);
            }
            while (_isRunning);

            _inLoop = false;

            if (_usbStream != null)
                _usbStream.Close();

            _usbStream = null;
        }

        protected virtual void _SerialListener()
        {
            _inLoop = true;
            do
            {
                if (_port == null || !_port.IsOpen)
                    break;

                try
                {
                    if (_port != null && _port.IsOpen)
                    {
                        // ReadLine strips the '\n' terminator; it is added back so Buffer matches
                        // the USB path.
                        string data = _port.ReadLine();
                        Buffer = data + '\n';
                        CallOnDataReceived(this);
                        UpdateValue(Buffer);
                        CallUpdateReceivedEvent();
                    }
                }
                catch (Exception ex)
                {
                    CallOnError(this, ex);
                }

            }
            while (_isRunning);

            _inLoop = false;
        }


        /// <summary>
        /// Hook for subclasses whose HID reports need transforming before they become frame text;
        /// the base returns the report unchanged.
        /// </summary>
        protected virtual byte[] Decode (byte[] data)
        {
            return data;
        }

        protected virtual void _usb_DataReceived(byte[] data)
        {
            try
            {
                bool d = false;
                // Reports made only of zero bytes are dropped without raising any event.
                foreach (var b in data)
                    if (b != 0) d = true;

                if (!d)
                    return;

                Buffer = bufferDecoding.GetString(Decode(data)) + '\n';
                CallOnDataReceived(this);
                UpdateValue(Buffer);
                CallUpdateReceivedEvent();
            }
            catch (Exception ex)
            {
                CallOnError(this, ex);
            }
        }












        /// <summary>
        /// Each subclass parses one Buffer frame into Value, Multiplier, Mode and the flag
        /// properties. Any exception it throws is caught by the caller and raised as OnErrorEvent.
        /// </summary>
        internal abstract void UpdateValue(string Buffer);
        internal Encoding bufferDecoding = Encoding.GetEncoding("iso-8859-1");
    }
}
