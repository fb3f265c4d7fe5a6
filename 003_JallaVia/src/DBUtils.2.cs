using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using Microsoft.ApplicationBlocks.Data;

namespace JallaVia 
{
  public static class DBUtils
  {

    #region " ----- Methods ----- "

    #region " ----- Null ----- "

    /// <summary>
    /// Converts a value from the generic database API (null) to an explicit 'default' value.
    /// </summary>
    public static T NullToDefault<T>(object value, object defaultValue)
    {
      // This is a cast, not a conversion: a boxed int read as long throws InvalidCastException.
      return (value != null && value != System.DBNull.Value ? (T) value : (T) defaultValue);
    }

    /// <summary>
    /// Converts a value from the generic database API (null) to a 
    /// variable type initialized to its 'non-null' default
    /// </summary>
    public static T NullToDefault<T>(object value)
    {
      return (value != null && value != System.DBNull.Value ? Converter.ConvertType<T>(value) : default(T));
    }

    /// <summary>
    /// Converts a value from the generic database API (null) to an empty string
    /// </summary>
    public static string NullToString(object value)
    {
      return NullToDefault<string>(value);
    }

    /// <summary>
    /// Converts a .NET value to a database (null) value.
    /// </summary>
    public static object ToNull(string value)
    {
      return (string.IsNullOrEmpty(value) ? null : value);
    }

    #endregion

    #region " ----- String Extensions ----- "

    /// <summary>
    /// Escapes text for inclusion in a SQL string.
    /// </summary>
    public static string EscapeSQL(this string s)
    {
      // Only single quotes are doubled, e.g. O'Brien becomes O''Brien.
      return s.Replace("'", "''");
    }
    #endregion

    #region " ----- DataSets ----- "

    /// <summary>
    /// Serializes a .NET DataTable into a byte array.
    /// </summary>
    public static byte[] SerializeTable(DataTable dt)
    {
      DataTable tableToWrite = dt;
      // WriteXml with a schema throws on a table with no name, so a nameless table is copied and
      // named, leaving the caller's table unchanged.
      if (string.IsNullOrEmpty(tableToWrite.TableName))
      {
        tableToWrite = dt.Copy();
        tableToWrite.TableName = "Table";
      }
      System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
      
      // The schema is written with the data so DeserializeTable can rebuild the columns into an
      // empty DataTable.
      tableToWrite.WriteXml(memoryStream, XmlWriteMode.WriteSchema);
      byte[] byteArray = memoryStream.ToArray();
      memoryStream.Close();
      return byteArray;
    }
    /// <summary>
    /// Deserializes a .NET DataTable from a byte array
    /// </summary>
    public static DataTable DeserializeTable(byte[] buffer)
    {
      System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buffer);
      XmlReaderSettings settings = new XmlReaderSettings();
      // DTDs are refused and no resolver is set, so the buffer cannot make the reader fetch
      // external entities.
      settings.DtdProcessing = DtdProcessing.Prohibit;
      settings.XmlResolver = null;
      DataTable dt = new DataTable();
      using (XmlReader reader = XmlReader.Create(memoryStream, settings))
      {
        dt.ReadXml(reader);
      }
      memoryStream.Close();
      return dt;
    }

    #endregion

    #endregion
  }
}
