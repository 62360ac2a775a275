// Stand-in for SQL Server: not Microsoft's SqlClient. No SQL Server can be reached here, so this
// connection hands the T-SQL on to SQLite (Mono.Data.Sqlite). Each NAME.db file in the folder
// named by the environment variable SQLSERVER_DATA_DIR is the database NAME; master.db is made
// empty when missing. SQL Server's catalog views are filled from each file's real schema.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
	public class SqlConnection : IDisposable
	{
		private string server = "";
		private string database = "master";
		internal SqliteConnection sqlite;
		// As on SQL Server, a connection runs one reader at a time.
		internal SqlDataReader openReader;

		private static readonly Regex catalogRegex = new Regex(
			@"master\s*\.\s*\.\s*sysdatabases|(?:\[((?:[^\]]|\]\])+)\]|(\w+))\s*\.\s*\[?(INFORMATION_SCHEMA|sys)\]?\s*\.\s*\[?(\w+)\]?",
			RegexOptions.IgnoreCase);

		private static readonly Regex typeRegex = new Regex(@"^\s*(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?");

		public SqlConnection(string connectionString)
		{
			// Data Source, Initial Catalog, Integrated Security, User Id, Password and Network
			// Library are read; any login is accepted, as sign-in is not rebuilt.
			System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			if (builder.ContainsKey("Data Source"))
			{
				server = builder["Data Source"] + "";
			}
			if (builder.ContainsKey("Initial Catalog"))
			{
				database = builder["Initial Catalog"] + "";
			}
		}

		public ConnectionState State
		{
			get { return sqlite == null ? ConnectionState.Closed : ConnectionState.Open; }
		}

		/// <summary>
		/// Unlike SqlClient, calling Open on an open connection does not throw
		/// InvalidOperationException but opens the file again in place of the current one; a server
		/// that is not a local name fails at once, where SqlClient would try to reach it.
		/// </summary>
		public void Open()
		{
			string host = server.Split(',', '\\')[0].Trim().ToLower();
			if (host != "(local)" && host != "." && host != "localhost"
				&& host != Environment.MachineName.ToLower() && host != System.Net.Dns.GetHostName().ToLower())
			{
				throw new SqlException("A network-related or instance-specific error occurred while establishing a connection to SQL Server. The server was not found or was not accessible. (server: " + server + ")");
			}
			sqlite = OpenFile(database);
		}

		/// <summary>
		/// SqlClient throws InvalidOperationException on a closed connection, but this opens the
		/// named database's file even then and leaves the connection open.
		/// </summary>
		public void ChangeDatabase(string databaseName)
		{
			SqliteConnection other = OpenFile(databaseName);
			Close();
			sqlite = other;
			database = databaseName;
		}

		public void Close()
		{
			if (sqlite != null)
			{
				sqlite.Dispose();
				sqlite = null;
			}
			openReader = null;
		}

		public void Dispose()
		{
			Close();
		}

		private static SqliteConnection OpenFile(string databaseName)
		{
			string dir = Environment.GetEnvironmentVariable("SQLSERVER_DATA_DIR");
			if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
			{
				throw new SqlException("The data folder named by SQLSERVER_DATA_DIR does not exist: '" + dir + "'.");
			}
			string path = Path.Combine(dir, databaseName + ".db");
			if (databaseName.ToLower() == "master" && !File.Exists(path))
			{
				SqliteConnection.CreateFile(path);
			}
			if (!File.Exists(path))
			{
				throw new SqlException("Cannot open database \"" + databaseName + "\" requested by the login. The login failed.");
			}
			SqliteConnection connection = new SqliteConnection("Data Source=" + path);
			connection.Open();
			return connection;
		}

		/// <summary>
		/// Points each catalog view that the text names at a temporary table filled for the
		/// database it names, and returns the text to run on SQLite.
		/// </summary>
		internal string Translate(string text)
		{
			int count = 0;
			return catalogRegex.Replace(text, delegate (Match m)
			{
				string table = "temp.[dbcmp_catalog_" + count++ + "]";
				if (!m.Groups[3].Success)
				{
					FillDatabases(table);
					return table;
				}
				string databaseName = m.Groups[1].Success ? m.Groups[1].Value.Replace("]]", "]") : m.Groups[2].Value;
				FillCatalog(table, databaseName, (m.Groups[3].Value + "." + m.Groups[4].Value).ToUpper());
				return table;
			});
		}

		private void FillDatabases(string table)
		{
			Create(table, "name nvarchar(128)");
			foreach (string file in Directory.GetFiles(Environment.GetEnvironmentVariable("SQLSERVER_DATA_DIR"), "*.db"))
			{
				Insert(table, Path.GetFileNameWithoutExtension(file));
			}
		}

		/// <summary>
		/// Only these six views are known, and any other gives Invalid object name; TABLES lists
		/// tables and never views, every schema is dbo, and each view has fewer columns than SQL
		/// Server's.
		/// </summary>
		private void FillCatalog(string table, string databaseName, string view)
		{
			switch (view)
			{
				case "INFORMATION_SCHEMA.TABLES":
					Create(table, "TABLE_CATALOG nvarchar(128), TABLE_SCHEMA nvarchar(128), TABLE_NAME nvarchar(128), TABLE_TYPE varchar(10)");
					break;
				case "INFORMATION_SCHEMA.COLUMNS":
					Create(table, "TABLE_CATALOG nvarchar(128), TABLE_SCHEMA nvarchar(128), TABLE_NAME nvarchar(128), COLUMN_NAME nvarchar(128), ORDINAL_POSITION int, " +
						"CHARACTER_MAXIMUM_LENGTH int, NUMERIC_PRECISION tinyint, NUMERIC_SCALE int, IS_NULLABLE varchar(3), DATA_TYPE nvarchar(128), COLLATION_NAME nvarchar(128)");
					break;
				case "INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS":
					Create(table, "CONSTRAINT_CATALOG nvarchar(128), CONSTRAINT_SCHEMA nvarchar(128), CONSTRAINT_NAME nvarchar(128), " +
						"UNIQUE_CONSTRAINT_CATALOG nvarchar(128), UNIQUE_CONSTRAINT_SCHEMA nvarchar(128), UNIQUE_CONSTRAINT_NAME nvarchar(128)");
					break;
				case "INFORMATION_SCHEMA.KEY_COLUMN_USAGE":
					Create(table, "CONSTRAINT_CATALOG nvarchar(128), CONSTRAINT_SCHEMA nvarchar(128), CONSTRAINT_NAME nvarchar(128), " +
						"TABLE_CATALOG nvarchar(128), TABLE_SCHEMA nvarchar(128), TABLE_NAME nvarchar(128), COLUMN_NAME nvarchar(128), ORDINAL_POSITION int");
					break;
				case "SYS.TABLES":
				case "SYS.IDENTITY_COLUMNS":
					Create(table, "object_id int, name nvarchar(128)");
					break;
				default:
					throw new SqlException("Invalid object name '" + databaseName + "." + view + "'.");
			}

			using (SqliteConnection other = OpenFile(databaseName))
			{
				List<string> tables = new List<string>();
				using (SqliteDataReader rdr = new SqliteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%' ORDER BY name", other).ExecuteReader())
				{
					while (rdr.Read())
					{
						tables.Add(rdr.GetString(0));
					}
				}

				int objectId = 0;
				foreach (string tableName in tables)
				{
					objectId++;
					if (view == "INFORMATION_SCHEMA.TABLES")
					{
						Insert(table, databaseName, "dbo", tableName, "BASE TABLE");
					}
					else if (view == "SYS.TABLES")
					{
						Insert(table, objectId, tableName);
					}
					else if (view == "INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS" || view == "INFORMATION_SCHEMA.KEY_COLUMN_USAGE")
					{
						FillConstraints(table, view, other, databaseName, tableName);
					}
					else
					{
						FillColumns(table, view, other, databaseName, tableName, objectId);
					}
				}
			}
		}

		private void FillColumns(string table, string view, SqliteConnection other, string databaseName, string tableName, int objectId)
		{
			using (SqliteDataReader rdr = new SqliteCommand("PRAGMA table_info([" + tableName.Replace("]", "]]") + "])", other).ExecuteReader())
			{
				while (rdr.Read())
				{
					string columnName = rdr["name"] + "";
					string declared = rdr["type"] + "";
					if (view == "SYS.IDENTITY_COLUMNS")
					{
						if (declared.ToUpper().Contains("IDENTITY"))
						{
							Insert(table, objectId, columnName);
						}
						continue;
					}

					Match m = typeRegex.Match(declared);
					string type = m.Groups[1].Value.ToLower();
					object maxLength = DBNull.Value, precision = DBNull.Value, scale = DBNull.Value, collation = DBNull.Value;
					switch (type)
					{
						case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext":
							// Every character column gets this one collation, whatever the
							// database's is. Text and ntext without a length, and types not listed
							// here such as money, get null lengths, precision and scale, where SQL
							// Server fills them in.
							collation = "SQL_Latin1_General_CP1_CI_AS";
							goto case "binary";
						case "binary": case "varbinary":
							if (m.Groups[2].Success)
							{
								maxLength = m.Groups[2].Value.ToLower() == "max" ? -1 : int.Parse(m.Groups[2].Value);
							}
							break;
						case "bigint": precision = 19; scale = 0; break;
						case "int": precision = 10; scale = 0; break;
						case "smallint": precision = 5; scale = 0; break;
						case "tinyint": precision = 3; scale = 0; break;
						case "float": precision = 53; break;
						case "real": precision = 24; break;
						case "decimal": case "numeric":
							precision = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 18;
							scale = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
							break;
					}
					bool notNull = Convert.ToInt32(rdr["notnull"]) != 0 || Convert.ToInt32(rdr["pk"]) != 0;
					Insert(table, databaseName, "dbo", tableName, columnName, Convert.ToInt32(rdr["cid"]) + 1,
						maxLength, precision, scale, notNull ? "NO" : "YES", type, collation);
				}
			}
		}

		/// <summary>
		/// A table's primary key is the constraint PK_table; its foreign keys are FK_table_id,
		/// each referring to PK_ of the table it references.
		/// </summary>
		private void FillConstraints(string table, string view, SqliteConnection other, string databaseName, string tableName)
		{
			if (view == "INFORMATION_SCHEMA.KEY_COLUMN_USAGE")
			{
				using (SqliteDataReader rdr = new SqliteCommand("PRAGMA table_info([" + tableName.Replace("]", "]]") + "])", other).ExecuteReader())
				{
					while (rdr.Read())
					{
						int pk = Convert.ToInt32(rdr["pk"]);
						if (pk > 0)
						{
							Insert(table, databaseName, "dbo", "PK_" + tableName, databaseName, "dbo", tableName, rdr["name"] + "", pk);
						}
					}
				}
			}

			using (SqliteDataReader rdr = new SqliteCommand("PRAGMA foreign_key_list([" + tableName.Replace("]", "]]") + "])", other).ExecuteReader())
			{
				while (rdr.Read())
				{
					string name = "FK_" + tableName + "_" + rdr["id"];
					if (view == "INFORMATION_SCHEMA.KEY_COLUMN_USAGE")
					{
						Insert(table, databaseName, "dbo", name, databaseName, "dbo", tableName, rdr["from"] + "", Convert.ToInt32(rdr["seq"]) + 1);
					}
					else if (Convert.ToInt32(rdr["seq"]) == 0)
					{
						Insert(table, databaseName, "dbo", name, databaseName, "dbo", "PK_" + rdr["table"]);
					}
				}
			}
		}

		private void Create(string table, string columns)
		{
			new SqliteCommand("DROP TABLE IF EXISTS " + table, sqlite).ExecuteNonQuery();
			new SqliteCommand("CREATE TABLE " + table + " (" + columns + ")", sqlite).ExecuteNonQuery();
		}

		private void Insert(string table, params object[] values)
		{
			SqliteCommand cmd = new SqliteCommand("", sqlite);
			string names = "";
			for (int i = 0; i < values.Length; i++)
			{
				names += (i > 0 ? ", " : "") + "@p" + i;
				cmd.Parameters.AddWithValue("@p" + i, values[i]);
			}
			cmd.CommandText = "INSERT INTO " + table + " VALUES (" + names + ")";
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// The .NET type that SQL Server gives a value of the declared type; an expression, which
		/// has none, is taken as int.
		/// </summary>
		internal static Type ClrType(string declared)
		{
			// Time, uniqueidentifier and datetimeoffset fall to object here, so their values come
			// back as SQLite stored them, where SqlClient gives TimeSpan, Guid and DateTimeOffset.
			switch (typeRegex.Match(declared).Groups[1].Value.ToLower())
			{
				case "": case "int": case "integer": return typeof(int);
				case "bigint": return typeof(long);
				case "smallint": return typeof(short);
				case "tinyint": return typeof(byte);
				case "bit": return typeof(bool);
				case "decimal": case "numeric": case "money": case "smallmoney": return typeof(decimal);
				case "float": return typeof(double);
				case "real": return typeof(float);
				case "date": case "datetime": case "datetime2": case "smalldatetime": return typeof(DateTime);
				case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": return typeof(string);
				case "binary": case "varbinary": case "image": return typeof(byte[]);
			}
			return typeof(object);
		}

		internal static object ToClr(object value, string declared)
		{
			Type type = ClrType(declared);
			if (value == null || value is DBNull)
			{
				return DBNull.Value;
			}
			// An expression's long value is converted to int, so a value beyond the int range
			// throws OverflowException, even where SQL Server would type the expression as bigint.
			if (type == typeof(object) || type == typeof(byte[]) || (declared.Length == 0 && !(value is long)))
			{
				return value;
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
