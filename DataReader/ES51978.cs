/*
 * Decodes one packet of at least 11 characters into DMMBase's reading fields. UpdateValue takes
 * the multiplier byte at position 0, four digits at positions 1 to 4, a mode byte at 5, status
 * bytes at 6 and 7 and a second mode byte at 8. It sets the flags, keeps the signed unscaled count
 * in RawValue, then chooses Mode and a scale from the byte at 5 and the multiplier and multiplies
 * the count by that scale. Every unlisted mode byte throws, as does every unlisted multiplier
 * outside the diode, continuity and temperature modes, which ignore it.
 */
using JallaVia;

namespace DataReader
{
    class ES51978 : DMMBase
    {
        /// <summary>
        /// Port name and baud go straight to DMMBase; this class adds only packet decoding.
        /// </summary>
        public ES51978(string ComPort, int Baud) : base(ComPort, Baud) { }

        /// <summary>
        /// Fields a packet does not touch, such as TempMode outside temperature mode, keep the
        /// value a previous packet left.
        /// </summary>
        internal override void UpdateValue(string buf)
        {
            // Packets shorter than 11 characters are dropped and the previous reading stays; the
            // highest index read is 8.
            if (string.IsNullOrEmpty(buf) || buf.Length < 11) return; //stop if there are issues

            //get the bytes
            byte[] RawBuffer = System.Text.Encoding.Default.GetBytes(buf);
            // Byte positions equal character positions only while each character encodes to one
            // byte.
            byte Mult = RawBuffer[0];
            byte ModeMSB = RawBuffer[5];
            byte StatusFlag1 = RawBuffer[6];
            byte StatusFlag2 = RawBuffer[7];
            byte ModeLSB = RawBuffer[8];

            IsBatteryWarn = StatusFlag1.GetBit(1);
            // IsHold is assigned on every call, so a cleared bit clears the flag.
            IsHold = StatusFlag2.GetBit(3);

            //get the value
            Value = double.Parse(buf.Substring(1, 4));

            //set polarity flag
            if (StatusFlag1.GetBit(2) == true) Value *= -1.0;
            // RawValue keeps the signed count before scaling, so "1234" with the sign bit set
            // stays -1234 while Value ends as -1.234 in volts mode with Mult 0x31.
            RawValue = Value;

            //voltage ac/dc
            VoltageType = ModeLSB.GetBit(3) == true ? VoltageTypeEnum.AC : VoltageTypeEnum.DC;

            //decode the ranging
            RangeMode = ModeLSB.GetBit(1) ? RangeModeEnum.Auto : RangeModeEnum.Manual;

            //set hi/low
            Level = StatusFlag1.GetBit(0) == true ? LevelEnum.Overload : LevelEnum.Normal;

            // Reset on every packet, so RPM and all other modes also report
            // FreqModeEnum.Frequency.
            this.FreqMode = FreqModeEnum.Frequency; //init default Hz

            double Mux = 1;
            // The switch only decides Mode and Mux; the single multiplication after it applies the
            // scale. A throw from inside leaves this packet's flags and RawValue set and Value
            // unscaled.
            switch (ModeMSB)
            {
                // Diode ignores Mult: "1234" becomes 0.1234.
                case 0x31: //diode
                    Mode = ModeEnum.Diode;
                    //digital diode check
                    Mux = 1e-4;
                    break;

                case 0x32: //RPM/Frequency
                    // When bit 3 of StatusFlag1 is clear the packet is frequency, and when it is
                    // set it is RPM. The two tables are one decade apart: Mult 0x30 gives 1 for
                    // frequency and 10 for RPM.
                    if (!StatusFlag1.GetBit(3))
                    {
                        this.Mode = ModeEnum.Frequency;
                        // Mult 0x32 with "1234" gives 1234 × 100 = 123400 Hz.
                        switch (Mult)
                        {
                            case 0x30:
                                Mux = 1.0; //normal
                                break;
                            case 0x31:
                                Mux = 1e+1; //dec
                                break;
                            case 0x32:
                                Mux = 1e+2; //centi
                                break;
                            case 0x33:
                                Mux = 1e+3; //milli
                                break;
                            case 0x34:
                                Mux = 1e+4; //u
                                break;
                            default:
                                throw new System.ApplicationException("Invalid Frequency Multiplier");

                        }
                    }
                    else
                    {
                        // Mult 0x31 with "0150" gives 150 × 100 = 15000.
                        this.Mode = ModeEnum.RPM;
                        switch (Mult)
                        {
                            case 0x30:
                                Mux = 1e+1; //Dec
                                break;
                            case 0x31:
                                Mux = 1e+2; //centi
                                break;
                            case 0x32:
                                Mux = 1e+3; //milli
                                break;
                            case 0x33:
                                Mux = 1e+4;  //u
                                break;
                            case 0x34:
                                Mux = 1e+5;  //n
                                break;
                            default:
                                throw new System.ApplicationException("Invalid RPM Multiplier");
                        }
                    }
                    break;

                // Each Mult step is one decade from 0.1 to 10000; "1000" with Mult 0x33 gives
                // 100000.
                case 0x33: //Resistance
                    this.Mode = ModeEnum.Resistance;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-1;  //Dec
                            break;
                        case 0x31:
                            Mux = 1e+0;  //normal
                            break;
                        case 0x32:
                            Mux = 1e+1;  //centi
                            break;
                        case 0x33:
                            Mux = 1e+2;  //milli
                            break;
                        case 0x34:
                            Mux = 1e+3;  //u
                            break;
                        case 0x35:
                            Mux = 1e+4;  //n
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Resistance Multiplier");
                    }
                    break;

                case 0x35: //continuity
                    this.Mode = ModeEnum.Continuity;
                    Mux = 1.0e-1;
                    break;

                // Decades run from 1e-12 at Mult 0x30 up to 1e-5 at 0x37; "0220" with 0x34 gives
                // 2.2e-6.
                case 0x36: //capacitance
                    this.Mode = ModeEnum.Capacitance;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-12; //pico
                            break;
                        case 0x31:
                            Mux = 1e-11; //nano
                            break;
                        case 0x32:
                            Mux = 1e-10; //nano
                            break;
                        case 0x33:
                            Mux = 1e-9; //nano
                            break;
                        case 0x34:
                            Mux = 1e-8;   //nano
                            break;
                        case 0x35:
                            Mux = 1e-7;   //nano
                            break;
                        case 0x36:
                            Mux = 1e-6;   //micro
                            break;
                        case 0x37:
                            Mux = 1e-5;   //m
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Capacitance Multiplier");
                    }
                    break;

