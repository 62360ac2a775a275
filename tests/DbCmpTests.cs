using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DbCmp;
using Xunit;

namespace DbCmpTests
{
    public class DbCmpTests
    {
        /// <summary>
        /// Makes a source and a mirror database, each with the table t, and pairs the two tables
        /// with their first keyColumns columns as the compared key.
        /// </summary>
        static DbTblPair MakePair(string name, int keyColumns, string srcTable, string mirTable, string[] srcRows, string[] mirRows)
        {
            // Each row string becomes one INSERT placed after the CREATE, so srcRows and mirRows
            // hold only value lists such as "1, 'one'"; an empty array leaves the table empty.
            TestDb.Create(name + "_src", new[] { "CREATE TABLE t (" + srcTable + ")" }.Concat(srcRows.Select(r => "INSERT INTO t VALUES (" + r + ")")).ToArray());
            TestDb.Create(name + "_mir", new[] { "CREATE TABLE t (" + mirTable + ")" }.Concat(mirRows.Select(r => "INSERT INTO t VALUES (" + r + ")")).ToArray());
            // Index 0 is table t, since each database holds only that table.
            DbTbl src = TestDb.Connect(name + "_src").GetTables()[0];
            DbTbl mir = TestDb.Connect(name + "_mir").GetTables()[0];
            // Keys are matched by position: the i-th column is ticked on both sides, so the key
            // columns must come first in both definitions. The date test passes 0 and ticks its
            // key by hand because its key column sits at a different place on each side.
            for (int i = 0; i < keyColumns; i++)
            {
                src.dbColList[i].isKeyCmp = mir.dbColList[i].isKeyCmp = true;
            }
            return new DbTblPair(src, mir);
        }

        /// <summary>
        /// The script comes back as groups of strings. SelectMany flattens them and Concat joins
        /// them with no separator, so the assertions match substrings of the whole script.
        /// </summary>
        static string Script(DbDataResult result)
        {
            return string.Concat(result.GenerateSyncScript(500).SelectMany(l => l));
        }

        /// <summary>
        /// id is the single-column primary key that tests passing keyColumns 1 compare on.
        /// </summary>
        const string Table = "id int NOT NULL PRIMARY KEY, name varchar(50) NULL";

        [Fact]
        public void DataSourceListsDatabasesTablesAndColumns()
        {
            // Table a is created after b but is expected first, so table names come back in name
            // order and GetTables()[1] is b.
            TestDb.Create("list_db", "CREATE TABLE b (id int IDENTITY(1,1) NOT NULL PRIMARY KEY, price decimal(10,2) NULL, note varchar(50) NOT NULL)",
                "CREATE TABLE a (x float)");
            DbDs ds = TestDb.Connect("list_db");

            Assert.True(ds.TestConnection());
            Assert.Contains("list_db", ds.GetDatabasesNames());
            Assert.Contains("master", ds.GetDatabasesNames());
            Assert.Equal(new List<string> { "a", "b" }, ds.GetTablesNames());

            List<DbCol> cols = ds.GetTables()[1].dbColList;
            // Display is expected to give name, type, size and nullability. The collation appears
            // only for the varchar column, between its size and NULL, so the exact spacing in
            // these strings is part of the check.
            Assert.Equal("id int (10)  NOT NULL", cols[0].Display());
            Assert.Equal("price decimal (10,2)  NULL ", cols[1].Display());
            Assert.Equal("note varchar (50) SQL_LATIN1_GENERAL_CP1_CI_AS  NOT NULL", cols[2].Display());
        }

        [Fact]
        public void UnknownServerOrDatabaseIsRefused()
        {
            // Both failures are expected as plain Exception carrying the server's message text:
            // first for an unknown server name, then for a database that does not exist.
            DbDs ds = new DbDs(new DbConn { server = "no-such-server" });
            Exception e = Assert.Throws<Exception>(() => ds.GetDatabasesNames());
            Assert.Contains("server was not found", e.Message);

            e = Assert.Throws<Exception>(() => new DbDs(new DbConn { database = "no_such_db" }).GetTablesNames());
            Assert.Contains("Cannot open database \"no_such_db\"", e.Message);
        }

