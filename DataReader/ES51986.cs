/*
 * Decodes one packet of at least nine characters into DMMBase's reading fields, using the same
 * positions as the ES51978 decoder: multiplier at 0, digits at 1 to 4, mode bytes at 5 and 8,
 * status at 6 and 7. It also sets Peak from the second status byte, and in temperature mode it
 * converts the count from Celsius to Fahrenheit when the Fahrenheit unit is chosen. The mode byte
 * at 5 and the multiplier pick Mode and a scale that is multiplied into the count at the end.
 * Unlisted mode bytes throw, as do unlisted multipliers in modes that use one.
 */
using JallaVia;

namespace DataReader
{
    class ES51986 : DMMBase
    {
        /// <summary>
        /// Port name and baud go straight to DMMBase; this class adds only packet decoding.
        /// </summary>
        public ES51986(string ComPort, int Baud) : base(ComPort, Baud) { }

        internal override void UpdateValue(string buf)
        {
            // Nine characters cover the highest index read, 8; shorter or empty packets are
            // dropped and the previous reading stays.
            if (string.IsNullOrEmpty(buf) || buf.Length < 9) return; //stop if there are issues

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
            IsHold = StatusFlag2.GetBit(3);

            //get the value
            Value = double.Parse(buf.Substring(1, 4));

            //set polarity flag
            if (StatusFlag1.GetBit(2) == true) Value *= -1.0;
            // RawValue is taken here, before the temperature conversion and the scaling, so it
            // holds the signed count as received.
            RawValue = Value;

            //voltage ac/dc
            VoltageType = ModeLSB.GetBit(3) == true ? VoltageTypeEnum.AC : VoltageTypeEnum.DC;

            //decode the ranging
            RangeMode = ModeLSB.GetBit(1) ? RangeModeEnum.Auto : RangeModeEnum.Manual;

            //set hi/low
            Level = StatusFlag1.GetBit(0) == true ? LevelEnum.Overload : LevelEnum.Normal;

            //set peak
            if (StatusFlag2.GetBit(1) == true) Peak = PeakEnum.Min;
            else if (StatusFlag2.GetBit(2) == true) Peak = PeakEnum.Max;

            // Peak above is assigned only when one of its two bits is set, with Min checked first,
            // so a packet with neither bit set keeps the previous Peak.
            this.FreqMode = FreqModeEnum.Frequency; //init default Hz

            double Mux = 1;
            // The switch chooses Mode and Mux; a throw inside leaves this packet's flags and
            // RawValue set and Value unscaled.
            switch (ModeMSB)
            {
                // Diode scale here is 1e-3, so "1234" becomes 1.234.
                case 0x31: //diode
                    Mode = ModeEnum.Diode;
                    //digital diode check
                    Mux = 1e-3;
                    break;

                // Only frequency is produced for this mode byte; Mult 0x31 with "1234" gives
                // 12340.
                case 0x32: //RPM/Frequency
                    this.Mode = ModeEnum.Frequency;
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
                    break;

                // Each Mult step is one decade from 0.1 to 10000; "0470" with Mult 0x32 gives
                // 4700.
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

                // Decades run from 1e-12 at 0x30 to 1e-6 at 0x36; there is no 0x37 entry here, so
                // that multiplier throws.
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
                        default:
                            throw new System.ApplicationException("Invalid Capacitance Multiplier");
                    }
                    break;

                // The 0x34 entry sits out of order at 1e-4: "1234" with 0x34 gives 0.1234, and
                // with 0x33 gives 1234.
                case 0x3B: //volt
                    this.Mode = ModeEnum.Voltage;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-3; //mili
                            break;
                        case 0x31:
                            Mux = 1e-2; //centi
                            break;
                        case 0x32:
                            Mux = 1e-1; //dec
                            break;
                        case 0x33:
                            Mux = 1;  //none
                            break;
                        case 0x34:
                            Mux = 1e-4;  //0.1 mili
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Voltage Multiplier");
                    }
                    break;
                // Mult 0x31 with "0512" gives 5.12.
                case 0x30: //current
                    this.Mode = ModeEnum.Current;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-3;  //mili - 10amp mode
                            break;
                        case 0x31:
                            Mux = 1e-2;  //centi - 10amp mode
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                // Mult 0x30 with "1234" gives 1.234e-4.
                case 0x3D: //normal current
                    this.Mode = ModeEnum.Current;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-7;  //nA - normal mode
                            break;
                        case 0x31:
                            Mux = 1e-6;  //uA - normal mode
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                // Mult 0x31 with "1234" gives 1.234.
                case 0x3F: //milli current
                    this.Mode = ModeEnum.Current;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-4;  //0.1mA - milliamp mode
                            break;
                        case 0x31:
                            Mux = 1e-3;  //mA - milliamp mode
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                // Sets only the scale: Mode keeps the previous packet's value for this mode byte.
                case 0x39:
                    Mux = 1;
                    break;

                case 0x34:
                    this.Mode = DataReader.ModeEnum.Temperature;
                    this.TempMode = (StatusFlag1.GetBit(3)) ? TempModeEnum.Celsius : TempModeEnum.Fahrenheit;
                    // The conversion runs on the signed, unscaled count, and Mux stays 1, so the
                    // converted number is the final Value.
                    if (TempMode == TempModeEnum.Fahrenheit)
                        Value = this.Value.ConvertCelsiusToFahrenheit();  //always convert esr meter
                    break;

                default:
                    throw new System.ApplicationException("Invalid Multimeter Mode");
            }

            //multiply everything
            Value *= Mux;
            // The scale that was applied is kept alongside the scaled Value.
            Multiplier = Mux;
        }

        /// <summary>
        /// Two models share this decoder, both serial devices defaulting to 19200; unlike the other
        /// decoders' tables, this one is public.
        /// </summary>
        public static readonly SupportedModel[] SupportedModels = new SupportedModel[]
        {
            //Hacked appa
            new SupportedModel {IsSerialPort = true, Model = "APPA Tech 71 - Hacked" , DefaultSerialSpeed = 19200 , Series ="ES51986"},

            //Appa Tech 73
            new SupportedModel {IsSerialPort = true, Model = "APPA Tech 73" , DefaultSerialSpeed = 19200 , Series ="ES51986"}
        };
    }
}
