/*
 * Keeps one lazily created shared instance holding the MDI parent form, closing and new-workspace
 * flags, and a log event that AddLog raises for subscribers.
 */
using System.Windows.Forms;

namespace Utils
{
    public class Global
    {
        public delegate void LogEvent(object sender, string Message);
        public event LogEvent OnLogEvent;

        public Form MDIParent { get; set; }
        public bool Closing { get; set; }
        public bool NewWorkspace { get; set; }

        private static volatile Global _instance;
        private static readonly object _lockObject = new object();

        private Global()
        {
        }

        public static Global Instance
        {
            get
            {
                // Checked again inside the lock so two threads racing past the first test still
                // create only one instance.
                if (_instance == null)
                    lock (_lockObject)
                        if (_instance == null)
                            _instance = new Global();

                return _instance;
            }
        }

        public void AddLog(string Message)
        {
            if (OnLogEvent != null) OnLogEvent(this, Message);
        }
    }
}
