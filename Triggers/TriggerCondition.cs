/*
 * Tests one meter reading against one rule and remembers that reading for the next test.
 * IsTriggered compares the reading for this condition's MeterKey with Value or with the Min..Max
 * range. The rising, falling and delta modes compare it with the previous reading this instance
 * saw. ToString renders the rule as text, and Trigger uses that text to build its message.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Meters;
using Utils;

namespace Triggers
{
    [Serializable]
    public class TriggerCondition
    {
        public enum DeltaModeEnum
        {
            [Description("Percent")] PERCENT,

            [Description("Value")] VALUE
        }

        public enum ModeEnum
        {
            [Description("Equal")] EQUAL,

            [Description("Equal or Greater")] EQUAL_OR_GREATER,
            [Description("Equal or Less")] EQUAL_OR_LESS,
            [Description("Greater")] GREATER,
            [Description("Less")] LESS,
            [Description("In Range")] IN_RANGE,
            [Description("Outside Range")] OUT_RANGE,
            [Description("Rising")] RISING,
            [Description("Falling")] FALLING,
            [Description("Delta")] DELTA
        }

        public bool Changed { get; set; }

        public bool Delete { get; set; }

        public ModeEnum Mode { get; set; }

        public DeltaModeEnum DeltaMode { get; set; }

        public Enums.ValueTypeEnum ValueType { get; set; }

        public double Min { get; set; }

        public double Max { get; set; }

        public double Value { get; set; }

        public String MeterKey { get; set; }

        /// <summary>
        /// Returns null when the meter is missing, belongs to another key, or has no value of the
        /// chosen type, and in those cases _lastValue is left untouched. Otherwise _lastValue is
        /// updated whatever the result. For RISING with a last value of 5, a reading of 7 is true
        /// and a following 7 is false. IN_RANGE includes both ends, so a reading of 10 with Min 0
        /// and Max 10 matches.
        /// </summary>
        public bool? IsTriggered(Meter m)
        {
            if (m == null || m.Key != MeterKey) return null;
            var test = m.GetValue((ValueType));
            if (test == null) return null;
            double meterValue = test.Value;
            bool retVal = false;
            switch (Mode)
            {
                case ModeEnum.EQUAL:
                    retVal = Value == meterValue;
                    break;
                case ModeEnum.EQUAL_OR_LESS:
                    retVal = Value >= meterValue;
                    break;
                case ModeEnum.EQUAL_OR_GREATER:
                    retVal = Value <= meterValue;
                    break;
                case ModeEnum.GREATER:
                    retVal = meterValue > Value;
                    break;
                case ModeEnum.LESS:
                    retVal = meterValue < Value;
                    break;
                case ModeEnum.IN_RANGE:
                    retVal = meterValue <= Max && meterValue >= Min;
                    break;
                case ModeEnum.OUT_RANGE:
                    retVal = meterValue > Max || meterValue < Min;
                    break;
                case ModeEnum.RISING:
                    retVal = meterValue > _lastValue;
                    break;
                case ModeEnum.FALLING:
                    retVal = meterValue < _lastValue;
                    break;
                case ModeEnum.DELTA:  // Delta - Check for changes.
                    if (DeltaMode == DeltaModeEnum.PERCENT) // Percentage - 1.2 == 20%
                    {
                        // Reached only when both the last and the current reading are zero.
                        if (_lastValue == meterValue && _lastValue == 0) retVal = false; // didn't change
                        else
                        {
                            if (_lastValue != 0)
                                retVal = Math.Abs(meterValue) / Math.Abs(_lastValue) > Value;
                            else
                                retVal = Math.Abs(_lastValue) / Math.Abs(meterValue) > Value;
                        }
                    }
                    else if (DeltaMode == DeltaModeEnum.VALUE)
                    {
                        // Value Change the value = magnitude difference, either way, that we're comparing to
                        retVal = Math.Abs(Math.Abs(_lastValue) - Math.Abs(meterValue)) > Value;
                    }
                    break;
            }
            _lastValue = meterValue;
            return retVal;
        }

        /// <summary>
        /// The meter name is looked up now through MeterManager, so the text follows a renamed
        /// meter. " Value" is appended unless the type's description already contains "Value".
        /// PERCENT delta uses the P format, so a Value of 1.2 prints as 120 percent.
        /// </summary>
        public override string ToString()
        {
            string meterName = "Unknown Meter";
            Meter m = MeterManager.Get(MeterKey);
            if (m != null) meterName = m.Name;
            string valueType = Enums.GetEnumDescription(ValueType);
            if (!valueType.Contains("Value"))
                valueType += " Value";
            string retVal = meterName + " " + valueType + " ";
            switch (Mode)
            {
                case ModeEnum.EQUAL:
                    retVal += String.Format("is equal to {0}",Value);
                    break;
                case ModeEnum.DELTA:
                    retVal += "changed by more than ";
                    if (DeltaMode == DeltaModeEnum.PERCENT)
                        retVal += String.Format("{0:P}", Value);
                    else
                        retVal += String.Format("{0}", Value);
                    break;
                case ModeEnum.RISING:
                    retVal += "increased ";
                    break;
                case ModeEnum.OUT_RANGE:
                    retVal += String.Format("is not between {0} and {1} ",Min,Max);
                    break;
                case ModeEnum.IN_RANGE:
                    retVal += String.Format("is between {0} and {1} ",Min,Max);
                    break;
                case ModeEnum.LESS:
                    retVal += String.Format("is less than {0}",Value);
                    break;
                case ModeEnum.GREATER:
                    retVal += String.Format("is greater than {0}",Value);
                    break;
                case ModeEnum.EQUAL_OR_LESS:
                    retVal += String.Format("is less than or equals to {0}",Value);
                    break;
                case ModeEnum.EQUAL_OR_GREATER:
                    retVal += String.Format("is greater than or equals to {0}",Value);
                    break;
                case ModeEnum.FALLING:
                    retVal += "decreased ";
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Starts at 0, so the first matching reading is compared with zero. It is per instance and
        /// never saved, so a reloaded condition starts again from zero.
        /// </summary>
        private double _lastValue = 0;
    }
}
