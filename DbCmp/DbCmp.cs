using System.Collections;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System;

namespace DbCmp
{
	public class DbHashKey
	{
		public string hashKey;
		public ArrayList arrayList;

		/// <summary>
		/// The key joins each value's GetHashCode with ';', so equal keys do not prove equal rows;
		/// e.g. values 7 and "x" give "7;" plus the string's hash. The list is kept for a full
		/// comparison.
		/// </summary>
		public DbHashKey (ArrayList arrayList)
		{
			hashKey = "";
			foreach (object col in arrayList)
			{
				// A null element throws NullReferenceException here.
				hashKey += col.GetHashCode() + ";";
			}
			this.arrayList = arrayList;
		}
	}

	public enum CMP_COL_STATUS
	{
		NONE				= 0x00000,
		SAME				= 0x02000,
		WARN_COLUMN_NAME		= 0x00002,
		DIFF_COLUMN_TYPE		= 0x00004,
		DIFF_MAX_LENGTH		    = 0x00008,
		DIFF_PRECISION_OR_SCALE = 0x00010,
		WARN_COMPUTED_COLUMN	= 0x00020,
		WARN_IDENTITY_COLUMN	= 0x00040,
		INFO_NULLABLE_COLUMN	= 0x00080
	}

	public enum CMP_TBL_STATUS
	{
		NONE				= 0x00000,
		SAME				= 0x02000,
		DIFFERENT			= 0x00002,
		DIFFERENT_ROW_COUNT = 0x00010,
		ADDITIONAL			= 0x00004,
		MISSING				= 0x00008,
		NOT_PROPERLY_DEFINED	= 0x00020
	}

	public class DbUtil
	{
		private DbUtil() {}

		/// <summary>
		/// Columns with a collation, and uniqueidentifier, are STRING_TYPE; otherwise bit is
		/// BOOLEAN_TYPE, image or varbinary BINARY_TYPE, smalldatetime, datetime, datetime2 or date
		/// DATETIME_TYPE, and any other type NUMBER_TYPE (the constants of DbDataResult).
		/// </summary>
		public static int GetDbColType (DbCol column)
		{
			if ((column.collation == null || column.collation.Length == 0) && column.typeName.ToLower() != "uniqueidentifier")
			{
				if (column.typeName .ToLower() == "bit")
				{
					return DbDataResult.BOOLEAN_TYPE;
				}
				else if (column.typeName .ToLower() == "image"
					  || column.typeName .ToLower() == "varbinary")
				{
					return DbDataResult.BINARY_TYPE;
				}
				else if (column.typeName .ToLower() == "smalldatetime"
					  || column.typeName .ToLower() == "datetime"
					  || column.typeName .ToLower() == "datetime2"
					  || column.typeName .ToLower() == "date")
				{
					return DbDataResult.DATETIME_TYPE;
				}
				return DbDataResult.NUMBER_TYPE;
			}
			return DbDataResult.STRING_TYPE;
		}
	}

	public class DbColPair
	{
		public DbCol src_column;			// Source column
		public DbCol mir_column;			// Mirroring column

		public bool isCompared;		// To check if the pair is compared or not
		public bool isKey;

		public CMP_COL_STATUS cmp_columns;
		public string cmp_explain;
		public bool isError;			// To indicate if an error is encountered when comparing meta infomation

		public DbColPair () {}

		public DbColPair (DbCol source, DbCol mirror)
		{
			src_column = source;
			mir_column = mirror;
		}

		/// <summary>
		/// Only the columns are copied; flags, status and explanation start at their defaults.
		/// </summary>
		public DbColPair (DbColPair pair)
		{
			src_column = pair.src_column;
			mir_column = pair.mir_column;
		}

		public CMP_COL_STATUS CompareMeta ()
		{
			isError = false;
			cmp_explain = null;
			cmp_columns = CMP_COL_STATUS.NONE;

			// Explain runs before the isCompared check, so cmp_explain and isError are set even
			// for a pair that is not compared.
			cmp_explain = src_column.Explain (ref isError, mir_column);

			{
				// An uncompared pair returns NONE, not SAME.
				if (isCompared == false) return cmp_columns;
				cmp_columns = src_column.Is (mir_column);
			}
			return cmp_columns;
		}
	}
}