                // Mult counts up from 1e-4 at 0x30 to 1 at 0x34, so "1234" with 0x31 gives 1.234.
                case 0x3B: //volt
                    this.Mode = ModeEnum.Voltage;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-4; //u
                            break;
                        case 0x31:
                            Mux = 1e-3; //mili
                            break;
                        case 0x32:
                            Mux = 1e-2; //centi
                            break;
                        case 0x33:
                            Mux = 1e-1; //dec
                            break;
                        case 0x34:
                            Mux = 1;  //none
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Voltage Multiplier");
                    }
                    break;

                // Mult 0x30 with "1234" gives 12.34.
                case 0x3F: //current
                    this.Mode = ModeEnum.Current;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-2;  //centi - 20amp mode
                            break;
                        case 0x31:
                            Mux = 1e-1;  //dec - 20amp mode
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                case 0x3D: //normal current
                    this.Mode = ModeEnum.Current;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-6;  //micro (uA)
                            break;
                        case 0x31:
                            Mux = 1e-5;  //centi (uA)
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                // Mult 0x31 with "1234" gives 1.234e-3.
                case 0x39: //milli current
                    this.Mode = ModeEnum.Current;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-7;  //n - (mA)
                            break;
                        case 0x31:
                            Mux = 1e-6; //micro - (mA)
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                // Temperature keeps Mux at 1 and reports the parsed count in the unit chosen by
                // bit 3 of StatusFlag1.
                case 0x34:
                    this.Mode = DataReader.ModeEnum.Temperature;
                    this.TempMode = StatusFlag1.GetBit(3) == true ? TempModeEnum.Celsius : TempModeEnum.Fahrenheit;
                    break;

                default:
                    // Reached before the multiplication, so Value keeps the unscaled count and
                    // Mode keeps the previous packet's mode.
                    throw new System.ApplicationException("Invalid Multimeter Mode");
            }

            //multiply everything
            Value *= Mux;
            // The scale that was applied is kept alongside the scaled Value.
            Multiplier = Mux;
        }

        /// <summary>
        /// One model served by this decoder, marked as a serial device with a default speed of
        /// 2400.
        /// </summary>
        internal static readonly SupportedModel[] SupportedModels = new SupportedModel[]
        {
            new SupportedModel { DefaultSerialSpeed = 2400, IsSerialPort = true, Model = "ISO-TECH IDM 98II", Series = "ES51978" }
        };
    }
}
