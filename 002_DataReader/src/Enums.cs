using System;
namespace DataReader
{
	public enum RangeModeEnum { Auto, Manual }
	public enum ModeEnum { NA, Voltage, Current, Resistance, Diode, Frequency, Capacitance, Inductance, Continuity, Temperature, hFE, RPM}
	public enum VoltageTypeEnum { AC, DC }
	public enum FreqModeEnum { Duty, Frequency }
	public enum TempModeEnum { Celcius, Fahrenheit }
	public enum PeakEnum { Max, Min }
	/// <summary>
	/// Normal is the in-range reading; the virtual meter always reports it.
	/// </summary>
	public enum LevelEnum { OL, Normal, UL}
	public delegate void DataReceived(object sender);
	/// <summary>
	/// Raised by the virtual meter after each generated reading.
	/// </summary>
	public delegate void UpdateReceived(object sender);
	public delegate void ErrorEvent(object sender, Exception ex);
}