        [Fact]
        public void MetaCompareTellsSameDifferentAndNotProperlyDefined()
        {
            // Identical definitions give SAME, and a longer varchar alone gives DIFFERENT.
            Assert.Equal(CMP_TBL_STATUS.SAME, MakePair("meta_same", 1, Table, Table, new string[0], new string[0]).MetaCompare().dbTblStatus);
            Assert.Equal(CMP_TBL_STATUS.DIFFERENT, MakePair("meta_len", 1, Table, "id int NOT NULL PRIMARY KEY, name varchar(60) NULL",
                new string[0], new string[0]).MetaCompare().dbTblStatus);

            // A column whose type differs (varchar against int) makes the whole pair
            // NOT_PROPERLY_DEFINED rather than DIFFERENT.
            DbTblPair typeDiffers = MakePair("meta_type", 1, Table, "id int NOT NULL PRIMARY KEY, name int NULL", new string[0], new string[0]);
            Assert.Equal(CMP_TBL_STATUS.NOT_PROPERLY_DEFINED, typeDiffers.MetaCompare().dbTblStatus);
            // dbColPairList[1] is the name column pair, the one whose type differs, and it is
            // flagged as an error.
            Assert.True(typeDiffers.dbColPairList[1].isError);

            // A pair with no column name in common cannot be compared, and neither can a pair
            // whose mirror table is null.
            DbTblPair noColumnInCommon = MakePair("meta_none", 0, Table, "other int", new string[0], new string[0]);
            Assert.Equal(CMP_TBL_STATUS.NOT_PROPERLY_DEFINED, noColumnInCommon.MetaCompare().dbTblStatus);
            Assert.Equal(CMP_TBL_STATUS.NOT_PROPERLY_DEFINED, new DbTblPair(typeDiffers.srcDbTbl, null).MetaCompare().dbTblStatus);
        }

        [Fact]
        public void ValidSetKeysRefusesARepeatedOrMissingKey()
        {
            // The mirror holds id 1 twice, so id alone is not unique and the check fails, leaving
            // keysChecked false. With id and name together, (1,a) and (1,b) are distinct, so the
            // same data passes.
            DbTblPair repeated = MakePair("keys_rep", 1, "id int, name varchar(5)", "id int, name varchar(5)",
                new[] { "1, 'a'", "2, 'b'" }, new[] { "1, 'a'", "1, 'b'" });
            Assert.False(repeated.ValidSetKeys());
            Assert.False(repeated.keysChecked);

            DbTblPair twoColumns = MakePair("keys_two", 2, "id int, name varchar(5)", "id int, name varchar(5)",
                new[] { "1, 'a'", "2, 'b'" }, new[] { "1, 'a'", "1, 'b'" });
            Assert.True(twoColumns.ValidSetKeys());
            Assert.True(twoColumns.keysChecked);

            // With no key column ticked, the check also fails.
            Assert.False(MakePair("keys_none", 0, Table, Table, new string[0], new string[0]).ValidSetKeys());
        }

