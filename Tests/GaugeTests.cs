/*
 * Tests that bind gauge windows to Debug reader meters and check what the gauges show. Each test
 * makes meters with TestApp.DebugMeter, gets gauges from GaugeManager and sets their
 * GaugeSettings. It then feeds ES51964 frames and reads Value, DisplayText or the ranges. CloseAll
 * at the end closes the windows and deletes the meters, so no test sees another's state.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Gauges;
using Infragistics.UltraChart.Resources.Appearance;
using Meters;
using Utils;
using Xunit;
using static MeterReader.Tests.TestApp;

namespace MeterReader.Tests
{
    public class GaugeTests
    {
        [Fact]
        public void DigitalGaugeCombinesTwoMeters()
        {
            Meter m1 = DebugMeter("one"), m2 = DebugMeter("two");
            var gauge = (frmDigitalGauge)GaugeManager.GetGauge(GaugeTypeEnum.DIGITAL);
            gauge.Settings = new GaugeSettings { Meter1Key = m1.Key, Meter2Key = m2.Key, CombineMeters = true, CombineFunction = FunctionEnum.ADD };
            gauge.Show();
            Feed(m1, Frame("0600"));
            // Only the first meter has a reading yet, so the combined value cannot be computed and
            // the gauge shows "NO DATA N/A".
            Assert.Equal("NO DATA N/A", gauge.DisplayText);
            Feed(m2, Frame("0300"));
            // ADD gives 6 + 3 = 9.
            Assert.Equal(9, gauge.Value.Value, 6);
            // With 6 and 3, SUBTRACT gives 3, MULTIPLY gives 18 and DIVIDE gives 2.
            foreach (var c in new[] { (FunctionEnum.SUBTRACT, 3.0), (FunctionEnum.MULTIPLY, 18.0), (FunctionEnum.DIVIDE, 2.0) })
            {
                gauge.Settings.CombineFunction = c.Item1;
                // The second meter's reading is fed again after each change of function, and the
                // assert takes the value that this new reading produces.
                Feed(m2, Frame("0300"));
                Assert.Equal(c.Item2, gauge.Value.Value, 6);
            }
            Feed(m2, Frame("0000"));
            // 6 divided by a zero reading gives no value, and the text "DIV ZERO".
            Assert.Null(gauge.Value);
            Assert.Equal("DIV ZERO", gauge.DisplayText);
            // An overload on the first meter shows "OVERLOAD" even while the second meter still
            // reads zero.
            Feed(m1, Frame("9999", level: '0'));
            Assert.Equal("OVERLOAD", gauge.DisplayText);
            CloseAll();
        }

        [Fact]
        public void OptionsDialogBindsTheChosenMeter()
        {
            Meter m = DebugMeter("chosen");
            Gauge gauge = GaugeManager.GetGauge(GaugeTypeEnum.ANALOG);
            gauge.Show();
            // The dialog work is queued with BeginInvoke, so it runs once ShowOptions below is
            // handling messages; it picks the single open options form, sets the meter and value
            // type, and accepts.
            gauge.BeginInvoke(new MethodInvoker(() =>
            {
                var options = Application.OpenForms.OfType<frmGaugeOptions>().Single();
                Field<ComboBox>(options, "cboMeter1").SelectedValue = m.Key;
                Field<ComboBox>(options, "cboValueType1").SelectedItem = Utils.Enums.ValueTypeEnum.MAXIMUM;
                options.AcceptButton.PerformClick();
            }));
            gauge.ShowOptions();
            // The title joins the gauge type, the meter's name and the chosen value type.
            Assert.Equal("ANALOG chosen MAXIMUM", gauge.Text);
            Feed(m, Frame("0300"));
            Feed(m, Frame("0200"));
            // In MAXIMUM mode the gauge keeps 3, the larger of the readings 3 and 2.
            Assert.Equal(3, gauge.Value.Value, 6);
            CloseAll();
        }

        [Fact]
        public void AnalogAndGraphGaugesFollowAMeter()
        {
            Meter m = DebugMeter("follow");
            var analog = (frmAnalogGauge)GaugeManager.GetGauge(GaugeTypeEnum.ANALOG);
            var graph = (frmGraph)GaugeManager.GetGauge(GaugeTypeEnum.GRAPH);
            foreach (Gauge g in new Gauge[] { analog, graph })
            {
                g.Settings = new GaugeSettings { Meter1Key = m.Key };
                g.Show();
            }
            Feed(m, Frame("0200"));
            Feed(m, Frame("0500"));
            // The readings are pumped through so that both gauges have processed them before the
            // asserts.
            DecoderTests.Pump(100);
            Assert.Equal(5, analog.Value.Value, 6);
            // After readings 2 and 5, the automatic range runs from 0 up to 5, not from 2.
            Assert.Equal(0, analog.RangeMin);
            Assert.Equal(5, analog.RangeMax, 6);
            // With AutoRange off, the range comes at once from MinValue and MaxValue.
            analog.Settings.AutoRange = false;
            analog.Settings.MinValue = -10;
            analog.Settings.MaxValue = 10;
            Assert.Equal(-10, analog.RangeMin);
            Assert.Equal(10, analog.RangeMax);

            var series = (NumericSeries)Field<Infragistics.Win.UltraWinChart.UltraChart>(graph, "uc1").Series[0];
            // The graph's series table has one row for each of the two readings.
            Assert.Equal(2, ((DataTable)series.Data.DataSource).Rows.Count);
            CloseAll();
        }
    }
}
