/*
 * Decodes multimeter frames into a scaled reading and its flags, and provides a debug reader that
 * decodes the same way. The debug reader opens a window and owns a private ES51964 instance that
 * it never opens. UpdateValue on the debug reader passes each frame to that instance and copies
 * every decoded property back. ES51964 reads one frame at a time: mode and flag bytes at fixed
 * offsets, a four-character value, then a range byte and a scale byte that select the multiplier.
 */
#region Using Directives
using System;
using System.Data;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using JallaVia;
using Utils;
using Timer = System.Windows.Forms.Timer;
#endregion

namespace DataReader
{
	#region DebugReader Meter
	internal class DebugReader : DMMBase
	{
		internal static readonly SupportedModel[] SupportedModels =
		{
			new SupportedModel
			{
				IsSerialPort = true,
				IsUSB = true,
				Model = "Debug Reader",
				DefaultSerialSpeed = 19200,
				Series = "DebugReader"
			}
		};

		private frmDebugReader _form;

		/// <summary>
		/// Used only as a decoder. UpdateValue is its only caller here, so the debug reader reports
		/// exactly what ES51964 would for the same frame.
		/// </summary>
		private DMMBase _testMeter;

		/// <summary>
		/// Creates and shows the window before the object has finished building. The window is
		/// attached to the MDI parent only when one exists, so the reader also works without an MDI
		/// shell.
		/// </summary>
		public DebugReader()
		{
			_form = new frmDebugReader();
			if (Global.Instance.MDIParent != null)
				_form.MdiParent = Global.Instance.MDIParent;
			_form.DebugMeter = this;
			_form.Show();

			Level = LevelEnum.Normal;
			Key = Common.GenerateKey(10);

			_testMeter = new ES51964("COM1", 2400);
		}

		protected override void _Cleanup()
		{
			if (_form != null && !_form.IsDisposed)
			{
				// When called off the UI thread, the method marshals itself onto the form's thread
				// and returns. The re-entrant call then unloads the form and clears the field, so
				// Unload never runs on the wrong thread.
				if (_form.InvokeRequired)
				{
					_form.Invoke(new MethodInvoker(_Cleanup));
					return;
				}
				_form.Unload();
			}
			_form = null;
		}

		/// <summary>
		/// Every property is copied after decoding. If a property is added to the decoder but not
		/// copied here, the debug reader keeps showing its old value.
		/// </summary>
		internal override void UpdateValue(string Buffer)
		{
			_testMeter.UpdateValue(Buffer);
			Value = _testMeter.Value;
			RawValue = _testMeter.RawValue;
			Multiplier = _testMeter.Multiplier;
			Name = _testMeter.Name;
			IsHold = _testMeter.IsHold;
			IsBatteryWarn = _testMeter.IsBatteryWarn;
			IsRelativeMode = _testMeter.IsRelativeMode;
			Mode = _testMeter.Mode;
			FreqMode = _testMeter.FreqMode;
			VoltageType = _testMeter.VoltageType;
			RangeMode = _testMeter.RangeMode;
			Level = _testMeter.Level;
			Peak = _testMeter.Peak;
			TempMode = _testMeter.TempMode;
		}

		/// <summary>
		/// No port is opened or configured, so frames reach this reader only through UpdateValue.
		/// </summary>
		protected override void _OpenPort()
		{
		}
		protected override void InitPort()
		{
		}
		/// <summary>
		/// Open and Close only toggle the running flag.
		/// </summary>
		public override void Open() { _isRunning = true; }
		public override void Close() { _isRunning = false; }
		public override void Dispose() { }
	}
	#endregion

	#region ES51964 Meter
	internal class ES51964 : DMMBase
	{
		internal static readonly SupportedModel[] SupportedModels =
		{
			new SupportedModel
			{
				IsSerialPort = true,
				Model = "Mastech MS8250C II",
				DefaultSerialSpeed = 19200,
				Series = "ES51964"
			}
		};

		public ES51964(string ComPort, int Baud) : base(ComPort, Baud)
		{
			bufferDecoding = Encoding.Default;
		}

