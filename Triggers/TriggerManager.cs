/*
 * Keeps one shared set of triggers and passes their tripped, reset and alert-abort events on to
 * static subscribers, with a null sender. Init subscribes to meter add and delete events and to
 * the update event of each meter that already exists. On every meter update, each trigger is
 * checked against that meter while the set is locked. Load replaces the set from XML, and Save
 * writes it back under a Triggers element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Meters;


namespace Triggers
{
	public static class TriggerManager
	{
		public delegate void TriggerTrip(object sender, Trigger t);
		/// <summary>
		/// Raised with a null sender and the trigger that tripped.
		/// </summary>
		public static TriggerTrip OnTriggerTrip;

		public delegate void TriggerReset(object sender, Trigger t);
		public static TriggerReset OnTriggerReset;

		/// <summary>
		/// Add, Delete, Load, Clear and the meter handlers lock this set itself while they work on
		/// it.
		/// </summary>
		static readonly HashSet<Trigger> _triggers = new HashSet<Trigger>();
		static readonly object _triggerLock = new object();

		static bool _Changed;
		public static bool Changed
		{
			get
			{
				// is any trigger changed?
				foreach (var m in _triggers)
					if (m.Changed) return true;

				// If no trigger reports a change, fall back to the flag that Add and Delete set.
				return _Changed;
			}
		}

		public static Trigger[] Triggers
		{
			get
			{
				// Returns a copy, so callers can enumerate it while the set changes.
				return _triggers.ToArray();
			}
		}

		public static string Validate()
		{
			string ret = string.Empty;
			return ret;
		}

		public static void Add(Trigger trigger)
		{
			trigger.OnTriggerTripped += new Trigger.TriggerTripped(t_OnTriggerTripped);
			trigger.OnTriggerReset += new Trigger.TriggerReset(t_OnTriggerReset);
			trigger.OnAlertAbort += new Trigger.AlertAbort(t_OnAlertAbort);
			lock (_triggers)
				_triggers.Add(trigger);
			_Changed = true;
		}

		public static void Delete(Trigger trigger)
		{
			// A new delegate still removes the earlier one, because delegates compare equal when
			// they share target and method.
			trigger.OnTriggerTripped -= new Trigger.TriggerTripped(t_OnTriggerTripped);
			trigger.OnTriggerReset -= new Trigger.TriggerReset(t_OnTriggerReset);
			trigger.OnAlertAbort -= new Trigger.AlertAbort(t_OnAlertAbort);
			lock (_triggers)
				_triggers.Remove(trigger);
			_Changed = true;
		}

		public static string Load(XmlNode node)
		{
			if (node == null) return string.Empty;
			string errs = string.Empty;

			lock (_triggers)
			{
				// The whole set is replaced, and the error text from each trigger's Load is joined
				// in node order.
				_triggers.Clear();
				var triggerNodes = node.SelectNodes("Trigger");
				if (triggerNodes != null && triggerNodes.Count > 0)
					foreach (XmlNode n in triggerNodes)
					{
						var t = new Trigger();
						t.OnTriggerTripped += new Trigger.TriggerTripped(t_OnTriggerTripped);
						t.OnTriggerReset += new Trigger.TriggerReset(t_OnTriggerReset);
						t.OnAlertAbort += new Trigger.AlertAbort(t_OnAlertAbort);
						errs += t.Load(n);
						_triggers.Add(t);
					}
			}
			return errs;
		}

		public static XmlElement Save()
		{
			var doc = new XmlDocument();
			var top = doc.CreateElement("Triggers");

			foreach (Trigger t in _triggers)
				top.AppendChild(doc.ImportNode(t.Save(), true));


			return top;
		}

		public static void Init()
		{
			// hook all meters
			MeterManager.OnMeterAddedEvent += new MeterManager.MeterAddedEvent(MeterManager_OnMeterAddedEvent);
			MeterManager.OnMeterDeletedEvent += new MeterManager.MeterDeletedEvent(MeterManager_OnMeterDeletedEvent);
			// Each call adds another subscription, so running Init twice would check triggers
			// twice per update.
			var meters = MeterManager.List();
			foreach (var m in meters)
				m.OnUpdateEvent += new Meter.UpdateEvent(m_OnUpdateEvent);
		}

		public static void Clear()
		{
			lock (_triggers)
				_triggers.Clear();
		}

		public static void ResetChanged()
		{
		}

		static void MeterManager_OnMeterDeletedEvent(object sender, Meter m)
		{
			lock (_triggers)
			{
				// Unhook the deleted meter so it no longer drives checks, then reset every
				// trigger.
				m.OnUpdateEvent -= new Meter.UpdateEvent(m_OnUpdateEvent);
				foreach (Trigger t in _triggers)
					t.ResetTrigger();
			}
		}

		static void MeterManager_OnMeterAddedEvent(object sender, Meter m)
		{
			// hook the new meter (probably loaded)
			lock (m)
			{
				m.OnUpdateEvent += new Meter.UpdateEvent(m_OnUpdateEvent);
			}
		}

		static void m_OnUpdateEvent(object sender)
		{
			// check triggers for status
			var mtr = (Meter)sender;
			lock (_triggers)
			{
				foreach (var t in _triggers)
				{
					lock (t)
					{
						// Locks are always taken in the same order, the set first and then the
						// trigger.
						t.CheckTriggers(mtr);
					}
				}
			}
		}

		static void t_OnAlertAbort(object sender, TriggerAlert alert)
		{
			// An aborted alert reaches subscribers as a reset of its trigger.
			var ev = OnTriggerReset;
			if (ev != null)
				ev(null, (Trigger)sender);
		}

		static void t_OnTriggerReset(object sender)
		{
			var ev = OnTriggerReset;
			if (ev != null)
				ev(null, (Trigger)sender);
		}

		static void t_OnTriggerTripped(object sender)
		{
			// Copying to a local keeps a concurrent unsubscribe from nulling the delegate between
			// the check and the call.
			var ev = OnTriggerTrip;
			if (ev != null)
				ev(null, (Trigger)sender);
		}
	}
}
