using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Meters;
using WindowManager;

namespace MeterReader.Tests
{
    /// <summary>
    /// The one main window the tests share (as the program has one), and the ways the tests reach
    /// into the program's windows and feed its Debug reader meters.
    /// </summary>
    internal static class TestApp
    {
        private static frmMain _main;

        internal static frmMain Main
        {
            get
            {
                if (_main == null)
                {
                    _main = new frmMain();
                    _main.Show();
                }
                return _main;
            }
        }

        internal static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        internal static void Click(object form, string button)
        {
            Field<Button>(form, button).PerformClick();
            DecoderTests.Pump(50);
        }

        internal static Meter DebugMeter(string name)
        {
            var m = new Meter("Debug Reader", "", 0, name);
            MeterManager.Add(m);
            m.Start();
            return m;
        }

        /// <summary>ES51964 frame: four digits read as hundredths of a volt; range ';' volts, '3' ohms; level '0' overload.</summary>
        internal static string Frame(string digits, char range = ';', char level = '8')
        {
            return "10" + digits + "0000" + range + "00" + level + "0\r\n";
        }

        /// <summary>Types the frame's bytes as hex into the meter's Debug reader window and sends it.</summary>
        internal static void Feed(Meter m, string frame)
        {
            Form form = Field<Form>(Field<object>(m, "_meter"), "_form");
            Field<TextBox>(form, "txtInput").Text = BitConverter.ToString(Encoding.Default.GetBytes(frame));
            Click(form, "btnSendUpdate");
        }

        /// <summary>Closes every window without the questions a user's close asks, then drops the meters.</summary>
        internal static void CloseAll()
        {
            Main.Show();
            Utils.Global.Instance.Closing = true;
            FormManager.CloseAll();
            Utils.Global.Instance.Closing = false;
            DeleteMeters();
        }

        internal static void DeleteMeters()
        {
            foreach (Meter m in MeterManager.List()) MeterManager.Delete(m.Key);
        }
    }
}