        [Fact]
        public void DataCompareWithOneKeyFindsMissingAdditionalAndDifferentRowsAndScriptsThem()
        {
            // Trace: the source holds ids 1-4 and the mirror ids 2-5. Id 1 is missing from the
            // mirror and id 5 is additional. Ids 2 and 4 match, while id 3 differs only in the
            // case of its name, giving diff 1 and same 2. The O'Brien row must compare equal, with
            // the doubled quote read back as one quote.
            DbTblPair pair = MakePair("data_one", 1, Table, Table,
                new[] { "1, 'one'", "2, 'two'", "3, 'three'", "4, 'O''Brien'" },
                new[] { "2, 'two'", "3, 'THREE'", "4, 'O''Brien'", "5, 'five'" });
            DbDataResult result = pair.DataCompare();

            // Both sides hold four rows, yet the expected status is DIFFERENT_ROW_COUNT, because
            // one row is missing and one is additional.
            Assert.Equal(CMP_TBL_STATUS.DIFFERENT_ROW_COUNT, result.dbTblStatus);
            Assert.Equal(1, result.missRows);
            Assert.Equal(1, result.missingTable.Rows[0]["id"]);
            Assert.Equal(1, result.addiRows);
            Assert.Equal(5, result.additionalTable.Rows[0]["id"]);
            Assert.Equal(1, result.diff);
            Assert.Equal(2, result.same);
            // comparableTableList holds the common rows, with the source table first and the
            // mirror second. Id 3 sits at index 1 after id 2, and each row carries a third value,
            // 1, after the table's two columns.
            Assert.Equal(new object[] { 3, "three", 1 }, result.comparableTableList[0].Rows[1].ItemArray);
            Assert.Equal(new object[] { 3, "THREE", 1 }, result.comparableTableList[1].Rows[1].ItemArray);

            // The script starts with USE on the mirror database. Missing rows are inserted and
            // additional rows deleted. The differing row is deleted by key and inserted again with
            // the source values, while the identical id 2 never appears.
            string script = Script(result);
            Assert.StartsWith("USE [data_one_mir]", script);
            Assert.Contains("INSERT INTO [t] ([id],[name]) VALUES (1,N'one')", script);
            Assert.Contains("DELETE FROM [t]  WHERE  [id] = 5", script);
            Assert.Contains("DELETE FROM [t]  WHERE  [id] = 3", script);
            Assert.Contains("INSERT INTO [t] ([id],[name]) VALUES (3,N'three')", script);
            Assert.DoesNotContain("[id] = 2", script);
        }

        [Fact]
        public void DataCompareKeepsOnlyCommonRowsWhenRowsAreOnlyMissing()
        {
            // The comparable tables keep only id 2 on each side, not the unmatched source row, and
            // since those rows are equal diff stays 0.
            DbDataResult result = MakePair("data_miss", 1, Table, Table, new[] { "1, 'a'", "2, 'b'" }, new[] { "2, 'b'" }).DataCompare();

            Assert.Equal(1, result.missRows);
            Assert.Equal(1, result.comparableTableList[0].Rows.Count);
            Assert.Equal(1, result.comparableTableList[1].Rows.Count);
            Assert.Equal(0, result.diff);
        }

        [Fact]
        public void DataCompareWithTwoKeysComparesTheRowsBothSidesHold()
        {
            // Two-key trace: (1,x) exists only in the source and (3,z) only in the mirror. (1,y)
            // is equal on both sides, and (2,x) differs because v is 30 against 31.
            string table = "a int NOT NULL, b varchar(5) NOT NULL, v int NULL";
            DbDataResult result = MakePair("data_two", 2, table, table,
                new[] { "1, 'x', 10", "1, 'y', 20", "2, 'x', 30" },
                new[] { "1, 'y', 20", "2, 'x', 31", "3, 'z', 40" }).DataCompare();

            Assert.Equal(2, result.keyCount);
            Assert.Equal(1, result.missRows);
            Assert.Equal(1, result.addiRows);
            // Two common rows per side: (1,y) and (2,x).
            Assert.Equal(2, result.comparableTableList[0].Rows.Count);
            Assert.Equal(1, result.diff);
            Assert.Equal(1, result.same);

            string script = Script(result);
            Assert.Contains("INSERT INTO [t] ([a],[b],[v]) VALUES (1,N'x',10)", script);
            // A delete on a composite key joins one equality per key column with AND, and the
            // varchar key is written as an N'' literal.
            Assert.Contains("DELETE FROM [t]  WHERE  [a] = 3 AND  [b] = N'z'", script);
            Assert.Contains("DELETE FROM [t]  WHERE  [a] = 2 AND  [b] = N'x'", script);

            // With IN, the clause selects the listed rows, as a single key's IN list does.
            DbCmpKeys keys = new DbCmpKeys();
            // Each entry is keyed by its values joined with ';' and stores those values in an
            // ArrayList. 1;x is in the source only, while 1;y is on both sides.
            keys.sourceKeysDict.Add("1;x", new ArrayList { 1, "x" });
            keys.sourceKeysDict.Add("1;y", new ArrayList { 1, "y" });
            keys.mirrorKeysDict.Add("1;y", new ArrayList { 1, "y" });
            DbTbl src = result.srcDbTbl;
            // GetWhere takes the table by ref and returns clauses. The first clause is turned into
            // a select on the source table with a null second argument, and Count wraps that in
            // SELECT count(*); it must match one of the source's three rows.
            Assert.Equal(1, TestDb.Count("data_two_src", src.GetSelectQuery(keys.GetWhere(ref src, "IN")[0], null)));
        }

