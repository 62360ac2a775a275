/*
 * Holds the settings of one server connection, builds its connection string and owns the
 * SqlConnection that the DbDs and DbTbl queries create and open on demand.
 */
using System;
using System.Data.SqlClient;

namespace DbCmp
{
	public class DbConn : IDisposable
	{

		public bool isRemote;
		public string server = @"(local)";
		public string database = "master";
		public bool isTrusted = true;
		public string username = "";
		public string password = "";
		public int port = 1433;
		public string connString = "";
		public SqlConnection connection; // For connecting

		public string GetConnString()
		{
			// Three forms: SQL login on the default endpoint, SQL login over TCP/IP at server,port
			// through the DBMSSOCN library, and Windows integrated security, which ignores
			// username, password and port.
			if (!isTrusted)
			{
				if (!isRemote)
				{
					return string.Format("Data Source={0};Initial Catalog={1};User Id={2};Password={3}", server, database, username, password);
				}
				return string.Format("Data Source={0},{1};Network Library=DBMSSOCN;Initial Catalog={2};User Id={3};Password={4}", server, port, database, username, password);
			}
			return string.Format("Data Source={0};Initial Catalog={1};Integrated Security=SSPI", this.server, this.database);
		}

		public void Dispose()
		{
			if (this.connection == null)
			{
				return;
			}

			try
			{
				// The connection is closed and disposed when it is open or broken; a closed
				// connection is left undisposed.
				if (this.connection.State != System.Data.ConnectionState.Closed)
				{
					this.connection.Close();
					this.connection.Dispose();
				}
			}
			catch (SqlException)
			{
				throw new Exception("ERROR # DbConn");
			}
		}


	}
}
