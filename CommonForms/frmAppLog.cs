using Utils;

namespace CommonForms
{
    /// <summary>
    /// Shows every message the program passes to Global.Instance.AddLog.
    /// </summary>
    public class frmAppLog : frmLog
    {
        public frmAppLog() : base("Application Log")
        {
            Global.Instance.OnLogEvent += Global_OnLogEvent;
            FormClosed += (s, e) => Global.Instance.OnLogEvent -= Global_OnLogEvent;
        }

        private void Global_OnLogEvent(object sender, string Message)
        {
            AddLine(Message);
        }
    }
}
