/*
 * Holds a source and a mirror database with the table pairs chosen for comparison, and runs each
 * pair's structure or data comparison, returning the results in pair order.
 */
using System.Collections.Generic;

namespace DbCmp
{
	public class DbDsPair
	{
		public DbDs source;
		public DbDs mirror;

		public List<DbTblPair> dbTblPairList;

		public int diff;
		public int same;
		public int missRows;
		public int addiRows;
		public int not_supp;

		public void AddDbTblPair(DbTbl srcDbTbl, DbTbl mirDbTbl)
		{
			if (this.dbTblPairList == null)
			{
				this.dbTblPairList = new List<DbTblPair>();
			}
			this.dbTblPairList.Add(new DbTblPair(srcDbTbl, mirDbTbl));
		}

		public void ClearPairs()
		{


			if (this.dbTblPairList == null)
			{
				return;
			}

			this.dbTblPairList.Clear();

		}

		/// <summary>
		/// The pair list stays null until AddDbTblPair first runs, so this method and DataCompare
		/// need AddDbTblPair to have been called at least once.
		/// </summary>
		public List<DbMetaResult> MetaCompare()
		{
			List<DbMetaResult> dbTblPairResultList = new List<DbMetaResult>();

			foreach (DbTblPair dbTblPair in dbTblPairList)
			{
				dbTblPairResultList.Add(dbTblPair.MetaCompare());
			}

			return dbTblPairResultList;
		}

		public List<DbDataResult> DataCompare()
		{
			List<DbDataResult> list = new List<DbDataResult>();

			foreach (DbTblPair dbTblPair in dbTblPairList)
			{
				list.Add(dbTblPair.DataCompare());
			}

			return list;
		}

	}
}
