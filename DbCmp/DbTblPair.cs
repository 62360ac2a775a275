using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DbCmp
{
	/// <summary>
	/// A source table, the mirror table it is compared with, and their column pairs.
	/// </summary>
	public class DbTblPair
	{
		public DbTbl srcDbTbl;
		public DbTbl mirDbTbl;

		public bool isCompared;
		public bool keysChecked;
		public CMP_TBL_STATUS cmpTblStatus;

		public List<DbColPair> dbColPairList = new List<DbColPair>();

		/// <summary>
		/// Pairs each source column with the mirror column of the same name, case aside. Without a
		/// mirror table every mir_column stays null.
		/// </summary>
		public DbTblPair(DbTbl src, DbTbl mir)
		{
			srcDbTbl = src;
			mirDbTbl = mir;

			foreach (DbCol srcCol in src.dbColList)
			{
				DbColPair pair = new DbColPair(srcCol, null);
				if (mir != null)
				{
					pair.mir_column = mir.dbColList.Find(c => string.Equals(c.colName, srcCol.colName, StringComparison.OrdinalIgnoreCase));
				}
				pair.isCompared = pair.mir_column != null;
				pair.isKey = srcCol.isKeyCmp;
				dbColPairList.Add(pair);
			}
		}

		/// <summary>
		/// NOT_PROPERLY_DEFINED without a mirror table, without a compared column pair, or when a
		/// compared pair cannot be compared; else DIFFERENT when a compared pair differs, else SAME.
		/// </summary>
		public DbMetaResult MetaCompare()
		{
			DbMetaResult result = new DbMetaResult();
			bool anyCompared = false;

			foreach (DbColPair pair in dbColPairList)
			{
				if (pair.mir_column == null)
				{
					continue;
				}

				CMP_COL_STATUS status = pair.CompareMeta();
				if (!pair.isCompared)
				{
					continue;
				}

				anyCompared = true;
				if (pair.isError)
				{
					result.dbTblStatus = CMP_TBL_STATUS.NOT_PROPERLY_DEFINED;
				}
				else if (status != CMP_COL_STATUS.SAME && result.dbTblStatus == CMP_TBL_STATUS.SAME)
				{
					result.dbTblStatus = CMP_TBL_STATUS.DIFFERENT;
				}
			}

			if (mirDbTbl == null || !anyCompared)
			{
				result.dbTblStatus = CMP_TBL_STATUS.NOT_PROPERLY_DEFINED;
			}

			return result;
		}

		/// <summary>
		/// True when a key column pair is set and the key values repeat on neither side.
		/// </summary>
		public bool ValidSetKeys()
		{
			keysChecked = dbColPairList.Exists(p => p.isKey && p.mir_column != null)
				&& ReadKeys(srcDbTbl, new Dictionary<string, ArrayList>())
				&& ReadKeys(mirDbTbl, new Dictionary<string, ArrayList>());
			return keysChecked;
		}

		public DbDataResult DataCompare()
		{
			List<DbColPair> pairs = dbColPairList.FindAll(p => p.mir_column != null);
			DbDataResult result = new DbDataResult(srcDbTbl, mirDbTbl, pairs);
			result.keyCount = pairs.Count(p => p.isKey);

			DbCmpKeys keys = new DbCmpKeys();
			if (result.keyCount == 0 || !ReadKeys(srcDbTbl, keys.sourceKeysDict) || !ReadKeys(mirDbTbl, keys.mirrorKeysDict))
			{
				result.dbTblStatus = CMP_TBL_STATUS.NOT_PROPERLY_DEFINED;
				result.not_supp = 1;
				return result;
			}

			DataTable src = Load(srcDbTbl, srcDbTbl.GetSelectQuerySrc(keys.GetNotInScript(ref srcDbTbl)[0], pairs));
			DataTable mir = Load(mirDbTbl, mirDbTbl.GetSelectQueryMir(keys.GetNotInScript(ref mirDbTbl)[0], pairs));
			src.Columns.Add("DbCmp Status", typeof(int));
			mir.Columns.Add("DbCmp Status", typeof(int));

			for (int r = 0; r < src.Rows.Count && r < mir.Rows.Count; r++)
			{
				int status = 0;
				for (int c = 0; c < pairs.Count; c++)
				{
					object a = src.Rows[r][c], b = mir.Rows[r][c];
					bool same = a is byte[] && b is byte[] ? ((byte[])a).SequenceEqual((byte[])b) : Equals(a, b);
					if (pairs[c].isCompared && !same)
					{
						status = 1;
					}
				}
				src.Rows[r]["DbCmp Status"] = mir.Rows[r]["DbCmp Status"] = status;
				if (status == 1)
				{
					result.diff++;
				}
				else
				{
					result.same++;
				}
			}
			result.comparableTableList[0] = src;
			result.comparableTableList[1] = mir;

			result.missingTable = LoadOneSided(srcDbTbl, keys.mirrorKeysDict, pairs);
			result.additionalTable = LoadOneSided(mirDbTbl, keys.sourceKeysDict, pairs);
			result.missRows = result.missingTable.Rows.Count;
			result.addiRows = result.additionalTable.Rows.Count;

			if (result.missRows > 0 || result.addiRows > 0)
			{
				result.dbTblStatus = CMP_TBL_STATUS.DIFFERENT_ROW_COUNT;
			}
			else if (result.diff > 0)
			{
				result.dbTblStatus = CMP_TBL_STATUS.DIFFERENT;
			}
			return result;
		}

		/// <summary>
		/// Reads the table's compared key values into keysDict; false when the table has no
		/// compared key or a key repeats.
		/// </summary>
		private static bool ReadKeys(DbTbl dbTbl, Dictionary<string, ArrayList> keysDict)
		{
			string query = dbTbl.GetComparedKeysQuery();
			if (query == null)
			{
				return false;
			}

			SqlDataReader rdr = new SqlCommand(query, Connect(dbTbl)).ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					ArrayList values = new ArrayList();
					for (int i = 0; i < rdr.FieldCount; i++)
					{
						values.Add(rdr.GetValue(i));
					}

					string hashKey = new DbHashKey(values).hashKey;
					if (keysDict.ContainsKey(hashKey))
					{
						return false;
					}
					keysDict.Add(hashKey, values);
				}
			}
			finally
			{
				rdr.Close();
			}
			return true;
		}

		/// <summary>
		/// The table's full rows whose key the other side's keys lack.
		/// </summary>
		private static DataTable LoadOneSided(DbTbl dbTbl, Dictionary<string, ArrayList> otherKeysDict, List<DbColPair> pairs)
		{
			DataTable table = Load(dbTbl, dbTbl.GetSelectQuery(null, pairs));
			foreach (DataRow row in table.Select())
			{
				ArrayList values = new ArrayList();
				foreach (DbCol dbCol in dbTbl.dbColList)
				{
					if (dbCol.isKeyCmp)
					{
						values.Add(row[dbCol.colName]);
					}
				}

				if (otherKeysDict.ContainsKey(new DbHashKey(values).hashKey))
				{
					table.Rows.Remove(row);
				}
			}
			return table;
		}

		private static DataTable Load(DbTbl dbTbl, string query)
		{
			DataTable table = new DataTable(dbTbl.tableName);
			SqlDataReader rdr = new SqlCommand(query, Connect(dbTbl)).ExecuteReader();
			try
			{
				for (int i = 0; i < rdr.FieldCount; i++)
				{
					table.Columns.Add(rdr.GetName(i), rdr.GetFieldType(i));
				}

				while (rdr.Read())
				{
					object[] values = new object[rdr.FieldCount];
					for (int i = 0; i < values.Length; i++)
					{
						values[i] = rdr.GetValue(i);
					}
					table.Rows.Add(values);
				}
			}
			finally
			{
				rdr.Close();
			}
			return table;
		}

		/// <summary>
		/// The data queries name no database, so the table's connection is switched to its
		/// database first.
		/// </summary>
		private static SqlConnection Connect(DbTbl dbTbl)
		{
			DbConn dbConn = dbTbl.dbConn;
			if (dbConn.connection == null)
			{
				dbConn.connection = new SqlConnection(dbConn.GetConnString());
			}
			if (dbConn.connection.State == ConnectionState.Broken || dbConn.connection.State == ConnectionState.Closed)
			{
				dbConn.connection.Open();
			}
			dbConn.connection.ChangeDatabase(dbTbl.databaseName);
			return dbConn.connection;
		}
	}
}
