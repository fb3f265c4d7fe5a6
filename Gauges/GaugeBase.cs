/*
 * A concrete gauge whose overrides all do nothing and whose Type is the enum's default value, so
 * the meter binding and event handling in Gauge run without drawing anything.
 */
namespace Gauges
{
    public class GaugeBase : Gauge
    {
        public override void ResetMin()
        {
        }

        public override void ResetMax()
        {
        }

        public override GaugeTypeEnum Type
        {
            get { return default(GaugeTypeEnum); }
        }

        protected override void GaugeValue(string DisplayValue)
        {
        }

        protected override void GaugeText(string Text)
        {
        }

        protected override void ReloadSettings()
        {
        }

        protected override void Reset()
        {
        }
    }
}
