/*
 * Evaluates a named set of conditions against meter readings and raises events when the set trips
 * or resets, and loads and saves that set with its alerts as XML. CheckTriggers passes one Meter
 * to each condition: a condition answers null when the reading is not for it, false to reset the
 * trigger, or true to add to the message. The trigger trips only when no answer is false and at
 * least one is true. The _Tripped latch makes OnTriggerTripped fire once per trip until a reset
 * clears it. Changed combines the trigger's own edit flag with the flags of its conditions and
 * alerts, and Load clears the flags so a freshly read trigger reports no change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using Meters;
using JallaVia;
using Utils;

namespace Triggers
{
    [Serializable]
    public class Trigger
    {
        #region Private Fields

        /// <summary>
        /// Set only by trigger-level edits and by adding or removing members; the Changed property
        /// also folds in each child's own flag.
        /// </summary>
        private bool _Changed;
        private string _Name;
        private bool _Enabled;
        /// <summary>
        /// Latch that stops OnTriggerTripped from firing on every matching reading; only
        /// ResetTrigger clears it.
        /// </summary>
        private bool _Tripped = false;
        /// <summary>
        /// Holds the distinct meter keys of the current conditions and is rebuilt from scratch
        /// whenever conditions change.
        /// </summary>
        private HashSet<string> _MeterKeys = new HashSet<string>();
        private readonly HashSet<TriggerCondition> _conditions = new HashSet<TriggerCondition>();
        private readonly HashSet<TriggerAlert> _alerts = new HashSet<TriggerAlert>();
        /// <summary>
        /// The two sets have separate locks, so adding an alert never waits on a condition
        /// snapshot.
        /// </summary>
        private readonly object _conditionLock = new object();
        private readonly object _alertLock = new object();

        #endregion

        #region Events / Delegates

        public delegate void TriggerTripped(object sender);

        public delegate void TriggerReset(object sender);

        public delegate void AlertAbort(object sender, TriggerAlert alert);

        public event TriggerTripped OnTriggerTripped;
        public event TriggerReset OnTriggerReset;
        public event AlertAbort OnAlertAbort;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gives true if any condition or alert reports Changed, otherwise the trigger's own flag,
        /// so editing a child object directly still marks the trigger dirty.
        /// </summary>
        public bool Changed
        {
            get
            {
                foreach (var condition in _conditions)
                {
                    if (condition.Changed) return true;
                }
                foreach (var alert in _alerts)
                {
                    if (alert.Changed) return true;
                }
                return _Changed;
            }
        }

        public string Name
        {
            get { return _Name; }
            // The flag is raised only when the name really differs, so assigning the same name
            // again leaves a clean trigger clean.
            set
            {
                if (_Name != value)
                    _Changed = true;
                _Name = value;
            }
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled != value)
                    _Changed = true;
                _Enabled = value;
            }
        }

        public string TriggerMessage { get; set; }

        /// <summary>
        /// Returns a new array, so adding to or removing from it leaves the set untouched, but its
        /// elements are the same TriggerAlert objects the trigger holds.
        /// </summary>
        public TriggerAlert[] Alerts
        {
            get { return _alerts.ToArray(); }
        }

        public TriggerCondition[] Conditions
        {
            get { lock (_conditionLock) return _conditions.ToArray(); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// TriggerCondition does not override equality, so the set compares by reference and adding
        /// the same instance twice keeps one entry. UpdateMeterKeys runs after the lock is released
        /// and takes its own snapshot through Conditions.
        /// </summary>
        public void AddCondition(TriggerCondition condition)
        {
            lock (_conditionLock)
            {
                _conditions.Add(condition);
            }
            UpdateMeterKeys();
            _Changed = true;
        }

        public void DeleteCondition(TriggerCondition condition)
        {
            lock(_conditionLock)
            {
                _conditions.Remove(condition);
            }
            UpdateMeterKeys();
            _Changed = true;
        }

        public void AddAlert(TriggerAlert alert)
        {
            lock (_alertLock)
            {
                _alerts.Add(alert);
            }
            _Changed = true;
        }

        /// <summary>
        /// OnAlertAbort runs before removal, so handlers can still find the alert in Alerts. The
        /// event is raised even when the alert is not in the set.
        /// </summary>
        public void DeleteAlert(TriggerAlert alert)
        {
            if (OnAlertAbort != null)
                OnAlertAbort.Invoke(this,alert);
            lock (_alertLock)
            {
                _alerts.Remove(alert);
            }
            _Changed = true;
        }

        /// <summary>
        /// For example, with condition A on meter "x" and B on meter "y", a reading from "x" gets
        /// null from B, which is skipped. If A is true, its text goes into TriggerMessage and the
        /// trigger trips. If A is false, the trigger resets at once and the remaining conditions
        /// are not asked this call, so their stored last values do not advance. If every answer is
        /// null, nothing is raised, but TriggerMessage is still left empty.
        /// </summary>
        public void CheckTriggers(Meter m)
        {
            bool triggered = false;
            TriggerMessage = string.Empty;
            // While the trigger is disabled, every reading raises OnTriggerReset again.
            if (!Enabled)
            {
                ResetTrigger();
                return;
            }
            // The loop walks a copy taken under _conditionLock, so a condition may be added or
            // deleted while this runs.
            foreach ( var condition in Conditions )
            {
                bool? trig = condition.IsTriggered(m);
                if ( trig == null ) continue;
                if ( trig == false )
                {
                    ResetTrigger();
                    return;
                }
                // Adds one line per true condition, using TriggerCondition.ToString as the text.
                TriggerMessage += String.Format("{0}\n", condition);
                triggered = true;
            }
            if ( triggered ) TripTrigger();
        }

        /// <summary>
        /// Replaces the whole contents from a Trigger element. The sets are cleared directly,
        /// without locks and without OnAlertAbort. A condition or alert whose attribute fails to
        /// parse, such as a Mode that is not an enum name or a Max that is not a number, is skipped
        /// alone and the rest still load. The result is empty on full success, otherwise one line
        /// for failed alerts followed by one for failed conditions.
        /// </summary>
        public string Load(XmlNode trigger)
        {
            string errStr = string.Empty;
            bool failConditions = false;
            bool failAlerts = false;
            _alerts.Clear();
            _conditions.Clear();
            Name = XmlUtils.GetAttribute(trigger, "Name");
            // Boolean.TrueString is passed as the fallback for a missing Enabled attribute.
            Enabled = Boolean.Parse(XmlUtils.GetAttribute(trigger, "Enabled", Boolean.TrueString));
            var conditions = trigger.SelectNodes("Conditions/Condition");
            if (conditions != null && conditions.Count > 0)
                foreach (XmlNode i in conditions)
                {
                    try
                    {
                        var tc = new TriggerCondition();
                        tc.Mode = (TriggerCondition.ModeEnum)Enum.Parse(typeof(TriggerCondition.ModeEnum), XmlUtils.GetAttribute(i, "Mode"));
                        tc.DeltaMode = (TriggerCondition.DeltaModeEnum)Enum.Parse(typeof(TriggerCondition.DeltaModeEnum), XmlUtils.GetAttribute(i, "DeltaMode"));
                        tc.ValueType = (Enums.ValueTypeEnum)Enum.Parse(typeof(Enums.ValueTypeEnum), XmlUtils.GetAttribute(i, "ValueType"));
                        tc.Max = Double.Parse(XmlUtils.GetAttribute(i, "Max"));
                        tc.Min = Double.Parse(XmlUtils.GetAttribute(i, "Min"));
                        tc.Value = Double.Parse(XmlUtils.GetAttribute(i, "Value"));
                        tc.MeterKey = XmlUtils.GetAttribute(i, "MeterKey");
                        // Clearing the child flag keeps a loaded condition from making Changed
                        // true.
                        tc.Changed = false;
                        AddCondition(tc);
                    }
                    catch (Exception)
                    {
                        failConditions = true;
                    }
                }
            var alerts = trigger.SelectNodes("Alerts/Alert");
            if (alerts != null && alerts.Count > 0)
                foreach (XmlNode alert in alerts)
                {
                    try
                    {
                        var a = new TriggerAlert();
                        a.Mode = (TriggerAlert.ModeEnum)Enum.Parse(typeof(TriggerAlert.ModeEnum),XmlUtils.GetAttribute(alert,"Mode"));
                        a.SoundFile = XmlUtils.GetAttribute(alert, "SoundFile");
                        a.StartFreq = Double.Parse(XmlUtils.GetAttribute(alert, "StartFreq"));
                        a.EndFreq = Double.Parse(XmlUtils.GetAttribute(alert, "EndFreq"));
                        a.Loop = Boolean.Parse(XmlUtils.GetAttribute(alert, "Loop"));
                        a.Changed = false;
                        // The colour is stored as a signed ARGB integer, the same form Save writes
                        // with ToArgb, and red's ARGB value is given as the fallback.
                        a.AlertColor = Color.FromArgb(Int32.Parse(XmlUtils.GetAttribute(alert, "AlertColor",Color.Red.ToArgb().ToString()
                            )));
                        a.CustomMessage = XmlUtils.GetAttribute(alert, "CustomMessage");
                        AddAlert(a);
                    }
                    catch (Exception)
                    {
                        failAlerts = true;
                    }
                }
            // Must come after the AddCondition and AddAlert calls, since each of them sets
            // _Changed to true.
            _Changed = false;
            if ( failAlerts ) errStr += String.Format("Some Alerts failed to load for Trigger {0}\n", Name);
            if ( failConditions ) errStr += String.Format("Some Conditions failed to load for Trigger {0}\n",Name);
            return errStr;
        }

        /// <summary>
        /// The element is owned by a new XmlDocument created here, so a caller placing it in
        /// another document must import it first. Conditions are written before Alerts, and Load
        /// selects each group by path, so the order does not matter when reading back. PlayFreq and
        /// Delete are not written.
        /// </summary>
        public XmlElement Save()
        {
            var xd = new XmlDocument();
            XmlElement retVal = xd.CreateElement("Trigger");
            retVal.Attributes.Append(XmlUtils.CreateAttribute(xd, "Enabled", Enabled.ToString()));
            retVal.Attributes.Append(XmlUtils.CreateAttribute(xd, "Name", Name));
            XmlElement alerts = xd.CreateElement("Alerts");
            foreach (var alert in _alerts)
            {
                var a = xd.CreateElement("Alert");
                a.Attributes.Append(XmlUtils.CreateAttribute(xd,"Mode",alert.Mode.ToString()));
                a.Attributes.Append(XmlUtils.CreateAttribute(xd,"SoundFile",alert.SoundFile));
                a.Attributes.Append(XmlUtils.CreateAttribute(xd,"StartFreq",alert.StartFreq.ToString()));
                a.Attributes.Append(XmlUtils.CreateAttribute(xd,"EndFreq",alert.EndFreq.ToString() ));
                a.Attributes.Append(XmlUtils.CreateAttribute(xd,"Loop",alert.Loop.ToString() ));
                a.Attributes.Append(XmlUtils.CreateAttribute(xd,"CustomMessage", alert.CustomMessage));
                a.Attributes.Append(XmlUtils.CreateAttribute(xd, "AlertColor", alert.AlertColor.ToArgb().ToString()));
                alerts.AppendChild(a);
            }
            XmlElement conditions = xd.CreateElement("Conditions");
            foreach (var condition in _conditions)
            {
                var c = xd.CreateElement("Condition");
                c.Attributes.Append(XmlUtils.CreateAttribute(xd, "DeltaMode",condition.DeltaMode.ToString()));
                c.Attributes.Append(XmlUtils.CreateAttribute(xd,"Max",condition.Max.ToString()));
                c.Attributes.Append(XmlUtils.CreateAttribute(xd,"Min",condition.Min.ToString()));
                c.Attributes.Append(XmlUtils.CreateAttribute(xd,"Value",condition.Value.ToString()));
                c.Attributes.Append(XmlUtils.CreateAttribute(xd,"MeterKey",condition.MeterKey.ToString()));
                c.Attributes.Append(XmlUtils.CreateAttribute(xd,"Mode",condition.Mode.ToString()));
                c.Attributes.Append(XmlUtils.CreateAttribute(xd,"ValueType",condition.ValueType.ToString()));
                conditions.AppendChild(c);
            }
            retVal.AppendChild(conditions);
            retVal.AppendChild(alerts);
            return retVal;
        }

        /// <summary>
        /// For example, "Pump (Disabled) - 2 Condition(s), 1 Alert(s)"; an enabled trigger leaves
        /// two spaces after the name.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} - {2} Condition(s), {3} Alert(s)", Name, (!Enabled) ? "(Disabled)" : "", _conditions.Count,
                                 _alerts.Count);
        }

        /// <summary>
        /// Rebuilds the meter key set after conditions were edited in place, which AddCondition and
        /// DeleteCondition cannot see.
        /// </summary>
        public void Update()
        {
            UpdateMeterKeys();
        }

        public string Validate()
        {
            return String.Empty;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Always clears the latch and raises OnTriggerReset, even when the trigger was not
        /// tripped.
        /// </summary>
        public void ResetTrigger()
        {
            _Tripped = false;
            if (OnTriggerReset != null)
                OnTriggerReset.Invoke(this);
        }

        /// <summary>
        /// Returns early when already tripped, so only the transition from reset to tripped
        /// notifies.
        /// </summary>
        private void TripTrigger()
        {
            if (_Tripped) return;
            _Tripped = true;
            if (OnTriggerTripped != null)
                OnTriggerTripped.Invoke(this);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads through Conditions, so the rebuild works on a locked snapshot rather than on the
        /// live set.
        /// </summary>
        private void UpdateMeterKeys()
        {
            _MeterKeys.Clear();
            foreach (var cond in Conditions)
            {
                if (!_MeterKeys.Contains(cond.MeterKey))
                    _MeterKeys.Add(cond.MeterKey);
            }
        }

        #endregion
    }
}
