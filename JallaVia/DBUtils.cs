/*
 * Turns database nulls into defaults, doubles single quotes in strings, and converts a DataTable
 * to XML bytes with its schema and back again.
 */
namespace JallaVia
{
	using System;
	using System.IO;
	using System.Data;
	using System.Data.Common;
	
	
	public static class DBUtils
	{
		public static T NullToDefault<T>(object value, object defaultValue)
		{
			// This is a plain cast, so the boxed type must match T exactly; a boxed int requested
			// as long throws InvalidCastException.
			if (value != null && (value != DBNull.Value) )
				return (T)value;
			else
				return (T)defaultValue;
		}
		
		public static T NullToDefault<T>(object value)
		{
			if (value != null && (value != DBNull.Value) )
			{
				// Goes through ConvertType, so a failed conversion also yields default(T).
				return Converter.ConvertType<T>(value);
			}
			else
				return default(T);
		}
		
	    /// <summary>
	    /// Convert variable to string, if null return entry value
	    /// </summary>               
	    public static string NullToString(object value)
	    {
	        return NullToDefault<string>(value);
	    }
	    /// <summary>
	    /// Convert string to null if string missing
	    /// </summary>               
	    public static object ToNull(string value)
	    {
	        if(string.IsNullOrEmpty(value))
				return null;
			else
				return value;
	    }
	    /// <summary>
	    /// Esacape and Sanitize a string for SQL Injection
	    /// </summary>               
        public static string EscapeSQL(this string s)
	    {
	        // Doubles each single quote, so O'Brien becomes O''Brien.
	        return s.Replace("'", "''");
	    }
	
	    public static byte[] SerializeTable(DataTable dt)
	    {
	        if (dt == null)
	            return new byte[0];
	        if (string.IsNullOrEmpty(dt.TableName))
	        {
	            // WriteXml needs a table name, so an unnamed table is copied and the copy is
	            // named, leaving the caller's table unchanged.
	            dt = dt.Copy();
	            dt.TableName = "Table";
	        }
	        MemoryStream m = new MemoryStream();
	        dt.WriteXml(m, XmlWriteMode.WriteSchema);
	        byte[] buffer = m.ToArray();
	        m.Close();
	        return buffer;
	    }
	    public static DataTable DeserializeTable(byte[] buffer)
	    {
	        MemoryStream m = new MemoryStream(buffer);
	        // An empty buffer, which is what SerializeTable returns for null, gives null.
	        if (m.Length == 0)
	            return null;
	        var dt = new DataTable();
	        dt.ReadXml(m);
	        m.Close();
	        return dt;
	    }
		
	}

}
