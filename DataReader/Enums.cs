/*
 * Enumerations for a meter's range mode, measurement mode, AC/DC type, frequency or duty mode,
 * temperature unit, peak and level state, plus the delegate signatures used for data, update and
 * error events.
 */
using System;
namespace DataReader
{
	public enum RangeModeEnum { Auto, Manual, NotSet }
	public enum ModeEnum { NotSet, Voltage, Current, Resistance, Diode, Frequency, Capacitance, Inductance, Continuity, Temperature, hFE, RPM}
	public enum VoltageTypeEnum { AC, DC, NotSet }
	public enum FreqModeEnum { Duty, Frequency, NotSet }
	public enum TempModeEnum { Celsius, Fahrenheit, NotSet }
	public enum PeakEnum { Max, Min, NotSet }
	public enum LevelEnum { Overload, Normal, Underload, NotSet }
	public delegate void DataReceived(object sender);
	public delegate void UpdateReceived(object sender);
	public delegate void ErrorEvent(object sender, Exception ex);
}
