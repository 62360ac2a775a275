using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DbCmp;
using MelraNia;
using Xunit;

namespace DbCmpTests
{
    /// <summary>
    /// The program's forms over real databases of the stand-in (they need a display: xvfb-run).
    /// </summary>
    public class FormsTests
    {
        static FormsTests()
        {
            const string table = "CREATE TABLE {0} (id int NOT NULL PRIMARY KEY, name varchar(20) NULL)";
            // The a rows give the totals the compare tests expect: id 1 is missing, id 4 is
            // additional, id 2 differs in the case of its name and id 3 is the same.
            TestDb.Create("ui_src", string.Format(table, "a"), "CREATE TABLE b (id int, v decimal(10,2))", "CREATE TABLE c (id int)",
                "INSERT INTO a VALUES (1, 'one'), (2, 'two'), (3, 'three')");
            TestDb.Create("ui_mir", string.Format(table, "a"), "CREATE TABLE b (id int, v int)", "CREATE TABLE d (id int)", "CREATE TABLE e (id int)",
                "INSERT INTO a VALUES (2, 'TWO'), (3, 'three'), (4, 'four')");
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            // Searches all descendants and takes the first match; indexing the empty result throws
            // when no control has that name.
            return (T)root.Controls.Find(name, true)[0];
        }

        static DbDsPair Connected()
        {
            // Both sides connect the way TestDb.Connect does, so no connection form is needed.
            return new DbDsPair { source = TestDb.Connect("ui_src"), mirror = TestDb.Connect("ui_mir") };
        }

        /// <summary>Retrieves and suggests the pairs in a shown FormPairCmp, as its buttons do.</summary>
        static UcTables Suggested(FormPairCmp form)
        {
            form.Show();
            UcTables uc = Find<UcTables>(form, "ucTables");
            // Load comes before Suggest, which pairs the tables that Load brought in.
            Find<Button>(uc, "butLoad").PerformClick();
            Find<Button>(uc, "butSuggest").PerformClick();
            return uc;
        }

        /// <summary>Pair a, with its key set, compared in a shown FormResult.</summary>
        internal static FormResult Compared()
        {
            DbDsPair dsPair = Connected();
            DbTbl src = dsPair.source.GetTables()[0], mir = dsPair.mirror.GetTables()[0];
            // id is ticked as the key on both a tables, and isCompared is set so the pair is among
            // those the compare handles.
            src.dbColList[0].isKeyCmp = mir.dbColList[0].isKeyCmp = true;
            FormResult form = new FormResult(dsPair, new List<DbTblPair> { new DbTblPair(src, mir) { isCompared = true } });
            form.Show();
            // Compare is called directly, not through a button.
            Find<UcCompare>(form, "ucCompare").Compare();
            return form;
        }

        [Fact]
        public void ConnectionsLeadOnToThePairingOfTheChosenDatabases()
        {
            FormConn form = new FormConn();
            form.Show();
            // Each side first loads its database list, then selects its own database from it.
            foreach (string side in new[] { "ucSource", "ucMirror" })
            {
                UcConnection uc = Find<UcConnection>(form, side);
                Find<Button>(uc, "buttonGetDb").PerformClick();
                Find<ComboBox>(uc, "cmbDatabase").SelectedItem = side == "ucSource" ? "ui_src" : "ui_mir";
            }

            // The click on butPair does not return while the pairing form is open. The timer ticks
            // on the UI thread in the meantime, takes the DbDsPair that the new form received and
            // closes the form, which lets the click return.
            DbDsPair opened = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (FormPairCmp pairCmp in Application.OpenForms.OfType<FormPairCmp>().ToList())
                {
                    opened = Find<UcTables>(pairCmp, "ucTables").tpair;
                    pairCmp.Close();
                }
            };
            timer.Start();
            Find<Button>(form, "butPair").PerformClick();
            // Stopping the timer keeps it from closing pairing forms that later tests open.
            timer.Stop();

            Assert.Equal("ui_src", opened.source.dbConn.database);
            Assert.Equal("ui_mir", opened.mirror.dbConn.database);
        }

        [Fact]
        public void SuggestPairsTablesByNameAndCountsThem()
        {
            UcTables uc = Suggested(new FormPairCmp(Connected()));

            // Counts: 3 source tables and 4 mirror tables; 2 are paired by name (a, b), 1 exists
            // only in the source (c) and 2 only in the mirror (d, e).
            Assert.Equal("Source(s): 3, Mirror(s): 4, Connected:2, Missing(s): 1, Additional(s): 2", Find<TextBox>(uc, "txtStatus").Text);
            // c has no mirror table, so its pair holds null and is left unmarked for comparison.
            Assert.Equal(new[] { "a", "b", null }, uc.dbTblPairList.Select(p => p.mirDbTbl == null ? null : p.mirDbTbl.tableName).ToArray());
            Assert.Equal(new[] { true, true, false }, uc.dbTblPairList.Select(p => p.isCompared).ToArray());
        }

