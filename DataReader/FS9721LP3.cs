/*
 * Decodes 14-byte frames from a serial multimeter into a reading, a mode and status flags.
 * _SerialListener first aligns the stream using the position counter in the high nibble of each
 * byte. It then reads whole frames, stores each one as the Buffer string and passes it to
 * UpdateValue. UpdateValue converts the string back into bytes and builds four digits through
 * GetDigit and the DigitsIndex table. It then applies the decimal point, sign and unit prefix, and
 * sets the flag properties from single bits. Errors from either step are reported through
 * CallOnError while the loop keeps running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using HidSharp;
using Utils;
using JallaVia;

namespace DataReader
{
    class FS9721LP3 : DMMBase
    {
        #region Variables

        private List<Byte> buffer;
        internal static readonly SupportedModel[] SupportedModels;

        /// <summary>
        /// GetDigit looks up seven-bit patterns here, and a pattern's position in this array is its
        /// result. Positions 0 to 9 are used as digit values, position 10 marks an overload and
        /// position 11 is skipped.
        /// </summary>
        private static readonly byte[] DigitsIndex = { 0x7D, 0x05, 0x5B, 0x1F, 0x27, 0x3E, 0x7E, 0x15, 0x7F, 0x3F, 0x68, 0x00 };

        #endregion


        #region Static Constructor

        static FS9721LP3()
        {
            SupportedModels = new SupportedModel[] {
                new SupportedModel() { IsSerialPort = true, Model = "Digitek DT-4000ZC", DefaultSerialSpeed = 2400, Series = "FS9721LP3" },
                new SupportedModel() { IsSerialPort = true, Model = "Tekpower TP4000ZC", DefaultSerialSpeed = 2400, Series = "FS9721LP3" },
                new SupportedModel() { IsSerialPort = true, Model = "Uni-T UT-60E", DefaultSerialSpeed = 2400, Series = "FS9721LP3" }
            };


        }

        #endregion

        #region Constructor

        public FS9721LP3(string ComPort, int Baud) : base(ComPort, Baud) { }

        public FS9721LP3(int VID, int PID) : base(VID, PID)
        {
            buffer = new List<byte>();
            bufferDecoding = Encoding.Default;
        }

        #endregion

        ~FS9721LP3()
        {
            Close();
        }

        /// <summary>
        /// Only creates the device object and does not open it. For USB this is the first HID
        /// device matching VID and PID, or null if there is none. Otherwise it is a serial port
        /// with 8 data bits, no parity and one stop bit.
        /// </summary>
        protected override void InitPort()
        {
            if (IsUSB)
            {

                var loader = new HidDeviceLoader();
                _usb = loader.GetDevices(VID, PID).FirstOrDefault();

            }
            else
            {
                _port = new SerialPort(ComPort, Baud);
                _port.Parity = Parity.None;
                _port.StopBits = StopBits.One;
                _port.DataBits = 8;
                _port.DtrEnable = true;
                _port.NewLine = "\n";
                // A read that waits longer than two seconds throws TimeoutException, which the
                // listener reports through CallOnError before it tries again.
                _port.ReadTimeout = 2000;

            }
        }

        protected override void _SerialListener()
        {
            _inLoop = true;

            bool sync = false;
            var data = new byte[14];

            while (_port != null && _port.IsOpen)
            {
                try
                {

                    if (!sync)
                    {
                        //Find out first bytes
                        var hi = (byte)_port.ReadByte();
                        // The high nibble is treated as the byte's 1-based position in the frame,
                        // so reading 14 minus that many further bytes ends on a frame boundary.
                        // For example, a first byte with high nibble 5 is followed by 9 discarded
                        // bytes.
                        hi = (byte)(hi >> 4);

                        for (var i = hi; i < 14; i++)
                        {
                            _port.ReadByte();
                        }

                        // sync is never reset. If alignment is lost later, it shows up only as the
                        // "Input not synchronized" error from UpdateValue.
                        sync = true;
                    }

                    if (_port != null && _port.IsOpen)
                    {
                        //Read bytes
                        if (_port.BytesToRead >= 14)
                        {
                            int read = _port.Read(data, 0, 14);
                            if (read == 14)
                            {
                                // Buffer holds the frame as a string, and UpdateValue converts it
                                // back to bytes with the same encoding.
                                Buffer = bufferDecoding.GetString(data);

                                // The data-received event fires before decoding and the update
                                // event after it, so update handlers see the new values. If
                                // UpdateValue throws, the update event is skipped for that frame.
                                CallOnDataReceived(this);
                                UpdateValue(Buffer);
                                CallUpdateReceivedEvent();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    CallOnError(this, e);
                }

                // Checked after every iteration, including failed ones. Apart from the port
                // closing, this is the only way the loop ends.
                if (!_isRunning)
                {
                    _inLoop = false;
                    return;
                }
            }
        }

        internal override void UpdateValue(string buf)
        {
            // Rejects frames that are empty or shorter than 14 characters, and frames whose first
            // byte does not carry position 1.
            if (string.IsNullOrEmpty(buf)) throw new ApplicationException("No Data Received");

            if (buf.Length < 14) throw new ApplicationException(string.Format("Insufficient Data: '{0}'", Converter.ToHex(buf)));

            double dResult = 0.0;
            byte[] data = bufferDecoding.GetBytes(buf); //Convert to bytes

            var sync = data[0] >> 4;
            if (sync != 0x1) { throw new ApplicationException("Input not synchronized"); }

            // Reset before decoding so that an earlier overload does not carry over.
            Level = LevelEnum.Normal;

            // Digits are read most significant first, so digits 1, 2, 3 and 4 give 1234. A blank
            // digit leaves the total unchanged, and an overload digit stops the loop.
            for (var i = 0; i < 4; ++i)
            {
                int d = GetDigit(data, i);

                if (d < 0)
                {
                    throw new ArgumentOutOfRangeException("buf", string.Format("Invalid digit value "));
                }
                else if (d < 10)
                {
                    dResult *= 10;
                    dResult += d;
                }
                else if (d == 0x0A)
                {
                    Level = LevelEnum.Overload;
                    break;
                }
            }

            // Only the first decimal-point bit found applies. For example, with bit 3 of data[5]
            // set, 1234 becomes 12.34.
            if (Common.GetBit(data[3], 3))
            {
                dResult /= 1000;
            }
            else if (Common.GetBit(data[5], 3))
            {
                dResult /= 100;
            }
            else if (Common.GetBit(data[7], 3))
            {
                dResult /= 10;
            }

            if (Common.GetBit(data[1], 3))
            {
                dResult *= -1;
            }


            // Prefix bits are tested in this order, and only the first one that is set scales the
            // value. For example, 12.34 with bit 3 of data[10] set becomes 0.01234.
            if (Common.GetBit(data[9], 2))
            {
                dResult *= 1e-9;
            }
            else if (Common.GetBit(data[9], 3))
            {
                dResult *= 1e-6;
            }
            else if (Common.GetBit(data[10], 3))
            {
                dResult *= 1e-3;
            }
            else if (Common.GetBit(data[9], 1))
            {
                dResult *= 1e3;
            }
            else if (Common.GetBit(data[10], 1))
            {
                dResult *= 1e6;
            }

            IsHold = Common.GetBit(data[11], 0);
            IsRelativeMode = Common.GetBit(data[11], 1);

            VoltageType = Common.GetBit(data[0], 3) ? VoltageTypeEnum.AC : VoltageTypeEnum.DC;
            RangeMode = Common.GetBit(data[0], 1) ? RangeModeEnum.Auto : RangeModeEnum.Manual;

            IsBatteryWarn = Common.GetBit(data[12], 0);

            // The first matching bit decides the mode. A frame with none of these bits set is
            // treated as a Celsius temperature.
            if (Common.GetBit(data[9], 0))
                Mode = ModeEnum.Diode;
            else if (Common.GetBit(data[10], 0))
                Mode = ModeEnum.Continuity;
            else if (Common.GetBit(data[10], 2))
            {
                Mode = ModeEnum.Frequency;
                FreqMode = FreqModeEnum.Duty;
            }
            else if (Common.GetBit(data[12], 1))
            {
                Mode = ModeEnum.Frequency;
                FreqMode = FreqModeEnum.Frequency;
            }
            else if (Common.GetBit(data[12], 2))
                Mode = ModeEnum.Voltage;
            else if (Common.GetBit(data[12], 3))
                Mode = ModeEnum.Current;
            else if (Common.GetBit(data[11], 2))
                Mode = ModeEnum.Resistance;
            else if (Common.GetBit(data[11], 3))
                Mode = ModeEnum.Capacitance;
            else
            {
                Mode = ModeEnum.Temperature;
                TempMode = TempModeEnum.Celsius;
            }

            // An overloaded reading is reported as 0, with Level set to Overload.
            if (Level == LevelEnum.Overload)
            {
                dResult = 0;
            }

            Value = dResult;
        }

        private int GetDigit(byte[] bytes, int idx)
        {
            // Digit i uses bytes 1+2i and 2+2i. The low three bits of the first byte are joined
            // with the low nibble of the second; bit 3 of the first byte carries the sign or
            // decimal point and is masked off. Returns -1 for a pattern not found in DigitsIndex.
            byte digit = (byte)(((((bytes[1 + (2 * idx)] << 4) | (bytes[2 + (2 * idx)] & 0x0F)) & 0x7f)));
            int index = Array.IndexOf(DigitsIndex, digit);

            return index;

        }

    }
}
