/*
 * Turns a gauge type into a newly created gauge, building a fresh instance on every call.
 */
namespace Gauges
{
    public static class GaugeManager
    {
        public static Gauge GetGauge(GaugeTypeEnum type)
        {
            switch (type)
            {
                // SCALE gets no gauge and returns null, as does any unlisted value below, so
                // callers must check for null.
                case GaugeTypeEnum.SCALE: 
                    return null; 
                case GaugeTypeEnum.ANALOG :
                    return new frmAnalogGauge();
                case GaugeTypeEnum.DIGITAL :
                    return new frmDigitalGauge();
                case GaugeTypeEnum.GRAPH :
                    return new frmGraph();
                default :
                    return null;
            }
        }

    }
}
