/*
 * Tests of trigger checking: each TriggerCondition mode against a sequence of readings, a Trigger
 * opening and clearing its alert windows and log lines, and triggers being changed while another
 * thread checks readings. TriggerManager, Global.Instance and frmAlert.Open are static, so each
 * test removes its handlers and its triggers and deletes its meters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using Meters;
using Triggers;
using Utils;
using Xunit;
using static MeterReader.Tests.TestApp;
using Mode = Triggers.TriggerCondition.ModeEnum;

namespace MeterReader.Tests
{
    public class TriggerTests
    {
        [Fact]
        public void ConditionModesCompareTheMeterValue()
        {
            Meter m = DebugMeter("conditions");
            // Eleven conditions, DELTA twice, so that both delta modes are covered.
            var modes = new[] { Mode.EQUAL, Mode.EQUAL_OR_GREATER, Mode.EQUAL_OR_LESS, Mode.GREATER, Mode.LESS, Mode.IN_RANGE, Mode.OUT_RANGE, Mode.RISING, Mode.FALLING, Mode.DELTA, Mode.DELTA };
            // Every condition compares against Value 11 and the range 10 to 12.
            var conditions = modes.Select(x => new TriggerCondition { MeterKey = m.Key, Mode = x, Value = 11, Min = 10, Max = 12 }).ToArray();
            // The two DELTA conditions use threshold 1.1 in their default mode and 0.5 in VALUE
            // mode.
            conditions[9].Value = 1.1;
            conditions[10].Value = 0.5;
            conditions[10].DeltaMode = TriggerCondition.DeltaModeEnum.VALUE;
            // One letter per condition above: T trips, F does not; readings 10, 12 then 11.
            var expected = new[] { "FFTFTTFTFFT", "FTFTFTFTFTT", "TTTFFTFFTFT" };
            var frames = new[] { "1000", "1200", "1100" };
            for (int i = 0; i < frames.Length; i++)
            {
                Feed(m, Frame(frames[i]));
                Assert.Equal(expected[i], new string(conditions.Select(c => c.IsTriggered(m).Value ? 'T' : 'F').ToArray()));
            }
            // A condition on a meter key other than this meter's gives null, not false.
            Assert.Null(new TriggerCondition { MeterKey = "other" }.IsTriggered(m));
            DeleteMeters();
        }

        [Fact]
        public void TriggerTripsAndResetsItsAlerts()
        {
            var main = Main;
            Meter m = DebugMeter("trip"), other = DebugMeter("other");
            var t = new Trigger { Name = "hot", Enabled = true };
            t.AddCondition(new TriggerCondition { MeterKey = m.Key, Mode = Mode.GREATER, Value = 11 });
            t.AddAlert(new TriggerAlert { Mode = TriggerAlert.ModeEnum.VISUAL, AlertColor = Color.Yellow });
            t.AddAlert(new TriggerAlert { Mode = TriggerAlert.ModeEnum.LOG });
            // No Sounds folder here: the sound's error is logged and its popup still shows.
            t.AddAlert(new TriggerAlert { Mode = TriggerAlert.ModeEnum.AUDIO_VISUAL, AlertColor = Color.Red, CustomMessage = "too hot", SoundFile = "beep.wav", Loop = true });
            TriggerManager.Add(t);
            var log = new List<string>();
            Global.LogEvent onLog = (s, message) => log.Add(message);
            Global.Instance.OnLogEvent += onLog;
            // Another meter's reading, which clears TriggerMessage, comes before the window thread shows the trip.
            TriggerManager.TriggerTrip otherReads = (s, x) => Feed(other, Frame("0500"));
            TriggerManager.OnTriggerTrip += otherReads;

            // 12 > 11 trips the trigger; the pump lets the window thread show the alerts.
            Feed(m, Frame("1200"));
            DecoderTests.Pump(200);
            TriggerManager.OnTriggerTrip -= otherReads;
            // The popup texts come in the order the alerts were added.
            Assert.Equal(new[] { "trip Value is greater than 11", "too hot" }, frmAlert.Open.Select(p => p.Controls[0].Text.Trim()));
            Assert.Equal(Color.Yellow, frmAlert.Open[0].BackColor);
            Assert.Contains(log, l => l.StartsWith("hot: trip Value is greater than 11"));
            Assert.Contains(log, l => l.StartsWith("Error: beep.wav:"));

            // 10 no longer trips the condition, so every alert window closes.
            Feed(m, Frame("1000"));
            DecoderTests.Pump(200);
            Assert.Empty(frmAlert.Open);

            Global.Instance.OnLogEvent -= onLog;
            TriggerManager.Delete(t);
            DeleteMeters();
        }

        [Fact]
        public void TriggersChangeWhileReadingsAreChecked()
        {
            Meter m = DebugMeter("busy");
            var t = new Trigger { Name = "busy", Enabled = true };
            // 50 extra triggers and 50 conditions on another meter make each check long enough to
            // overlap the changes below.
            for (int i = 0; i < 50; i++)
            {
                t.AddCondition(new TriggerCondition { MeterKey = "elsewhere" });
                TriggerManager.Add(new Trigger { Enabled = true });
            }
            TriggerManager.Add(t);
            MethodInfo update = typeof(TriggerManager).GetMethod("m_OnUpdateEvent", BindingFlags.NonPublic | BindingFlags.Static);
            Exception error = null;
            var sw = Stopwatch.StartNew();
            var reader = new Thread(() =>
            {
                // The private update handler is called on a second thread for 500 ms, and any
                // exception is kept so that the main thread can assert on it.
                try { while (sw.ElapsedMilliseconds < 500) update.Invoke(null, new object[] { m }); }
                catch (Exception e) { error = e; }
            });
            reader.Start();
            // While the reader runs, the main thread adds and removes a condition and a trigger
            // over and over.
            while (reader.IsAlive)
            {
                var c = new TriggerCondition { MeterKey = "elsewhere" };
                t.AddCondition(c);
                t.DeleteCondition(c);
                var other = new Trigger { Enabled = true };
                TriggerManager.Add(other);
                TriggerManager.Delete(other);
            }
            // Clear removes the 51 triggers added here, so later tests start with none.
            TriggerManager.Clear();
            Assert.Null(error);
            DeleteMeters();
        }
    }
}
