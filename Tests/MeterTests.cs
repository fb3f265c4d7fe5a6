/*
 * Tests of Meter and MeterManager: reading statistics, starting all meters through the main menu,
 * the add/edit dialog, and the reset window. Meters are Debug readers fed with ES51964 frames
 * through TestApp. MeterManager and Global.Instance are static and shared, so each test deletes
 * its meters and removes its handlers.
 */
using System.Linq;
using System.Windows.Forms;
using DataReader;
using Meters;
using Xunit;
using static MeterReader.Tests.TestApp;
using static Utils.Enums;

namespace MeterReader.Tests
{
    public class MeterTests
    {
        [Fact]
        public void ReadingsKeepStatisticsUntilModeChangeOrReset()
        {
            Meter m = DebugMeter("stats");
            // Smoothing over 2 samples makes SMOOTHED the mean of the last two readings.
            m.SmoothSamples = 2;
            int updates = 0;
            m.OnUpdateEvent += s => updates++;
            Feed(m, Frame("1000"));
            Feed(m, Frame("1200"));
            Feed(m, Frame("1100"));
            Assert.Equal(3, updates);
            // The readings are 10, 12 and 11: the value is 11, the min 10, the max 12, the average
            // (10+12+11)/3 = 11, SMOOTHED (12+11)/2 = 11.5, and DELTA reads 1 after the step from
            // 12 to 11.
            Assert.Equal(11, m.Value, 6);
            Assert.Equal(10, m.GetValue(ValueTypeEnum.MINIMUM).Value, 6);
            Assert.Equal(12, m.GetValue(ValueTypeEnum.MAXIMUM).Value, 6);
            Assert.Equal(11, m.GetValue(ValueTypeEnum.AVERAGE).Value, 6);
            Assert.Equal(11.5, m.GetValue(ValueTypeEnum.SMOOTHED).Value, 6);
            Assert.Equal(1, m.GetValue(ValueTypeEnum.DELTA).Value, 6);

            // An overload leaves the statistics alone.
            Feed(m, Frame("9999", level: '0'));
            Assert.Equal(LevelEnum.Overload, m.Level);
            // In overload, the formatted text is "Overload" instead of a number.
            Assert.Equal("Overload", m.GetFormattedValue(m.Value));
            Assert.Equal(12, m.Max.Value, 6);

            // A new mode starts the statistics over.
            bool modeChanged = false;
            m.OnModeChangeEvent += s => modeChanged = true;
            // Range '3' switches the meter to resistance, and the change of mode raises the event.
            Feed(m, Frame("0470", '3'));
            Assert.True(modeChanged);
            Assert.Equal(ModeEnum.Resistance, m.Mode);
            // The statistics start again from the one resistance reading, so both the min and the
            // average are 470.
            Assert.Equal(470, m.Min.Value, 6);
            Assert.Equal(470, m.Average, 6);

            m.ResetMin();
            // ResetMin clears only the minimum, and it reads as null.
            Assert.Null(m.GetValue(ValueTypeEnum.MINIMUM));
            m.Stop();
            // The meter is stopped, so this reading is ignored and the value stays 470.
            Feed(m, Frame("0500", '3'));
            Assert.Equal(470, m.Value, 6);
            DeleteMeters();
        }

        [Fact]
        public void StartMetersGoesOnPastAMeterThatFailsToOpen()
        {
            // Main creates the shared main window, whose menu starts the meters.
            var main = Main;
            var log = new System.Collections.Generic.List<string>();
            Utils.Global.LogEvent onLog = (s, message) => log.Add(message);
            Utils.Global.Instance.OnLogEvent += onLog;
            // Empty port and speed 0: this meter cannot open, and its error is logged.
            var noPort = new Meter("Uni-T UT70B", "", 0, "NoPort");
            MeterManager.Add(noPort);
            var debug = new Meter("Debug Reader", "", 0, "Dbg");
            MeterManager.Add(debug);
            ((ToolStripMenuItem)main.MainMenuStrip.Items[1]).DropDownItems[1].PerformClick();
            Assert.False(noPort.IsRunning);
            Assert.True(debug.IsRunning);
            Assert.Contains(log, l => l.StartsWith("Error: NoPort:Com Port or Baud Rate not set"));
            // A second try reports its error once more, not once for each try.
            ((ToolStripMenuItem)main.MainMenuStrip.Items[1]).DropDownItems[1].PerformClick();
            // Two clicks give exactly two copies of the error line.
            Assert.Equal(2, log.Count(l => l.StartsWith("Error: NoPort:Com Port or Baud Rate not set")));
            // The log handler is removed because Global.Instance outlives this test.
            Utils.Global.Instance.OnLogEvent -= onLog;
            CloseAll();
        }

        [Fact]
        public void MetersAreAddedEditedAndDeleted()
        {
            Meter added = null, deleted = null;
            MeterManager.MeterAddedEvent onAdd = (s, x) => added = x;
            MeterManager.MeterDeletedEvent onDelete = (s, x) => deleted = x;
            MeterManager.OnMeterAddedEvent += onAdd;
            MeterManager.OnMeterDeletedEvent += onDelete;

            var add = new frmEditMeter { Mode = frmEditMeter.ModeEnum.ADD };
            add.Show();
            Field<TextBox>(add, "txtName").Text = "bench";
            Field<ComboBox>(add, "cboModel").SelectedItem = "Uni-T UT61E";
            Field<ComboBox>(add, "cboPort").Text = "/dev/ttyS9";
            // The dialog is filled through its private controls and accepted like a user would do
            // it.
            add.AcceptButton.PerformClick();
            Assert.Equal(DialogResult.OK, add.DialogResult);
            Meter m = MeterManager.List().Single();
            Assert.Same(m, added);
            // 19200 was not typed in, so the dialog supplied the speed.
            Assert.Equal("bench - Uni-T UT61E on /dev/ttyS9 @ 19200", m.ToString());
            add.Dispose();

            var edit = new frmEditMeter { Mode = frmEditMeter.ModeEnum.EDIT, Meter = m };
            edit.Show();
            Field<ComboBox>(edit, "cboModel").SelectedItem = "Virtual";
            // Switching the model to Virtual keeps the same Meter object under the same key.
            edit.AcceptButton.PerformClick();
            Assert.True(m.IsVirtual);
            Assert.Same(m, MeterManager.Get(m.Key));
            edit.Dispose();

            // Delete raises the deleted event with that meter, and after it the key finds nothing.
            MeterManager.Delete(m.Key);
            Assert.Same(m, deleted);
            Assert.Null(MeterManager.Get(m.Key));
            MeterManager.OnMeterAddedEvent -= onAdd;
            MeterManager.OnMeterDeletedEvent -= onDelete;
        }

        [Fact]
        public void ResetWindowResetsTheSelectedMeters()
        {
            Meter m = DebugMeter("reset");
            Feed(m, Frame("1000"));
            var form = new frmResetMeters();
            form.Show();
            var grid = Field<DataGridView>(form, "grdMeters");
            Assert.Equal("reset", grid.Rows[0].Cells["colName"].Value);
            grid.Rows[0].Selected = true;
            // Only the selected row's meter is reset; after that the min and max are null and the
            // average is 0.
            Click(form, "btnResetAll");
            Assert.Null(m.Min);
            Assert.Null(m.Max);
            Assert.Equal(0, m.Average);
            form.Close();
            DeleteMeters();
        }
    }
}
