using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Resources;
using System;
using System.Collections;

namespace Gauges
{
    /// <summary>
    /// Provides renderer for ultrachart axis label content
    /// </summary>
    public class MyXRenderer : IRenderLabel
    {
        /// <summary>
        /// Displays customised Label for UltraChart
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public string ToString(Hashtable context)
        {
            // The item label must parse as a date and time, otherwise Parse throws. Output is a
            // 12-hour clock time, so 14:05:09 shows as 02:05:09 PM.
            DateTime dt = DateTime.Parse(context["ITEM_LABEL"].ToString());
            return string.Format("{0:hh:mm:ss tt}", dt);
        }
    }

}
