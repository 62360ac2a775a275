// Stand-in for SQL Server: not Microsoft's SqlClient. The command runs its text on the SQLite
// file of its SqlConnection, after the connection has pointed the catalog views at temporary
// tables; values come back typed as SQL Server gives them, by the column's declared type.
using System;
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
	public class SqlException : DbException
	{
		/// <summary>
		/// SqlClient's SqlException has no public constructor; this one takes just a message.
		/// </summary>
		public SqlException(string message) : base(message)
		{
		}
	}

	public class SqlParameterCollection
	{
		internal Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// Returns nothing here, unlike SqlClient, where AddWithValue returns the added
		/// SqlParameter.
		/// </summary>
		public void AddWithValue(string parameterName, object value)
		{
			values[parameterName] = value;
		}
	}

	public class SqlCommand
	{
		private string commandText;
		private SqlConnection connection;
		private SqlParameterCollection parameters = new SqlParameterCollection();

		public SqlCommand(string cmdText, SqlConnection connection)
		{
			this.commandText = cmdText;
			this.connection = connection;
		}

		public SqlParameterCollection Parameters
		{
			get { return parameters; }
		}

		public SqlDataReader ExecuteReader()
		{
			if (connection == null || connection.sqlite == null)
			{
				throw new InvalidOperationException("ExecuteReader requires an open connection.");
			}
			if (connection.openReader != null)
			{
				throw new InvalidOperationException("The connection already has an open reader, which must be closed first.");
			}
			try
			{
				SqliteCommand cmd = new SqliteCommand(connection.Translate(commandText), connection.sqlite);
				foreach (KeyValuePair<string, object> p in parameters.values)
				{
					cmd.Parameters.AddWithValue(p.Key, p.Value);
				}
				return connection.openReader = new SqlDataReader(cmd.ExecuteReader(), connection);
			}
			catch (SqliteException e)
			{
				throw new SqlException(e.Message);
			}
		}

		public object ExecuteScalar()
		{
			SqlDataReader rdr = ExecuteReader();
			try
			{
				return rdr.Read() ? rdr.GetValue(0) : null;
			}
			finally
			{
				rdr.Close();
			}
		}
	}

	public class SqlDataReader
	{
		private SqliteDataReader rdr;
		private SqlConnection connection;

		internal SqlDataReader(SqliteDataReader rdr, SqlConnection connection)
		{
			this.rdr = rdr;
			this.connection = connection;
		}

		public int FieldCount
		{
			get { return rdr.FieldCount; }
		}

		public object this[int i]
		{
			get { return GetValue(i); }
		}

		public object this[string name]
		{
			get { return GetValue(rdr.GetOrdinal(name)); }
		}

		public bool Read()
		{
			try
			{
				return rdr.Read();
			}
			catch (SqliteException e)
			{
				throw new SqlException(e.Message);
			}
		}

		public string GetName(int i)
		{
			return rdr.GetName(i);
		}

		public Type GetFieldType(int i)
		{
			return SqlConnection.ClrType(rdr.GetDataTypeName(i));
		}

		public object GetValue(int i)
		{
			return SqlConnection.ToClr(rdr.GetValue(i), rdr.GetDataTypeName(i));
		}

		public bool IsDBNull(int i)
		{
			return GetValue(i) is DBNull;
		}

		/// <summary>
		/// A null value throws InvalidCastException here and in GetInt32, where SqlClient throws
		/// SqlNullValueException.
		/// </summary>
		public string GetString(int i)
		{
			return (string)GetValue(i);
		}

		public int GetInt32(int i)
		{
			return (int)GetValue(i);
		}

		public void Close()
		{
			rdr.Close();
			connection.openReader = null;
		}
	}
}
