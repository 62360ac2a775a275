namespace DbCmp
{
	/// <summary>
	/// Per-table result status, starting as SAME.
	/// </summary>
	public class DbTblResult
	{
		public CMP_TBL_STATUS dbTblStatus = CMP_TBL_STATUS.SAME;
	}

	/// <summary>
	/// Result of the comparison of a table pair's structures.
	/// </summary>
	public class DbMetaResult : DbTblResult
	{
	}
}
