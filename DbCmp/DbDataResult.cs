/*
 * Builds a Transact-SQL script that makes a mirror table match a source table, using DataTables
 * that hold the rows found missing, additional and changed. GenerateSyncScript turns missingTable
 * into INSERTs and additionalTable into DELETEs keyed on the mirror key columns. It handles the
 * two changed-row tables in comparableTableList by deleting the old rows by key and then inserting
 * fresh values, with no UPDATE statement. Each cell becomes a literal through one of five type
 * codes from DbUtil.GetDbColType, and the same conversion rules are repeated in every section. The
 * data tables, keyCount and the column pair list are only read here, so the caller must fill them
 * before the call.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Globalization;


namespace DbCmp
{
    /// <summary>
    /// Result of difference of database tables
    /// </summary>
    public class DbDataResult : DbTblResult
    {
        /// <summary>
        /// Type codes returned by DbUtil.GetDbColType; every switch below picks a cell's literal
        /// form by them. A code that matches none of these cases adds no value for that cell.
        /// </summary>
        internal const int DATETIME_TYPE = -1;
        internal const int STRING_TYPE = 0;
        internal const int NUMBER_TYPE = 1;
        internal const int BINARY_TYPE = 4;
        internal const int BOOLEAN_TYPE = 5;

        /// <summary>
        /// srcDbTbl supplies the column types of the INSERT values, matched by column position.
        /// mirDbTbl supplies the database and table names, the constraint list and the identity
        /// flag of the table the script changes.
        /// </summary>
        public DbTbl srcDbTbl;
        public DbTbl mirDbTbl;

        /// <summary>
        /// Number of key pairs placed in the WHERE clause of each DELETE for an additional row. It
        /// must not exceed the number of pairs in dbColPairList whose isKey is set, because
        /// keyPairs[i] is indexed up to keyCount - 1 and would throw ArgumentOutOfRangeException.
        /// </summary>
        public int keyCount;
        public int missRows;
        public int addiRows;

        public int diff;
        public int same;
        public int not_supp;

        /// <summary>
        /// Rows present only in the source, each written as one INSERT. Its columns give both the
        /// column list of the statement and the order of the values.
        /// </summary>
        public DataTable missingTable = new DataTable();
        /// <summary>
        /// Rows present only in the mirror, each removed by a DELETE whose WHERE clause compares
        /// the mirror key columns.
        /// </summary>
        public DataTable additionalTable = new DataTable();
        
        /// <summary>
        /// Changed rows in two tables: index 0 holds the rows to re-insert and index 1 the rows
        /// whose keys are deleted first. In both tables a row is used only when its DbCmp Status
        /// column parses to a non-zero integer.
        /// </summary>
        public List<DataTable> comparableTableList = new List<DataTable>();
        /// <summary>
        /// Pairs of source and mirror columns; isKey marks the key columns. The delete pass for
        /// changed rows matches these pairs to the columns of comparableTableList[1] by position.
        /// </summary>
        public List<DbColPair> dbColPairList = new List<DbColPair>();

        /// <summary>
        /// Default batch size, overwritten by the argument of GenerateSyncScript on each call.
        /// </summary>
        public int COMMITED_ROWS_COUNT = 500;  // see its usage below

        /// <summary>
        /// DbDataResult Constructor
        /// </summary>
        /// <param name="srcDbTbl"></param>
        /// <param name="mirDbTbl"></param>
        /// <param name="dbColPairList"></param>
        public DbDataResult(DbTbl srcDbTbl, DbTbl mirDbTbl, List<DbColPair> dbColPairList)
        {
            missingTable = new DataTable();
            additionalTable = new DataTable();
            // The caller's list is stored by reference, so later changes to it are seen when the
            // key pairs are read.
            this.dbColPairList = dbColPairList;
            comparableTableList = new List<DataTable>();
            // Both entries are created here so the generator can index comparableTableList[0] and
            // [1] without checking the count; their names match those indexes.
            comparableTableList.Add(new DataTable("0"));
            comparableTableList.Add(new DataTable("1"));
            this.srcDbTbl = srcDbTbl;
            this.mirDbTbl = mirDbTbl;
        }

        /// <summary>
        /// Generate the SQL script to be used to apply the syncronization of data in the target table
        /// </summary>
        /// <param name="COMMITED_ROWS_COUNT">
        /// If SQL Script Generator is too slow, then try to commit several times,
        /// so that script generator DECREASES NUMBER OF IDLE READS AND COMMITED BLOCKING TIME.
        /// You can COMMIT MANY TIMES TO DICREASE Idle-Reads and Idle-Open-Blocking on database,
        /// because our SQL Script RUNS ON SINGLE TRANSACTION Mode.
        /// In my experience, it's better to any tables to COMMIT after Inserting or Updating 500 rows.
        /// </param>
        /// <returns>a list of string, which contains SQL script wrote in Microsoft Transact SQL</returns>
        public List<List<string>> GenerateSyncScript(int COMMITED_ROWS_COUNT)
        {
            // commitCounter counts rows written since the last COMMIT. It is reset at the start of
            // each later section, so batches never span sections.
            this.COMMITED_ROWS_COUNT = COMMITED_ROWS_COUNT;
            int commitCounter = 0;

            // These calls come before mirDbTbl.constraints and mirDbTbl.IsIdentity are read below,
            // and that order must be kept.
            mirDbTbl.GetConstraints();
            mirDbTbl.IsIdentityIn();

            DateTime start = DateTime.Now;

            List<List<string>> scriptList = new List<List<string>>();

            // =========================================================================
            // common script that moves where to its own database
            // =========================================================================
            List<string> useScript = new List<string>();
            // Later statements name tables without a database prefix, so this USE line selects the
            // mirror database they run in.
            useScript.Add(string.Format("USE [{0}]", mirDbTbl.databaseName));
            useScript.Add(Environment.NewLine);

            // =========================================================================
            // common script that ignores constraints at beginning
            // =========================================================================
            List<string> constrainsOffScript = new List<string>();
            // Constraint checking is turned off for the mirror table first, then for each table
            // named by a value in mirDbTbl.constraints; the key only labels the comment line. With
            // foreign key and check constraints off, rows can be inserted and deleted in any
            // order. constrainsOnScript turns checking back on at the end.
            constrainsOffScript.Add(string.Format("ALTER TABLE [{0}] NOCHECK CONSTRAINT ALL", mirDbTbl.tableName));
            constrainsOffScript.Add(Environment.NewLine);
            foreach (KeyValuePair<string, string> kvp in mirDbTbl.constraints)
            {
                constrainsOffScript.Add(string.Format("--switch off a constraint: {0} ", kvp.Key));
                constrainsOffScript.Add(Environment.NewLine);
                constrainsOffScript.Add(string.Format("ALTER TABLE [{0}] NOCHECK CONSTRAINT ALL", kvp.Value));
                constrainsOffScript.Add(Environment.NewLine);
            }

            // =========================================================================
            // generate script to INSERT NEW ROW(s) to TARGET TABLE IF NECESSARY
            // =========================================================================
            List<string> insertScript = new List<string>();
            {
                StringBuilder insertStmt = new StringBuilder();

                // The column list is built once from missingTable and reused as the prefix of
                // every row. With columns Id and Name it reads INSERT INTO [t] ([Id],[Name])
                // VALUES (.
                insertStmt.AppendFormat("INSERT INTO [{0}] (", mirDbTbl.tableName);
                {
                    int pos = 0;
                    foreach (DataColumn col in this.missingTable.Columns)
                    {
                        insertStmt.AppendFormat("[{0}]", col.ColumnName);
                        // pos++ compares the old position, so a comma follows every column except
                        // the last: with 3 columns, positions 0 and 1 each get one.
                        if (pos++ < this.missingTable.Columns.Count - 1)
                        {
                            insertStmt.Append(",");
                        }
                    }
                }
                insertStmt.Append(") VALUES (");

                // When there is nothing to insert, no transaction or identity statements are
                // written and insertScript stays empty.
                if (missingTable.Rows.Count > 0)
                {
                    insertScript.Add("BEGIN TRANSACTION");
                    insertScript.Add(Environment.NewLine);
                    // SET IDENTITY_INSERT ON allows explicit values in the mirror's identity
                    // column, so inserted rows keep the values taken from the source.
                    if (mirDbTbl.IsIdentity)
                    {
                        insertScript.Add(Environment.NewLine);
                        insertScript.Add(string.Format("SET IDENTITY_INSERT [{0}] ON", mirDbTbl.tableName));
                        insertScript.Add(Environment.NewLine);
                    }

                    foreach (DataRow row in this.missingTable.Rows)
                    {
                        // Fragments are added without separators. Joining one row's fragments in
                        // order gives a single statement, for example INSERT INTO [t]
                        // ([Id],[Name]) VALUES (7,N'Ann') followed by a newline.
                        insertScript.Add(insertStmt.ToString());

                        int pos = 0;
                        for (pos = 0; pos < this.missingTable.Columns.Count; pos++)
                        {
                            DataColumn col = this.missingTable.Columns[pos];
                            // The cell's type is read from the source column list at the same
                            // position, so missingTable's columns must follow the order of
                            // srcDbTbl.dbColList.
                            object value = row[col];

                            // get column information
                            DbCol dbCol = this.srcDbTbl.dbColList[pos];

                            string s = "";
                            // The type code picks the literal form. The same five cases appear
                            // again in the DELETE and re-insert sections below, where the
                            // fragments are appended to a StringBuilder instead.
                            switch (DbUtil.GetDbColType(dbCol))
                            {
                                case NUMBER_TYPE:
                                    // A DataRow cell holding a database null contains DBNull, not
                                    // null. Convert.ToString turns DBNull into an empty string,
                                    // which the length check below writes as null.
                                    if (value == null)
                                    {
                                        insertScript.Add("null");
                                    }
                                    else
                                    {
                                        s = Convert.ToString(value);
                                        // Convert.ToString formats with the current culture, so a
                                        // decimal comma is replaced by the period that SQL
                                        // expects: 3,5 becomes 3.5.
                                        s = s.Replace(",", ".");
                                        if (s.Length == 0)
                                        {
                                            insertScript.Add("null");
                                        }
                                        else
                                        {
                                            insertScript.Add(s);
                                        }
                                    }
                                    break;
                                case STRING_TYPE:
                                    // Single quotes are doubled so the text stays inside the
                                    // literal: it's becomes N'it''s'.
                                    s = Convert.ToString(value);
                                    if (s != null && s.Length > 0)
                                    {
                                        s = s.Replace("'", "''");
                                    }
                                    // A database null stays null; any other value becomes a
                                    // Unicode literal, so text outside the code page is kept.
                                    insertScript.Add(value is DBNull ? "null" : "N'" + s + "'");
                                    break;
                                case DATETIME_TYPE:
                                    if (value == null)
                                    {
                                        insertScript.Add("null");
                                    }
                                    else
                                    {
                                        // The invariant culture keeps the separators in this
                                        // pattern fixed whatever the machine's culture is. An
                                        // empty formatted string is written as null.
                                        s = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fff}", value);
                                        if (s.Length == 0)
                                        {
                                            insertScript.Add("null");
                                        }
                                        else
                                        {
                                            // The date is written in ISO 8601 with milliseconds,
                                            // which the server parses under any language and date
                                            // settings.
                                            insertScript.Add("'" + s + "'");
                                        }
                                    }
                                    break;
                                case BINARY_TYPE:
                                    // A cell holding DBNull gives no array and is written as
                                    // null.
                                    Byte[] byteArray = value as Byte[];
                                    if (byteArray == null || byteArray.Length == 0)
                                    {
                                        insertScript.Add("null");
                                    }
                                    else
                                    {
                                        // BitConverter gives pairs of hex digits joined by
                                        // hyphens, such as 0A-FF. Removing the hyphens and adding
                                        // the 0x prefix gives the literal 0x0AFF, placed on its
                                        // own line by the surrounding newline characters.
                                        s = BitConverter.ToString(byteArray, 0);
                                        s = s.Replace("-", "");
                                        insertScript.Add("\n0x" + s + "\n");
                                    }
                                    break;
                                case BOOLEAN_TYPE:
                                    s = Convert.ToString(value);
                                    // A database null is written as null; any other value is
                                    // round-tripped through its string form. Convert.ToBoolean
                                    // accepts only "True" or "False" without regard to case, so
                                    // any other text throws FormatException.
                                    if (value is DBNull)
                                    {
                                        insertScript.Add("null");
                                    }
                                    else if (Convert.ToBoolean(s))
                                    {
                                        insertScript.Add("1");
                                    }
                                    else
                                    {
                                        insertScript.Add("0");
                                    }
                                    break;
                            }

                            // Commas separate the values in the same way as the column list, so
                            // the counts of values and columns match.
                            if (pos < this.missingTable.Columns.Count - 1)
                            {
                                insertScript.Add(",");
                            }
                        }

                        insertScript.Add(")");
                        insertScript.Add(Environment.NewLine);


                        // commitCounter is incremented before it is compared, so each batch
                        // closes after COMMITED_ROWS_COUNT rows. For example, with 500 the first
                        // COMMIT follows row 500, and the counter then restarts at 0.
                        if (++commitCounter >= COMMITED_ROWS_COUNT)
                        {
                            // Identity insert is switched off before the COMMIT and on again after
                            // the new BEGIN, so every batch keeps the setting of the first one. A
                            // COMMITED_ROWS_COUNT of 0 or less makes the test true for every row,
                            // so each row gets its own transaction.
                            if (mirDbTbl.IsIdentity)
                            {
                                insertScript.Add(string.Format("SET IDENTITY_INSERT [{0}] OFF", mirDbTbl.tableName));
                                insertScript.Add(Environment.NewLine);
                            }
                            insertScript.Add("COMMIT TRANSACTION");
                            insertScript.Add(Environment.NewLine);

                            insertScript.Add("BEGIN TRANSACTION");
                            insertScript.Add(Environment.NewLine);
                            if (mirDbTbl.IsIdentity)
                            {
                                insertScript.Add(Environment.NewLine);
                                insertScript.Add(string.Format("SET IDENTITY_INSERT [{0}] ON", mirDbTbl.tableName));
                            }
                            insertScript.Add(Environment.NewLine);

                            // The counter restarts so the next batch again holds
                            // COMMITED_ROWS_COUNT rows.
                            commitCounter = 0;
                        }
                    }
                    // The last batch is closed after the loop. When the row count is an exact
                    // multiple of the batch size, this closing pair wraps an empty transaction:
                    // with 1000 rows and a size of 500, the BEGIN written after row 1000 is
                    // committed with nothing in it.
                    if (mirDbTbl.IsIdentity)
                    {
                        insertScript.Add(string.Format("SET IDENTITY_INSERT [{0}] OFF", mirDbTbl.tableName));
                        insertScript.Add(Environment.NewLine);
                    }

                    insertScript.Add("COMMIT TRANSACTION");
                    insertScript.Add(Environment.NewLine);
                }
            }

            // =========================================================================
            // generate script to DELETE TARGET ROW(s) WHICH ARE NOT IN REFERENCE TABLE
            // =========================================================================
            List<string> deleteScript = new List<string>();
            {
                // With no additional rows, deleteScript stays empty. Unlike the insert sections,
                // these DELETEs are not wrapped in BEGIN and COMMIT statements.
                if (additionalTable.Rows.Count > 0)
                {
                    string deleteStmt = string.Format("DELETE FROM [{0}] ", mirDbTbl.tableName);
                    StringBuilder whereStmt = new StringBuilder();

                    commitCounter = 0;
                    // keyPairs keeps the key pairs in dbColPairList order, and the first keyCount
                    // of them form the WHERE clause.
                    List<DbColPair> keyPairs = dbColPairList.FindAll(p => p.isKey);
                    foreach (DataRow row in this.additionalTable.Rows)
                    {
                        deleteScript.Add(deleteStmt);
                        // A fresh builder for each row keeps conditions from carrying over from
                        // the previous row.
                        whereStmt = new StringBuilder();

                        // The mirror columns of the keyCount key pairs are used in the WHERE
                        // clause, wherever they stand in additionalTable. When keyCount is 0 the
                        // WHERE clause is empty, and the statement becomes an unconditional DELETE.
                        for (var i = 0; i < this.keyCount; i++)
                        {
                            // The column is looked up by the mirror column's name, not by
                            // position, so additionalTable must contain a column with that name.
                            DataColumn col = this.additionalTable.Columns[keyPairs[i].mir_column.colName];
                            object value = row[col];

                            whereStmt.AppendFormat(" [{0}] = ", col.ColumnName);

                            string s = "";
                            // WHERE values are typed from the key pair's mirror column.
                            DbCol dbCol = keyPairs[i].mir_column;
                            // Here the type comes from the mirror column, not the source list,
                            // because the WHERE clause compares values in the mirror table.
                            switch (DbUtil.GetDbColType(dbCol))
                            {
                                case NUMBER_TYPE:
                                    if (value == null)
                                    {
                                        whereStmt.Append("null");
                                    }
                                    else
                                    {
                                        s = Convert.ToString(value);
                                        s = s.Replace(",", ".");
                                        if (s.Length == 0)
                                        {
                                            whereStmt.Append("null");
                                        }
                                        else
                                        {
                                            whereStmt.Append(s);
                                        }
                                    }
                                    break;
                                case STRING_TYPE:
                                    s = Convert.ToString(value);
                                    if (s != null && s.Length > 0)
                                    {
                                        s = s.Replace("'", "''");
                                    }
                                    whereStmt.Append("N'" + s + "'");
                                    break;
                                case DATETIME_TYPE:
                                    if (value == null)
                                    {
                                        whereStmt.Append("null");
                                    }
                                    else
                                    {
                                        s = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fff}", value);
                                        if (s.Length == 0)
                                        {
                                            whereStmt.Append("null");
                                        }
                                        else
                                        {
                                            whereStmt.Append("'" + s + "'");
                                        }
                                    }
                                    break;
                                case BINARY_TYPE:
                                    Byte[] byteArray = value as Byte[];
                                    if (byteArray == null || byteArray.Length == 0)
                                    {
                                        whereStmt.Append("null");
                                    }
                                    else
                                    {
                                        s = BitConverter.ToString(byteArray, 0);
                                        s = s.Replace("-", "");
                                        whereStmt.Append("\n0x" + s + "\n");
                                    }
                                    break;
                                case BOOLEAN_TYPE:
                                    s = Convert.ToString(value);
                                    if (value is DBNull)
                                    {
                                        whereStmt.Append("null");
                                    }
                                    else if (Convert.ToBoolean(s))
                                    {
                                        whereStmt.Append("1");
                                    }
                                    else
                                    {
                                        whereStmt.Append("0");
                                    }
                                    break;
                            }


                            // AND joins the conditions: with keys Id and Code the clause reads
                            // [Id] = 7 AND  [Code] = N'x', with the extra space coming from each
                            // condition's leading blank.
                            if (i < this.keyCount - 1)
                            {
                                whereStmt.Append(" AND ");
                            }
                        }
                        if (whereStmt.ToString().Length > 0)
                        {
                            deleteScript.Add(" WHERE " + whereStmt.ToString());                            
                        }
                        deleteScript.Add(Environment.NewLine);
                    }
                }
            }

            // =========================================================================
            // generate script to UPDATE TARGET ROW(s)
            // =========================================================================
            List<string> updateScript = new List<string>();
            // Changed rows produce two lists. updateScript deletes the old mirror rows by key, and
            // updateInsertScript inserts the new values; it is returned after updateScript, so the
            // deletes run first.
            List<string> updateInsertScript = new List<string>();
            {
                string deleteStmt = string.Format("DELETE FROM [{0}] ", mirDbTbl.tableName);
                StringBuilder updateStmt;
                StringBuilder whereStmt = new StringBuilder();
                // Only comparableTableList[1] feeds these deletes, and it must contain a DbCmp
                // Status column.
                if (comparableTableList[1].Rows.Count > 0)
                {
                    commitCounter = 0;
                    foreach (DataRow row in comparableTableList[1].Rows)
                    {
                        DataColumn status_col = comparableTableList[1].Columns["DbCmp Status"];
                        int status_value = 0;
                        {
                            // Prefixing an empty string turns the cell into text. DBNull gives an
                            // empty string, which TryParse rejects, so that row is skipped just
                            // like a status of 0. A status of 2 is non-zero, so that row gets a
                            // DELETE.
                            if (int.TryParse("" + row[status_col], out status_value) && status_value != 0)
                            {
                                updateScript.Add(deleteStmt);
                                whereStmt = new StringBuilder();

                                // add where statement for deletion
                                for (int i = 0; i < comparableTableList[1].Columns.Count - 1; i++)
                                {
                                    // Pairs are matched to table columns by position, so
                                    // dbColPairList must follow the column order of
                                    // comparableTableList[1]. The loop stops one short of the last
                                    // column, which is left out of the WHERE clause just as the
                                    // re-insert leaves it out of the column list.
                                    DbColPair pair = dbColPairList[i];
                                    if (pair.isKey == true)
                                    {
                                        DataColumn col = comparableTableList[1].Columns[i];
                                        object value = row[col];

                                        whereStmt.AppendFormat(" [{0}] = ", col.ColumnName);

                                        string s = "";
                                        DbCol dbCol = pair.mir_column;
                                        switch (DbUtil.GetDbColType(dbCol))
                                        {
                                            case NUMBER_TYPE:
                                                if (value == null)
                                                {
                                                    whereStmt.Append("null");
                                                }
                                                else
                                                {
                                                    s = Convert.ToString(value);
                                                    s = s.Replace(",", ".");
                                                    if (s.Length == 0)
                                                    {
                                                        whereStmt.Append("null");
                                                    }
                                                    else
                                                    {
                                                        whereStmt.Append(s);
                                                    }
                                                }
                                                break;
                                            case STRING_TYPE:
                                                s = Convert.ToString(value);
                                                if (s != null && s.Length > 0)
                                                {
                                                    s = s.Replace("'", "''");
                                                }
                                                whereStmt.Append("N'" + s + "'");
                                                break;
                                            case DATETIME_TYPE:
                                                if (value == null)
                                                {
                                                    whereStmt.Append("null");
                                                }
                                                else
                                                {
                                                    s = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fff}", value);
                                                    if (s.Length == 0)
                                                    {
                                                        whereStmt.Append("null");
                                                    }
                                                    else
                                                    {
                                                        whereStmt.Append("'" + s + "'");
                                                    }
                                                }
                                                break;
                                            case BINARY_TYPE:
                                                Byte[] byteArray = value as Byte[];
                                                if (byteArray == null || byteArray.Length == 0)
                                                {
                                                    whereStmt.Append("null");
                                                }
                                                else
                                                {
                                                    s = BitConverter.ToString(byteArray, 0);
                                                    s = s.Replace("-", "");
                                                    whereStmt.Append("\n0x" + s + "\n");
                                                }
                                                break;
                                            case BOOLEAN_TYPE:
                                                s = Convert.ToString(value);
                                                if (value is DBNull)
                                                {
                                                    whereStmt.Append("null");
                                                }
                                                else if (Convert.ToBoolean(s))
                                                {
                                                    whereStmt.Append("1");
                                                }
                                                else
                                                {
                                                    whereStmt.Append("0");
                                                }
                                                break;
                                        }

                                        // Every key condition ends with AND, and the trailing one
                                        // is cut off below.
                                        whereStmt.Append(" AND ");
                                    }
                                }
                                if (whereStmt.ToString().Length > 0)
                                {
                                    string s = whereStmt.ToString();
                                    // The appended text " AND " is five characters long, so " [Id]
                                    // = 7 AND " becomes " [Id] = 7 ". When no pair is a key the
                                    // builder stays empty, no WHERE is written, and the statement
                                    // deletes every row of the table.
                                    s = s.Substring(0, s.Length - 5);       // remove last "and"
                                    updateScript.Add(" WHERE " + s);                                    
                                }
                                updateScript.Add(Environment.NewLine);
                            }
                        }
                    }
                }
                // add insert scripts for updating
                updateStmt = new StringBuilder();
                // The column list is built even when there are no changed rows, but it is only
                // used inside the check below.
                updateStmt.AppendFormat("INSERT INTO [{0}] (", mirDbTbl.tableName);

                // The last column of comparableTableList[0] is left out, so commas follow only the
                // columns before index Count - 2. With four columns, three names are written and
                // commas follow the first two.
                for (int i = 0; i < this.comparableTableList[0].Columns.Count - 1; i++)
                {
                    DataColumn col = this.comparableTableList[0].Columns[i];
                    updateStmt.AppendFormat("[{0}]", col.ColumnName);
                    if (i < this.comparableTableList[0].Columns.Count - 1 - 1)
                    {
                        updateStmt.Append(",");
                    }
                }

                updateStmt.Append(") VALUES (");


                // With no changed rows, updateInsertScript stays empty. Otherwise the transaction
                // and identity handling follow the insert section. A table whose rows all have a
                // zero or unparsable status still gets an empty BEGIN and COMMIT pair.
                if (comparableTableList[0].Rows.Count > 0)
                {
                    updateInsertScript.Add(Environment.NewLine);
                    updateInsertScript.Add("BEGIN TRANSACTION");
                    updateInsertScript.Add(Environment.NewLine);
                    if (mirDbTbl.IsIdentity)
                    {
                        updateInsertScript.Add(Environment.NewLine);
                        updateInsertScript.Add(string.Format("SET IDENTITY_INSERT [{0}] ON", mirDbTbl.tableName));
                        updateInsertScript.Add(Environment.NewLine);
                    }

                    commitCounter = 0;
                    foreach (DataRow row in comparableTableList[0].Rows)
                    {
                        DataColumn status_col = comparableTableList[0].Columns["DbCmp Status"];
                        int status_value = 0;
                        {
                            // This is the same status test as the delete pass, so only rows whose
                            // status parses to a non-zero integer are re-inserted.
                            if (int.TryParse("" + row[status_col], out status_value) && status_value != 0)
                            {
                                updateInsertScript.Add(updateStmt.ToString());

                                int pos;
                                for (pos = 0; pos < this.comparableTableList[0].Columns.Count - 1; pos++)
                                {
                                    // Types are read from srcDbTbl.dbColList by position, as in
                                    // the insert section, so the leading columns of
                                    // comparableTableList[0] must follow that order.
                                    DataColumn col = this.comparableTableList[0].Columns[pos];
                                    object value = row[col];

                                    // get column information
                                    DbCol dbCol = this.srcDbTbl.dbColList[pos];

                                    string s = "";
                                    switch (DbUtil.GetDbColType(dbCol))
                                    {
                                        case NUMBER_TYPE:
                                            if (value == null)
                                            {
                                                updateInsertScript.Add("null");
                                            }
                                            else
                                            {
                                                s = Convert.ToString(value);
                                                s = s.Replace(",", ".");
                                                if (s.Length == 0)
                                                {
                                                    updateInsertScript.Add("null");
                                                }
                                                else
                                                {
                                                    updateInsertScript.Add(s);
                                                }
                                            }
                                            break;
                                        case STRING_TYPE:
                                            s = Convert.ToString(value);
                                            if (s != null && s.Length > 0)
                                            {
                                                s = s.Replace("'", "''");
                                            }
                                            // As in the insert section, DBNull becomes null and
                                            // any other text becomes a Unicode literal with
                                            // doubled quotes.
                                            updateInsertScript.Add(value is DBNull ? "null" : "N'" + s + "'");
                                            break;
                                        case DATETIME_TYPE:
                                            if (value == null)
                                            {
                                                updateInsertScript.Add("null");
                                            }
                                            else
                                            {
                                                s = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fff}", value);
                                                if (s.Length == 0)
                                                {
                                                    updateInsertScript.Add("null");
                                                }
                                                else
                                                {
                                                    updateInsertScript.Add("'" + s + "'");
                                                }
                                            }
                                            break;
                                        case BINARY_TYPE:
                                            Byte[] byteArray = value as Byte[];
                                            if (byteArray == null || byteArray.Length == 0)
                                            {
                                                updateInsertScript.Add("null");
                                            }
                                            else
                                            {
                                                s = BitConverter.ToString(byteArray, 0);
                                                s = s.Replace("-", "");
                                                updateInsertScript.Add("\n0x" + s + "\n");
                                            }
                                            break;
                                        case BOOLEAN_TYPE:
                                            s = Convert.ToString(value);
                                            if (value is DBNull)
                                            {
                                                updateInsertScript.Add("null");
                                            }
                                            else if (Convert.ToBoolean(s))
                                            {
                                                updateInsertScript.Add("1");
                                            }
                                            else
                                            {
                                                updateInsertScript.Add("0");
                                            }
                                            break;
                                    }

                                    // The comma test stops one column earlier than in the insert
                                    // section, matching the shortened column list.
                                    if (pos < this.comparableTableList[0].Columns.Count - 1 - 1)
                                    {
                                        updateInsertScript.Add(",");
                                    }
                                }

                                updateInsertScript.Add(")");
                                updateInsertScript.Add(Environment.NewLine);


                                // This uses the same pre-increment comparison as the insert
                                // section, so each batch holds COMMITED_ROWS_COUNT rows. Only
                                // rows whose status is non-zero advance the counter.
                                if (++commitCounter >= COMMITED_ROWS_COUNT)
                                {
                                    if (mirDbTbl.IsIdentity)
                                    {
                                        updateInsertScript.Add(string.Format("SET IDENTITY_INSERT [{0}] OFF", mirDbTbl.tableName));
                                        updateInsertScript.Add(Environment.NewLine);
                                    }
                                    updateInsertScript.Add("COMMIT TRANSACTION");
                                    updateInsertScript.Add(Environment.NewLine);

                                    updateInsertScript.Add("BEGIN TRANSACTION");
                                    updateInsertScript.Add(Environment.NewLine);
                                    if (mirDbTbl.IsIdentity)
                                    {
                                        updateInsertScript.Add(string.Format("SET IDENTITY_INSERT [{0}] ON", mirDbTbl.tableName));
                                        updateInsertScript.Add(Environment.NewLine);
                                    }

                                    commitCounter = 0;
                                }
                            }
                        }
                    }

                    // This closes the last batch. The transaction is empty when the number of
                    // re-inserted rows is an exact multiple of the batch size.
                    if (mirDbTbl.IsIdentity)
                    {
                        updateInsertScript.Add(string.Format("SET IDENTITY_INSERT [{0}] OFF", mirDbTbl.tableName));
                        updateInsertScript.Add(Environment.NewLine);
                    }

                    updateInsertScript.Add("COMMIT TRANSACTION");
                    updateInsertScript.Add(Environment.NewLine);
                }
            }

            // =========================================================================
            // common script that restore constraints at the end
            // =========================================================================
            List<string> constrainsOnScript = new List<string>();
            constrainsOnScript.Add(Environment.NewLine);
            // Checking is switched back on for the mirror table and then for each constraint's
            // table, in the same order it was switched off. CHECK CONSTRAINT without WITH CHECK
            // does not re-validate rows already in the table.
            constrainsOnScript.Add(string.Format("ALTER TABLE [{0}] CHECK CONSTRAINT ALL", mirDbTbl.tableName));
            constrainsOnScript.Add(Environment.NewLine);
            foreach (KeyValuePair<string, string> kvp in mirDbTbl.constraints)
            {
                constrainsOnScript.Add(string.Format("--switch on a constraint: {0} ", kvp.Key));
                constrainsOnScript.Add(Environment.NewLine);
                constrainsOnScript.Add(string.Format("ALTER TABLE [{0}] CHECK CONSTRAINT ALL", kvp.Value));
                constrainsOnScript.Add(Environment.NewLine);
            }

            // The seven lists are returned in run order: database, constraints off, inserts,
            // deletes, deletes of changed rows, re-inserts of changed rows, constraints on.
            // Deleting the changed rows before re-inserting them keeps the new rows from meeting
            // old rows that still hold the same keys.
            scriptList.Add(useScript);

            scriptList.Add(constrainsOffScript);
            scriptList.Add(insertScript);

            scriptList.Add(deleteScript);
            scriptList.Add(updateScript);
            scriptList.Add(updateInsertScript);

            scriptList.Add(constrainsOnScript);

            TimeSpan proctime = DateTime.Now.Subtract(start);

            return scriptList;
        }
    }
}
