/*
 * Tests of the main window's menus, the log and timer windows, the Virtual meter form, and saving
 * and loading a workspace. They share the single main window from TestApp and set
 * Global.Instance.Closing around each close-all, so windows close without asking questions. A
 * workspace saved to XML must bring back the meter keys, the windows and their settings, and the
 * triggers bound by key.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CommonControls;
using CommonForms;
using DataReader;
using Gauges;
using Meters;
using Triggers;
using Utils;
using WindowManager;
using Xunit;
using static MeterReader.Tests.TestApp;

namespace MeterReader.Tests
{
    public class WindowTests
    {
        [Fact]
        public void MainWindowOpensAndClosesItsWindows()
        {
            frmMain main = Main;
            Assert.Same(main, Global.Instance.MDIParent);
            var windows = (ToolStripMenuItem)main.MainMenuStrip.Items[3];
            // The first three items of the fourth menu open the meter log, the app log and the
            // timer, and the second menu's fourth item opens the reset window.
            for (int i = 0; i < 3; i++) windows.DropDownItems[i].PerformClick();
            ((ToolStripMenuItem)main.MainMenuStrip.Items[1]).DropDownItems[3].PerformClick();
            Assert.Single(main.MdiChildren.OfType<frmMeterLog>());
            Assert.Single(main.MdiChildren.OfType<frmAppLog>());
            Assert.Single(main.MdiChildren.OfType<frmTimer>());
            Assert.Single(main.MdiChildren.OfType<frmResetMeters>());
            Global.Instance.Closing = true;
            // The fourth Windows item closes all the child windows.
            windows.DropDownItems[3].PerformClick();
            Global.Instance.Closing = false;
            Assert.Empty(main.MdiChildren);
        }

        [Fact]
        public void LogWindowsShowMessagesAndReadings()
        {
            // Both log windows exist before the message and the reading arrive, so they receive
            // them.
            var appLog = new frmAppLog();
            var meterLog = new frmMeterLog();
            Meter m = DebugMeter("logged");
            Global.Instance.AddLog("hello log");
            Feed(m, Frame("1234"));
            Assert.Contains("hello log", appLog.LogText);
            // Frame("1234") is 12.34, shown with four decimals.
            Assert.Contains("logged: 12.3400", meterLog.LogText);
            appLog.Close();
            meterLog.Close();
            DeleteMeters();
        }

        [Fact]
        public void TimerCountsBetweenStartAndStop()
        {
            var timer = new frmTimer();
            timer.Show();
            var buttons = timer.Controls.OfType<FlowLayoutPanel>().Single().Controls.Cast<Button>().ToArray();
            // The buttons in order are start, stop and reset.
            buttons[0].PerformClick();
            Thread.Sleep(150);
            buttons[1].PerformClick();
            var elapsed = timer.Elapsed;
            Assert.True(elapsed.TotalMilliseconds >= 100);
            Thread.Sleep(50);
            // After stop, the elapsed time is frozen and does not grow.
            Assert.Equal(elapsed, timer.Elapsed);
            buttons[2].PerformClick();
            Assert.Equal(0, timer.Elapsed.Ticks);
            timer.Close();
        }

        [Fact]
        public void VirtualMeterBoxesAndSliderSetItsValue()
        {
            var meter = (Virtual)SupportedModel.GetMeter("Virtual", "", 0);
            var form = Field<frmVirtual>(meter, "_form");
            var max = Field<ValueTextBox>(form, "txtMax");
            Field<ValueTextBox>(form, "txtMin").Value = 0;
            max.Value = 10;
            // The slider position is a percentage of the Min to Max range: 25 over 0 to 10 gives
            // 2.5.
            form.TrackValue = 25;
            Assert.Equal(2.5, meter.Value, 6);
            max.Text = "ten";
            Assert.Null(max.Value);
            // Text that does not parse leaves the box's Value null, and the meter's Max falls back
            // to 1, so the same 25 gives 0.25.
            Assert.Equal(1, meter.Max);
            Assert.Equal(0.25, meter.Value, 6);
            meter.Dispose();
        }

        [Fact]
        public void WorkspaceComesBackWithKeysWindowsAndTriggers()
        {
            frmMain main = Main;
            Meter bench = DebugMeter("bench");
            var virtualMeter = new Meter("Virtual", "", 0, "virtual");
            MeterManager.Add(virtualMeter);
            Field<ValueTextBox>(main.MdiChildren.OfType<frmVirtual>().Single(), "txtMax").Value = 7;
            Gauge gauge = GaugeManager.GetGauge(GaugeTypeEnum.DIGITAL);
            gauge.Settings = new GaugeSettings { Meter1Key = bench.Key, ShowMax = true };
            gauge.MdiParent = main;
            gauge.Show();
            var trigger = new Trigger { Name = "saved", Enabled = true };
            trigger.AddCondition(new TriggerCondition { MeterKey = bench.Key, Mode = TriggerCondition.ModeEnum.GREATER, Value = 1 });
            TriggerManager.Add(trigger);

            // The workspace is saved, everything is closed and the triggers are cleared, so
            // whatever follows must come from the XML; an empty string from LoadWorkspace means no
            // error.
            XmlDocument doc = frmMain.SaveWorkspace();
            Global.Instance.Closing = true;
            FormManager.CloseAll();
            Global.Instance.Closing = false;
            TriggerManager.Clear();
            Assert.Equal("", frmMain.LoadWorkspace(doc));

            Assert.Equal(new[] { bench.Key, virtualMeter.Key }.OrderBy(k => k), MeterManager.List().Select(x => x.Key).OrderBy(k => k));
            // The keys come back the same, but the meters are new objects.
            Assert.NotSame(bench, MeterManager.Get(bench.Key));
            Assert.Equal(7, main.MdiChildren.OfType<frmVirtual>().Single().VirtualMeter.Max);
            var loaded = main.MdiChildren.OfType<frmDigitalGauge>().Single();
            Assert.True(loaded.Settings.ShowMax);
            // The loaded meter is started before it is fed, and the gauge follows it by key.
            MeterManager.Get(bench.Key).Start();
            Feed(MeterManager.Get(bench.Key), Frame("0500"));
            Assert.Equal(5, loaded.Value.Value, 6);
            // The loaded trigger's condition still points at the bench key.
            Assert.Equal(bench.Key, TriggerManager.Triggers.Single().Conditions.Single().MeterKey);

            // Without an MDI parent, windows close and load as top-level ones.
            XmlElement windows = FormManager.Save();
            Global.Instance.MDIParent = null;
            Global.Instance.Closing = true;
            FormManager.CloseAll();
            Global.Instance.Closing = false;
            Assert.Empty(main.MdiChildren);
            FormManager.Load(windows);
            Global.Instance.MDIParent = main;
            // With MDIParent null during load, the gauge opens as a top-level form, not as an MDI
            // child.
            Assert.Single(Application.OpenForms.OfType<frmDigitalGauge>());

            TriggerManager.Clear();
            CloseAll();
        }
    }
}
