using static Utils.Enums;

namespace Gauges
{
    public enum GaugeTypeEnum { ANALOG, DIGITAL, GRAPH, SCALE }
    public enum GraphTypeEnum { BAR_GRAPH, LINE_GRAPH, AREA_GRAPH, SPLINE_GRAPH }
    public enum FunctionEnum { ADD, SUBTRACT, MULTIPLY, DIVIDE }

    /// <summary>
    /// What a gauge shows: the meters and value types it reads, how two meters combine, and the
    /// scale it draws. Saved with the gauge in the workspace.
    /// </summary>
    public class GaugeSettings
    {
        public string Meter1Key { get; set; }
        public string Meter2Key { get; set; }
        public ValueTypeEnum Meter1ValueType { get; set; }
        public ValueTypeEnum Meter2ValueType { get; set; }
        public bool CombineMeters { get; set; }
        public FunctionEnum CombineFunction { get; set; }
        public string Symbol { get; set; }
        public bool AutoRange { get; set; } = true;
        public double? MinValue { get; set; }
        public double? MaxValue { get; set; }
        public int MajorTick { get; set; } = 10;
        public int MinorTick { get; set; } = 1;
        public int TickFrequency { get; set; } = 1;
        public bool ShowMin { get; set; }
        public bool ShowMax { get; set; }
        public GraphTypeEnum GraphType { get; set; }
    }
}
