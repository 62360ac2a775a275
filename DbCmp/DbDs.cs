/*
 * Lists the servers visible on the network, the databases of one server and the base tables of one
 * database, all through the shared DbConn. The listing methods create the connection when there is
 * none and open it when it is closed or broken, leaving it open for the next query. GetTables
 * chains these steps: one query for table names, then one column query per table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

namespace DbCmp
{
	public class DbDs 
	{
		public DbConn dbConn;
		/// <summary>
		/// GetTables fills and returns its own list and leaves this field as it is.
		/// </summary>
		public List<DbTbl> dbTblList = new List<DbTbl>();

		public DbDs(DbConn dbConn)
		{
			this.dbConn = dbConn;
		}

		#region instance methods

		public static DataTable GetDataSourcesNames()
		{

			try
			{
				return SqlDataSourceEnumerator.Instance.GetDataSources();
			}
			catch (Exception)
			{
				throw new Exception("ERROR # DbDs");
			}

		}

		public List<String> GetDatabasesNames()
		{

			if (dbConn.connection == null)
			{
                dbConn.connection = new SqlConnection(dbConn.GetConnString());
			}

			string collectionQuery = "select name from master..sysdatabases order by name";

			List<String> dbListStringArr = new List<string>();

			try
			{

				if (dbConn.connection.State == ConnectionState.Broken || dbConn.connection.State == ConnectionState.Closed)
				{
					dbConn.connection.Open();
				}

				SqlCommand cmd = new SqlCommand(collectionQuery, dbConn.connection);

				SqlDataReader rdr = cmd.ExecuteReader();

				while (rdr.Read())
				{
					if (!rdr.IsDBNull(0))
					{
						dbListStringArr.Add(rdr["name"] + "");
					}
				}

				rdr.Close();

			}
			catch (SqlException e)
			{
				throw new Exception("Err: Databases retrieving problem: {" + e.Message + "}");
			}
			return dbListStringArr;
		}

		public List<String> GetTablesNames()
		{

			if (dbConn.connection == null)
			{
				dbConn.connection = new SqlConnection(dbConn.GetConnString());
			}

			// The database name goes into the three-part name with each ] doubled, so my]db
			// becomes [my]]db]; it is also passed as @catalog to filter on TABLE_CATALOG.
			string collectionQuery = String.Format("SELECT TABLE_NAME FROM [{0}].[INFORMATION_SCHEMA].[TABLES] WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_CATALOG = @catalog ORDER BY [TABLE_NAME]", dbConn.database.Trim().Replace("]", "]]"));

			List<String> tblListStringArr = new List<string>();

			try
			{

				if (dbConn.connection.State == ConnectionState.Broken || dbConn.connection.State == ConnectionState.Closed)
				{
					dbConn.connection.Open();
				}

				SqlCommand cmd = new SqlCommand(collectionQuery, dbConn.connection);
				cmd.Parameters.AddWithValue("@catalog", dbConn.database.Trim());

				SqlDataReader rdr = cmd.ExecuteReader();

				while (rdr.Read())
				{
					if (!rdr.IsDBNull(0))
					{
						tblListStringArr.Add(rdr[0] + "");
					}
				}

				rdr.Close();

			}
			catch (SqlException e)
			{
				throw new Exception("Err: Tables retrieving problem: {" + e.Message + "}");
			}

			return tblListStringArr;

		}

		public List<DbTbl> GetTables()
		{

			List<DbTbl> dbTblList = new List<DbTbl>();
			DbTbl dbTbl;
			foreach (string tblName in this.GetTablesNames())
			{
				dbTbl = new DbTbl(tblName, this.dbConn);
				dbTbl.GetColumnsQuery();
				dbTblList.Add(dbTbl);
			}

			return dbTblList;

		}

		/// <summary>
		/// Returns false on any exception. Unlike the listing methods it does not create the
		/// connection, so with none yet the state check throws, the exception is caught and the
		/// result is false.
		/// </summary>
		public bool TestConnection()
		{

			try
			{

				if (dbConn.connection.State == ConnectionState.Broken || dbConn.connection.State == ConnectionState.Closed)
				{
					dbConn.connection.Open();
				}

				SqlCommand cmd = new SqlCommand("SELECT 1+1", dbConn.connection);

				// SELECT 1+1 yields an int, so the cast holds, and a result of 2 shows a full
				// round trip to the server.
				int result = (int)cmd.ExecuteScalar();

				return result == 2;

			}
			catch
			{
				return false;
			}

		}

		#endregion instance methods
	}
}
