/*
 * Builds the MDI main window that hosts the program's child windows, turns trigger events into
 * alert popups, and saves and loads the workspace as one XML file. The constructor registers this
 * form with the shared Global instance and initialises the form and trigger managers before it
 * builds the menus. Trigger trips and resets arrive on whatever thread raises them and are posted
 * to the UI thread for frmAlert. A workspace document holds Meters, Windows and Triggers sections,
 * written and read in that order. Closing the window closes the child windows and stops every
 * meter.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Gauges;
using Meters;
using Triggers;
using Utils;

namespace WindowManager
{
    /// <summary>
    /// The MDI main window: a menu onto the program's windows, the workspace file, and the alerts of
    /// tripped triggers.
    /// </summary>
    public class frmMain : Form
    {
        public frmMain()
        {
            Text = "Meter Reader";
            IsMdiContainer = true;
            WindowState = FormWindowState.Maximized;
            Global.Instance.MDIParent = this;
            FormManager.Init();
            TriggerManager.Init();
            // TriggerMessage is read at once on the thread that raises the trip, not inside the
            // posted action, because frmAlert.Trip notes that the next meter reading clears it.
            // BeginInvoke then runs Trip on the UI thread without making the raising thread wait.
            TriggerManager.OnTriggerTrip += (s, t) => { string message = t.TriggerMessage; BeginInvoke(new Action(() => frmAlert.Trip(t, message))); };
            // A reset goes through the same message queue as a trip, so a reset raised after a
            // trip on the same thread runs after it and can close the popups that trip opened.
            TriggerManager.OnTriggerReset += (s, t) => BeginInvoke(new Action(() => frmAlert.Reset(t)));

            MainMenuStrip = new MenuStrip();
            MainMenuStrip.Items.Add(new ToolStripMenuItem("&File", null,
                new ToolStripMenuItem("&Open Workspace...", null, (s, e) => OpenWorkspace()),
                new ToolStripMenuItem("&Save Workspace...", null, (s, e) => SaveWorkspaceAs()),
                new ToolStripMenuItem("E&xit", null, (s, e) => Close())));
            MainMenuStrip.Items.Add(new ToolStripMenuItem("&Meters", null,
                new ToolStripMenuItem("&Meters...", null, (s, e) => new frmMeters().ShowDialog(this)),
                new ToolStripMenuItem("S&tart Meters", null, (s, e) =>
                {
                    // A meter that fails to open has logged its error through OnErrorEvent; the rest still start.
                    foreach (Meter m in MeterManager.List()) try { m.Start(); } catch (ApplicationException) { }
                }),
                new ToolStripMenuItem("St&op Meters", null, (s, e) => { foreach (Meter m in MeterManager.List()) m.Stop(); }),
                new ToolStripMenuItem("&Reset Meters", null, (s, e) => new frmResetMeters { MdiParent = this }.Show())));
            MainMenuStrip.Items.Add(new ToolStripMenuItem("&Gauges", null,
                new ToolStripMenuItem("&Analog Gauge", null, (s, e) => NewGauge(GaugeTypeEnum.ANALOG)),
                new ToolStripMenuItem("&Digital Gauge", null, (s, e) => NewGauge(GaugeTypeEnum.DIGITAL)),
                new ToolStripMenuItem("G&raph", null, (s, e) => NewGauge(GaugeTypeEnum.GRAPH))));
            MainMenuStrip.Items.Add(new ToolStripMenuItem("&Windows", null,
                new ToolStripMenuItem("Meter &Log", null, (s, e) => FormManager.ShowMeterLog()),
                new ToolStripMenuItem("&Application Log", null, (s, e) => FormManager.ShowAppLog()),
                new ToolStripMenuItem("&Timer", null, (s, e) => FormManager.ShowTimer()),
                new ToolStripMenuItem("&Close All", null, (s, e) => FormManager.CloseAll())));
            Controls.Add(MainMenuStrip);
        }

        /// <summary>
        /// Creates a gauge of the chosen type through GaugeManager, shows it inside this window,
        /// and then opens its options so the user can set it up at once.
        /// </summary>
        private void NewGauge(GaugeTypeEnum type)
        {
            Gauge gauge = GaugeManager.GetGauge(type);
            gauge.MdiParent = this;
            gauge.Show();
            gauge.ShowOptions();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The shared Closing flag is set before child windows close and meters stop, so code
            // that checks it during that shutdown can see the program is ending.
            Global.Instance.Closing = true;
            FormManager.CloseAll();
            foreach (Meter m in MeterManager.List()) m.Stop();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Meters first, then windows (gauges and virtual meters name meters by key), then triggers.
        /// </summary>
        public static XmlDocument SaveWorkspace()
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Workspace");
            doc.AppendChild(root);
            // Each manager returns its section as a node of its own document, so ImportNode with
            // deep set to true copies it and all its children into this document before it is
            // appended.
            root.AppendChild(doc.ImportNode(MeterManager.Save(), true));
            root.AppendChild(doc.ImportNode(FormManager.Save(), true));
            root.AppendChild(doc.ImportNode(TriggerManager.Save(), true));
            return doc;
        }

        public static string LoadWorkspace(XmlDocument doc)
        {
            XmlNode root = doc.DocumentElement;
            // Meters are loaded before windows, in the same order as SaveWorkspace, so gauges and
            // virtual meters can find the meters they name by key. If a section is missing,
            // SelectSingleNode gives null, and that null is passed to the manager unchanged.
            MeterManager.Load(root.SelectSingleNode("Meters"));
            FormManager.Load(root.SelectSingleNode("Windows"));
            // Only the triggers section reports problems as text. The caller treats null or an
            // empty string as meaning no errors.
            return TriggerManager.Load(root.SelectSingleNode("Triggers"));
        }

        private void SaveWorkspaceAs()
        {
            using (var dialog = new SaveFileDialog { Filter = "Workspace (*.xml)|*.xml" })
                if (dialog.ShowDialog(this) == DialogResult.OK) SaveWorkspace().Save(dialog.FileName);
        }

        private void OpenWorkspace()
        {
            using (var dialog = new OpenFileDialog { Filter = "Workspace (*.xml)|*.xml" })
            {
                // Returning here on cancel leaves the current workspace untouched.
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    var doc = new XmlDocument();
                    doc.Load(dialog.FileName);
                    // If an exception is thrown after MeterManager.Load has run, the meters
                    // already loaded stay in place, because nothing here undoes a partial load.
                    string errors = LoadWorkspace(doc);
                    // Trigger load errors go to the application log. Exceptions, such as a file
                    // that is not well-formed XML, are shown in a message box instead.
                    if (!string.IsNullOrEmpty(errors)) Global.Instance.AddLog(errors);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Open Workspace");
                }
            }
        }
    }
}
