// Stand-in for SQL Server: not Microsoft's enumerator. The only server that can be reached here
// is this machine's SQL Server stand-in (SqlConnection in this folder), so it is the one listed.
using System;
using System.Data;

namespace System.Data.Sql
{
	public class SqlDataSourceEnumerator
	{
		public static readonly SqlDataSourceEnumerator Instance = new SqlDataSourceEnumerator();

		public DataTable GetDataSources()
		{
			DataTable table = new DataTable();
			table.Columns.Add("ServerName", typeof(string));
			table.Columns.Add("InstanceName", typeof(string));
			table.Rows.Add(Environment.MachineName, "");
			return table;
		}
	}
}
