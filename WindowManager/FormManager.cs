/*
 * Saves and restores the layout of the application's common windows (meter log, app log, timer,
 * reset-meters form, virtual meters and gauges) and opens or closes them as a group. The meter
 * log, app log and timer are kept in static fields and recreated on demand once disposed, while
 * the reset-meters, virtual-meter and gauge windows are found through the MDI parent's child list.
 * Save turns the current windows into a "Windows" XML element, and Load reads such an element
 * back, moving existing virtual meters and creating the other windows. All placement goes through
 * Global.Instance.MDIParent, so Load only restores virtual meters once that parent exists.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Gauges;
using Meters;
using CommonForms;
using System.Xml;
using JallaVia;
using DataReader;
using Utils;
using static Utils.Enums;

namespace WindowManager
{
    //A central class to manage forms that are commonly used
    public static class FormManager
    {
        /// <summary>
        /// Init has an empty body; the three tracked forms are created by the static field
        /// initializers below, not here.
        /// </summary>
        public static void Init()
        {
        }

        /// <summary>
        /// Created eagerly by the initializer, but ShowMeterLog, Load and CloseAll all check for
        /// null or disposed before using it, so the field may hold a dead instance between uses.
        /// </summary>
        private static frmMeterLog _meterLog = new frmMeterLog();
        /// <summary>
        /// Shows the single tracked meter log, making a new one if the old form was disposed, which
        /// happens when a modeless form is closed. Calling it twice reuses the same window instead
        /// of opening a second one.
        /// </summary>
        public static void ShowMeterLog()
        {
            if (_meterLog == null || _meterLog.IsDisposed)
            {
                _meterLog = new frmMeterLog();              
            }
            // The form is only made an MDI child when a parent exists; otherwise it opens as a
            // top-level window.
            if (Global.Instance.MDIParent != null) _meterLog.MdiParent = Global.Instance.MDIParent;
            _meterLog.Show();            
        }

        private static frmAppLog _appLog = new frmAppLog();
        /// <summary>
        /// Same reuse-or-recreate pattern as ShowMeterLog, applied to the app log field.
        /// </summary>
        public static void ShowAppLog()
        {
            if (_appLog == null || _appLog.IsDisposed)
            {
                _appLog = new frmAppLog();
            }
            if (Global.Instance.MDIParent != null) _appLog.MdiParent = Global.Instance.MDIParent;
            _appLog.Show();
        }

        private static frmTimer _timer = new frmTimer();
        /// <summary>
        /// Same reuse-or-recreate pattern for the timer window.
        /// </summary>
        public static void ShowTimer()
        {
            if (_timer == null || _timer.IsDisposed) _timer = new frmTimer();
            if (Global.Instance.MDIParent != null) _timer.MdiParent = Global.Instance.MDIParent;
            _timer.Show();
        }

        /// <summary>
        /// Closes windows in three passes: the three tracked forms, then every MDI child, then any
        /// other open form that is not an MDI container. The main MDI parent is therefore left
        /// open. Each Close sits in its own empty catch, so a form that throws while closing does
        /// not stop the rest from being closed.
        /// </summary>
        public static void CloseAll()
        {
            if (_meterLog != null && !_meterLog.IsDisposed)
            {
                try { _meterLog.Close(); }
                catch { }
            }
            if (_appLog != null && !_appLog.IsDisposed)
            {
                try { _appLog.Close(); }
                catch { }
            }
            if (_timer != null && !_timer.IsDisposed)
            {
                try { _timer.Close(); }
                catch { }
            }

            // Closing an MDI child removes it from MdiChildren, but that property returns a fresh
            // array on each call, so iterating it while closing is allowed. Like the Show methods,
            // it checks for a null MDIParent.
            if (Global.Instance.MDIParent != null) foreach (Form frm in Global.Instance.MDIParent.MdiChildren)
            {
                try { if (!frm.IsDisposed) { frm.Close(); } }
                catch { }
            }

            // ToList takes a snapshot because closing a form removes it from
            // Application.OpenForms, and enumerating that live collection while it changes would
            // throw.
            foreach (Form frm in Application.OpenForms.Cast<Form>().ToList())
            {
                // Skipping MDI containers keeps the main window alive; forms already closed in the
                // earlier passes are disposed and are skipped by the IsDisposed check.
                try { if (!frm.IsDisposed && !frm.IsMdiContainer) frm.Close(); }
                catch { }
            }
        }

        /// <summary>
        /// Builds the layout element without attaching it to its XmlDocument, so a caller putting
        /// it into another document has to import it there first. The app log is never written, so
        /// Load never restores it. Example output: &lt;Windows&gt;&lt;MeterLog Left="10" Top="20"
        /// Width="300" Height="200" WindowState="Normal"/&gt;&lt;/Windows&gt;. Numbers and enums
        /// are written with ToString, which produces the names that Enum.Parse reads back in Load.
        /// </summary>
        public static XmlElement Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Windows");
            // The meter log and the timer are saved only while visible.
            if (_meterLog != null && !_meterLog.IsDisposed && _meterLog.Visible)
            {
                XmlElement elem = doc.CreateElement("MeterLog");
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Left", _meterLog.Left.ToString()));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Top", _meterLog.Top.ToString()));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Width", _meterLog.Width.ToString()));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Height", _meterLog.Height.ToString()));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "WindowState", _meterLog.WindowState.ToString()));

                root.AppendChild(elem);
            }
            if (_timer != null && !_timer.IsDisposed && _timer.Visible)
            {
                XmlElement elem = doc.CreateElement("Timer");
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Left", _timer.Left.ToString()));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Top", _timer.Top.ToString()));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Width", _timer.Width.ToString()));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Height", _timer.Height.ToString()));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "WindowState", _timer.WindowState.ToString()));

                root.AppendChild(elem);
            }
            // Virtual meters and gauges are saved whether or not they are visible, unlike the
            // meter log, timer and reset-meters form.
            if (Global.Instance.MDIParent != null && !Global.Instance.MDIParent.IsDisposed)
            {
                foreach (Form frm in Global.Instance.MDIParent.MdiChildren)
                {
                    // A virtual meter saves its position and meter settings but not its size, and
                    // Load restores only position and state for it.
                    if (frm is frmVirtual)
                    {
                        frmVirtual meter = frm as frmVirtual;
                        XmlElement elem = doc.CreateElement("VirtualMeter");
                        // Key is what Load uses to match this entry to an open frmVirtual, so an
                        // entry whose meter has a different or empty key cannot be restored.
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Top",
                            meter.Top.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Left",
                            meter.Left.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "WindowState",
                            meter.WindowState.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Min",
                            meter.VirtualMeter.Min.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Max",
                            meter.VirtualMeter.Max.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Mode",
                            meter.VirtualMeter.Mode.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "FreqMode",
                            meter.VirtualMeter.FreqMode.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "VoltageType",
                            meter.VirtualMeter.VoltageType.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "IsRandom",
                            meter.VirtualMeter.IsRandom.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "TrackValue",
                            meter.TrackValue.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Key",
                            meter.VirtualMeter.Key));

                        root.AppendChild(elem);
                    }
                    else if (frm is Gauge)
                    {
                        // Each gauge writes its type, geometry and every Settings value; Load
                        // needs Type to obtain the right gauge kind before applying the rest.
                        Gauge gauge = frm as Gauge;
                        XmlElement elem = doc.CreateElement("Gauge");
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Type", gauge.Type.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "AutoRange", gauge.Settings.AutoRange.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "CombineFunction", gauge.Settings.CombineFunction.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "CombineMeters", gauge.Settings.CombineMeters.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "MajorTick", gauge.Settings.MajorTick.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "MaxValue", gauge.Settings.MaxValue.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Meter1Key", gauge.Settings.Meter1Key));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Meter1ValueType", gauge.Settings.Meter1ValueType.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Meter2Key", gauge.Settings.Meter2Key));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Meter2ValueType", gauge.Settings.Meter2ValueType.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "MinValue", gauge.Settings.MinValue.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "MinorTick", gauge.Settings.MinorTick.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "ShowMax", gauge.Settings.ShowMax.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "ShowMin", gauge.Settings.ShowMin.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Symbol", gauge.Settings.Symbol));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "TickFrequency", gauge.Settings.TickFrequency.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Top", gauge.Top.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Left", gauge.Left.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Height", gauge.Height.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Width", gauge.Width.ToString()));
                        elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "GraphType", gauge.Settings.GraphType.ToString()));

                        root.AppendChild(elem);
                    }
                    else if (frm is frmResetMeters)
                    {
                        // The reset-meters form is not kept in a field, so it is found here among
                        // the MDI children and saved only while visible.
                        if (frm.Visible)
                        {
                            XmlElement elem = doc.CreateElement("ResetMeters");
                            elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Left", frm.Left.ToString()));
                            elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Top", frm.Top.ToString()));
                            elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Width", frm.Width.ToString()));
                            elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Height", frm.Height.ToString()));
                            elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "WindowState", frm.WindowState.ToString()));

                            root.AppendChild(elem);
                        }
                    }
                }
            }

            return root;
        }

        /// <summary>
        /// Restores windows in a fixed order: meter log, timer, reset-meters, virtual meters, then
        /// gauges. Attributes are parsed with Int32, Double, Boolean and Enum.Parse, so a malformed
        /// value throws and stops the rest of the load. When nothing throws, it returns true.
        /// </summary>
        public static bool Load(XmlNode root)
        {
            // SelectSingleNode only looks at direct children of root, matching the flat layout
            // Save writes; only the first MeterLog element is used.
            XmlNode logItem = root.SelectSingleNode("MeterLog");
            if (logItem != null)
            {
                // Reuses the live meter log if one exists, so loading moves an open window instead
                // of opening a duplicate.
                if (_meterLog == null || _meterLog.IsDisposed) _meterLog = new frmMeterLog();
                // Manual start position keeps Show from replacing the Top and Left set below with
                // the default placement.
                _meterLog.StartPosition = FormStartPosition.Manual;
                // Assigned without a null check, so with no MDI parent the form stays or becomes a
                // top-level window.
                _meterLog.MdiParent = Global.Instance.MDIParent;
                // Each missing attribute falls back to the form's current value, so a partial
                // entry keeps the rest of the geometry unchanged.
                _meterLog.Top = Int32.Parse(XmlUtils.GetAttribute(logItem, "Top", _meterLog.Top.ToString()));
                _meterLog.Left = Int32.Parse(XmlUtils.GetAttribute(logItem, "Left", _meterLog.Left.ToString()));
                _meterLog.Width = Int32.Parse(XmlUtils.GetAttribute(logItem, "Width", _meterLog.Width.ToString()));
                _meterLog.Height = Int32.Parse(XmlUtils.GetAttribute(logItem, "Height", _meterLog.Height.ToString()));
                _meterLog.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState),
                    XmlUtils.GetAttribute(logItem, "WindowState", _meterLog.WindowState.ToString()));
                _meterLog.Show();
            }
            XmlNode timerItem = root.SelectSingleNode("Timer");
            if (timerItem != null)
            {
                // Same restore steps as the meter log, applied to the timer field.
                if (_timer == null || _timer.IsDisposed) _timer = new frmTimer();
                _timer.StartPosition = FormStartPosition.Manual;
                _timer.MdiParent = Global.Instance.MDIParent;
                _timer.Top = Int32.Parse(XmlUtils.GetAttribute(timerItem, "Top", _timer.Top.ToString()));
                _timer.Left = Int32.Parse(XmlUtils.GetAttribute(timerItem, "Left", _timer.Left.ToString()));
                _timer.Width = Int32.Parse(XmlUtils.GetAttribute(timerItem, "Width", _timer.Width.ToString()));
                _timer.Height = Int32.Parse(XmlUtils.GetAttribute(timerItem, "Height", _timer.Height.ToString()));
                _timer.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState),
                    XmlUtils.GetAttribute(timerItem, "WindowState", _timer.WindowState.ToString()));
                _timer.Show();

            }
            XmlNode resetItem = root.SelectSingleNode("ResetMeters");
            if (resetItem != null)
            {
                // A new reset-meters form is created for the entry, since it is not tracked in a
                // field like the meter log and timer.
                frmResetMeters resetMeters = new frmResetMeters();
                resetMeters.StartPosition = FormStartPosition.Manual;
                resetMeters.MdiParent = Global.Instance.MDIParent;
                resetMeters.Top = Int32.Parse(XmlUtils.GetAttribute(resetItem, "Top", resetMeters.Top.ToString()));
                resetMeters.Left = Int32.Parse(XmlUtils.GetAttribute(resetItem, "Left", resetMeters.Left.ToString()));
                resetMeters.Width = Int32.Parse(XmlUtils.GetAttribute(resetItem, "Width", resetMeters.Width.ToString()));
                resetMeters.Height = Int32.Parse(XmlUtils.GetAttribute(resetItem, "Height", resetMeters.Height.ToString()));
                resetMeters.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState),
                    XmlUtils.GetAttribute(resetItem, "WindowState", resetMeters.WindowState.ToString()));
                resetMeters.Show();
            }

            XmlNodeList virtualItems = root.SelectNodes("VirtualMeter");
            if (virtualItems != null && virtualItems.Count > 0)
            {
                foreach (XmlNode virtualItem in virtualItems)
                {
                    // An entry without a Key is skipped, because the key is the only way to find
                    // its window.
                    string key = XmlUtils.GetAttribute(virtualItem, "Key", "");
                    if (!String.IsNullOrEmpty(key))
                    {
                        // A saved VirtualMeter entry only updates a meter window that is already
                        // open with the same Key. Entries with no matching window are ignored, so
                        // meters must be created before Load runs, and under an MDI parent.
                        frmVirtual virtualMeter = Global.Instance.MDIParent?.MdiChildren.FirstOrDefault(
                            frm => frm is frmVirtual && (frm as frmVirtual).VirtualMeter.Key == key) as frmVirtual;
                        if (virtualMeter != null)
                        {
                            // Missing Top, Left, Min and Max fall back to 0, not to the window's
                            // current values as the meter log and timer do.
                            virtualMeter.Top = Int32.Parse(XmlUtils.GetAttribute(virtualItem, "Top", "0"));
                            virtualMeter.Left = Int32.Parse(XmlUtils.GetAttribute(virtualItem, "Left", "0"));
                            virtualMeter.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState),
                                XmlUtils.GetAttribute(virtualItem, "WindowState"));
                            virtualMeter.VirtualMeter.Min = Double.Parse(XmlUtils.GetAttribute(virtualItem, "Min", "0"));
                            virtualMeter.VirtualMeter.Max = Double.Parse(XmlUtils.GetAttribute(virtualItem, "Max", "0"));
                            virtualMeter.VirtualMeter.Mode = (ModeEnum)Enum.Parse(typeof(ModeEnum),
                                XmlUtils.GetAttribute(virtualItem, "Mode"));
                            // TrackValue, IsRandom, Mode and WindowState have no default here, so
                            // their attributes are expected in every entry.
                            virtualMeter.TrackValue = Int32.Parse(XmlUtils.GetAttribute(virtualItem, "TrackValue"));
                            virtualMeter.VirtualMeter.IsRandom = Boolean.Parse(XmlUtils.GetAttribute(virtualItem, "IsRandom"));
                            // FreqMode and VoltageType fall back to NotSet and DC when the
                            // attribute is absent, so older layouts without these attributes still
                            // load.
                            virtualMeter.VirtualMeter.FreqMode = (FreqModeEnum)Enum.Parse(typeof(FreqModeEnum),
                                XmlUtils.GetAttribute(virtualItem, "FreqMode", FreqModeEnum.NotSet.ToString()));
                            virtualMeter.VirtualMeter.VoltageType = (VoltageTypeEnum)Enum.Parse(typeof(VoltageTypeEnum),
                                XmlUtils.GetAttribute(virtualItem, "VoltageType", VoltageTypeEnum.DC.ToString()));

                            // Called once after every field is assigned, so the meter's controls
                            // are refreshed from the complete restored state.
                            virtualMeter.UpdateControls();
                        }
                    }
                }
            }
            XmlNodeList gaugeItems = root.SelectNodes("Gauge");
            if (gaugeItems != null && gaugeItems.Count > 0)
            {
                foreach (XmlNode gaugeItem in gaugeItems)
                {
                    // The gauge type is parsed first because it decides which Gauge GaugeManager
                    // returns; a missing or unknown Type throws.
                    GaugeTypeEnum gaugeType = (GaugeTypeEnum)Enum.Parse(typeof(GaugeTypeEnum),
                        XmlUtils.GetAttribute(gaugeItem, "Type"));
                    Gauge gauge = GaugeManager.GetGauge(gaugeType);
                    gauge.StartPosition = FormStartPosition.Manual;
                    // Top and Left default to 0, while Height and Width keep the gauge's current
                    // size when absent.
                    gauge.Top = Int32.Parse(XmlUtils.GetAttribute(gaugeItem, "Top", "0"));
                    gauge.Left = Int32.Parse(XmlUtils.GetAttribute(gaugeItem, "Left", "0"));
                    gauge.Height = Int32.Parse(XmlUtils.GetAttribute(gaugeItem, "Height", gauge.Height.ToString()));
                    gauge.Width = Int32.Parse(XmlUtils.GetAttribute(gaugeItem, "Width", gauge.Width.ToString()));
                    // Meter keys are copied as strings, with no check here that a meter with that
                    // key exists.
                    gauge.Settings.Meter1Key = XmlUtils.GetAttribute(gaugeItem, "Meter1Key");
                    gauge.Settings.Meter2Key = XmlUtils.GetAttribute(gaugeItem, "Meter2Key");
                    gauge.Settings.Meter1ValueType = (ValueTypeEnum)Enum.Parse(typeof(ValueTypeEnum),
                        XmlUtils.GetAttribute(gaugeItem, "Meter1ValueType"));
                    gauge.Settings.Meter2ValueType = (ValueTypeEnum)Enum.Parse(typeof(ValueTypeEnum),
                        XmlUtils.GetAttribute(gaugeItem, "Meter2ValueType"));
                    gauge.Settings.AutoRange = Boolean.Parse(XmlUtils.GetAttribute(gaugeItem, "AutoRange"));
                    gauge.Settings.CombineFunction = (FunctionEnum)Enum.Parse(typeof(FunctionEnum),
                        XmlUtils.GetAttribute(gaugeItem, "CombineFunction"));
                    gauge.Settings.CombineMeters = Boolean.Parse(XmlUtils.GetAttribute(gaugeItem, "CombineMeters"));
                    gauge.Settings.MajorTick = Int32.Parse(XmlUtils.GetAttribute(gaugeItem, "MajorTick"));
                    // The defaults here (0 for the range, 1 for MinorTick and TickFrequency, false
                    // for ShowMax and ShowMin, bar graph) let entries missing these attributes
                    // still load.
                    gauge.Settings.MaxValue = Double.Parse(XmlUtils.GetAttribute(gaugeItem, "MaxValue", "0"));
                    gauge.Settings.MinValue = Double.Parse(XmlUtils.GetAttribute(gaugeItem, "MinValue", "0"));
                    gauge.Settings.MinorTick = Int32.Parse(XmlUtils.GetAttribute(gaugeItem, "MinorTick", "1"));
                    gauge.Settings.ShowMax = Boolean.Parse(XmlUtils.GetAttribute(gaugeItem, "ShowMax", "false"));
                    gauge.Settings.ShowMin = Boolean.Parse(XmlUtils.GetAttribute(gaugeItem, "ShowMin", "false"));
                    gauge.Settings.Symbol = XmlUtils.GetAttribute(gaugeItem, "Symbol");
                    gauge.Settings.TickFrequency = Int32.Parse(XmlUtils.GetAttribute(gaugeItem, "TickFrequency", "1"));
                    gauge.Settings.GraphType = (GraphTypeEnum)Enum.Parse(typeof(GraphTypeEnum),
                        XmlUtils.GetAttribute(gaugeItem, "GraphType", GraphTypeEnum.BAR_GRAPH.ToString()));

                    // Reload runs only after every setting is assigned, so the gauge sees the
                    // whole restored configuration at once.
                    gauge.Reload();
                    // The MDI parent is attached after Reload and just before Show, and is set
                    // even when it is null.
                    gauge.MdiParent = Global.Instance.MDIParent;
                    gauge.Show();
                }
            }

            // There is no false path in this method; failures surface as exceptions from the parse
            // calls instead.
            return true;
        }
    }
}