		internal override void UpdateValue(string Buffer)
		{
			// Frames shorter than 15 characters are ignored, because the highest byte read below
			// is at index 14.
			if (string.IsNullOrEmpty(Buffer) || Buffer.Length < 15) return;

			// Byte indexes line up with the string's characters only when the encoding gives one
			// byte per character.
			var buff = bufferDecoding.GetBytes(Buffer);
			// Buffer[0] - Measure Flags
			byte flag = buff[0];
			// Buffer[1] - Mode Flags
			byte modeFlag = buff[1];
			// Buffer[10] - Range return
			byte range = buff[10];
			byte flag11 = buff[11];
			byte flag12 = buff[12];
			byte flag13 = buff[13];
			byte flag14 = buff[14];
			// Buffer[2 thru 5] - Value return
			string bufferVal = Buffer.Substring(2,4);

			// Parsed from the string, not the bytes, using the current culture. Non-numeric
			// characters throw a FormatException before any flag is set.
			Value = double.Parse(bufferVal);

			RangeMode = Common.GetBit(flag12, 1) ? RangeModeEnum.Auto : RangeModeEnum.Manual;
			VoltageType = Common.GetBit(flag12, 3) ? VoltageTypeEnum.DC : VoltageTypeEnum.AC;

			Level = Common.GetBit(flag13, 3) ? LevelEnum.Normal : LevelEnum.Overload;
			IsBatteryWarn = Common.GetBit(flag11, 2);

			// Bit 0 of the byte at index 12 negates the reading before scaling.
			if (Common.GetBit(flag12,0))
				Value = Value * -1;

			// Starts at 1.0, so range codes that do not set a factor keep the parsed value
			// unchanged.
			double msFact = 1.0;
			// The range byte selects the measurement, and the byte at index 0 selects the scale.
			// For example, value "1234" with range 59, flag 50 and bit 0 set gives -1234 × 0.1 =
			// -123.4. Unlisted flag values throw for most ranges.
			switch (range)
			{
				case 59: // DC Volt (voltage)
					Mode = ModeEnum.Voltage;
					switch (flag)
					{
						case 48: msFact = 0.001; break;
						case 49: msFact = 0.01; break;
						case 50: msFact = 0.1; break;
						case 51: msFact = 1; break;
						case 52: msFact = 0.0001; break;
						default: throw new ApplicationException("Invalid Voltage Multiplier");
					}
					break;
				case 61 :	// DC AMPS (current)
					Mode = ModeEnum.Current;
					switch (flag)
					{
						case 48 : msFact = 0.000000001;break;
						case 49 : msFact = 0.00000001;break;
						default: throw new ApplicationException("Invalid Current Multiplier");
					}
					break;
				case 63 :	// AC Amps
					Mode = ModeEnum.Current;
					switch (flag)
					{
						case 48 : msFact = 0.0000001;break;
						case 49: msFact = 0.000001; break;
						default: throw new ApplicationException("Invalid Current Multiplier");
					}
					break;
				case 48 :	// OHMs (Resistance)
					Mode = ModeEnum.Resistance;
					switch (flag)
					{
						case 48 : msFact =0.0001; break;
						case 49 : msFact = 0.001; break;
						default: throw new ApplicationException("Invalid Current Multiplier");
					}
					break;
				case 57 :	// AC Volts			(voltage)
					Mode = ModeEnum.Voltage;
					switch (flag)
					{
						case 48 : msFact= 0.001; break;
						case 49 : msFact = 0.01; break;
						case 50 : msFact = 0.1; break;
						case 51 : msFact = 1; break;
					}
					break;

				case 51 :	// Resistance mode 
					Mode = ModeEnum.Resistance;
					switch (flag)
					{
						case 48: msFact = 0.1; break;
						case 49: msFact = 1; break;
						case 50: msFact = 10; break;
						case 51: msFact = 100; break;
						case 52: msFact = 1000; break;
						case 53: msFact = 10000; break;
						default: throw new ApplicationException("Invalid Resistance Multiplier");
					}
					break;
				case 53 :	// Continuity
					Mode = ModeEnum.Continuity;
					msFact = 0.1; break;
				case 49: // Diode
					Mode = ModeEnum.Diode;
					msFact = 0.0001; break;
				case 50 :	// Frequency mode 
					Mode = ModeEnum.Frequency;
					FreqMode = FreqModeEnum.Frequency;
					switch (flag)
					{
						case 48: msFact = 0.01; break;
						case 49: msFact = 0.1;break;
						case 50: msFact = 1;break;
						case 51: msFact = 10; break;
						case 52: msFact = 100;break;
						case 53: msFact = 1000; break;
						case 54: msFact = 10000; break;
						default: throw new ApplicationException("Invalid Frequency Multiplier");
					}
					break;
				case 54 :	// Capacitance mode 
					Mode = ModeEnum.Capacitance;
					switch (flag)
					{
						case 48: msFact = 0.000000000001; break;
						case 49: msFact = 0.00000000001; break;
						case 50: msFact = 0.0000000001; break;
						case 51: msFact = 0.000000001; break;
						case 52: msFact = 0.00000001; break;
						case 53: msFact = 0.0000001; break;
						case 54 : msFact = 0.000001; break;
						case 55 : msFact = 0.00001; break;
						default: throw new ApplicationException("Invalid Capacitance Multiplier");
					}
					break;
				case 52:	// Temp mode 
					Mode = ModeEnum.Temperature;
					TempMode = Common.GetBit(flag11, 3) ? TempModeEnum.Celsius : TempModeEnum.Fahrenheit;
					break;
				case 62:
					break;
				default:
					break;
			}

			// The same factor is kept as Multiplier, so callers can recover the unscaled reading.
			Value = Value * msFact;
			Multiplier = msFact;
		}
	}
	#endregion
}
