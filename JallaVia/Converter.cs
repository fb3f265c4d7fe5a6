/*
 * Converts between text, dash-separated hex, binary and integers, and offers a lenient generic
 * conversion. CSVBuilder collects delimited rows in one StringBuilder, quoting fields that contain
 * the separator, until ToString reads them out.
 */
namespace JallaVia
{
	using System;
	using System.Linq;
	using System.Text;
	using System.ComponentModel;
	
	//Tries to return to new type, in case conversion fails return default:
	public static class Converter
	{
		public static string ToHex(this string s)
		{
			string output = "";
			foreach(char c in s)
			{
				// Each character becomes its code in at least two uppercase hex digits, so "AB"
				// becomes "41-42" and characters above 0xFF take more digits; FromHex splits on
				// the dashes to reverse this.
				output += string.Format("{0:X2}-", Convert.ToInt32(c));
			}
			return output.TrimEnd(new [] { '-' });
		}
		public static string FromHex(this string s)
		{
			string output = "";
			string[] bytes = s.Split(new [] { '-' });
			foreach(string ba in bytes)
			{
				int num = Convert.ToInt32(ba, 16);
				output = output + ((char) num);
			}
			return output;
		}
		public static string StringToHex(string asciiString)
		{
			string hex = "";
			foreach (char c in asciiString)
			{
				int tmp = c;
				// Passes the code through its decimal text and back, giving the same output as
				// ToHex.
				hex += string.Format("{0:X2}-", Convert.ToUInt32(tmp.ToString()));
			}
			return hex.TrimEnd(new [] { '-' });
		}
		// Convert hex to ASCII
		public static string HexStringToString(string HexString)
		{
			// Break string into hex bytes, one per two characters
			string[] hexArray;
			//If there is formatting-characters grab them
			if (HexString.Contains('-'))
			    hexArray = HexString.Split(new char[]{'-'});
			else if (HexString.Contains(' '))
			    hexArray = HexString.Split(new char[]{' '});
			//Otherwise just split in even parts
			else if (HexString.Length % 2 == 0)
			    hexArray = HexString.SplitInParts(2).ToArray();
			else
			    hexArray = HexString.SplitInParts(1).ToArray();
			string s = "";
			foreach (string hx in hexArray)
				s += Converter.FromHex(hx);
			return s;
		}
		
		public static long HexValueToInt(string HexValue)
		{
			// Parsed as 32 bits and then widened, so "FFFFFFFF" returns -1.
			return Convert.ToInt32(HexValue, 16);
		}
		public static string HexValueToBin(string HexValue)
		{
			return IntToBinary(HexValueToInt(HexValue));
		}
		public static string IntToBinary(long value) {
			//Remember that 2 hex values = 1 byte (8-bit, 0-255)
			return System.Convert.ToString(value, 2).PadLeft(8, '0');
		}
		public static string IntToHex(long value) {
			return String.Format("{0:X2}", value);
		}
		public static string BinaryToHex(string value) {
			return IntToHex(BinaryToInt(value));
		}
		public static long BinaryToInt(string value) {
			//Remember that 2 hex values = 1 byte (8-bit, 0-255)
			return Convert.ToInt64(value, 2);
		}
		
		
		public static T ConvertType<T>(object value)
		{
			// Tries the type's TypeConverter first, then Convert.ChangeType, then falls back to
			// default(T); ConvertType<int>("abc") returns 0.
			try {
				TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
				if (value is string)
					return (T) converter.ConvertFromString((string) value);
				return (T) converter.ConvertFrom(value);
			} catch (Exception) {
				try {
					return (T) Convert.ChangeType(value, typeof(T));

				} catch (Exception) {
					return default(T);
				}
			}
		}
	}
	/// <summary>
	/// Rows are appended without line breaks unless AddLine or AddRowLine is used, and fields that
	/// contain the separator are wrapped in double quotes.
	/// </summary>
	public class CSVBuilder
	{
		StringBuilder buffer;
	    public string Separator {
	        get { return separator; }
	        set { separator = value; }
	    }
		string separator = ",";
		
		public CSVBuilder()
		{
			this.buffer = new StringBuilder();
		}
		
		public void AddLine()
		{
			this.buffer.AppendLine();
		}
		
		public void AddRow(params string[] pars)
		{
			string[] fields = this.CleanPars(pars);
			this.buffer.Append(string.Join(this.separator , fields));
		}
		
		/// <summary>
		/// AddRowLine("a", "b,c", null) writes a,"b,c", followed by a line break; the null becomes
		/// an empty field.
		/// </summary>
		public void AddRowLine(params string[] pars)
		{
			string[] fields = this.CleanPars(pars);
			this.buffer.Append(string.Join(this.separator , fields));
			this.buffer.AppendLine();
		}
		
		/// <summary>
		/// The separator is appended after the item by default, so the last item of a row should
		/// pass false.
		/// </summary>
		public void AddRowItem(string item, bool addSeparator = true)
		{
			if(item == null)
				item = string.Empty;
			else if(item.Contains(separator) || item.Contains("\"") || item.Contains("\n") || item.Contains("\r"))
				item = "\"" + item.Replace("\"", "\"\"") + "\"";

			this.buffer.Append(item);
			
			if(addSeparator)
				this.buffer.Append(this.separator);
		}
		
		public override string ToString()
		{
			return this.buffer.ToString();
		}
		
		private string[] CleanPars(string[] pars)
		{
			// Quoting is judged against the current Separator, so changing it between rows changes
			// which fields get quoted.
			System.Collections.ArrayList newFields = new System.Collections.ArrayList();
			foreach(string item in pars)
			{
				if(item == null)
					newFields.Add(string.Empty);
				else if(item.Contains(separator) || item.Contains("\"") || item.Contains("\n") || item.Contains("\r"))
					newFields.Add("\"" + item.Replace("\"", "\"\"") + "\"");
				else
					newFields.Add(item);
			}
			return (string[])newFields.ToArray(typeof(string));
		}
	}
}