        [Fact]
        public void DataCompareWithADateKeyLastInTheMirrorScriptsNullsUnicodeAndDates()
        {
            // The key column d comes first in the source and last in the mirror, so keys are
            // ticked by hand below on the column pair and on each side's own column index. Trace:
            // Jan 1 exists only in the source and Jan 3 only in the mirror. Jan 2 differs because
            // u is 'b' against 'c'.
            DbTblPair pair = MakePair("data_date", 0, "d datetime NOT NULL, b varbinary(4) NULL, f bit NULL, s varchar(9) NULL, u nvarchar(9) NULL, dd date NULL",
                "b varbinary(4) NULL, f bit NULL, s varchar(9) NULL, u nvarchar(9) NULL, dd date NULL, d datetime NOT NULL",
                new[] { "'2024-01-01T10:20:30.123', NULL, NULL, NULL, 'Zoë Ж', '2024-03-04'", "'2024-01-02T00:00:00.000', X'01', 1, 'a', 'b', NULL" },
                new[] { "X'01', 1, 'a', 'c', NULL, '2024-01-02T00:00:00.000'", "NULL, NULL, NULL, NULL, NULL, '2024-01-03T00:00:00.000'" });
            pair.dbColPairList[0].isKey = pair.srcDbTbl.dbColList[0].isKeyCmp = pair.mirDbTbl.dbColList[5].isKeyCmp = true;
            DbDataResult result = pair.DataCompare();

            Assert.Equal(1, result.missRows);
            Assert.Equal(1, result.addiRows);
            Assert.Equal(1, result.diff);

            string script = Script(result);
            // Expected literals: NULL becomes null, nvarchar keeps its non-ASCII text inside N'',
            // datetime keeps its milliseconds, and a date column is written as a datetime at
            // midnight.
            Assert.Contains("VALUES ('2024-01-01T10:20:30.123',null,null,null,N'Zoë Ж','2024-03-04T00:00:00.000')", script);
            // Deletes on the date key use the same ISO literal form.
            Assert.Contains("DELETE FROM [t]  WHERE  [d] = '2024-01-03T00:00:00.000'", script);
            Assert.Contains("DELETE FROM [t]  WHERE  [d] = '2024-01-02T00:00:00.000'", script);
        }

        [Fact]
        public void DataCompareWithoutKeyIsNotSupported()
        {
            // With no key ticked, DataCompare reports NOT_PROPERLY_DEFINED, counts the table in
            // not_supp and reports no missing row, even though the source has one row that the
            // mirror lacks.
            DbDataResult result = MakePair("data_nokey", 0, Table, Table, new[] { "1, 'a'" }, new string[0]).DataCompare();

            Assert.Equal(CMP_TBL_STATUS.NOT_PROPERLY_DEFINED, result.dbTblStatus);
            Assert.Equal(1, result.not_supp);
            Assert.Equal(0, result.missRows);
        }

