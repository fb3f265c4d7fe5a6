/*
 * Debug window that turns typed hex byte values into a packet and feeds it to a DebugReader. The
 * button handler builds the bytes, decodes them to a string, calls UpdateValue, then raises the
 * update event. User closes only minimize the window.
 */
using System.Collections.Generic;
using JallaVia;

namespace DataReader
{
    public partial class frmDebugReader : System.Windows.Forms.Form
    {
        /// <summary>
        /// Must be assigned before the button is pressed; the click handler uses it unchecked.
        /// </summary>
        internal DataReader.DebugReader DebugMeter { get; set; }

        bool ForceClose { get; set; } = false;

        public frmDebugReader()
        {
            InitializeComponent();
        }

        private void frmDebugReader_Load(object sender, System.EventArgs e)
        {

        }

        private void btnSendUpdate_Click(object sender, System.EventArgs e)
        {
            //update the input
            List<byte> buffer = new List<byte>();
            string input = txtInput.Text.Replace(":", "-");
            input = input.Replace(".", "-");
            input = input.Replace(" ", "-");
            // Colons, dots, spaces and dashes all separate bytes, so "3B:30 31" yields three
            // items.
            string[] items = input.Split('-');
            foreach (var item in items)
                buffer.Add((byte)Converter.HexValueToInt(item)); //update the buffer

            string value = DebugMeter.bufferDecoding.GetString(buffer.ToArray()); //decode and update

            // Values are decoded before the event fires, so listeners see this packet.
            DebugMeter.UpdateValue(value); //decode values

            DebugMeter.CallUpdateReceivedEvent(); //update this
        }

        private void frmDebugReader_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (!Utils.Global.Instance.Closing && !ForceClose)
            {
                if (e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                }
            }
        }

        public void Unload()
        {
            // Set before Close so the closing handler lets the form close.
            this.ForceClose = true;
            Close();
        }
    }
}
