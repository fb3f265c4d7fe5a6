using Infragistics.UltraChart.Resources;
using System.Collections;
using Utils;

namespace Gauges
{
    /// <summary>
    /// Provides renderer for ultragauge label content
    /// </summary>
    public class MyLabelRenderer : IRenderLabel
    {
        /// <summary>
        /// Displays customised Label for UltraGauge
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public string ToString(Hashtable context)
        {
            // The value and unit come from the chart's label context keys; the casts throw if an
            // entry is missing or of another type. Up to four decimals are kept, so 12.50000 shows
            // as 12.5 followed by its unit.
            double value = (double)context["DATA_VALUE"];
            string unit = (string)context["SERIES_LABEL"];
            return string.Format("{0}{1}", Helper.FormatValueOnly(value, "{0:0.####}"), Helper.FormatUnit(value, unit, ""));
        }
    }
}
