/*
 * Parses fixed-layout text frames from another meter series. The layout matches the ES51960
 * parser: range in byte 0, digits in chars 1 to 4, function in byte 5, status in byte 6 and flags
 * in byte 8. It uses different bit positions and function codes, and adds RPM, capacitance and
 * temperature. Bit 3 of byte 6 is reused: in the frequency function it switches to RPM, and in
 * temperature it picks Celsius over Fahrenheit.
 */
using System;
using System.Text;
using JallaVia;

namespace DataReader
{
    class ES51962 : DMMBase
    {

        public ES51962(string ComPort, int Baud) : base(ComPort, Baud) { }









        internal override void UpdateValue(string buf)
        {
            
            // Frames shorter than 9 chars are skipped and leave all properties as they were.
            if (string.IsNullOrEmpty(buf) || buf.Length < 9) return;
            var bt = Encoding.Default.GetBytes(buf);
            var m = bt[0];
            var multiplier = bt[5];
            var bt6 = bt[6];
            var bt7 = bt[7];
            var flags = bt[8];
            // In this series battery is bit 1 and the minus sign is bit 2 of byte 6. Level uses
            // only bit 0, and auto range is bit 1 of byte 8.
            IsBatteryWarn = bt6.GetBit(1);
            // A non-numeric digit field throws here and surfaces through OnErrorEvent.
            Value = double.Parse(buf.Substring(1, 4));
            if (bt6.GetBit(2)) Value = Value * -1;
            RawValue = Value;
            VoltageType = flags.GetBit(3) ? VoltageTypeEnum.AC : VoltageTypeEnum.DC;
            RangeMode = flags.GetBit(1) ? RangeModeEnum.Auto : RangeModeEnum.Manual;
            Level = bt6.GetBit(0) ? LevelEnum.Overload : LevelEnum.Normal;
            FreqMode = FreqModeEnum.Frequency;
            double div = 1;

            switch (multiplier)
            {
                case 0x31:
                    Mode = ModeEnum.Diode;
                    div = 1 / 10000.0;
                    break;

                case 0x32:
                    Mode = ModeEnum.Frequency;

                    // With bit 3 of byte 6 clear the reading is frequency. With it set, the same
                    // range byte selects one power of ten higher for RPM: m = 0x31 multiplies by
                    // 10 for frequency but by 100 for RPM.
                    if(!bt6.GetBit(3))
                    {          
                       Mode = ModeEnum.Frequency;
                        switch (m)
                        {
                            case 0x30: div = 1; break;
                            case 0x31: div = 10; break;
                            case 0x32: div = 100; break;
                            case 0x33: div = 1000; break;
                            case 0x34: div = 10000; break;
                            case 0x35: div = 100000; break;
                            default:
                                throw new ApplicationException("Invalid Frequency Multiplier");
                        }
                    }
                    else
                    {
                        // For example, digits "1234" with m = 0x30 give 12340 RPM.
                        Mode = ModeEnum.RPM;
                        switch (m)
                        {
                            case 0x30: div = 10; break;
                            case 0x31: div = 100; break;
                            case 0x32: div = 1000; break;
                            case 0x33: div = 10000; break;
                            case 0x34: div = 100000; break;
                            case 0x35: div = 1000000; break;
                            default:
                                throw new ApplicationException("Invalid RPM Multiplier");
                        }
                    }
                    break;

                case 0x36:
                    Mode = ModeEnum.Capacitance;
                    // Each range step raises the factor tenfold, from 1e-12 up to 1e-5. Digits
                    // "1234" with m = 0x33 give 1234 * 1e-9 = 0.000001234, and Multiplier is 1e-9.
                    switch (m)
                    {
                        case 0x30: div = 1 / 1000000000000.0; break;
                        case 0x31: div = 1 / 100000000000.0; break;
                        case 0x32: div = 1 / 10000000000.0; break;
                        case 0x33: div = 1 / 1000000000.0; break;
                        case 0x34: div = 1 / 100000000.0; break;
                        case 0x35: div = 1 / 10000000.0; break;
                        case 0x36: div = 1 / 1000000.0; break;
                        case 0x37: div = 1 / 100000.0; break;
                        default:
                            throw new ApplicationException("Invalid Capacitance Multiplier");
                    }
                    break;

                case 0x33:
                    Mode = ModeEnum.Resistance;
                    switch (m)
                    {
                        // The lowest range divides by ten, so "1234" gives 123.4; each higher
                        // range byte multiplies by ten more.
                        case 0x30: div = .1; break;
                        case 0x31: div = 1; break;
                        case 0x32: div = 10; break;
                        case 0x33: div = 100; break;
                        case 0x34: div = 1000; break;
                        case 0x35: div = 10000; break;
                        default:
                            throw new ApplicationException("Invalid Resistance Multiplier");
                    }
                    break;

                case 0x35:
                    Mode = ModeEnum.Continuity;
                    div = .1;
                    break;

                case 0x3b:
                    Mode = ModeEnum.Voltage;
                    // Digits "0500" with m = 0x32 give 500 / 100 = 5.
                    switch (m)
                    {
                        case 0x30: div = 1 / 10000.0; break;
                        case 0x31: div = 1 / 1000.0; break;
                        case 0x32: div = 1 / 100.0; break;
                        case 0x33: div = 1 / 10.0; break;
                        case 0x34: div = 1; break;
                        default:
                            throw new ApplicationException("Invalid Voltage Multiplier");
                    }
                    break;

                case 0x3d:
                    Mode = ModeEnum.Current;
                    // Two function bytes report Current. This one uses the finer factors 1e-7 and
                    // 1e-6, and 0x39 uses 1e-5 and 1e-4.
                    switch (m)
                    {
                        case 0x30: div = 1 / 10000000.0; break;
                        case 0x31: div = 1 / 1000000.0; break;
                        default:
                            throw new ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                case 0x39:
                    Mode = ModeEnum.Current;
                    switch (m)
                    {
                        case 0x30: div = 1 / 100000.0; break;
                        case 0x31: div = 1 / 10000.0; break;
                        default:
                            throw new ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                // Current, scaled by 1/1000.
                case 0x3f:
                    Mode = ModeEnum.Current;
                    div = 1 / 1000.0;
                    break;

                case 0x34:
                    // div stays 1, so the parsed digits become Value directly; bit 3 of byte 6 set
                    // means Celsius.
                    Mode = ModeEnum.Temperature;
                    TempMode = !bt6.GetBit(3) ? TempModeEnum.Fahrenheit : TempModeEnum.Celsius;
                    break;

                default:
                    // Unknown function or range bytes throw after the sign, flags and RawValue are
                    // already updated from this frame.
                    throw new ApplicationException("Invalid Multimeter Mode");
            }
            // Multiplier records the factor, so Value always equals RawValue * Multiplier for a
            // frame that parses.
            Value *= div;
            Multiplier = div;
        }



        internal static readonly SupportedModel[] SupportedModels = new[] {
            new SupportedModel() { IsSerialPort = true, Model = "Uni-T UT70B", DefaultSerialSpeed=2400, Series="ES51962" }
        };

    }
}
