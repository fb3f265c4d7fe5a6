using System;
using System.Windows.Forms;

namespace CommonControls
{
    /// <summary>
    /// A text box holding a number: Value is null while the text is empty or not a number.
    /// </summary>
    public class ValueTextBox : TextBox
    {
        public delegate void ValueChanged(object sender);
        public event ValueChanged OnValueChanged;

        public double? Value
        {
            get
            {
                double value;
                return double.TryParse(Text, out value) ? value : (double?)null;
            }
            set { Text = value.HasValue ? value.Value.ToString() : string.Empty; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (OnValueChanged != null) OnValueChanged(this);
        }
    }
}
