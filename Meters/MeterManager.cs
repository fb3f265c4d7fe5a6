/*
 * A process-wide registry of meters keyed by Meter.Key. Every read and write of the dictionary
 * happens under a lock on it, and the static add and delete events are raised after the lock is
 * released, with a null sender, on the caller's thread. Save writes one XML element per meter with
 * its connection and sampling settings. Load deletes every current meter, raising a delete event
 * for each, then rebuilds the meters from the XML and adds them, raising add events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using JallaVia;

namespace Meters
{
    /// <summary>
    /// Holds every configured meter by key, tells listeners when one is added or deleted, and saves
    /// or loads the list with the workspace.
    /// </summary>
    public static class MeterManager
    {
        public delegate void MeterAddedEvent(object sender, Meter m);
        public static event MeterAddedEvent OnMeterAddedEvent;
        public delegate void MeterDeletedEvent(object sender, Meter m);
        public static event MeterDeletedEvent OnMeterDeletedEvent;

        private static readonly Dictionary<string, Meter> _meters = new Dictionary<string, Meter>();

        public static Meter[] List()
        {
            // A copy taken under the lock, so callers can enumerate it, or delete meters while
            // enumerating, without touching the live dictionary.
            lock (_meters) return _meters.Values.ToArray();
        }

        /// <summary>
        /// Returns null for an unknown or empty key.
        /// </summary>
        public static Meter Get(string key)
        {
            Meter m = null;
            // TryGetValue throws ArgumentNullException on a null key, hence the check.
            lock (_meters) if (key != null) _meters.TryGetValue(key, out m);
            return m;
        }

        public static void Add(Meter m)
        {
            // Indexer assignment replaces any meter already under the same key without stopping it
            // or raising a delete event; the add event still fires.
            lock (_meters) _meters[m.Key] = m;
            // Raised after the lock is released; frmMeterLog hooks the new meter's updates here.
            if (OnMeterAddedEvent != null) OnMeterAddedEvent(null, m);
        }

        /// <summary>
        /// Stops and releases the meter before it leaves the list.
        /// </summary>
        public static void Delete(string key)
        {
            Meter m = Get(key);
            if (m == null) return;
            // Removed before it is stopped, so a Get during Stop no longer finds it.
            lock (_meters) _meters.Remove(key);
            m.Stop();
            m.Dispose();
            // Listeners get the meter already stopped and disposed, which is enough to remove
            // their handlers, as frmMeterLog does.
            if (OnMeterDeletedEvent != null) OnMeterDeletedEvent(null, m);
        }

        public static XmlElement Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Meters");
            foreach (Meter m in List())
            {
                XmlElement elem = doc.CreateElement("Meter");
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Key", m.Key));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Name", m.Name));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Model", m.Model));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "ComPort", m.ComPort));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "Baud", m.Baud));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "VID", m.VID));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "PID", m.PID));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "SampleDelay", m.SampleDelay));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "SmoothSamples", m.SmoothSamples));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "IgnoreOverload", m.IgnoreOverload));
                elem.Attributes.Append(XmlUtils.CreateAttribute(doc, "IgnoreUnderload", m.IgnoreUnderload));
                root.AppendChild(elem);
            }
            return root;
        }

        /// <summary>
        /// Replaces the current meters with the saved ones, keeping each saved key so windows and
        /// triggers that name it find it again.
        /// </summary>
        public static void Load(XmlNode root)
        {
            // Deleting first stops every running meter and tells listeners, so windows drop their
            // handlers before meters that may reuse the same keys arrive. A null root still clears
            // the list.
            foreach (Meter m in List()) Delete(m.Key);
            if (root == null) return;
            foreach (XmlNode item in root.SelectNodes("Meter"))
            {
                string model = XmlUtils.GetAttribute(item, "Model");
                string name = XmlUtils.GetAttribute(item, "Name");
                int vid = XmlUtils.GetAttribute<int>(item, "VID");
                // A saved VID of 0, which frmEditMeter stores for serial meters, chooses the
                // ComPort and Baud constructor.
                Meter m = vid > 0
                    ? new Meter(model, vid, XmlUtils.GetAttribute<int>(item, "PID"), name)
                    : new Meter(model, XmlUtils.GetAttribute(item, "ComPort"), XmlUtils.GetAttribute<int>(item, "Baud"), name);
                // Runs before Add, because Add files the meter under m.Key.
                m.UpdateKey(XmlUtils.GetAttribute(item, "Key"));
                m.SampleDelay = XmlUtils.GetAttribute<int>(item, "SampleDelay");
                m.SmoothSamples = XmlUtils.GetAttribute(item, "SmoothSamples", 1);
                m.IgnoreOverload = XmlUtils.GetAttribute(item, "IgnoreOverload", true);
                m.IgnoreUnderload = XmlUtils.GetAttribute(item, "IgnoreUnderload", true);
                Add(m);
            }
        }
    }
}
