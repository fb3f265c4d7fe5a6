/*
 * Simulates a meter: Open starts a worker thread that sets a new reading, waits about 500 ms and
 * raises the update event on each cycle, until Close clears the running flag. With IsRandom set,
 * each reading comes from Common.NextDouble using Min and Max; otherwise the current Value is
 * kept. A companion form is shown on construction, recreated by Open if it was disposed, and its
 * title reports online or offline. Close waits up to two seconds for the loop to finish before
 * aborting the thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Utils;
using JallaVia;
namespace DataReader
{
	/*
	*   Virtual
	*/
	class Virtual : DMMBase
	{
		private frmVirtual _form = null;
		private Thread _worker;
		public double Min { get; set; }
		public double Max { get; set; }
		public bool IsRandom { get; set; }
		private readonly Random _random = new Random();

		public Virtual()
		{
			_form = new frmVirtual();
			_form.VirtualMeter = this;
			if (Global.Instance.MDIParent != null) _form.MdiParent = Global.Instance.MDIParent;
			_form.Show();
			Level = LevelEnum.Normal;
			Key = Common.GenerateKey(10);
		}

		protected override void _Cleanup()
		{
			if (_form != null && !_form.IsDisposed)
			{
				if (_form.InvokeRequired)
				{
					// Re-runs itself on the form's owning thread so Unload touches the form from
					// that thread; the return stops the calling thread from also unloading it.
					_form.Invoke(new MethodInvoker(_Cleanup));
					return;
				}
				_form.Unload();
			}
			_form = null;
		}

		public override void SetName(string Name)
		{
			base.SetName(Name);
			if (_form != null && !_form.IsDisposed)
				_form.Text = string.Format("Virtual Meter: {0} ({1})", Name, _isRunning ? "online" : "offline");
		}

		public override bool Test()
		{
			// Produces one reading synchronously; the test never fails.
			NewValue();
			return true;
		}

        // the port has been opened
        public override void Open()
        {
            // Prevents a second worker thread from being started.
            if (_isRunning) return;
            _inLoop = false;
            _isRunning = true;
            _worker = new Thread(GenerateData);
            _worker.Start();
            if ((_form == null) || (_form.IsDisposed))
            {
                _form = new frmVirtual();
                _form.VirtualMeter = this;
                if (Global.Instance.MDIParent != null) _form.MdiParent = Global.Instance.MDIParent;
            }
            _form.Text = string.Format("Virtual Meter: {0} (online)", Name);
            if (!_form.Visible)
            {
                _form.Show();
            }
        }

		public override void Close()
		{
            if (!_isRunning) return;
			_isRunning = false;
			DateTime dt = DateTime.Now;
			// Polls about every 10 ms while the worker is still inside its loop, giving up after 2
			// seconds; a worker in its 500 ms sleep normally exits within about half a second.
			do
			{
				Thread.Sleep(10);
				Thread.Yield();
				Thread.SpinWait(1);
			}
			while (_inLoop && (DateTime.Now - dt).TotalSeconds < 2);
			try
			{
				// Aborts only if the loop is still running after the timeout; any exception from
				// the abort is ignored.
				if (_inLoop) _worker.Abort();
			}
			catch 
			{ 
			}
			_inLoop = false;
			_worker = null;
			if (_form != null && !_form.IsDisposed) _form.Text = string.Format("Virtual Meter: {0} (offline)", Name);
		}

        public override void Clear()
        {
            Value = 0;
            RawValue = 0;
            Multiplier = 1;
        }

		private void GenerateData()
		{
			_inLoop = true;
			do
			{
				try
				{
					NewValue();
					Common.Sleep(500, false);
					CallUpdateReceivedEvent();
				}
				catch (Exception er)
				{
					Global.Instance.AddLog(string.Format("Error: {0}:{1}:{2}", Name, er.Message, er.StackTrace));
				}
			}
			while (_isRunning);
			// Clearing the flag lets the wait in Close end.
			_inLoop = false;
		}

		private void NewValue()
		{
			// Without IsRandom, Value keeps whatever was last assigned and is copied to RawValue
			// unscaled.
			if (IsRandom) Value = Common.NextDouble(_random, Min, Max);
			RawValue = Value;
			Multiplier = 1;
		}

		// Nothing to do here.
		internal override void UpdateValue(string buf)
		{
		}

		// the supported models
		internal readonly static SupportedModel[] SupportedModels = new SupportedModel[]
		{
			#region Supported Meters

			new SupportedModel {
				Model = "Virtual",
			},
			
			#endregion
		};
	}
}