        [Fact]
        public void ScriptSwitchesIdentityInsertAndTheReferringTablesConstraints()
        {
            // Source p has an identity key and one row that an empty mirror p must receive. Mirror
            // table c references p, so the script has to allow explicit identity values and switch
            // c's constraints off and back on around the change.
            TestDb.Create("script_src", "CREATE TABLE p (id int IDENTITY(1,1) NOT NULL PRIMARY KEY, name varchar(10))",
                "INSERT INTO p VALUES (1, 'a')");
            TestDb.Create("script_mir", "CREATE TABLE p (id int IDENTITY(1,1) NOT NULL PRIMARY KEY, name varchar(10))",
                "CREATE TABLE c (id int NOT NULL PRIMARY KEY, p_id int REFERENCES p (id))");
            DbTbl src = TestDb.Connect("script_src").GetTables()[0];
            // Index 1 is p, since c sorts before it in the mirror.
            DbTbl mir = TestDb.Connect("script_mir").GetTables()[1];
            src.dbColList[0].isKeyCmp = mir.dbColList[0].isKeyCmp = true;

            // The constraint switch appears in the script as a comment line that names the foreign
            // key, followed by NOCHECK and CHECK on c.
            string script = Script(new DbTblPair(src, mir).DataCompare());

            Assert.Contains("SET IDENTITY_INSERT [p] ON", script);
            Assert.Contains("--switch off a constraint: FK_c_0 ", script);
            Assert.Contains("ALTER TABLE [c] NOCHECK CONSTRAINT ALL", script);
            Assert.Contains("ALTER TABLE [c] CHECK CONSTRAINT ALL", script);

            // A foreign key of two columns is one constraint, read without disturbing the next query.
            TestDb.Create("script2_src", "CREATE TABLE q (a int IDENTITY(1,1) NOT NULL, b int NOT NULL, PRIMARY KEY (a, b))", "INSERT INTO q VALUES (1, 1)");
            // Mirror r references q through two columns at once.
            TestDb.Create("script2_mir", "CREATE TABLE q (a int IDENTITY(1,1) NOT NULL, b int NOT NULL, PRIMARY KEY (a, b))",
                "CREATE TABLE r (id int NOT NULL PRIMARY KEY, qa int, qb int, FOREIGN KEY (qa, qb) REFERENCES q (a, b))");
            src = TestDb.Connect("script2_src").GetTables()[0];
            // Index 0 is q, since it sorts before r.
            mir = TestDb.Connect("script2_mir").GetTables()[0];
            src.dbColList[0].isKeyCmp = mir.dbColList[0].isKeyCmp = true;

            // Both the NOCHECK for r and the identity insert for q must appear.
            script = Script(new DbTblPair(src, mir).DataCompare());

            Assert.Contains("ALTER TABLE [r] NOCHECK CONSTRAINT ALL", script);
            Assert.Contains("SET IDENTITY_INSERT [q] ON", script);
        }

        [Fact]
        public void DataSourcePairComparesEveryAddedPair()
        {
            // The two pairs share a structure, and only the second differs in data ('a' against
            // 'b').
            DbTblPair first = MakePair("dspair_a", 1, Table, Table, new[] { "1, 'a'" }, new[] { "1, 'a'" });
            DbTblPair second = MakePair("dspair_b", 1, Table, Table, new[] { "1, 'a'" }, new[] { "1, 'b'" });
            // DbDsPair keeps pairs in the order they are added and returns one result per pair
            // from each compare, so the status arrays line up with first and second.
            DbDsPair dsPair = new DbDsPair();
            dsPair.AddDbTblPair(first.srcDbTbl, first.mirDbTbl);
            dsPair.AddDbTblPair(second.srcDbTbl, second.mirDbTbl);

            Assert.Equal(new[] { CMP_TBL_STATUS.SAME, CMP_TBL_STATUS.SAME }, dsPair.MetaCompare().Select(r => r.dbTblStatus).ToArray());
            Assert.Equal(new[] { CMP_TBL_STATUS.SAME, CMP_TBL_STATUS.DIFFERENT }, dsPair.DataCompare().Select(r => r.dbTblStatus).ToArray());
        }
    }
}
