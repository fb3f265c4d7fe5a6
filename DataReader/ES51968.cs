/*
 * Decodes one text packet from a meter into the shared reading fields of DMMBase: digits,
 * polarity, range, AC/DC, overload and battery flags, plus a mode and a scale factor. UpdateValue
 * reads fixed byte positions and parses the four digit characters as an unscaled count. It then
 * picks a scale from the mode byte at position 10 and the multiplier byte at position 0, and
 * multiplies the count by that scale once at the end. An unknown multiplier throws in most modes,
 * while an unknown mode byte keeps the previous Mode and a scale of 1. SupportedModels lists the
 * meter model this decoder serves.
 */
using JallaVia;

namespace DataReader
{
    class ES51968 : DMMBase
    {
        /// <summary>
        /// Port name and baud go straight to DMMBase; this class adds only packet decoding.
        /// </summary>
        public ES51968(string ComPort, int Baud) : base(ComPort, Baud) { }

        /// <summary>
        /// Every field set here is inherited from DMMBase, so anything this packet does not
        /// overwrite keeps the value a previous packet left.
        /// </summary>
        internal override void UpdateValue(string Buffer)
        {
            // Fifteen characters are needed because status flags are read up to position 14; a
            // short or empty packet is dropped silently and the previous reading stays.
            if (string.IsNullOrEmpty(Buffer) || Buffer.Length < 15) return; //stop if there are issues

            //get the bytes
            byte[] RawBuffer = System.Text.Encoding.Default.GetBytes(Buffer);
            // Positions in RawBuffer match positions in Buffer only while each character encodes
            // to a single byte.
            byte Mult = RawBuffer[0];
            byte ModeFlag = RawBuffer[1];
            byte eModeFlag = RawBuffer[10];

            byte StatusFlag1 = RawBuffer[11];
            byte StatusFlag2 = RawBuffer[12];
            byte StatusFlag3 = RawBuffer[13];
            byte StatusFlag4 = RawBuffer[14];

            //get the value
            string RawValue = Buffer.Substring(2, 4);
            // double.Parse throws on non-numeric digits and follows the current culture; the
            // result is the unscaled count, so "1234" gives 1234.
            Value = double.Parse(RawValue);

            //decode the ranging
            RangeMode = StatusFlag2.GetBit(1) ? RangeModeEnum.Auto : RangeModeEnum.Manual;

            //voltage ac/dc
            VoltageType = StatusFlag2.GetBit(3) == true ? VoltageTypeEnum.AC : VoltageTypeEnum.DC;

            //set hi/low
            Level = StatusFlag3.GetBit(3) == true ? LevelEnum.Overload : LevelEnum.Normal;

            //battery warning
            IsBatteryWarn = StatusFlag1.GetBit(2);

            //set polarity flag
            if (StatusFlag2.GetBit(0) == true) Value *= -1.0;

            //calculate multiplier (digital ones do by mode and multiplier)
            double Mux = 1;
            // The sign is applied before scaling, which gives the same result either way; this
            // switch only chooses Mode and Mux, and the multiplication happens once after it. A
            // mode byte with no case keeps the previous Mode and a Mux of 1.
            switch (eModeFlag)
            {

                // Example: Mult 0x30 with digits "1234" gives Mux 1e-3 and a final Value of 1.234.
                case 0x3B: //volts mode
                    this.Mode = DataReader.ModeEnum.Voltage;
                    switch (Mult)
                    {
                        case 0x30:
                            //mili
                            Mux = 1e-3;
                            break;
                        case 0x31:
                            //centi
                            Mux = 1e-2;
                            break;
                        case 0x32:
                            //dec
                            Mux = 1e-1;
                            break;
                        case 0x33:
                            //no mul
                            Mux = 1;
                            break;
                        case 0x34:
                            //micro
                            Mux = 1e-4;
                            break;
                        default:
                            // Throwing here leaves Value holding the signed, unscaled count, with
                            // this packet's range and flag fields already set.
                            throw new System.ApplicationException("Invalid Voltage Multiplier");
                    }

                    break;

                // Mult 0x31 with digits "0500" gives 500 × 1e-8 = 5e-6.
                case 0x3D: //current mode (10nA-10uA)
                    Mode = ModeEnum.Current;
                    switch (Mult)
                    {
                        case 0x30:
                            //u
                            Mux = 1e-9;
                            break;
                        case 0x31:
                            //dec
                            Mux = 1e-8;
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                case 0x3F: //current mode (100nA-100uA)
                    Mode = ModeEnum.Current;
                    switch (Mult)
                    {
                        case 0x30:
                            //na
                            Mux = 1e-7;
                            break;
                        case 0x31:
                            //u
                            Mux = 1e-6;
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Current Multiplier");
                    }
                    break;

                // Mult 0x30 with "1000" gives 1000 × 1e-4 = 0.1.
                case 0x30: //ohms mode low mult
                    Mode = ModeEnum.Resistance;
                    switch (Mult)
                    {
                        case 0x30:
                            //dec
                            Mux = 1e-4;
                            break;
                        case 0x31:
                            //centi
                            Mux = 1e-3;
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Current Multiplier");
                    }
                    break;
                // This case has no default, so an unlisted Mult keeps Mux at 1 instead of throwing
                // as the 0x3B case does.
                case 0x39: //AC volts
                    Mode = ModeEnum.Voltage;
                    switch (Mult)
                    {
                        case 0x30:
                            //mili
                            Mux = 1e-3;
                            break;
                        case 0x31:
                            //centi
                            Mux = 1e-2;
                            break;
                        case 0x32:
                            //dec
                            Mux = 1e-1;
                            break;
                        case 0x33:
                            //normal
                            Mux = 1;
                            break;
                    }
                    break;

                // Scale grows tenfold per Mult step from 0.1 at 0x30 to 10000 at 0x35, so "1234"
                // with Mult 0x32 gives 12340.
                case 0x33:
                    Mode = ModeEnum.Resistance;
                    switch (Mult)
                    {
                        case 0x30:
                            //dec
                            Mux = 0.1;
                            break;
                        case 0x31:
                            //normal
                            Mux = 1.0;
                            break;
                        case 0x32:
                            //centi
                            Mux = 10.0;
                            break;
                        case 0x33:
                            //mili
                            Mux = 100.0;
                            break;
                        case 0x34:
                            //micro
                            Mux = 1000.0;
                            break;
                        case 0x35:
                            //nano
                            Mux = 10000.0;
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Resistance Multiplier");
                    }
                    break;

                // Continuity ignores Mult and uses a fixed scale: "0123" becomes 12.3.
                case 0x35:
                    //continuity mode
                    Mode = ModeEnum.Continuity;
                    Mux = 0.1;
                    break;

                // Diode also ignores Mult; scale 1e-4 turns "1234" into 0.1234.
                case 0x31:
                    //diode mode
                    Mode = ModeEnum.Diode;
                    Mux = 1e-4;
                    break;

                // FreqMode is set only in this branch, so other modes leave whatever value a
                // previous packet set.
                case 0x32:
                    //frequency mode
                    this.Mode = ModeEnum.Frequency;
                    this.FreqMode = FreqModeEnum.Frequency;
                    switch (Mult)
                    {
                        case 0x30:
                            Mux = 1e-2; //micro
                            break;
                        case 0x31:
                            Mux = 1e-1; //centi
                            break;
                        case 0x32:
                            Mux = 1e-0; //dec
                            break;
                        case 0x33:
                            Mux = 1e+1; //deca
                            break;
                        case 0x34:
                            Mux = 1e+2; //hecto
                            break;
                        case 0x35:
                            Mux = 1e+3; //kilo
                            break;
                        case 0x36:
                            Mux = 1e+4; //ten kilo
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Frequency Multiplier");
                    }
                    break;

                // Each Mult step is one decade, from 1e-12 at 0x30 to 1e-5 at 0x37; "0470" with
                // 0x33 gives 4.7e-7.
                case 0x36:
                    //cap mode
                    Mode = ModeEnum.Capacitance;
                    switch (Mult)
                    {
                        case 0x30:
                            //pico
                            Mux = 1e-12;
                            break;
                        case 0x31:
                            //nano
                            Mux = 1e-11;
                            break;
                        case 0x32:
                            //nano
                            Mux = 1e-10;
                            break;
                        case 0x33:
                            //nano
                            Mux = 1e-9;
                            break;
                        case 0x34:
                            //n or u
                            Mux = 1e-8;
                            break;
                        case 0x35:
                            //u
                            Mux = 1e-7;
                            break;
                        case 0x36:
                            //u or m
                            Mux = 1e-6;
                            break;
                        case 0x37:
                            //m
                            Mux = 1e-5;
                            break;
                        default:
                            throw new System.ApplicationException("Invalid Capacitance Multiplier");
                    }
                    break;

                // Temperature keeps Mux at 1, so the parsed count is reported as it is, and the
                // unit comes from a status bit.
                case 0x34:
                    //temp mode
                    this.Mode = ModeEnum.Temperature;
                    this.TempMode = StatusFlag1.GetBit(3) ? TempModeEnum.Celsius : TempModeEnum.Fahrenheit;
                    break;

                // Matched but left empty: Mode keeps its previous value and Mux stays 1.
                case 0x3E:
                    //elvx mode (accurrate low voltage)
                    break;
            }

            //multiply everything
            Value *= Mux;
            // The scale that was applied is kept alongside the scaled Value.
            Multiplier = Mux;
        }

        /// <summary>
        /// One entry naming the model this decoder handles, marked as a serial device with a
        /// default speed of 19200.
        /// </summary>
        internal static readonly SupportedModel[] SupportedModels = new SupportedModel[]
        {
        new SupportedModel { IsSerialPort = true, Model = "Mastech MS8250C", DefaultSerialSpeed = 19200, Series = "ES51968" }
        };
    }
}
