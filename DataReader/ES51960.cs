/*
 * Parses fixed-layout text frames from one meter series into readings. Byte 0 selects the range
 * and chars 1 to 4 hold the digits. Byte 5 selects the measurement function, byte 6 carries sign,
 * battery and level bits, and byte 8 carries AC and auto-range bits. The function and range bytes
 * together choose a factor that scales the digits into Value.
 */
using System;
using System.Text;
using JallaVia;

namespace DataReader
{
    class ES51960 : DMMBase
    {

        public ES51960(string ComPort, int Baud) : base(ComPort, Baud) { }









        internal override void UpdateValue(string buf)
        {
            // A frame shorter than 9 chars is ignored and every property keeps its previous value.
            if (string.IsNullOrEmpty(buf) || buf.Length < 9) return;
            var bt = Encoding.Default.GetBytes(buf);
            var m = bt[0];
            var multiplier = bt[5];
            var bt6 = bt[6];
            var bt7 = bt[7];
            var flags = bt[8];
            IsBatteryWarn = bt6.GetBit(2);
            // The four digit chars are parsed as a number; non-numeric text throws, which the
            // listener reports through OnErrorEvent.
            Value = double.Parse(buf.Substring(1, 4));
            // Bit 3 of byte 6 marks a negative reading. It is applied before RawValue is copied,
            // so RawValue is signed but unscaled.
            if (bt6.GetBit(3)) Value *= -1;
            RawValue = Value;
            VoltageType = flags.GetBit(3) ? VoltageTypeEnum.AC : VoltageTypeEnum.DC;
            RangeMode = flags.GetBit(2) ? RangeModeEnum.Auto : RangeModeEnum.Manual;
            // Either of the two low bits of byte 6 sets Level to Overload.
            Level = bt6.GetBit(0) || bt6.GetBit(1) ? LevelEnum.Overload : LevelEnum.Normal;
            FreqMode = FreqModeEnum.Frequency;

            double div = 1;

            switch (multiplier)
            {
                case 0x3b:
                    Mode = ModeEnum.Diode;
                    div = 1 / 10000.0;
                    break;

                case 0x3a:
                    Mode = ModeEnum.Frequency;
                    // The range byte picks a power of ten. For example, digits "1234" with m =
                    // 0x32 give 1234 * 100 = 123400 in Value, and Multiplier is 100.
                    switch (m)
                    {
                        case 0x30:
                            div = 1; break;
                        case 0x31:
                            div = 10; break;
                        case 0x32:
                            div = 100; break;
                        case 0x33:
                            div = 1000; break;
                        case 0x34:
                            div = 10000; break;
                        case 0x35:
                            div = 100000; break;
                        default:
                            throw new ApplicationException("Invalid Frequency Multiplier");
                    }
                    break;

                case 0x37:
                    Mode = ModeEnum.Resistance;
                    switch (m)
                    {
                        // The lowest resistance range scales down by ten, so digits "1234" with m
                        // = 0x30 give 123.4.
                        case 0x30:
                            div = .1; break;
                        case 0x31:
                            div = 1; break;
                        case 0x32:
                            div = 10; break;
                        case 0x33:
                            div = 100; break;
                        case 0x34:
                            div = 1000; break;
                        case 0x35:
                            div = 10000; break;
                        default:
                            throw new ApplicationException("Invalid Resistance Multiplier");
                    }
                    break;

                case 0x36:
                    Mode = ModeEnum.Continuity;
                    div = .1;
                    break;


                case 0x3c:
                    Mode = ModeEnum.Voltage;
                    // Digits "1234" with m = 0x31 give 1234 / 1000 = 1.234, and Multiplier is
                    // 0.001.
                    switch (m)
                    {
                        case 0x30:
                            div = 1 / 10000.0; break;
                        case 0x31:
                            div = 1 / 1000.0; break;
                        case 0x32:
                            div = 1 / 100.0; break;
                        case 0x33:
                            div = 1 / 10.0; break;
                        case 0x34:
                            div = 1; break;
                        default:
                            throw new ApplicationException("Invalid Voltage Multiplier");
                    }
                    break;

                case 0x3e:
                    Mode = ModeEnum.Current;
                    // Two function bytes both report Current with different scales. Here "1234"
                    // with m = 0x30 gives 0.0001234; under 0x3d the same case gives 0.01234.
                    switch (m)
                    {
                        case 0x30:
                            div = 1 / 10000000.0; break;
                        case 0x31:
                            div = 1 / 1000000.0; break;
                        default:
                            throw new ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                case 0x3d:
                    Mode = ModeEnum.Current;
                    switch (m)
                    {
                        case 0x30:
                            div = 1 / 100000.0; break;
                        case 0x31:
                            div = 1 / 10000.0; break;
                        default:
                            throw new ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                // This function byte is current scaled by 1/1000.
                case 0x3f:
                    Mode = ModeEnum.Current;
                    div = 1 / 1000.0;
                    break;

                // An unknown function byte or range byte throws. Properties assigned before the
                // switch have already taken the new frame's values.
                default:
                    throw new ApplicationException("Invalid Multimeter Mode");
            }
            // Multiplier keeps the factor used, so RawValue * Multiplier equals Value.
            Value *= div;
            Multiplier = div;
        }




        /// <summary>
        /// Describes the meter model this parser handles, read over serial at a default 2400 baud.
        /// </summary>
        internal static readonly SupportedModel[] SupportedModels = new[] {
            new SupportedModel()
            { IsSerialPort = true, Model = "Amprobe 34XR-A", DefaultSerialSpeed=2400, Series="ES51960"}       };


    }
}
