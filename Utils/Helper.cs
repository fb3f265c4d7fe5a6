/*
 * Scales measurement values to below 1000, usually at least 1, and builds display strings from
 * them. GetMultiplier picks the scale factor, and its reciprocal goes to GetMultiplierUnit for the
 * SI prefix letter. The Format methods then join the scaled number, prefix and a unit symbol such
 * as one from GetModeSymbol. Prefix constants, a sounds folder path and an enum description lookup
 * sit alongside.
 */
using System;
using System.Linq;

namespace Utils
{
    public static class Helper
    {
        public static double[] Multiples = new[] { 1e12, 1e9, 1e6, 1e3, 1, 1e-3, 1e-6, 1e-9, 1e-12 };

        public static string FormatValueAndUnit(double Value, string Mode, string valFormat="")
        {
            // The reciprocal of the factor is the prefix scale. For example, 0.0047 gives factor
            // 1e3, mult 1e-3 and val 4.7, and with Mode "V" the result is "4.7 mV".
            double mult = 1 / GetMultiplier(Value);
            double val = Value * (1 / mult);
            var str = "{0} {1}{2}";
            // Here valFormat is only a specifier such as "F2", spliced into the placeholder.
            // TrimEnd drops the trailing space left when prefix and Mode are both empty.
            if (!String.IsNullOrWhiteSpace(valFormat))
            {
                str = "{0:" + valFormat + "} {1}{2}";
            }
            return string.Format(str, val, GetMultiplierUnit(mult), Mode).TrimEnd();
        }

        /// <summary>
        /// Unlike FormatValueAndUnit, valFormat here is a whole composite format string with a {0}
        /// placeholder.
        /// </summary>
        public static string FormatValueOnly(double Value,string valFormat= "{0}")
        {
            double mult = GetMultiplier(Value);
            double val = Value * mult;
            return string.Format(valFormat, val);
        }

        /// <summary>
        /// Returns the scaled number without a prefix: 4700 gives 4.7, which pairs with
        /// FormatUnitOnly returning "k".
        /// </summary>
        public static double GetMultiplerValue(double Value)
        {
            double mult = GetMultiplier(Value);
            double val = Value * mult;
            return val;
        }

        /// <summary>
        /// For example, 47000 with Mode "Hz" gives "kHz". TrimEnd removes the space when Option is
        /// empty.
        /// </summary>
        public static string FormatUnit(double Value, string Mode = "", string Option = "")
        {
            double mult = 1 / GetMultiplier(Value);
            return string.Format("{0}{1} {2}", GetMultiplierUnit(mult), Mode, Option).TrimEnd();
        }

        public static string FormatUnitOnly(double Value)
        {
            double mult = 1 / GetMultiplier(Value);
            return GetMultiplierUnit(mult);
        }

        public static string GetModeSymbol(string Mode, string FreqOption= "")
        {
            // Both inputs are upper-cased so matching ignores case. An unknown mode yields an
            // empty symbol.
            if (!String.IsNullOrEmpty(FreqOption)) FreqOption = FreqOption.ToUpper();
            switch (Mode.ToUpper())
            {
                case "RESISTANCE":
                    return "Ω";
                case "CURRENT":
                    return "A";
                case "VOLTAGE":
                case "DIODE":
                    return "V";
                case "CAPACITANCE":
                    return "F";
                case "INDUCTANCE":
                    return "H";
                case "FREQUENCY":
                    // With FreqOption "duty", in any case, a frequency reading is shown as a
                    // percentage.
                    return FreqOption=="DUTY"?"%":"Hz";
                case "HFE":
                    return "ß";
                case "RPM":
                    return "RPM";
            }
            return "";
        }

        /// <summary>
        /// Returns the largest factor in Multiples that keeps |Value| times the factor below 1000.
        /// Zero returns 1. Anything under 1e-9 returns 1e12, and anything at or above 1e15 matches
        /// nothing and falls back to 1. Example: 0.0047 gives 1e3, which scales to 4.7.
        /// </summary>
        public static double GetMultiplier(double Value)
        {
            if (Value == 0) return 1;
            Value = Math.Abs(Value);
            for (int i = 0; i < Multiples.Count(); i++)
            {
                if (Value * Multiples[i] < 1000) return Multiples[i];
            }
            return 1;
        }

        public static string GetMultiplierUnit(double mult)
        {
            // The decimal cast rounds to 15 significant digits, so a computed reciprocal such as
            // 1/1e3 still equals the literal 0.001m. Any other scale gives an empty prefix.
            var mu = (decimal)mult;
            if (mu == 1000000000000000) return "P";
            if (mu == 1000000000000) return "T";
            if (mu == 1000000000) return "G";
            if (mu == 1000000) return "M";
            if (mu == 1000) return "k";
            if (mu == 0.001m) return "m";
            if (mu == 0.000001m) return "µ";
            if (mu == 0.000000001m) return "n";
            if (mu == 0.000000000001m) return "p";
            if (mu == 0.000000000000001m) return "f";
            return string.Empty;
        }
    }

    public static class Constants
    {
        public const double GIGA = 1e9;
        public const double MEGA = 1e6;
        public const double KILO = 1e3;
        public const double MILI = 1e-3;
        public const double MICRO = 1e-6;
        public const double NANO = 1e-9;
        public const double PICO = 1e-12;

        public static readonly string SOUND_PATH = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Sounds");
    }

    public static class Enums
    {
        public enum ValueTypeEnum
        {
            [System.ComponentModel.Description("Value")]
            VALUE,
            [System.ComponentModel.Description("Average")]
            AVERAGE,
            [System.ComponentModel.Description("Smoothed")]
            SMOOTHED,
            [System.ComponentModel.Description("Min. Value")]
            MINIMUM,
            [System.ComponentModel.Description("Max. Value")]
            MAXIMUM,
            [System.ComponentModel.Description("Delta")]
            DELTA
        }

        public static string GetEnumDescription(Enum value)
        {
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());

            var attributes = fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false) as System.ComponentModel.DescriptionAttribute[];
            // Falls back to the member name when no Description is present; ValueTypeEnum.MINIMUM
            // gives "Min. Value".
            if (attributes != null && attributes.Length > 0) return attributes[0].Description;
            else return value.ToString();
        }

    }
}
