/*
 * Static helpers that mostly stand alone: color picking and contrast, small HTML span builders and
 * tag stripping, time-span text, bit-flag tests, truncation, random keys and passwords, UTF-8
 * conversion, date anchors, a polling sleep, rounding to negative digit counts, unit and range
 * mapping, and string splitting. The flag setters go through IsFlagSet, and GenerateKey and
 * GeneratePassword draw their indexes through NextSecureIndex. GetBit and SplitInParts are
 * extension methods.
 */
namespace JallaVia
{
	using System;
	using System.Text;
	using System.Linq;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Data.SqlClient;
	using System.Security.Cryptography;
	using System.Threading;
    using System.Collections;
    using System.Text.RegularExpressions;
	
	public static class Common
	{

		/// <summary>
		/// Multiplying by 29, 47 and 101 modulo 255 spreads consecutive indexes across hues; index
		/// 0 gives (29, 47, 101) and index 1 gives (58, 94, 202), so for a non-negative index each
		/// component stays within 0 to 254.
		/// </summary>
		public static Color GetColor(int index)
		{
			//creates a basic color set from 0-255 random colors   
			int idx = 1 + index;
			int r = (idx * 29) % 255;
			int g = (idx * 47) % 255;
			int b = (idx * 101) % 255;
			return Color.FromArgb(r, g, b);
		}		
		//White/Black contrasting colors
		/// <summary>
		/// Returns a contrasting color depending on the input color (that returns color would be best used as a text color for that input color.
		/// </summary>
		public static Color ContrastColor(Color color)
		{
			int d = 0;

			// Counting the perceptive luminance - human eye favors green color...      
			double a = 1 - (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;

			// a measures darkness from 0 (white) to 1 (black), so pure white gives a = 0 and black
			// text, and pure black gives a = 1 and white text. The input's alpha is ignored and
			// the result is opaque.
			if (a < 0.5)
				d = 0; // bright colors - black font
			else
				d = 255; // dark colors - white font

			return Color.FromArgb(d, d, d);
		}
		public static string FormatHTMLColor(string text, string HTMLColor, bool bold)
		{
			string cssStyle = "";
			if (bold)
				cssStyle = "font-weight: bold;";
			// FormatHTMLColor("Hi", "red", true) yields <span style='color: red;font-weight:
			// bold;'>Hi</span>; the text is inserted as given.
			return string.Format("<span style='color: {0};{2}'>{1}</span>", HTMLColor, text, cssStyle);
		}
		public static string FormatCSS(string text, string CSSClass)
		{
			return string.Format("<span class=\"{0}\">{1}</span>", CSSClass, text);
		}
		public static string FormatError(string input)
		{
			return string.Format("<span style=\"color:red;font-weight:bold\">{0}</span>", input);
		}
		
		public static string StripFormatting(string description)
		{
			// The lazy match removes each tag, including tags that span newlines, so "a<b>c</b>"
			// becomes "ac".
			return Regex.Replace(description, "<(.|\\n)*?>", string.Empty);
		}
		
		public static string GetTimeLeft(int seconds)
		{
			var timeSpan = new TimeSpan(0, 0, seconds);
			// Each part has two digits: 90061 seconds is 1 day, 1 hour, 1 minute and 1 second, and
			// it prints as 01:01:01:01.
			return string.Format("{0:00}:{1:00}:{2:00}:{3:00}", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		}
		public static string GetTimeElapsed(int seconds)
		{
			var timeSpan = new TimeSpan(0, 0, seconds);
			// Prints total hours with one decimal and the current culture's group separators; 5400
			// seconds prints 1.5 Hours Ago.
			return string.Format("{0:#,0.0} Hours Ago", timeSpan.TotalHours);
		}

		//FlagSet
		public static bool IsFlagSet(int flags, int value)
		{
			// True only when every bit of value is set in flags: flags 6 with value 2 gives true,
			// with value 3 gives false, and value 0 is always true.
			return ((flags & value) == value);
		}
		//Set Flag
		public static int SetFlag(int flag, int value)
		{
			if (IsFlagSet(flag, value))
				return flag;
			else
				return (flag | value);
		}

		//Unset Flag
		public static int UnSetFlag(int flag, int value)
		{
			// Clears the bits only when all of value's bits are set; flag 2 with value 3 comes
			// back unchanged because bit 0 of value is not set in flag.
			if (IsFlagSet(flag, value))
				return (flag & ~value);
			else
				return flag;
		}
		
		public static double NextDouble(Random rng, double min, double max)
		{
			// Reversed bounds are swapped, so in either order the result includes the lower bound
			// and excludes the upper one.
			if (min > max)
			{
				return max + (rng.NextDouble() * (min - max));
			}
			return min + (rng.NextDouble() * (max - min));
		}
		
		public static string TruncateHtml(string input, int length)
		{
			// Each non-breaking space entity counts as one character. When the text is cut, the
			// spaces in the result become &nbsp; again, while an input that fits comes back
			// untouched with its original entities.
			string cleanInput = input.Replace("&nbsp;", " ")
				.Replace("&#160;", " ");
			if (cleanInput.Length > length)
			{
				// Once truncation is needed, length must be at least 3, or Substring gets a
				// negative count; "Hello big world" with length 10 becomes "Hello&nbsp;b...".
				string result = cleanInput.Substring(0, length - 3) + "...";
				return result.Replace(" ", "&nbsp;");
			}
			else
				return input;
		}
		public static string TruncateString(string input, int length)
		{
			// Length is judged after trailing whitespace is trimmed, but an input that fits comes
			// back with that whitespace; "abcdefgh" with length 6 becomes "abc...".
			string result = input.TrimEnd();
			if (result.Length > length)
			{
				result = result.Substring(0, length - 3).TrimEnd() + "...";
				return result;
			}
			else
				return input;
		}
		/// <summary>
		/// Determine whether a string is numeric via TryParse.
		/// </summary>
		/// <returns>True if is numeric and false if not.</returns>
		/// <param name="o">Value.</param>
		public static bool IsNumeric(object o)
		{
			double result = 0;
			// Parses with the current culture's number format; a null argument fails on ToString.
			return double.TryParse(o.ToString(), out result);
		}
		
		private static int NextSecureIndex(RNGCryptoServiceProvider rng, int maxExclusive)
		{
			byte[] data = new byte[4];
			rng.GetBytes(data);
			// Takes four random bytes as an unsigned integer modulo maxExclusive, giving 0 to
			// maxExclusive - 1; maxExclusive must be positive.
			return (int)(BitConverter.ToUInt32(data, 0) % (uint)maxExclusive);
		}
		
		/// <summary>
		/// Generates a random key
		/// </summary>
		/// <param name="Length"> The length of the key</param>
		/// <returns> random key </returns>
		public static string GenerateKey(int Length)
		{
			string chars = "abcdefghijlkmnopqrstuvwxyz1234567890&%$#@";
			string key = "";
			using (var rand = new RNGCryptoServiceProvider())
			{
				for (int i = 0; i < Length; i++)
				{
					// Each character is drawn on its own; a Length of 0 or less returns an empty
					// string.
					key = key + chars.Substring(NextSecureIndex(rand, chars.Length), 1);
				}
			}
			return key;
		}
		
		private static readonly Random _orderIdRandom = new Random();
		/// <summary>
		/// Function for generating Random Key.
		/// </summary>
		/// <returns>Returns key consisting of alphabets and numbers.</returns>
		public static string GenerateOrderID()
		{
			string chars = "abcdefghiklmnopqrstuvwxyz1234567890";
			Random rand = _orderIdRandom;
			string key = "";
			int rindex = 0;
			// Runs for i = 0 through 12 and so produces 13 characters; unlike the other generators
			// it uses one shared time-seeded Random rather than the cryptographic provider.
			for (int i = 0; i <= 12; i++)
			{
				rindex = rand.Next(0, chars.Length);
				key = key + chars.Substring(rindex, 1);
			}
			return key;
		}
		
		/// <summary>
		/// Takes in a length and generates random characters on length size
		/// </summary>
		/// <returns>Randomized String</returns>		
		public static string GeneratePassword(int length)
		{
			return GeneratePassword(length, false);
		}
		public static string GeneratePassword(int length, bool simple)
		{
			//PassWord
			string chars = "abcdefghijklmnopqrstuvwxyz";
			// Simple passwords use lowercase letters only; otherwise the digits 1 to 9, the
			// uppercase letters and six symbols are added.
			if (!simple)
				chars += "123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ!@#$%&";
			string key = "";
			using (var rand = new RNGCryptoServiceProvider())
			{
				for (int i = 0; i < length; i++)
				{
					key = key + chars.Substring(NextSecureIndex(rand, chars.Length), 1);
				}
			}
			return key;
		}
		
		/// <summary>
		/// Generates random characters of a specified length.
		/// </summary>
		/// <param name="length">The length of random string to generate.</param>
		/// <param name="allowedChars">A set of characters to choose from. May contain no more than 256 distinct characters; duplicates are ignored.  Defaults to a-z, A-Z, and 0-9.</param>
		/// <returns>A random string of characters.</returns>
		public static string RandomString(int length, string allowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789")
		{
			if (length < 0) throw new ArgumentOutOfRangeException("length", "length cannot be less than zero.");
			if (string.IsNullOrEmpty(allowedChars)) throw new ArgumentException("allowedChars may not be empty.");
			
			const int MaxAllowedChars = 256;
			// Duplicates are dropped by the HashSet before the 256 limit is checked, so "aab"
			// counts as two characters.
			var chars = new HashSet<char>(allowedChars).ToArray();
			if (MaxAllowedChars < chars.Length) throw new ArgumentException(string.Format("allowedChars may contain no more than {0} characters.", MaxAllowedChars));
			
			using (var rng = new RNGCryptoServiceProvider()) {
				var result = new StringBuilder();
				// Limit the size of each block of random numbers used, to minimize the impact
				// of selecting a new block with a PRNG - making it harder to determine the
				// state of the PRNG when returning to it.
				var data = new byte[128];
				// Bytes are fetched 128 at a time, and more are fetched until enough characters
				// survive the rejection below; a length of 0 returns an empty string without
				// drawing any bytes.
				while (result.Length < length) {
					rng.GetBytes(data);
					for(int i = 0; i < data.Length && result.Length < length; i++) {
						// Evenly distribute results across the character set by
						// capping characters to a length evenly divisible by chars.Length.
						int charSetSize = MaxAllowedChars - (MaxAllowedChars % chars.Length);
						if (charSetSize <= data[i]) continue; // it will wrap around: discard
						result.Append(chars[data[i] % chars.Length]);
					}
				}
				return result.ToString();
			}
		}
		/// <summary>
		/// Converts string to byte array
		/// </summary>
		/// <param name="str">String to convert to array.</param>
		public static byte[] StrToByteArray(string str)
		{
			var encoding = new System.Text.UTF8Encoding();
			// GetBytes writes no byte order mark; ByteArrayToStr reverses this conversion.
			return encoding.GetBytes (str);
		}
		/// <summary>
		/// Convert array of Bytes to string
		/// </summary>
		/// <param name="barr">Byte array to convert to string.</param>
		public static string ByteArrayToStr(byte[] barr)
		{
			var encoding = new System.Text.UTF8Encoding();
			string str = encoding.GetString(barr, 0, barr.Length);
			return str;
		}
		/// <summary>
		/// Determines whether a given DateTime falls on a weekend
		/// </summary>
		/// <param name="date">Date to check against.</param>
		public static bool IsWeekend(DateTime date)
		{
			if (DayOfWeek.Saturday == date.DayOfWeek)
				return true;
			else if (DayOfWeek.Sunday == date.DayOfWeek)
				return true;
			else
				return false;
		}
		

		/// <summary>
		/// Takes in a current date and returns the first of the week (Sunday)
		/// </summary>
		/// <param name="now">Date to get week of.</param>
		public static DateTime GetFirstOfWeek(DateTime now)
		{
			// DayOfWeek counts from Sunday = 0, so a Wednesday steps back 3 days, and .Date drops
			// the time of day.
			return now.AddDays(-(int) now.DayOfWeek).Date;
		}
		/// <summary>
		/// Takes in a current date and returns the first date of month (first of month)
		/// </summary>
		/// <param name="now">Date to get month from.</param>
		public static DateTime GetFirstOfMonth(DateTime now)
		{
			int y = now.Year;
			int m = now.Month;
			// Keeps only the year and month; the time of day is dropped and the result's Kind is
			// Unspecified.
			return new DateTime(y, m, 1).Date;
		}
		
		/// <summary>
		/// Spin the while loop '(with thread yield and or Application.Doevents') until the set amount of ms are elapsed
		/// </summary>
		/// <param name="ms"></param>
		public static void Sleep(int ms, bool UseDoEvents=false)
		{
			var startTime = DateTime.Now;
			TimeSpan span;
			do 
			{
				// Polls in 10 ms steps against the wall clock, so the wait ends at the first check
				// at or past ms, and it takes at least one step even when ms is 0 or less.
				// DoEvents keeps a Windows Forms message loop pumping during the wait.
				Thread.Sleep(10);
				Thread.Yield();
				if(UseDoEvents)
					Application.DoEvents();
				span = DateTime.Now - startTime;
			}
			while (span.TotalMilliseconds < ms);
		}
		
		/// <summary>
		///Returns the nearest number with a specified number of digits. It takes in a d and returns a d, nearest number with a specified numbe of digits.
		/// <exception cref="ArgumentOutOfRangeException">10 is throw for digits to large or small.</exception>
		/// </summary>
		/// <param name="value">Value to round</param>
		/// <param name="digits">Number of digits</param>
		public static double Round(double value, int digits)
		{
			if ((digits < -15) || (digits > 15))
				throw new ArgumentOutOfRangeException(
					"digits",
					"Rounding digits must be between -15 and 15, inclusive.");

			// Negative digits round to tens, hundreds and so on by scaling: Round(1234.5, -2)
			// divides by 100 to get 12.345, rounds that to 12 and returns 1200. Math.Round sends
			// midpoints to the even neighbour, so Round(250, -2) gives 200.
			if (digits >= 0)
				return Math.Round(value, digits);
			else
			{
				double div = Math.Pow(10, -digits);
				return Math.Round(value / div, 0) * div;
			}
		}
		/// <summary>
		/// Returns the nearest number with a specified number of digits. It takes in a d and returns a d, nearest number with a specified numbe of digits.
		/// <exception cref="ArgumentOutOfRangeException">10 is throw for digits to large or small.</exception>
		/// </summary>
		/// <param name="d">Value to round</param>
		/// <param name="decimals">Number of digits</param>
		public static decimal Round(decimal d, int decimals)
		{
			if ((decimals < -28) || (decimals > 28))
				throw new ArgumentOutOfRangeException(
					"decimals",
					"Rounding decimals must be between -28 and 28, inclusive.");

			// Uses the same scaling as the double overload; decimal.Round also sends midpoints to
			// the even neighbour, so Round(150m, -2) gives 200.
			if (decimals >= 0)
				return decimal.Round(d, decimals);
			else
			{
				decimal div = (decimal)Math.Pow(10, -decimals);
				return decimal.Round(d / div, 0) * div;
			}
		}
		
		public static bool GetBit (this byte b, int bitNumber)
		{
			// Bit 0 is the least significant; for b = 4 only bitNumber 2 returns true.
			bool bit = ((b >> bitNumber) & 1) != 0;
			return bit;
		}
		
		/// <summary>
		/// Convert to Fahrenheit
		/// </summary>
		/// <param name="c">Celsius</param>
		public static double ConvertCelsiusToFahrenheit(this double c)
		{
			// 100 Celsius gives 212 Fahrenheit.
			return (1.8 * c) + 32d;
		}
		/// <summary>
		/// Convert to Celsius
		/// </summary>
		/// <param name="f">Fahrenheit</param>
		public static double ConvertFahrenheitToCelsius(double f)
		{
			// The factor is 5/9, so 212 gives 100.
			return (0.5555555555555556 * (f - 32d));
		}
		
		//Re-maps a number from one range to another. That is, a value of fromLow would get mapped to toLow, a value of fromHigh to toHigh, values in-between to values in-between, etc.
		//For example, map(y, 0, 1023, 0, 100) will map the values of 0-1023 to between 0 and 100
		//Does not constrain values to within the range, because out-of-range values are sometimes intended and useful.
		public static decimal Map(decimal x, decimal in_min, decimal in_max, decimal out_min, decimal out_max)
		{
			// A zero-width input range returns out_min instead of dividing by zero; Map(512, 0,
			// 1023, 0, 100) gives about 50.05.
			if (in_max - in_min == 0)
				return out_min;
			return out_min + (x - in_min) * (out_max - out_min) / (in_max - in_min);
		}
		public static double Map(double x, double in_min, double in_max, double out_min, double out_max)
		{
			if (in_max - in_min == 0d)
				return out_min;
			return ((x - in_min) * (out_max - out_min) / (in_max - in_min)) + out_min;
		}
		public static long Map(long x, long in_min, long in_max, long out_min, long out_max)
		{
			// Integer division truncates, so Map(512, 0, 1023, 0, 100) is 51200 / 1023 = 50.
			// Unlike the other overloads, equal input bounds throw DivideByZeroException.
			return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
		}		
		
		public static T[] SubArray<T>(this T[] data, int index, int length)
		{
			T[] result = new T[length];
			// Array.Copy throws when index plus length runs past the end of data.
			Array.Copy(data, index, result, 0, length);
			return result;
		}
		
		public static bool IsValidEmail(string strIn)
		{
			string patternStrict = @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
			return Regex.IsMatch(strIn, patternStrict);
		}
		
		public static IEnumerable<String> SplitInParts(this string s, int partLength)
		{
			// Because this is an iterator, these checks run on the first enumeration, not when the
			// method is called.
			if (s == null)
				throw new ArgumentNullException("s");
			if (partLength <= 0)
				throw new ArgumentException("Part length has to be positive.", "partLength");
			
			// The last part takes whatever is left: "abcde" split by 2 gives "ab", "cd" and "e".
			for (var i = 0; i < s.Length; i += partLength)
				yield return s.Substring(i, Math.Min(partLength, s.Length-i));
		}
		
	}

}
