using System;
using System.Windows.Forms;

namespace CommonForms
{
    /// <summary>
    /// A read-only list of time-stamped lines, shared by the meter and application logs. Lines may
    /// come from any thread and are added on the window's own thread.
    /// </summary>
    public class frmLog : Form
    {
        protected readonly TextBox txtLog = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };

        public frmLog(string title)
        {
            Text = title;
            Width = 500;
            Height = 300;
            Controls.Add(txtLog);
            // The handle is made now, on the UI thread, so a line from another thread is marshaled
            // even before the window is first shown.
            CreateHandle();
        }

        public string LogText { get { return txtLog.Text; } }

        public void AddLine(string line)
        {
            if (IsDisposed) return;
            if (InvokeRequired) BeginInvoke(new Action<string>(AddLine), line);
            else txtLog.AppendText(string.Format("{0:HH:mm:ss} {1}{2}", DateTime.Now, line, Environment.NewLine));
        }
    }
}
