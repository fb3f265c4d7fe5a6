/*
 * Decodes 14-byte meter frames from the models in SupportedModels, read from either a serial port
 * or a HID device. InitPort creates either the first HID device matching the vendor and product id
 * or an 8N1 serial port, and _OpenPort then sends a line-settings feature report when IsUSB is
 * set. _usb_DataReceived gathers report payloads in the buffer list until a line feed ends a
 * frame, and passes frames that satisfy isValid to the base class. UpdateValue builds the reading
 * from fixed positions in the frame: four digits, a decimal point code, a sign, a metric prefix
 * and mode bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JallaVia;

namespace DataReader
{
    class FS9922DMM4 : DMMBase
    {
        private bool HasBuffer = false;
        private List<byte> buffer;
        private byte[] bytebuffer = new byte[14];

        /// <summary>
        /// Eight entries, all serial at 2400 baud; only one also lists a USB vendor and product id.
        /// </summary>
        internal static readonly SupportedModel[] SupportedModels = new SupportedModel[]{
            new SupportedModel()
            {
                IsSerialPort = true,
                 Model = "Uni-T UT61A",
                 DefaultSerialSpeed = 2400,
                Series = "FS9922DMM4",
            },
            new SupportedModel()
            {
                IsSerialPort = true,
                 Model = "Uni-T UT61B",
                 DefaultSerialSpeed = 2400,
                Series = "FS9922DMM4",
            },
            new SupportedModel()
            {
                IsSerialPort = true,
                 Model = "Uni-T UT61C",
                 DefaultSerialSpeed = 2400,
                Series = "FS9922DMM4",
            },
            new SupportedModel()
            {
                IsSerialPort = true,
                Model = "Uni-T UT61D",
                DefaultSerialSpeed = 2400  ,
                Series = "FS9922DMM4",
                IsUSB = true,
                USBVID = 0x1A86,
                USBPID = 0xE008,
            },
            new SupportedModel()
            {
                IsSerialPort = true,
                 Model = "Uni-T UT60A",
                 DefaultSerialSpeed = 2400,
                Series = "FS9922DMM4",
            },
            new SupportedModel()
            {
                IsSerialPort = true,
                 Model = "Uni-T UT60D",
                 DefaultSerialSpeed = 2400,
                Series = "FS9922DMM4",
            },
            new SupportedModel()
            {
                IsSerialPort = true,
                 Model = "DigiTek DT-9602R+",
                 DefaultSerialSpeed = 2400,
                Series = "FS9922DMM4",
            },
            new SupportedModel()
            {
                IsSerialPort = true,
                 Model = "Pro'sKit MT-1820 (Serial)",
                 DefaultSerialSpeed = 2400,
                Series = "FS9922DMM40",
            },
        };

        public FS9922DMM4(string ComPort, int Baud) : base(ComPort, Baud) { }
        /// <summary>
        /// Creates the reassembly list and sets the encoding that UpdateValue and the serial port
        /// both use.
        /// </summary>
        public FS9922DMM4(int VID, int PID) : base(VID, PID) {
            buffer = new List<byte>();
            bufferDecoding = Encoding.Default;
        }

        /// <summary>
        /// Calls Close when the object is collected.
        /// </summary>
        ~FS9922DMM4()
        {
            Close();
        }

        protected override void InitPort()
        {
            

            if (IsUSB)
            {
                // FirstOrDefault takes the first HID device with this vendor and product id, and
                // leaves _usb null when none is found.
                var loader = new HidSharp.HidDeviceLoader();
                var deviceList = loader.GetDevices(VID, PID);

                _usb = deviceList.FirstOrDefault();
            }
            else
                _port = new System.IO.Ports.SerialPort(ComPort, Baud, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One)
                {
                    DtrEnable = true,
                    NewLine = "\n",
                    ReadTimeout = 2000,
                    Encoding = bufferDecoding,
                };
        }

        internal override void UpdateValue(string buf)
        {
            if (string.IsNullOrEmpty(buf)) throw new ApplicationException("No Data Received");
            // Length is checked on the string, and the error message shows the received data as
            // hex.
            if(buf.Length<14) throw new ApplicationException(string.Format("Insufficient Data: '{0}'", buf.ToHex()));

            double val = 0f;

            // This local shadows the buffer field, so the reassembly list is not touched here.
            var buffer = bufferDecoding.GetBytes(buf);
                byte b0 = buffer[0];
                byte b6 = buffer[6];
                byte b7 = buffer[7];
                byte b8 = buffer[8];
                byte b9 = buffer[9];
                byte b10 = buffer[10];

                // If characters 1 to 4 don't parse as an integer, Level becomes Overload and val
                // stays 0.
                string valStr = buf.Substring(1, 4);
                int vInt;
                if (Int32.TryParse(valStr, out vInt))
                {
                    Level = LevelEnum.Normal;
                    val = vInt;
                }
                else
                    Level = LevelEnum.Overload;

                // b6 places the decimal point: '1' divides by 1000, '2' by 100 and '4' by 10,
                // while '0' or any other byte leaves val as read. Example: digits 1234 with '2'
                // give 12.34.
                switch ((char)b6)
                {
                    case '0':
                        break;
                    case '1':
                        val /= 1000.0f;
                        break;
                    case '2':
                        val /= 100f;
                        break;
                    case '4':
                        val /= 10;
                        break;
                }
                // The sign comes from byte 0 alone; any character other than '-' counts as
                // positive.
                if ((char)b0 == '-') val *= -1;
                IsHold = JallaVia.Common.GetBit(b7, 1);
                IsRelativeMode = JallaVia.Common.GetBit(b7, 2);

                VoltageType = JallaVia.Common.GetBit(b7, 3) ? VoltageTypeEnum.AC : VoltageTypeEnum.DC;
                RangeMode = JallaVia.Common.GetBit(b7, 5) ? RangeModeEnum.Auto : RangeModeEnum.Manual;
                IsBatteryWarn = JallaVia.Common.GetBit(b8, 2);
                // Only the first prefix bit found applies. Example: 12.34 with b8 bit 1 clear and
                // b9 bit 7 clear but bit 6 set gives 12.34e-3, which is 0.01234.
                if (JallaVia.Common.GetBit(b8, 1)) val *= 1e-9;
                else if (JallaVia.Common.GetBit(b9,7)) val *= 1e-6;
                else if (JallaVia.Common.GetBit(b9, 6)) val *= 1e-3;
                else if (JallaVia.Common.GetBit(b9, 5)) val *= 1e3;
                else if (JallaVia.Common.GetBit(b9, 4)) val *= 1e6;

                // Mode follows the first set bit in this chain. If none is set, Mode keeps its
                // earlier value, and FreqMode changes only in the two frequency branches.
                if (JallaVia.Common.GetBit(b9, 2)) Mode = ModeEnum.Diode;
                else if (JallaVia.Common.GetBit(b9, 3)) Mode = ModeEnum.Continuity;
                else if (JallaVia.Common.GetBit(b9, 1))
                {
                    Mode = ModeEnum.Frequency;
                    FreqMode = FreqModeEnum.Duty;
                }
                else if (JallaVia.Common.GetBit(b10, 7)) Mode = ModeEnum.Voltage;
                else if (JallaVia.Common.GetBit(b10, 6)) Mode = ModeEnum.Current;
                else if (JallaVia.Common.GetBit(b10, 5)) Mode = ModeEnum.Resistance;
                else if (JallaVia.Common.GetBit(b10, 4)) Mode = ModeEnum.hFE;
                else if (JallaVia.Common.GetBit(b10, 3))
                {
                    Mode = ModeEnum.Frequency;
                    FreqMode = FreqModeEnum.Frequency;
                }
                else if (JallaVia.Common.GetBit(b10, 2)) Mode = ModeEnum.Capacitance;
                else if (JallaVia.Common.GetBit(b10, 1)) 
                {
                    Mode = ModeEnum.Temperature; 
                    TempMode = TempModeEnum.Celsius;
                }
                else if (JallaVia.Common.GetBit(b10, 0))
                {
                    Mode = ModeEnum.Temperature;
                    if(JallaVia.Common.GetBit(b10, 1))
                        TempMode = TempModeEnum.Celsius;
                    else if (JallaVia.Common.GetBit(b10, 0))
                        TempMode = TempModeEnum.Fahrenheit;
                }

                // Value is written once, after the decimal point, sign and prefix have all been
                // applied.
                Value = val;
            }
        protected override void _OpenPort()
        {
            base._OpenPort();
            // Sends the same feature report as ES51922: report ID 0, the baud rate 19200 in bytes
            // 1 to 4 lowest byte first, and the line settings in byte 5.
            if (IsUSB) {
                UInt32 baud = 19200;
                byte[] buf = new byte[_usb.MaxOutputReportLength];
                buf[0] = 0;
                buf[1] = (byte)baud;
                buf[2] = (byte)(baud >> 8);
                buf[3] = (byte)(baud >> 16);
                buf[4] = (byte)(baud >> 24);
                buf[5] = 3; //0x3>1stop/no parity/8 bit
                // Any exception from the write is swallowed, so opening continues even if the
                // device did not accept the settings.
                try
                {
                    if (_usbStream.CanWrite)
                        _usbStream.SetFeature(buf);
                }
                catch (Exception ) { }
            }
        }
        protected override void _usb_DataReceived(byte[] data)
        {
            // Copies the eight bytes that follow the report ID in data[0], so data must hold at
            // least 9 bytes.
            byte[] bytes = new byte[8];
            Array.Copy(data, 1, bytes, 0, 8);
            
            // The low three bits of the first byte give the payload length (0 to 7), and each
            // payload byte is masked to seven bits.
            int len = bytes[0] & 0x7;
            for (int i = 0; i < len; i++)
                bytes[i + 1] &= 0x7F;

            // Reports with no payload are skipped and leave the buffer alone. Non-empty reports
            // are gathered until one ends with the frame's line feed; the buffer is then cleared,
            // valid or not, so the next frame starts aligned.
            if (len > 0)
            {
                // The first chunk is stored without a line-feed check; the end test runs only on
                // chunks added to a non-empty buffer.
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
        /// Requires at least 14 bytes, with both bits of 0x30 set in byte 0 and with CR and LF in
        /// bytes 12 and 13.
        /// </summary>
        private bool isValid(byte[] data)
        {
            if (data == null) return false;
            if (data.Length < 14) return false;
                if ((data[0] & 0x30) == 0x30 &&
                    data[12]==13&& data[13]==10)
                    return true;
                else return false;
        }
    }
}