        [Fact]
        public void CheckStructuresAndKeysLeaveTheSoundPairsMarked()
        {
            UcTables uc = Suggested(new FormPairCmp(Connected()));
            // Structure check: a is SAME, b is NOT_PROPERLY_DEFINED because v is decimal against
            // int, and c stays NONE. Only a remains marked.
            Find<Button>(uc, "butCheckStruct").PerformClick();

            Assert.Equal(new[] { CMP_TBL_STATUS.SAME, CMP_TBL_STATUS.NOT_PROPERLY_DEFINED, CMP_TBL_STATUS.NONE },
                uc.dbTblPairList.Select(p => p.cmpTblStatus).ToArray());
            Assert.Equal(new[] { true, false, false }, uc.dbTblPairList.Select(p => p.isCompared).ToArray());

            // The key tick of the columns grid marks the pair's column and both tables' columns.
            DbTblPair a = uc.dbTblPairList[0];
            a.dbColPairList[0].isKey = a.srcDbTbl.dbColList[0].isKeyCmp = a.mirDbTbl.dbColList[0].isKeyCmp = true;
            // CheckKeys is called as the event handler with a null sender. Only a passes, as it
            // alone has a key and is still marked.
            uc.CheckKeys(null, EventArgs.Empty);

            Assert.Equal(new[] { true, false, false }, uc.dbTblPairList.Select(p => p.keysChecked).ToArray());

            // Ticked in the grid, a key marks the mirror column paired with the source column.
            TestDb.Create("ui_key_src", "CREATE TABLE k (id int, name varchar(5))");
            // The mirror k lists its columns in the other order, so the first grid row, id, must
            // map to the mirror's second column.
            TestDb.Create("ui_key_mir", "CREATE TABLE k (name varchar(5), id int)");
            uc = Suggested(new FormPairCmp(new DbDsPair { source = TestDb.Connect("ui_key_src"), mirror = TestDb.Connect("ui_key_mir") }));
            DataGridView columns = Find<DataGridView>(uc, "dgvColumns");
            // The key cell is edited as a user would: begin the edit, set the formatted value,
            // then end the edit to commit it.
            columns.CurrentCell = columns.Rows[0].Cells[4];
            columns.BeginEdit(false);
            ((IDataGridViewEditingCell)columns.CurrentCell).EditingCellFormattedValue = true;
            columns.EndEdit();
            // Mirror columns are name then id, so only the second becomes a key.
            Assert.Equal(new[] { false, true }, uc.dbTblPairList[0].mirDbTbl.dbColList.Select(c => c.isKeyCmp).ToArray());
        }

        [Fact]
        public void CompareShowsTheResumeWithItsTotals()
        {
            FormResult form = Compared();
            string resume = Find<TextBox>(form, "txtResume").Text;
            // Totals from table a: 2 compared (ids 2 and 3), 1 differing, 1 the same, 1 missing
            // (id 1) and 1 additional (id 4).
            Assert.Contains("Comparison result: DIFFERENT_ROW_COUNT", resume);
            Assert.Contains("Compared: 2", resume);
            Assert.Contains("Diff:1; Sames: 1; Miss: 1; Addi: 1; Not supp: 0", resume);
            // The window title reports that the pair is still out of sync.
            Assert.EndsWith("not synchronized", form.Text);
        }

        [Fact]
        public void SavedScriptHoldsTheStatementsForTheRowsFound()
        {
            UcCompare uc = Find<UcCompare>(Compared(), "ucCompare");
            // SaveTempScript returns the paths of the files it wrote, and their contents are
            // joined before searching.
            string script = string.Concat(uc.SaveTempScript().Select(File.ReadAllText));

            Assert.Contains("INSERT INTO [a] ([id],[name]) VALUES (1,N'one')", script);
            Assert.Contains("DELETE FROM [a]  WHERE  [id] = 4", script);
            Assert.Contains("DELETE FROM [a]  WHERE  [id] = 2", script);
            Assert.Contains("INSERT INTO [a] ([id],[name]) VALUES (2,N'two')", script);

            // A temp folder with a dot in its path.
            string temp = Path.Combine(TestDb.DataDir, "user.name");
            // Run starts this test assembly as a separate process with TMPDIR set. Its tempscript
            // mode prints one path per line, and every path must lie inside that folder.
            Directory.CreateDirectory(temp);
            string[] files = TestDb.Run("tempscript", "TMPDIR", temp);
            Assert.All(files, f => Assert.StartsWith(temp + "/", f));
            Assert.Contains("INSERT INTO [a] ([id],[name]) VALUES (1,N'one')", string.Concat(files.Select(File.ReadAllText)));

            // A path that cannot be written is told, not taken as saved.
            string message = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Text == "Save a script(s)").ToList())
                {
                    if (open.Controls.OfType<ComboBox>().Any())
                    {
                        // The second combo box is the one that takes the file path.
                        open.Controls.OfType<ComboBox>().ElementAt(1).Text = "/proc/self/x.sql";
                        open.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                    }
                    else
                    {
                        message = open.Text;
                        open.Close();
                    }
                }
            };
            timer.Start();
            Find<Button>(uc, "butSaveScript").PerformClick();
            timer.Stop();
            // The recorded title shows that a message window appeared after the failed save.
            Assert.Equal("Save a script(s)", message);
        }
    }
}
