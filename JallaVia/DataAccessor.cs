/*
 * Runs stored procedures through the Data Access Application Block's SqlHelper, and plain SQL
 * through SqlClient, against the DataAccessorDB connection string. The connection string and retry
 * settings are static: the first instance fills them and all instances share them. The transaction
 * and its connection belong to one instance. Stored procedure calls retry on SQL Server deadlock
 * error 1205 with a pause between tries, while other SQL errors propagate. StartTransaction must
 * come before the calls meant to run inside it, and CommitTransaction or RollbackTransaction ends
 * it and closes its connection.
 */
namespace JallaVia
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.Threading;
	using System.Configuration;
	using Microsoft.ApplicationBlocks.Data;

	public class DataAccessor
	{
	// class constants
	private static int RETRY_COUNT   = 3;
	private static int RETRY_SLEEP 	 = 250;
	private static int CACHE_DURATION = 1000;	// (1 second) in milliseconds
	
	// SQL Server Error numbers
	private static int ESQL_DEADLOCK = 1205;
	
	// resettable class variables
	private static int  _commitRetry = -1;
	private static int  _commitRetrySleep = -1;
	private static int _cacheDuration = -1;
	
	// class instance state variable
	static string _connectionString;
	/// <summary>
	/// StartTransaction sets these two together, and CommitTransaction or RollbackTransaction
	/// clears them together; while _trans is set, stored procedure calls and ExecuteSQL run inside
	/// it.
	/// </summary>
	private SqlTransaction _trans = null;
	private SqlConnection _conn = null;
	
	/// <summary>Parameter-less constructor.</summary>
	public DataAccessor()
	{
		// The first instance fills the static fields once; the connection string is read from
		// configuration only then and kept for the life of the process.
		if (null == _connectionString)
		{
			_connectionString = ConnectionString;
		}
		if (_commitRetry < 0)
		{
			_commitRetry = RETRY_COUNT;
		}
		if (_commitRetrySleep < 0)
		{
			_commitRetrySleep = RETRY_SLEEP;
		}
		if (_cacheDuration < 0)	
		{
			try
			{	
				_cacheDuration = CACHE_DURATION;
			}
			catch 
			{	
				_cacheDuration = 0;
			}
		}
	}
	
	public int CacheDuration
	{
		get
		{
			return _cacheDuration;
		}
	}
	
	public object GetOutputParameter( string spName, int outputParameterIndex, params object[] parameterValues )
	{
		// The value is read back from the caller's own parameterValues array at
		// outputParameterIndex after the procedure runs.
		ExecuteNonQuery(spName, parameterValues);
		return parameterValues[outputParameterIndex];
	}
	
	/// <summary> Executes the command text against the connection, returning the number of rows affected. </summary>
	/// <returns>Returns the number of rows affected.</returns>
	public int ExecuteNonQuery(string spName, params object[] parameterValues)
	{
		int count = _commitRetry;
		var sleepms = _commitRetrySleep;
		int rows = 0;
		// With the default 3 tries and 250 ms pause, each deadlock decrements count and sleeps.
		// Success breaks out with count above 0. A third deadlock leaves count at 0, which ends
		// the loop and raises ApplicationException after about 750 ms of pauses.
		do
		{
			try
			{
				if(null == _trans)
					rows = SqlHelper.ExecuteNonQuery(_connectionString, spName, parameterValues);
				else
					rows = SqlHelper.ExecuteNonQuery(_trans, spName, parameterValues);

				break;
			}
			catch(SqlException e)
			{
				if (ESQL_DEADLOCK == e.Number)
				{
					count--;
					Thread.Sleep(sleepms);
					continue;
				}
				else throw;
			}
		}
		while (count > 0);
		if (count == 0)
		{
			throw new ApplicationException("SQL call deadlocked");
		}
		return rows;
	}
	/// <summary> Executes the command text against the connection. </summary>
	/// <returns>Returns an <see cref="object"/> value.</returns>
	public object ExecuteScalar(string spName, params object[] parameterValues)
	{
		int count = _commitRetry;
		var sleepms = _commitRetrySleep;
		object rows = null;
		do
		{
			try
			{
				if(null == _trans)
					rows = SqlHelper.ExecuteScalar(_connectionString, spName, parameterValues);
				else
					rows = SqlHelper.ExecuteScalar(_trans, spName, parameterValues);

				break;
			}
			catch(SqlException e)
			{
				if (ESQL_DEADLOCK == e.Number)
				{
					count--;
					Thread.Sleep(sleepms);
					continue;
				}
				else throw;
			}
		}
		while (count > 0);
		if (count == 0)
		{
			throw new ApplicationException("SQL call deadlocked");
		}
		return rows;
	}
	/// <summary> Fill the DataSet. This function is usually used when there're multiple tables generated. </summary>
	public void FillDataSet(DataSet ds, string spName, params object[] parameterValues)
	{
		// Clearing removes the old rows but keeps the tables, so their names can be reused below.
		ds.Clear();
		ds.EnforceConstraints = false;  // no need to guarentee constraints
		// The existing table names are passed in order so the result sets fill those tables; a
		// DataSet with no tables passes an empty array.
		string[] tables = new string[ds.Tables.Count]; 
		for (var t = 0; t < ds.Tables.Count; t++)
		{
			tables[t] = ds.Tables[t].TableName;
		}
		int retry = _commitRetry;
		var sleepms = _commitRetrySleep;
		do
		{
			try
			{
				if(null == _trans)
					SqlHelper.FillDataset(_connectionString, spName, ds, tables, parameterValues);
				else
					SqlHelper.FillDataset(_trans, spName, ds, tables, parameterValues);

				break;
			}
			catch(SqlException e)
			{
				if (ESQL_DEADLOCK == e.Number)
				{
					retry--;
					Thread.Sleep(sleepms);
					continue;
				}
				else throw;
			}
		}
		while (retry > 0);
		if (retry == 0)
		{
			throw new ApplicationException("SQL cal deadlocked");
		}
	}
	/// <summary> Fill the DataTable. This function is usually used when there's only one table generated. </summary>
	public void FillDataSet(string tableName, DataSet ds, string spName, params object[] parameterValues)
	{
		ds.Clear();
		ds.EnforceConstraints = false;  // no need to guarentee constraints
		var tables = new string[] { tableName };
		int retry = _commitRetry;
		var sleepms = _commitRetrySleep;
		do
		{
			try
			{
				if(null == _trans)
					SqlHelper.FillDataset(_connectionString, spName, ds, tables, parameterValues);
				else
					SqlHelper.FillDataset(_trans, spName, ds, tables, parameterValues);

				break;
			}
			catch(SqlException e)
			{
				if (ESQL_DEADLOCK == e.Number)
				{
					retry--;
					Thread.Sleep(sleepms);
					continue;
				}
				else throw;
			}
		}
		while (retry > 0);
		if (retry == 0)
		{
			throw new ApplicationException("SQL cal deadlocked");
		}
		return;
	}
	/// <summary> Executes the stored procedure and returns the first table of the result, or null if there is none. </summary>
	public DataTable FillDataTable(string spName, params object[] parameterValues)
	{
		DataSet ds = new DataSet();
		FillDataSet(ds, spName, parameterValues);  // this will return our entire dataset so we can hack the only table out
		// Returns on the first iteration, so the result is the first table, or null when the
		// procedure produced none.
		foreach (DataTable ttable in ds.Tables) { return ttable; } // this is *so* unneeded because there is 1 table, but best practices dictate
		return null;
	}
	/// <summary> Executes the stored procedure and returns the first row of the first table, or null if there is none. </summary>
	public DataRow GetDataRow(string spName, params object[] parameterValue)
	{
		DataTable dt = FillDataTable(spName, parameterValue);

		if (null != dt)
		{
			foreach (DataRow r in dt.Rows) return r;
		}
		return null;
	}
	
	public DataTable FillDataTable(string sql)
	{
		return FillDataTable(sql, new List<Type>());
	}
	
	public DataTable FillDataTable(string sql, List<Type> types)
	{
		SqlConnection conn = null;
		var ret = new DataTable();
		
		try {
			// Opens its own connection and ignores any active transaction.
			conn = new SqlConnection(_connectionString);
			conn.Open();
			SqlCommand command = new SqlCommand(sql, conn);
			SqlDataReader reader = command.ExecuteReader();
			while(reader.Read()) 
			{
				// Columns are created from the first row, so an empty result returns a table with
				// no columns. types sets column types by position and the rest are strings; with
				// types { int } and three fields the columns are int, string, string.
				if(ret.Columns.Count == 0)
				{
					for(int i = 0; i < reader.FieldCount; i ++)
					{
						var colType = typeof(System.String);
						if(i < types.Count) 
						{
							colType = types[i];
						}
						ret.Columns.Add(reader.GetName(i), colType);
					}
				}
				var row = ret.NewRow();
				for(int i = 0; i < reader.FieldCount; i ++)
				{
					row[i] = reader[i];
				}
				ret.Rows.Add(row);
			}
			reader.Close();
			return ret;
		}
		finally {
			if(null != conn) {
				conn.Close();
			}
		}
	}
	
	public int ExecuteSQL(string sql)
	{
		SqlConnection conn = null;
		SqlCommand command = null;
		
		try {
			// Inside a transaction the command uses that transaction's connection and leaves it
			// open; otherwise this call opens a connection and closes it in finally. There is no
			// deadlock retry here.
			if(null == _trans)
			{
				conn = new SqlConnection(_connectionString);
				conn.Open();
				command = new SqlCommand(sql, conn);
			}
			else
			{
				command = new SqlCommand(sql, _conn, _trans);
			}
			return command.ExecuteNonQuery();
		}
		finally {
			if(null != conn) {
				conn.Close();
			}
		}
	}

	private SqlConnection _GetConnection()
	{
		SqlConnection conn = null;
		conn = new SqlConnection(_connectionString);
		conn.Open();
		return conn;
	}
	public static DataTable GetTable(string spName, params object[] parameterValues)
	{
		DataSet ds = new DataSet();
		DataAccessor da = new DataAccessor();
		da.FillDataSet(ds, spName, parameterValues);
		// Each call uses a new instance, so it never joins a transaction.
		foreach (DataTable dt in ds.Tables) return dt;
		return null;
	}
	public static DataRow GetRow(string spName, params object[] parameterValues)
	{
		DataSet ds = new DataSet();
		DataAccessor da = new DataAccessor();
		da.FillDataSet(ds, spName, parameterValues);
		foreach (DataTable dt in ds.Tables) { foreach (DataRow r in dt.Rows) return r; }// GetTable returns the first table, so return the first row from that table	
		return null;
	}

	public void StartTransaction()
	{
		if(null == _conn)
		{
			_conn = _GetConnection();
		}
		// Calling again while a transaction is open reuses that transaction instead of starting a
		// nested one.
		if(null == _trans)
		{
			_trans = _conn.BeginTransaction();
		}
	}

	public void CommitTransaction()
	{
		if(null != _trans)
			_trans.Commit();
		if(null != _conn)
			_conn.Close();
		// Both fields are reset, so the next StartTransaction opens a fresh connection.
		_trans = null;
		_conn = null;
	}

	public void RollbackTransaction()
	{
		if(null != _trans)
			_trans.Rollback();
		if(null != _conn)
			_conn.Close();
		_trans = null;
		_conn = null;
	}
	
	/// <summary> Relieve the 'Instance-Idiocy' of yielding to call the DataAccessor <see cref="DataAccessor" /> </summary>
	public static DataAccessor DA
	{
		get
		{
			// Each access builds a new instance, so a transaction started on one DA value is not
			// seen by the next.
			return new DataAccessor();
		}
	}
	
	/// <summary> Relieve the 'ConnectionString-Idiocy' of yielding to call any ConnectionString at random <see cref="DataAccessor" /> </summary>
	public static string ConnectionString
	{
		get
		{
			// Throws NullReferenceException if the configuration has no DataAccessorDB entry,
			// because the indexer returns null.
			return ConfigurationManager.ConnectionStrings["DataAccessorDB"].ConnectionString;
		}
	}
	}
}
