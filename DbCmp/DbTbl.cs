/*
 * Describes one table of the database named in its DbConn and reads its columns, identity state
 * and incoming foreign keys over that shared connection, opening it when it is closed or broken.
 * Columns must be loaded before isKeyCmp can be set on them, and the SELECT builders depend on
 * those flags, since every query they write is ordered by the compared key columns. Because of
 * this, rows read from the source and mirror tables come back sorted the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DbCmp
{
	public class DbTbl
	{
		public string databaseName;
		public string tableName;
		public bool IsIdentity;

		public DbConn dbConn;
		public List<DbCol> dbColList = new List<DbCol>();
		public Dictionary<string, string> constraints; // Constrains (ConstraintName, TableName)

		/// <summary>
		/// Leaves dbConn and constraints null, so the query methods throw on such an instance until
		/// dbConn is set.
		/// </summary>
		public DbTbl()
		{
		}

		public DbTbl(string tableName, DbConn dbConn)
		{
			this.tableName = tableName;
			this.databaseName = dbConn.database;
			this.dbConn = dbConn;
			this.constraints = new Dictionary<string, string>();
		}

		public void GetColumnsQuery()
		{
			// When no connection has been created yet the overload returns null, and that null
			// replaces dbColList.
			this.dbColList = GetColumnsQuery(tableName);
		}

		/// <summary>
		/// Matches on table name only, so columns of same-named tables in other schemas of the
		/// database are included as well.
		/// </summary>
		public List<DbCol> GetColumnsQuery(string tableName)
		{

			if (dbConn.connection == null)
			{
				return null;
			}

			List<DbCol> list = new List<DbCol>();

			string query = string.Format("SELECT COLUMN_NAME, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, IS_NULLABLE," +
											"DATA_TYPE, COLLATION_NAME " +
											"FROM [{0}].INFORMATION_SCHEMA.COLUMNS AS CC " +
											"WHERE CC.TABLE_CATALOG = @catalog AND CC.TABLE_NAME = @table", this.dbConn.database.Replace("]", "]]"));
			try
			{

				if (dbConn.connection.State == ConnectionState.Broken || dbConn.connection.State == ConnectionState.Closed)
				{
					dbConn.connection.Open();
				}

				SqlCommand cmd = new SqlCommand(query, dbConn.connection);
				cmd.Parameters.AddWithValue("@catalog", this.dbConn.database);
				cmd.Parameters.AddWithValue("@table", tableName);

				SqlDataReader rdr = cmd.ExecuteReader();

				while (rdr.Read())
				{

					DbCol dbCol = new DbCol();

					dbCol.colName = !rdr.IsDBNull(0) ? rdr.GetString(0) : "";

					// CHARACTER_MAXIMUM_LENGTH is NULL for non-character types, stored here as 0,
					// and -1 for max types.
					dbCol.maxLen = !rdr.IsDBNull(1) ? Convert.ToInt32(rdr.GetValue(1)) : 0;

					dbCol.precision = !rdr.IsDBNull(2) ? Convert.ToInt32(rdr.GetValue(2)) : 0;
					dbCol.scale = !rdr.IsDBNull(3) ? Convert.ToInt32(rdr.GetValue(3)) : 0;
					// IS_NULLABLE holds YES or NO; a NULL reads as not nullable.
					dbCol.isNullable = !rdr.IsDBNull(4) ? (rdr.GetValue(4) + "").ToLower() == "yes" : false;
					dbCol.typeName = !rdr.IsDBNull(5) ? rdr.GetString(5) : "";
					// COLLATION_NAME is NULL for non-character columns, giving the empty collation
					// that makes DbCmpKeys write values unquoted. isKey and isKeyCmp stay false
					// here.
					dbCol.collation = !rdr.IsDBNull(6) ? rdr.GetString(6) : "";

					list.Add(dbCol);
				}

				rdr.Close();

			}
			catch (SqlException)
			{
				throw new Exception("ERROR # DbTbl");
			}
			return list;
		}

		/// <summary>
		/// Example: compared keys Id and Code on table Orders give SELECT [Id],[Code] FROM [Orders]
		/// ORDER BY [Id],[Code]; with no compared key the method returns null. Each loop leaves a
		/// trailing comma, which Substring trims.
		/// </summary>
		public string GetComparedKeysQuery()
		{
			string query = "SELECT ";

			int keys_counter = 0;
			foreach (DbCol dbCol in this.dbColList)
			{
				if (dbCol.isKeyCmp)
				{
					query += string.Format("[{0}],", dbCol.colName);
					keys_counter++;
				}
			}

			if (keys_counter == 0)
			{
				return null;
			}

			query = query.Substring(0, query.Length - 1);

			query += String.Format(" FROM [{0}]  ", this.tableName);

			keys_counter = 0;
			foreach (DbCol dbCol in dbColList)
			{
				if (dbCol.isKeyCmp)
				{
					if (keys_counter++ == 0)
					{
						query += string.Format(" ORDER BY [{0}],", dbCol.colName);
					}
					else
					{
						query += string.Format("[{0}],", dbCol.colName);
					}
				}
			}

			query = query.Substring(0, query.Length - 1);
			return query;
		}

		/// <summary>
		/// Sets IsIdentity when any identity column belongs to a table with this name, in any
		/// schema. Non-SQL errors are passed on to the caller.
		/// </summary>
		public void IsIdentityIn()
		{

			if (dbConn.connection == null)
			{
				return;
			}

			// count(*) always returns one row, so every successful call sets IsIdentity, to true
			// or false.
			string query = string.Format("select count(*) from [{0}].sys.identity_columns as ic left join [{0}].sys.tables as tb " +
											" on ic.object_id = tb.object_id where tb.name = @table", this.dbConn.database.Replace("]", "]]"));

			try
			{

				if (dbConn.connection.State == ConnectionState.Broken || dbConn.connection.State == ConnectionState.Closed)
				{
					dbConn.connection.Open();
				}

				SqlCommand cmd = new SqlCommand(query, dbConn.connection);
				cmd.Parameters.AddWithValue("@table", tableName);

				SqlDataReader rdr = cmd.ExecuteReader();

				while (rdr.Read())
				{
					int idenCounter = !rdr.IsDBNull(0) ? rdr.GetInt32(0) : 0;
					this.IsIdentity = idenCounter > 0;
				}

				rdr.Close();

			}
			catch (SqlException)
			{
				throw new Exception("ERROR # DbTbl");
			}

		}

		/// <summary>
		/// Rebuilds the constraint map on each call. A foreign key of several columns gives one row
		/// a column, each with the same constraint name, and keeps one entry. Non-SQL errors are
		/// passed on to the caller.
		/// </summary>
		public void GetConstraints()
		{

			if (dbConn.connection == null)
			{
				return;
			}

			this.constraints = new Dictionary<string, string>();
			// KCU2 holds the columns of the referenced unique or primary key and is filtered to
			// this table, while KCU1 holds the foreign key's own columns. Each entry therefore
			// maps a foreign key that points at this table to the table that declares it, and
			// matching ORDINAL_POSITION pairs the columns of the two keys.
			string query = string.Format("SELECT KCU1.CONSTRAINT_NAME AS 'CONSTRAINT_NAME' " +
											", KCU1.TABLE_NAME AS 'TABLE_NAME' " +
											"FROM [{0}].INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS RC " +
											"JOIN [{0}].INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU1 ON KCU1.CONSTRAINT_CATALOG = RC.CONSTRAINT_CATALOG " +
											" AND KCU1.CONSTRAINT_SCHEMA = RC.CONSTRAINT_SCHEMA AND KCU1.CONSTRAINT_NAME = RC.CONSTRAINT_NAME " +
											"JOIN [{0}].INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU2 ON KCU2.CONSTRAINT_CATALOG =  RC.UNIQUE_CONSTRAINT_CATALOG  " +
											"AND KCU2.CONSTRAINT_SCHEMA =  RC.UNIQUE_CONSTRAINT_SCHEMA AND KCU2.CONSTRAINT_NAME =  RC.UNIQUE_CONSTRAINT_NAME " +
											"AND KCU2.ORDINAL_POSITION = KCU1.ORDINAL_POSITION WHERE KCU2.TABLE_NAME = @table ", this.dbConn.database.Replace("]", "]]"));

			try
			{

				if (dbConn.connection.State == ConnectionState.Broken || dbConn.connection.State == ConnectionState.Closed)
				{
					dbConn.connection.Open();
				}

				SqlCommand cmd = new SqlCommand(query, dbConn.connection);
				cmd.Parameters.AddWithValue("@table", this.tableName);

				SqlDataReader rdr = cmd.ExecuteReader();

				while (rdr.Read())
				{

					if (this.constraints == null)
					{
						this.constraints = new Dictionary<string, string>();
					}

					string conName = !rdr.IsDBNull(0) ? rdr.GetString(0) : "";
					string r_tbl = !rdr.IsDBNull(1) ? rdr.GetString(1) : "";

					this.constraints[conName] = r_tbl; // ConstraintName, TableName

				}

				rdr.Close();

			}
			catch (SqlException)
			{
				throw new Exception("ERROR # DbTbl");
			}
		}

		/// <summary>
		/// Lists every column in dbColList order and expects at least one column and at least one
		/// compared key column. whereClause is appended as it is, so it must carry its own WHERE,
		/// as slot [0] of DbCmpKeys.GetWhere does.
		/// </summary>
		public string GetSelectQuery(string whereClause, List<DbColPair> columnPairs)
		{
			string query = "SELECT ";

			DbCol dbCol = null;

			int c = 0;
			for (c = 0; c < dbColList.Count - 1; c++)
			{
				dbCol = dbColList[c];
				query += string.Format("[{0}],", dbCol.colName);
			}

			dbCol = dbColList[c];
			query += string.Format("[{0}] FROM [{1}] ", dbCol.colName, this.tableName);

			if (whereClause != null && whereClause.Length > 0)
			{
				query += whereClause;
			}

			query += " ORDER BY ";
			foreach (DbCol col in dbColList)
			{
				if (col.isKeyCmp)
				{
					query += string.Format("[{0}],", col.colName);
				}
			}
			query = query.Substring(0, query.Length - 1);
			return query;
		}

		/// <summary>
		/// Builds the column list from the source side of each pair, in pair order, so its i-th
		/// result column lines up with the i-th column of GetSelectQueryMir's query. The table name
		/// is this table's, and columnPairs must not be empty.
		/// </summary>
		public string GetSelectQuerySrc(string whereClause, List<DbColPair> columnPairs)
		{

			string query = "SELECT ";

			DbCol dbCol = null;

			int c = 0;
			for (c = 0; c < columnPairs.Count - 1; c++)
			{
				dbCol = columnPairs[c].src_column;
				query += string.Format("[{0}],", dbCol.colName);
			}

			dbCol = columnPairs[c].src_column;
			query += string.Format("[{0}] FROM [{1}] ", dbCol.colName, this.tableName);

			if (whereClause != null && whereClause.Length > 0)
			{
				query += whereClause;
			}

			query += " ORDER BY ";
			// Sort columns come from the pairs' source side in pair order, so this order can
			// differ from GetSelectQuery's, which follows dbColList.
			for (c = 0; c < columnPairs.Count; c++)
			{
				var col = columnPairs[c].src_column;
				if (col.isKeyCmp)
				{
					query += string.Format("[{0}],", col.colName);
				}
			}

			query = query.Substring(0, query.Length - 1);
			return query;

		}

		/// <summary>
		/// Mirror-side counterpart of GetSelectQuerySrc: it reads each pair's mir_column for both
		/// the column list and the ORDER BY.
		/// </summary>
		public string GetSelectQueryMir(string whereClause, List<DbColPair> columnPairs)
		{
			string query = "SELECT ";

			DbCol dbCol = null;

			int c = 0;
			for (c = 0; c < columnPairs.Count - 1; c++)
			{
				dbCol = columnPairs[c].mir_column;
				query += string.Format("[{0}],", dbCol.colName);
			}

			dbCol = columnPairs[c].mir_column;
			query += string.Format("[{0}] FROM [{1}] ", dbCol.colName, this.tableName);

			if (whereClause != null && whereClause.Length > 0)
			{
				query += whereClause;
			}

			query += " ORDER BY ";
			for (c = 0; c < columnPairs.Count; c++)
			{
				var col = columnPairs[c].mir_column;
				if (col.isKeyCmp)
				{
					query += string.Format("[{0}],", col.colName);
				}
			}

			query = query.Substring(0, query.Length - 1);
			return query;
		}

		public void Show()
		{
			foreach (DbCol dbCol in this.dbColList)
			{
				dbCol.Show();
			}
		}
	}
}
