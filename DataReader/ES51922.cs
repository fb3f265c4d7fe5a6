/*
 * Decodes 14-byte meter frames that arrive either over a serial port or as HID input reports, for
 * the models listed in SupportedModels. On the USB path, _OpenPort first sends a feature report
 * with line settings. _usb_DataReceived then strips each report down to its payload and appends it
 * to the shared buffer list until a frame is complete, and hands any frame that passes isValid to
 * the base class. UpdateValue reads a frame as a string and fills the reading properties from its
 * status bytes. It scales the digits by a multiplier chosen from the function byte and byte 0,
 * then clears that same buffer list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JallaVia;
using System.Diagnostics;

namespace DataReader
{
    class ES51922 : DMMBase
    {
        private bool HasBuffer = false;
        /// <summary>
        /// Holds payload bytes from successive HID reports until a whole frame has arrived;
        /// _usb_DataReceived fills it and UpdateValue empties it.
        /// </summary>
        private List<byte> buffer;
        private byte[] bytebuffer = new byte[14];

        /// <summary>
        /// Static table with a single entry, which allows both a serial port at 19200 baud and a
        /// USB HID device matched by vendor and product id.
        /// </summary>
        internal static readonly SupportedModel[] SupportedModels = new SupportedModel[]{
            new SupportedModel()
            {
                IsSerialPort = true,
                 Model = "Uni-T UT61E",
                 DefaultSerialSpeed = 19200,
                Series = "ES51922",
                IsUSB = true,
                USBVID = 0x1A86,
                USBPID = 0xE008,
            },
        };

        /// <summary>
        /// Both constructors create the reassembly list and choose Encoding.Default. The frame's
        /// characters and bytes line up one to one only when that encoding maps each character to a
        /// single byte.
        /// </summary>
        public ES51922(string ComPort, int Baud) : base(ComPort, Baud) {
            buffer = new List<byte>();
            bufferDecoding = Encoding.Default;
        }
        public ES51922(int VID, int PID) : base(VID, PID) {
            buffer = new List<byte>();
            bufferDecoding = Encoding.Default;
        }
        protected override void _OpenPort()
        {
            // The base open runs first; when no HID device is set, as on the serial path, nothing
            // more is sent.
            base._OpenPort();
            if (_usb == null) return;
            if (IsUSB)
            {
                // The baud rate goes into bytes 1 to 4 lowest byte first, after report ID 0 in
                // byte 0: 19200 is 0x4B00, giving 0x00, 0x4B, 0x00, 0x00. The device's output
                // report length must be at least 6 for these writes.
                UInt32 baud = 19200;
                byte[] buf = new byte[_usb.MaxOutputReportLength];
                buf[0] = 0;
                buf[1] = (byte)baud;
                buf[2] = (byte)(baud >> 8);
                buf[3] = (byte)(baud >> 16);
                buf[4] = (byte)(baud >> 24);
                buf[5] = 3; //0x3>1stop/no parity/8 bit
                // Any exception from the write is swallowed, so opening still succeeds when the
                // device did not take the settings.
                try
                {
                    if (_usbStream.CanWrite)
                        _usbStream.SetFeature(buf);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Requires at least 14 encoded bytes. Characters 1 to 5 carry the digits, byte 0 is the
        /// range digit used to pick the multiplier, and bytes 6 to 11 hold the function and flag
        /// bits.
        /// </summary>
        internal override void UpdateValue(string buf)
        {
            if (string.IsNullOrEmpty(buf)) throw new ApplicationException("No Data Received");
            
            byte[] b = Encoding.Default.GetBytes(buf);
            if (b.Length < 14) throw new ApplicationException(string.Format("Insufficient Data: '{0}'", buf));
            byte b0 = b[0];
            byte b6 = b[6];//function
            byte b7 = b[7];
            byte b8 = b[8];
            byte b9 = b[9];
            byte b10 = b[10];
            byte b11 = b[11];

            IsBatteryWarn = (b[7] & 2) > 0;
            IsRelativeMode = (b[8] & 2) > 0;
            IsHold = (b[11] & 2) > 0;
            // double.Parse throws a FormatException when the five characters are not a number,
            // before any mode has been decided.
            Value = double.Parse(buf.Substring(1, 5));

            if(JallaVia.Common.GetBit(b7, 2))
                Value*=-1;
            // RawValue keeps the signed digits before both the multiplier and any Fahrenheit
            // conversion are applied.
            RawValue = Value;
            // When neither the DC bit nor the AC bit is set, VoltageType keeps the value from the
            // previous frame.
            if ((b[10] & 8) != 0) VoltageType = VoltageTypeEnum.DC;
            else if ((b[10] & 4) != 0) VoltageType = VoltageTypeEnum.AC;

            RangeMode = (b[10] & 2) != 0 ? RangeModeEnum.Auto : RangeModeEnum.Manual;

            // Overload is tested first, so a frame with both the overload and underload bits set
            // reports Overload.
            if ((b[7] & 1) != 0) Level = LevelEnum.Overload;
            else if ((b[9] & 8) != 0) Level = LevelEnum.Underload;
            else Level = LevelEnum.Normal;

 
            // Peak is written only when one of these bits is set; otherwise it keeps its earlier
            // value.
            if ((b[9] & 4) != 0) Peak = PeakEnum.Max;
            else if ((b[9] & 2) != 0) Peak = PeakEnum.Min;

 
            Debug.WriteLine("{0}:{1}:{2}:{3}:{4}:{5}:{6}", b0, b6, b7, b8, b9, b10, b11);
            FreqMode = JallaVia.Common.GetBit(b7, 3) ? FreqModeEnum.Duty : FreqModeEnum.Frequency;

            // mult stays 1 for function bytes whose branch does not set it, namely '9' and '4'.
            double mult = 1;
            // Example: b[6] ';' with b[0] '1' selects Voltage with mult 0.001, so the digits 12345
            // become 12.345. Each ranged mode throws on a range digit it doesn't list.
            switch (b[6])
            {
                case (byte)'1':
                    Mode = ModeEnum.Diode;
                    mult = 0.0001;
                    break;
                case (byte)'2':
                    Mode = ModeEnum.Frequency;
                    switch ((char)b[0])
                    {
                        case '0': mult = 0.01; break;
                        case '1': mult = 0.1; break;
                        case '3': mult = 1; break;
                        case '4': mult = 10; break;
                        case '5': mult = 100; break;
                        case '6': mult = 1e3; break;
                        case '7': mult = 1e4; break;
                        default:
                            throw new ApplicationException("Invalid Frequency Multiplier");
                    }
                    break;
                case (byte)'3':
                    Mode = ModeEnum.Resistance;
                    switch ((char)b[0])
                    {
                        case '0': mult = 0.01; break;
                        case '1': mult = 0.1; break;
                        case '2': mult = 1; break;
                        case '3': mult = 10; break;
                        case '4': mult = 100; break;
                        case '5': mult = 1e3; break;
                        case '6': mult = 1e4; break;
                        default:
                            throw new ApplicationException("Invalid Resistance Multiplier");
                    }
                    break;
                case (byte)'5':
                    Mode = ModeEnum.Continuity;
                    mult = 0.01;
                    break;
                case (byte)'6':
                    Mode = ModeEnum.Capacitance;
                    switch ((char)b[0])
                    {
                        case '0': mult = 1e-12; break;
                        case '1': mult = 1e-11; break;
                        case '2': mult = 1e-10; break;
                        case '3': mult = 1e-9; break;
                        case '4': mult = 1e-8; break;
                        case '5': mult = 1e-7; break;
                        case '6': mult = 1e-6; break;
                        case '7': mult = 1e-5; break;
                        default:
                            throw new ApplicationException("Invalid Capacitance Multiplier");
                    }
                    break;
                case (byte)';':
                    Mode = ModeEnum.Voltage;
                    switch ((char)b[0])
                    {
                        case '0': mult = 0.0001; break;
                        case '1': mult = 0.001; break;
                        case '2': mult = 0.01; break;
                        case '3': mult = 0.1; break;
                        case '4': mult = 0.00001; break;
                        default:
                            throw new ApplicationException("Invalid Voltage Multiplier");
                    }
                    break;
                case (byte)'0':
                    Mode = ModeEnum.Current;
                    switch ((char)b[0])
                    {
                        case '0': mult = 0.001; break;
                        case '1': mult = 0.01; break;
                        default:
                            throw new ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                case (byte)'=':
                    Mode = ModeEnum.Current;
                    switch ((char)b[0])
                    {
                        case '0': mult = 0.00000001; break;
                        case '1': mult = 0.0000001; break;
                        default:
                            throw new ApplicationException("Invalid Current Multiplier");
                    }
                    break;
                case (byte)'?':
                    Mode = ModeEnum.Current;
                    switch ((char)b[0])
                    {
                        case '0': mult = 0.000001; break;
                        case '1': mult = 0.00001; break;
                        default:
                            throw new ApplicationException("Invalid Current Multiplier");
                    }
                    break;
                // '9' leaves Mode unchanged and the multiplier at 1.
                case (byte)'9': break;
                // The conversion works on the digits before scaling, and mult remains 1 in this
                // branch.
                case (byte)'4':
                    Mode = ModeEnum.Temperature;
                    TempMode = JallaVia.Common.GetBit(b7, 3) ? TempModeEnum.Celsius : TempModeEnum.Fahrenheit;
                    if(TempMode== TempModeEnum.Fahrenheit)
                        Value = JallaVia.Common.ConvertCelsiusToFahrenheit(Value);
                    break;
                // Properties assigned above keep their new values when this throws, and the buffer
                // is not cleared.
                default:
                    throw new ApplicationException("Invalid Multimeter Mode");
            }

            // Checked after the switch, this bit forces Mode to Frequency whatever the function
            // byte chose, while the multiplier picked there still applies.
            if (JallaVia.Common.GetBit(b10, 0)) Mode = ModeEnum.Frequency;

            Value *= mult;
            Multiplier = mult;

            // Reached only when nothing above threw; it empties the list that _usb_DataReceived
            // fills.
            buffer.Clear();
        }
        /// <summary>
        /// Same reassembly as FS9922DMM4. The low three bits after the report ID count the payload
        /// bytes, each masked to seven bits. Reports are gathered until one ends with the line
        /// feed that ends a frame, and the buffer is cleared then.
        /// </summary>
        protected override void _usb_DataReceived(byte[] data)
        {
            // data[0] is skipped as the report ID, so data needs at least 9 bytes or Array.Copy
            // throws.
            byte[] bytes = new byte[8];
            Array.Copy(data, 1, bytes, 0, 8);

            // len can be 0 to 7, so at most bytes[1..7] are used as payload.
            int len = bytes[0] & 0x7;
            for (int i = 0; i < len; i++)
                bytes[i + 1] &= 0x7F;

            if (len > 0)
            {
                // The first chunk of a frame is stored without a line-feed check; only chunks
                // added to a non-empty buffer are tested for the end.
                if (buffer.Count == 0)
                {
                    buffer.AddRange(bytes.SubArray(1, len));
                }

                else if (buffer.Count > 0)
                {
                    HasBuffer = true;
                    buffer.AddRange(bytes.SubArray(1, len));
                    if (buffer[buffer.Count - 1] == 10)
                    {
                        // A finished frame that fails isValid is dropped without reaching the base
                        // class.
                        if (isValid(buffer.ToArray()))
                            base._usb_DataReceived(buffer.ToArray());
                        buffer.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a frame of at least 14 bytes in which byte 0 has both 0x30 bits set, as every
        /// ASCII character from '0' to '?' does, and bytes 12 and 13 are CR and LF.
        /// </summary>
        private bool isValid(byte[] data)
        {
            if (data == null) return false;
            if (data.Length < 14) return false;
            if ((data[0] & 0x30) == 0x30 &&
                data[12] == 13 && data[13] == 10)
                return true;
            else return false;
        }
    }
}
