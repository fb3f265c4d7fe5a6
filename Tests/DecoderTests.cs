/*
 * Tests that give each meter decoder a raw frame and check the value, mode, flags and level it
 * decodes. They also check model lookup, the Debug and Virtual readers, a serial path through a
 * pseudo-terminal and the USB report path. Most frames go in through UpdateValue, and the USB
 * bytes go through the private report handler by reflection. Results are read back from DMMBase
 * properties. Pump is shared with the other test classes, which need pending window messages
 * handled before they assert.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using DataReader;
using Meters;
using Xunit;

namespace MeterReader.Tests
{
    public class DecoderTests
    {
        /// <summary>The meter windows marshal to the thread that made them, so the test pumps its messages.</summary>
        internal static void Pump(int ms)
        {
            // The loop runs for at least ms milliseconds, handling queued messages about every 10
            // ms, so events marshalled to this thread are delivered before the caller asserts.
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms) { System.Windows.Forms.Application.DoEvents(); Thread.Sleep(10); }
        }

        /// <summary>
        /// Each int is cast to a byte, which keeps its low 8 bits, and ISO-8859-1 maps every byte
        /// 0–255 to the char with the same code, so the string holds the given bytes one to one.
        /// </summary>
        internal static string Bytes(params int[] b)
        {
            return Encoding.GetEncoding("iso-8859-1").GetString(b.Select(x => (byte)x).ToArray());
        }

        // Digits 1,2,3,4 in LCD segments, the decimal point before the 3rd digit, DC, volt flag.
        static readonly string FS9721Frame = Bytes(0x14, 0x20, 0x35, 0x45, 0x5B, 0x69, 0x7F, 0x82, 0x97, 0xA0, 0xB0, 0xC0, 0xD4, 0xE0);

        /// <summary>
        /// One DC voltage frame per model, compared to 6 decimal places; a null frame stands for
        /// the FS9721Frame bytes.
        /// </summary>
        [Theory]
        [InlineData("Uni-T UT61E", "112345;00080\r\n", 12.345)]
        [InlineData("Amprobe 34XR-A", "11234<000\n", 1.234)]
        [InlineData("Uni-T UT70B", "21234;000\n", 12.34)]
        [InlineData("Mastech MS8250C II", "1012340000;0880\r\n", 12.34)]
        [InlineData("Mastech MS8250C", "1012340000;0000\r\n", 12.34)]
        [InlineData("ISO-TECH IDM 98II", "11234;000\r\n", 1.234)]
        [InlineData("APPA Tech 73", "41234;000\n", 0.1234)]
        [InlineData("Digitek DT-4000ZC", null, 12.34)]
        [InlineData("Uni-T UT61C", "+1234 2 \0\0\u0080\0\r\n", 12.34)]
        public void EachDecoderReadsAVoltageFrame(string model, string frame, double value)
        {
            // The model info is used here only to open the meter at that model's default serial
            // speed.
            SupportedModel info = SupportedModel.GetModelInfo(model);
            DMMBase meter = SupportedModel.GetMeter(model, "COM1", info.DefaultSerialSpeed);
            meter.UpdateValue(frame ?? FS9721Frame);
            Assert.Equal(value, meter.Value, 6);
            Assert.Equal(ModeEnum.Voltage, meter.Mode);
            Assert.Equal(VoltageTypeEnum.DC, meter.VoltageType);
            Assert.Equal(LevelEnum.Normal, meter.Level);
            Assert.Equal(model, meter.Model);
        }

        /// <summary>
        /// Every model is opened at 2400 here, not at its default speed; only the decoding of the
        /// frame is checked.
        /// </summary>
        [Theory]
        [InlineData("Amprobe 34XR-A", "01234?000\n", ModeEnum.Current, 1.234)]
        [InlineData("Uni-T UT70B", "01234?000\n", ModeEnum.Current, 1.234)]
        [InlineData("Mastech MS8250C", "0012340000=0000\r\n", ModeEnum.Current, 1.234e-6)]
        [InlineData("Mastech MS8250C", "3012340000200000\r\n", ModeEnum.Frequency, 12340)]
        [InlineData("Mastech MS8250C II", "1012340000=0080\r\n", ModeEnum.Current, 1.234e-5)]
        [InlineData("Mastech MS8250C II", "301234000020080\r\n", ModeEnum.Frequency, 12340)]
        [InlineData("ISO-TECH IDM 98II", "012342800\r\n", ModeEnum.RPM, 12340)]
        public void EachDecoderReadsItsModeAndScale(string model, string frame, ModeEnum mode, double value)
        {
            DMMBase meter = SupportedModel.GetMeter(model, "COM1", 2400);
            meter.UpdateValue(frame);
            Assert.Equal(mode, meter.Mode);
            // Nine decimal places are needed to tell the microamp cases apart: rounded to 6
            // places, 1.234e-6 becomes 0.000001 and 1.234e-5 becomes 0.000012, and both lose their
            // digits.
            Assert.Equal(value, meter.Value, 9);
            if (mode == ModeEnum.Frequency) Assert.Equal(FreqModeEnum.Frequency, meter.FreqMode);
        }

        [Fact]
        public void ModelsCoverEveryDecoderAndConnection()
        {
            // Exactly 11 distinct Reader values must appear across the model list.
            Assert.Equal(11, SupportedModel.Models.Select(m => m.Reader).Distinct().Count());
            // The overload that takes two ints builds a USB meter; for this model it must be an
            // FS9922DMM4.
            Assert.IsType<FS9922DMM4>(SupportedModel.GetMeter("Uni-T UT61C", 0x1A86, 0xE008));
            Assert.Equal(0x1A86, SupportedModel.GetMeter("Uni-T UT61E", 0x1A86, 0xE008).VID);
            // Both lookups must fail with ApplicationException: a model asked for by USB ids that
            // this test expects to be refused, and an unknown model name.
            Assert.Throws<ApplicationException>(() => SupportedModel.GetMeter("Amprobe 34XR-A", 1, 2));
            Assert.Throws<ApplicationException>(() => SupportedModel.GetMeter("No such meter", "COM1", 1));
        }

        [Fact]
        public void FlagsSignOverloadAndRanges()
        {
            var ut61e = SupportedModel.GetMeter("Uni-T UT61E", "COM1", 19200);
            // sign, AC, auto range, overload; hold
            ut61e.UpdateValue("201234;54062\r\n");
            Assert.Equal(-12.34, ut61e.Value, 6);
            Assert.Equal(VoltageTypeEnum.AC, ut61e.VoltageType);
            Assert.Equal(RangeModeEnum.Auto, ut61e.RangeMode);
            Assert.Equal(LevelEnum.Overload, ut61e.Level);
            Assert.True(ut61e.IsHold);
            // A frame whose first character is '9' must be rejected by throwing, not decoded.
            Assert.Throws<ApplicationException>(() => ut61e.UpdateValue("912345;00080\r\n"));

            var ut70b = SupportedModel.GetMeter("Uni-T UT70B", "COM1", 2400);
            ut70b.UpdateValue("21234;589\n");
            Assert.Equal(-12.34, ut70b.Value, 6);
            Assert.Equal(LevelEnum.Overload, ut70b.Level);
            Assert.Equal(VoltageTypeEnum.AC, ut70b.VoltageType);
            // A frame that is too short is ignored, and the value from the previous frame stays.
            ut70b.UpdateValue("short");
            Assert.Equal(-12.34, ut70b.Value, 6);

            var appa = SupportedModel.GetMeter("APPA Tech 73", "COM1", 19200);
            // The frame is built char by char so that bytes 0x34, 0x08 and 0x00 go in as they are;
            // it must decode as a Celsius temperature.
            appa.UpdateValue("01000" + (char)0x34 + "\u0008\u0000\u0000\n");
            Assert.Equal(ModeEnum.Temperature, appa.Mode);
            Assert.Equal(TempModeEnum.Celsius, appa.TempMode);

            var ut61c = SupportedModel.GetMeter("Uni-T UT61C", "COM1", 2400);
            // These two frames differ only in one byte, 0x01 or 0x02, and that byte alone switches
            // the unit between Fahrenheit and Celsius.
            ut61c.UpdateValue("+0250 0 \0\0\u0001\0\r\n");
            Assert.Equal(TempModeEnum.Fahrenheit, ut61c.TempMode);
            ut61c.UpdateValue("+0250 0 \0\0\u0002\0\r\n");
            Assert.Equal(TempModeEnum.Celsius, ut61c.TempMode);
            // "OL." in place of digits must give an overload level.
            ut61c.UpdateValue("+OL.  0 \0\0\u0080\0\r\n");
            Assert.Equal(LevelEnum.Overload, ut61c.Level);

            var dt4000 = SupportedModel.GetMeter("Digitek DT-4000ZC", "COM1", 2400);
            // Only the first byte is replaced, with 0x1A, and the frame then decodes as AC in auto
            // range.
            dt4000.UpdateValue("\u001A" + FS9721Frame.Substring(1));
            Assert.Equal(VoltageTypeEnum.AC, dt4000.VoltageType);
            Assert.Equal(RangeModeEnum.Auto, dt4000.RangeMode);
            // The frame is the same bytes with the first one dropped and 0x10 appended, so it
            // begins at its second byte; the decoder must throw.
            Assert.Throws<ApplicationException>(() => dt4000.UpdateValue(FS9721Frame.Substring(1) + "\u0010"));
        }

        [Fact]
        public void DebugReaderDecodesLikeES51964()
        {
            var reader = (DebugReader)SupportedModel.GetMeter("Debug Reader", "", 0);
            double? seen = null;
            // The value is captured inside the handler, so the assert shows what the event
            // carried, not only the reader's state afterwards.
            reader.OnUpdateReceived += s => seen = ((DMMBase)s).Value;
            reader.Open();
            reader.UpdateValue("1012340000;0080\r\n");
            // The update event is raised by hand after UpdateValue; without this call, seen stays
            // null.
            reader.CallUpdateReceivedEvent();
            Assert.Equal(12.34, seen.Value, 6);
            Assert.Equal(ModeEnum.Voltage, reader.Mode);
            reader.Close();
            Assert.True(reader.Hidden == false);
        }

        [Fact]
        public void VirtualMeterGivesRandomValuesInRange()
        {
            var meter = (Virtual)SupportedModel.GetMeter("Virtual", "", 0);
            meter.Min = 5;
            meter.Max = 6;
            meter.IsRandom = true;
            int updates = 0;
            meter.OnUpdateReceived += s => updates++;
            meter.Open();
            // The meter is random between Min 5 and Max 6, and its updates arrive only while
            // messages are pumped; over 1300 ms the test expects 2 or 3 of them.
            Pump(1300);
            meter.Close();
            Assert.InRange(updates, 2, 3);
            Assert.InRange(meter.Value, 5, 6);
            meter.Dispose();
        }

        /// <summary>
        /// The stand-in feeder writes UT61E frames to a pseudo-terminal that a Meter reads at 7 data
        /// bits, odd parity (mono runs with stubs/pty-modem-lines.so preloaded, as the README says).
        /// </summary>
        [Fact]
        public void SerialFramesReachAMeterThroughAPseudoTerminal()
        {
            // The port is a unique path in the temp folder, so parallel or leftover runs do not
            // collide.
            string port = Path.Combine(Path.GetTempPath(), "dmm" + Guid.NewGuid().ToString("N"));
            string feeder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/meter-feed.sh"));
            // The shell script gets the port path and a UT61E frame; the escaped \r\n reach it as
            // backslash sequences, not as control chars.
            Process.Start(new ProcessStartInfo("sh", string.Format("{0} {1} '112345;00080\\r\\n'", feeder, port)) { UseShellExecute = false });
            try
            {
                // The test waits up to 50 × 100 ms = 5 s for the feeder to create the port.
                for (int i = 0; i < 50 && !File.Exists(port); i++) Thread.Sleep(100);
                var meter = new Meter("Uni-T UT61E", port, 19200, "serial");
                var updated = new ManualResetEvent(false);
                meter.OnUpdateEvent += s => updated.Set();
                meter.Start();
                // The meter must report an update within 5 s, or the test fails here.
                Assert.True(updated.WaitOne(5000));
                meter.Stop();
                Assert.Equal(12.345, meter.Value, 6);
                // Once the feed is gone, Test no longer answers with the frame of the last open.
                Process.Start("pkill", "-f " + port).WaitForExit();
                // With the feed gone, the inner reader's Test must return false.
                Assert.False(TestApp.Field<DMMBase>(meter, "_meter").Test());
                meter.Dispose();
            }
            finally
            {
                // The feeder is killed again so that a failed assert earlier does not leave it
                // running.
                Process.Start("pkill", "-f " + port).WaitForExit();
            }
        }

        /// <summary>The USB adapter hands on a frame a byte or a few at a time, from any point of it.</summary>
        [Fact]
        public void UsbReportsAreGatheredIntoFrames()
        {
            DMMBase meter = SupportedModel.GetMeter("Uni-T UT61E", 0x1A86, 0xE008);
            MethodInfo received = typeof(DMMBase).GetMethod("_usb_DataReceived", BindingFlags.NonPublic | BindingFlags.Instance);
            // The leading "0\r\n" is the tail of an earlier frame, so the handler must start over
            // at the line end and decode only the full frame that follows.
            foreach (byte b in Encoding.ASCII.GetBytes("0\r\n112345;00080\r\n"))
                received.Invoke(meter, new object[] { new byte[] { 0, 0xF1, b, 0, 0, 0, 0, 0, 0 } });
            Assert.Equal(12.345, meter.Value, 6);
        }
    }
}
