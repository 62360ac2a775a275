/*
 * A WinForms panel that holds a model of source-to-mirror table and column pairings for one
 * database pair (tpair) and shows it in two grids. ClearAll builds dbTblPairList with one unpaired
 * entry per source table. Suggest pairs tables, then columns, by case-insensitive name, and
 * SuggestKeys marks first columns as keys. Grid edit handlers write the user's choices back into
 * the same list, finding the pair by the source table name in the current tables row, and set
 * bRefresh so the Paint handler redraws. tpair must be assigned before any button is used, and the
 * mirror and source table lists are cached after their first load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DbCmp;
using System.ComponentModel;

namespace MelraNia
{
    /// <summary>
    /// A panel that pairs each source table and its columns with a mirror table and its columns.
    /// The user sets and checks compare flags and keys here, and the shown rows are filtered by
    /// compare and key state.
    /// </summary>
    public class UcTables : UserControl
    {
        #region _definitions_

        public FormPairCmp parentForm;
        /// <summary>
        /// The numeric order of these members must match the items of cmbCompare, because the
        /// selected index is cast straight to this enum.
        /// </summary>
        public enum SHOW_COMPARE
        {
            BOTH_COMPARE_NOT_COMPARE,
            COMPARE_ONLY,
            NOT_COMPARE_ONLY
        };

        /// <summary>
        /// Read only by DisplayTables. Its field default is the first member, which shows every row
        /// until cmbCompare changes.
        /// </summary>
        public SHOW_COMPARE show_compare;

        /// <summary>
        /// The numeric order must match the items of cmbKeys. For example, index 2 ("Invalid keys
        /// only") becomes INVALID_ONLY.
        /// </summary>
        public enum SHOW_KEYS
        {
            BOTH_VALID_AND_INVALID,
            VALID_ONLY,
            INVALID_ONLY
        };

        /// <summary>
        /// Read only by DisplayTables. Its field default is BOTH_VALID_AND_INVALID. It is changed
        /// by cmbKeys, and CheckKeys can change it by selecting the invalid-keys item.
        /// </summary>
        public SHOW_KEYS show_keys;

        /// <summary>
        /// Every method that reads tpair.source or tpair.mirror dereferences it directly. Only
        /// ClearAll checks it for null, so it must be set before Suggest, a redisplay or a grid
        /// edit runs.
        /// </summary>
        public DbDsPair tpair;

        /// <summary>
        /// One entry per source table, built by ClearAll. It is the model the grids are drawn from.
        /// </summary>
        public List<DbTblPair> dbTblPairList;

        /// <summary>
        /// Loaded on first use by whichever of SuggestTables, DisplayColumns, SuggestColumnsPair or
        /// MirrorTableChanged runs first. It is never reset here, so Clear and Retrieve tables keep
        /// the same DbTbl objects and their loaded columns.
        /// </summary>
        public List<DbTbl> mirDbTblList;
        /// <summary>
        /// Cached by ClearAll or DisplayColumns and never reset, so the DbTbl objects the pairs
        /// point to survive a Clear.
        /// </summary>
        public List<DbTbl> source_tables;

        public string execTime;
        /// <summary>
        /// Holds the search word for Matched. List.FindAll takes a predicate with no extra
        /// argument, so Find must set this before every search.
        /// </summary>
        public static string seekWord;

        /// <summary>
        /// Set by edit handlers to request a full grid rebuild on the next paint.
        /// </summary>
        public bool bRefresh;

        private IContainer components;


        /// <summary>
        /// Builds the controls, starts with an empty pair list and wires every button, grid and
        /// combo event. The parent form is stored but tpair is not set here.
        /// </summary>
        public UcTables(FormPairCmp parent)
        {
            this.parentForm = parent;   
            // The buttons, grids and combos exist only after this call, and every line below uses
            // them.
            InitializeComponent();

            // An empty list rather than null, so the null guards in the suggest and display
            // methods pass before ClearAll replaces it.
            dbTblPairList = new List<DbTblPair>();

            // These texts replace the designer's button texts at run time.
            butSuggest.Text = "&Suggest";
            butSuggest.Click += new EventHandler(Suggest);

            butSuggestKeys.Text = "Su&ggest keys";
            butSuggestKeys.Click += new EventHandler(SuggestKeys);

            butCheckStruct.Text = "C&heck structures";
            butCheckStruct.Click += new EventHandler(CheckStructs);

            butCheckKeys.Text = "Check &keys";
            butCheckKeys.Click += new EventHandler(CheckKeys);

            butClear.Text = "&Clear";
            butClear.Click += new EventHandler(Clear);

            butLoad.Text = "&Retrieve tables";
            butLoad.Click += new EventHandler(Reload);

            // Moving to another table row rebuilds the columns grid for that table.
            dgvTables.SelectionChanged += TablesSelectionChanged;
            // Fires when editing of any cell in the tables grid ends, including the compare
            // checkbox, not only the mirror table combo.
            dgvTables.CellEndEdit += MirrorTableChanged;
            // Paints rows whose "Checked keys" cell is true.
            dgvTables.CellFormatting += dgvTables_CellFormatting;

            // Writes compare, mirror column and key edits of the columns grid back to the current
            // table pair.
            dgvColumns.CellEndEdit += MirrorColumnChanged;

            cmbCompare.SelectedIndex = 0;
            cmbCompare.SelectedIndexChanged += cmbCompare_SelectedIndexChanged;

            // SelectedIndex is set before the handlers are attached. The first selection therefore
            // does not redisplay, which would read tpair before the parent has assigned it.
            cmbKeys.SelectedIndex = 0;
            cmbKeys.SelectedIndexChanged += cmbKeys_SelectedIndexChanged;
        }

        #endregion


        /// <summary>
        /// Button handler that delegates to the parameterless Suggest.
        /// </summary>
        private void Suggest(object sender, EventArgs e)
        {
            Suggest();
        }

        /// <summary>
        /// Tables are paired before columns because SuggestColumns needs mirDbTbl from
        /// SuggestTables. DisplayTables runs before DisplayColumns because the latter reads
        /// dgvTables.CurrentRow.
        /// </summary>
        private void Suggest()
        {
            Cursor.Current = Cursors.WaitCursor;
            SuggestTables();
            DisplayTables();

            SuggestColumns();
            DisplayColumns();

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// For each pair, Find looks up a mirror name equal to the source name ignoring case, and
        /// the first cached mirror DbTbl with exactly that name becomes the pair's mirror, with the
        /// pair marked compared. A pair with no match keeps whatever mirror and flag it already
        /// had, because nothing is unset here.
        /// </summary>
        private void SuggestTables()
        {
            if (dbTblPairList == null)
                return;

            // The name lists drive the matching and the status counts. The DbTbl objects
            // themselves come from the cached mirDbTblList.
            List<string> mirror_table_names = tpair.mirror.GetTablesNames();
            List<string> source_table_names = tpair.source.GetTablesNames();

            // The mirror table list is loaded once and then reused by every pairing step.
            if (mirDbTblList == null)
                mirDbTblList = tpair.mirror.GetTables();

            int i;

            for (i = 0; i < dbTblPairList.Count; i++)
            {
                DbTblPair pairTables = dbTblPairList[i];

                // Find returns the name as spelled in the mirror list, so the exact comparison
                // below matches that spelling. For example, source "orders" finds "ORDERS", which
                // then equals the mirror DbTbl named "ORDERS".
                string matched_table_name = Find(mirror_table_names, pairTables.srcDbTbl.tableName);

                if (matched_table_name != null)
                {
                    for (int j = 0; j < mirDbTblList.Count; j++)
                    {
                        DbTbl mir_dbTbl = mirDbTblList[j];

                        if (mir_dbTbl.tableName == matched_table_name)
                        {
                            pairTables.mirDbTbl = mir_dbTbl;
                            pairTables.isCompared = true; 
                        }

                        // The flag is tested after each mirror table. A pair that entered this
                        // loop already compared therefore stops after index 0 and is only
                        // re-pointed when the first mirror table has the matched name.
                        if (pairTables.isCompared) // matched with first
                            break;
                    }
                }
            }

            // missing counts mirror names absent from the source, and added counts source names
            // absent from the mirror. For example, source {A,B,C} and mirror {B,C,D} give missing
            // 1 (D) and added 1 (A). Contains here is case-sensitive, unlike Find.
            int missing = 0;
            int added = 0;

            foreach (string table_m in mirror_table_names)
            {
                if (!source_table_names.Contains(table_m))
                    missing++;
            }

            foreach (string table_s in source_table_names)
            {
                if (!mirror_table_names.Contains(table_s))
                    added++;
            }

            // Connected is the source count minus added. With source {A,B,C} and mirror {B,C,D},
            // the text shows Source(s) 3, Mirror(s) 3 and Connected 2. The "Missing(s)" slot
            // receives added (1, for A) and the "Additional(s)" slot receives missing (1, for D).
            txtStatus.Text = string.Format("Source(s): {0}, Mirror(s): {1}, Connected:{2}, Missing(s): {3}, Additional(s): {4}",
                source_table_names.Count, mirror_table_names.Count, source_table_names.Count - added, added, missing);
        }

        /// <summary>
        /// Runs after SuggestTables, so every pair it visits that is marked compared has a mirror
        /// DbTbl from that step or from an earlier edit.
        /// </summary>
        private void SuggestColumns()
        {
            // SuggestColumnsPair takes a position in dbTblPairList.
            for (int table_index = 0; table_index < dbTblPairList.Count; table_index++)
            {
                DbTblPair pr = dbTblPairList[table_index];

                if (pr.isCompared)
                {
                    // SuggestColumnsPair finds the mirror table again by this exact name in
                    // mirDbTblList and edits the column pairs at this list position.
                    SuggestColumnsPair(table_index, pr.srcDbTbl.tableName, pr.mirDbTbl.tableName);
                }
            }
        }

        /// <summary>
        /// Button handler for "Suggest keys".
        /// </summary>
        private void SuggestKeys(object sender, EventArgs e)
        {
            SuggestKeys();
        }

        /// <summary>
        /// Marks the first column of every compared pair as its key, then redraws the tables grid
        /// and offers to validate the keys at once.
        /// </summary>
        private void SuggestKeys()
        {
            Cursor = Cursors.WaitCursor;
            if (dbTblPairList == null)
                return;

            int i;

            for (i = 0; i < dbTblPairList.Count; i++)
            {

                // Pairs without both tables, or with no column pairs, are skipped, so index 0
                // below exists in the pair's column list.
                if (dbTblPairList[i].isCompared && dbTblPairList[i].srcDbTbl != null && dbTblPairList[i].mirDbTbl != null && 
                    dbTblPairList[i].dbColPairList.Count > 0)
                {
                    // Only the first column of each compared pair becomes the suggested key, in
                    // the pair and in both tables.
                    dbTblPairList[i].dbColPairList[0].isKey = true;

                    // Column pair 0 was built from source column 0 by ClearAll, so these two
                    // match. On the mirror side, the mirror table's own first column is marked,
                    // not looked up through the pair's mir_column.
                    dbTblPairList[i].srcDbTbl.dbColList[0].isKeyCmp = true;
                    dbTblPairList[i].mirDbTbl.dbColList[0].isKeyCmp = true;
                }
            }

            // Only the tables grid is redrawn here. The columns grid shows the new key ticks after
            // its next rebuild.
            DisplayTables();
            Cursor = Cursors.Default;

            // The default button is No, so pressing Enter skips the key check.
            DialogResult res = MessageBox.Show("Do you want to check keys right now?", "Check keys", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (res == DialogResult.Yes)
            {
                CheckKeys();
            }
        }

        #region _display_

        /// <summary>
        /// Rebuilds every table row from dbTblPairList, and a row appears only when it passes both
        /// filters. For example, COMPARE_ONLY with INVALID_ONLY shows the pairs that are compared
        /// and have keysChecked false.
        /// </summary>
        public void DisplayTables()
        {
            if (dbTblPairList == null)
                return;

            dgvTables.Rows.Clear();

            // Each row's combo offers every mirror table name, copied into an array once and
            // shared by all rows.
            int mirror_tables_count = tpair.mirror.GetTablesNames().Count;
            string[] mirror_tables = new string[mirror_tables_count];

            int i = 0;
            foreach (string s in tpair.mirror.GetTablesNames())
            {
                mirror_tables[i++] = s;
            }

            for (i = 0; i < dbTblPairList.Count; i++)
            {
                DbTblPair dbPr = dbTblPairList[i];

                // Any show_compare value other than these two members, including the default,
                // skips no row.
                if (show_compare == SHOW_COMPARE.COMPARE_ONLY && !dbPr.isCompared)
                    continue;
                else if (show_compare == SHOW_COMPARE.NOT_COMPARE_ONLY && dbPr.isCompared)
                    continue;

                // keysChecked true counts as valid keys, and false counts as invalid, which
                // includes pairs whose keys were never checked.
                if (show_keys == SHOW_KEYS.VALID_ONLY && !dbPr.keysChecked)
                    continue;
                else if (show_keys == SHOW_KEYS.INVALID_ONLY && dbPr.keysChecked)
                    continue;

                // Filtered rows are skipped, so a grid row index is not an index into
                // dbTblPairList. Handlers find the pair again by the source table name in cell 1.
                DataGridViewRow row = new DataGridViewRow();

                // The cells are added in the designer's column order: compare, source, mirror,
                // status, keys. Handlers read cells 0, 1 and 2 by these positions.
                DataGridViewCheckBoxCell cbCell = new DataGridViewCheckBoxCell(false);
                cbCell.Value = dbPr.isCompared;
                row.Cells.Add(cbCell);

                DataGridViewTextBoxCell srcTableCell = new DataGridViewTextBoxCell();
                srcTableCell.Value = dbPr.srcDbTbl.tableName;
                row.Cells.Add(srcTableCell);

                DataGridViewComboBoxCell combo = new DataGridViewComboBoxCell();
                combo.Items.AddRange(mirror_tables);

                // An unpaired pair leaves the combo empty instead of setting a value outside its
                // items.
                if (dbPr.mirDbTbl != null && dbPr.mirDbTbl.tableName.Length > 0)
                    combo.Value = dbPr.mirDbTbl.tableName;

                row.Cells.Add(combo);

                DataGridViewTextBoxCell txtCell = new DataGridViewTextBoxCell();
                
                // A status that has been set shows its enum name, and NONE shows "NOT SET".
                if (dbPr.cmpTblStatus != CMP_TBL_STATUS.NONE)
                {
                    txtCell.Value = dbPr.cmpTblStatus + "";
                }
                else
                {
                    txtCell.Value = "not set".ToUpper();
                }

                row.Cells.Add(txtCell);

                DataGridViewCheckBoxCell cbKeys = new DataGridViewCheckBoxCell(false);
                // This is the cell dgvTables_CellFormatting reads to paint the row yellow.
                cbKeys.Value = dbPr.keysChecked;
                row.Cells.Add(cbKeys);

                dgvTables.Rows.Add(row);
            }
        }

        /// <summary>
        /// Rebuilds the columns grid for the table in the current tables row. The source table is
        /// identified by cell 1, and the mirror columns come from the table named in cell 2, which
        /// is the grid's value and not the pair's mirDbTbl.
        /// </summary>
        public void DisplayColumns()
        {
            dgvColumns.Rows.Clear();

            // An empty tables grid has no current row, which leaves the columns grid empty.
            if (dgvTables.CurrentRow == null)
                return;

            int index_row = dgvTables.CurrentRow.Index;

            if (dbTblPairList == null || index_row < 0)
                return;

            // Appending "" turns a null cell value into an empty string, so an unpaired row gives
            // an empty mirror name that matches no mirror table.
            string tableSrcName = dgvTables.CurrentRow.Cells[1].Value + "";
            string tableMirName = dgvTables.CurrentRow.Cells[2].Value + "";

            if (mirDbTblList == null)
                mirDbTblList = tpair.mirror.GetTables();

            if (source_tables == null)
                source_tables = tpair.source.GetTables();

            // Stays empty when no mirror table has the name from cell 2, which leads to the "NOT
            // SET" combos below.
            List<DbCol> mirDbCols = new List<DbCol>();

            foreach (DbTbl tb_mir in mirDbTblList)
            {
                if (tb_mir.tableName == tableMirName)
                {
                    // Mirror columns are loaded only when first needed for a table, and only if
                    // the list is empty.
                    if (tb_mir.dbColList == null || tb_mir.dbColList.Count == 0)
                        tb_mir.GetColumnsQuery();

                    mirDbCols = tb_mir.dbColList;

                    break;
                }
            }

            int count_columns = mirDbCols.Count;

            string[] mirror_columns = null;

            if (count_columns > 0)
            {
                mirror_columns = new string[count_columns];

                int j = 0;
                foreach (DbCol col in mirDbCols)
                {
                    // The combo items are Display() strings, not column names. MirrorColumnChanged
                    // matches the chosen value back with Display().
                    mirror_columns[j++] = col.Display();
                }
            }

            // Column rows are not filtered and follow dbColPairList order. MirrorColumnChanged
            // relies on this and uses e.RowIndex directly as the column pair index.
            for (int i = 0; i < dbTblPairList.Count; i++)
            {
                // Only the first pair with this source name is shown, and the break at the end of
                // this block ends the search.
                if (dbTblPairList[i].srcDbTbl.tableName == tableSrcName)
                {
                    for (int j = 0; j < dbTblPairList[i].dbColPairList.Count; j++)
                    {
                        DbColPair dbPr = dbTblPairList[i].dbColPairList[j];

                        DataGridViewRow row = new DataGridViewRow();

                        DataGridViewCheckBoxCell cbCell = new DataGridViewCheckBoxCell(false);
                        cbCell.Value = dbPr.isCompared;
                        row.Cells.Add(cbCell);

                        DataGridViewTextBoxCell srcColumnCell = new DataGridViewTextBoxCell();
                        srcColumnCell.Value = dbPr.src_column.Display();
                        row.Cells.Add(srcColumnCell);

                        DataGridViewComboBoxCell colCombo = new DataGridViewComboBoxCell();

                        // With no mirror columns, the combo offers only "NOT SET" and stays empty.
                        if (count_columns == 0 || mirror_columns == null || mirror_columns.Length == 0)
                        {
                            colCombo.Items.Add("not set".ToUpper());
                            // The empty value is not among the combo items, so the cell shows
                            // blank.
                            colCombo.Value = "";
                        }
                        else
                        {
                            colCombo.Items.AddRange(mirror_columns);

                            // A pair without a mirror column, or with an empty column name, leaves
                            // the combo blank.
                            if (dbPr.mir_column != null && dbPr.mir_column.colName.Length > 0)
                            {
                                colCombo.Value = dbPr.mir_column.Display();
                            }
                        }

                        row.Cells.Add(colCombo);

                        DataGridViewTextBoxCell txtCell = new DataGridViewTextBoxCell();

                        // A cmp_explain without isError shows as a warning. With isError it shows
                        // as an error, and the detail goes in the tooltip.
                        if (dbPr.cmp_columns != CMP_COL_STATUS.NONE)
                        {
                            // A status without explanation shows just its enum name, and the
                            // compare flag is left as it is.
                            if (dbPr.cmp_explain == null)
                            {
                                txtCell.Value = dbPr.cmp_columns + "";
                            }
                            else
                            {
                                if (dbPr.isError == true)
                                {
                                    txtCell.ToolTipText = "You can't compare this columns" + dbPr.cmp_explain + "";
                                    txtCell.Value = "ERROR";

                                    // Showing a warning or error also unchecks the pair in the
                                    // model. Every redisplay clears the flag again, even if the
                                    // user ticked it.
                                    dbPr.isCompared = false;
                                    cbCell.Value = dbPr.isCompared;
                                }
                                else
                                {
                                    txtCell.ToolTipText = dbPr.cmp_explain + "";
                                    txtCell.Value = "WARNING";

                                    dbPr.isCompared = false;
                                    cbCell.Value = dbPr.isCompared;
                                }
                            }
                        }
                        else
                        {
                            txtCell.Value = "not set".ToUpper();
                        }

                        row.Cells.Add(txtCell);

                        DataGridViewCheckBoxCell chCell = new DataGridViewCheckBoxCell(false);
                        // The key tick comes from the column pair, which MirrorColumnChanged and
                        // SuggestKeys set.
                        chCell.Value = dbPr.isKey;
                        row.Cells.Add(chCell);

                        dgvColumns.Rows.Add(row);
                    }

                    break;
                }
            }
        }

        #endregion

        #region _clear_

        /// <summary>
        /// Rebuilds one unpaired DbTblPair per source table, with one unpaired column pair per
        /// source column. This does nothing when no database pair is set.
        /// </summary>
        public void ClearAll()
        {
            if (tpair == null)
                return;

            // The old list is dropped, so every pairing, compare flag, key and status is lost. The
            // cached DbTbl objects are kept, along with any isKeyCmp flags set on their columns.
            dbTblPairList = new List<DbTblPair>();


            // The source table list is cached. It is fetched only while source_tables is null, so
            // "Retrieve tables" reuses it.
            if (source_tables == null)
                source_tables = tpair.source.GetTables();

            txtStatus.Text = "";
            txtStatusColumns.Text = "";

            foreach (DbTbl dbTbl in source_tables)
            {
                // The mirror side starts as null, so SuggestTables or an edit of the mirror combo
                // must fill it before the pair can be compared.
                DbTblPair pairTables = new DbTblPair(dbTbl, null);
                pairTables.dbColPairList = new List<DbColPair>();

                // Column pairs keep the source column order, so index i in dbColPairList matches
                // index i in srcDbTbl.dbColList. SuggestKeys and the key edit in
                // MirrorColumnChanged depend on this.
                foreach (DbCol dbCol in dbTbl.dbColList)
                {
                    DbColPair columnsPair = new DbColPair(dbCol, null);
                    pairTables.dbColPairList.Add(columnsPair);
                }

                dbTblPairList.Add(pairTables);
            }
        }

        /// <summary>
        /// Handler for "Check structures". It compares the metadata of every compared pair and then
        /// redraws both grids with the new statuses.
        /// </summary>
        private void CheckStructs(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            CheckMetaDefs();

            DisplayTables();
            DisplayColumns();
            Cursor = Cursors.Default;
        }

        public void CheckKeys(object sender, EventArgs e)
        {
            CheckKeys();
        }

        /// <summary>
        /// Counts the compared pairs that have both tables and validates each one's keys with
        /// ValidSetKeys. It then redraws and offers to filter the grid down to pairs whose keys
        /// failed.
        /// </summary>
        private void CheckKeys()
        {
            Cursor = Cursors.WaitCursor;
            if (dbTblPairList == null)
                return;

            int cnt_pairs = 0;
            int cnt_pairs_with_not_valid_keys = 0;

            for (int i = 0; i < dbTblPairList.Count; i++)
            {
                if (dbTblPairList[i].isCompared && dbTblPairList[i].srcDbTbl != null && dbTblPairList[i].mirDbTbl != null)
                {
                    // Only pairs with both tables present are counted, so an unpaired but ticked
                    // pair does not count toward the "no pairs" message.
                    cnt_pairs++;

                    if (!dbTblPairList[i].ValidSetKeys())
                        cnt_pairs_with_not_valid_keys++;
                }
            }

            // With no compared pairs, nothing is redisplayed and the method returns after the
            // message.
            if (cnt_pairs == 0)
            {
                Cursor = Cursors.Default;
                MessageBox.Show("There is no pairs to compare.", "No pairs", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            DisplayTables();
            DisplayColumns();

            Cursor = Cursors.Default;
            // When every key set is valid, the method returns without any message.
            if (cnt_pairs_with_not_valid_keys == 0)
                return;

            // Unlike the prompt in SuggestKeys, Yes is the default button here.
            DialogResult res = MessageBox.Show(string.Format("There are {0} pairs with not proper key(s) set. Do you want to see them now?", cnt_pairs_with_not_valid_keys),
                "Keys to set", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            if (res == DialogResult.Yes)
            {
                // Selecting INVALID_ONLY's index fires cmbKeys_SelectedIndexChanged. That switches
                // the filter to INVALID_ONLY and redisplays.
                cmbKeys.SelectedIndex = (int)SHOW_KEYS.INVALID_ONLY;
            }
        }

        /// <summary>
        /// Runs MetaCompare only on pairs currently marked compared and stores the table status
        /// each one returns. NOT_PROPERLY_DEFINED unchecks the pair, and any other status keeps it
        /// checked. An unchecked pair is skipped on later runs until the user ticks it again.
        /// </summary>
        private void CheckMetaDefs()
        {
            Cursor.Current = Cursors.WaitCursor;
            if (dbTblPairList == null)
                return;

            for (int i = 0; i < dbTblPairList.Count; i++)
            {
                if (dbTblPairList[i].isCompared)
                {
                    DbMetaResult dbres = dbTblPairList[i].MetaCompare();

                    dbTblPairList[i].cmpTblStatus = dbres.dbTblStatus;

                    if (dbres.dbTblStatus == CMP_TBL_STATUS.NOT_PROPERLY_DEFINED)
                        dbTblPairList[i].isCompared = false;
                    else
                        dbTblPairList[i].isCompared = true;
                }
            }
            Cursor.Current = Cursors.Default;
        }


        #endregion


        #region _complete_reload_

        /// <summary>
        /// Handler for "Retrieve tables". It rebuilds the model from the cached source tables and
        /// redraws the tables grid, leaving both filter combos as they are.
        /// </summary>
        private void Reload(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            ClearAll();
            DisplayTables();

            Cursor = Cursors.Default;
        }

        #endregion


        /// <summary>
        /// Called whenever cmbKeys changes, including when CheckKeys or Clear sets its index, and
        /// every change redraws both grids.
        /// </summary>
        private void cmbKeys_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndex -1 casts to an undefined member. DisplayTables tests only
                // VALID_ONLY and INVALID_ONLY, so such a value shows every row.
                show_keys = (SHOW_KEYS)cmbKeys.SelectedIndex;
            }
            catch
            {
                show_keys = SHOW_KEYS.BOTH_VALID_AND_INVALID;
            }

            DisplayTables();
            DisplayColumns();
        }

        /// <summary>
        /// Same pattern as the keys combo. An undefined value shows every row, because
        /// DisplayTables tests only the two filtering members.
        /// </summary>
        private void cmbCompare_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                show_compare = (SHOW_COMPARE)cmbCompare.SelectedIndex;
            }
            catch
            {
                show_compare = SHOW_COMPARE.BOTH_COMPARE_NOT_COMPARE;
            }

            DisplayTables();
            DisplayColumns();
        }

        /// <summary>
        /// Keeps the columns grid in step with the selected table row.
        /// </summary>
        private void TablesSelectionChanged(object sender, EventArgs e)
        {
            DisplayColumns();
        }
        /// <summary>
        /// Handler for "Clear". It rebuilds the model, resets both filters to "show all" and
        /// redraws.
        /// </summary>
        private void Clear(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            // Resetting both combos fires their handlers, which redisplay with the default
            // filters.
            ClearAll();
            cmbCompare.SelectedIndex = 0;
            cmbKeys.SelectedIndex = 0;

            // A combo already at index 0 raises no SelectedIndexChanged event, so this call
            // redraws the tables grid in every case.
            DisplayTables();

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Pairs each source column with the first mirror column whose name matches, ignoring case.
        /// A source column with no match is unchecked.
        /// </summary>
        private void SuggestColumnsPair(int pair_index, string src_table_name, string mir_table_name)
        {
            // Called with a position in dbTblPairList, and the method edits only that pair's
            // column pairs. The source table name parameter is not used for the lookup.
            if (dbTblPairList[pair_index].dbColPairList == null)
                return;

            if (mirDbTblList == null)
                 mirDbTblList = tpair.mirror.GetTables();

            if (source_tables == null)
                source_tables = tpair.source.GetTables();

            // This method does not load mirror columns itself. A mirror table whose dbColList was
            // never filled gives no names, and every column pair is then unchecked.
            List<DbCol> mirDbCols = new List<DbCol>();

            // If no mirror table has this name, mirDbCols stays empty and every column pair is
            // left unchecked.
            foreach (DbTbl tb_mir in mirDbTblList)
            {
                if (tb_mir.tableName == mir_table_name)
                {
                    mirDbCols = tb_mir.dbColList;
                    break;
                }
            }

            List<string> mir_table_columns = new List<string>();
            foreach (DbCol col in mirDbCols)
            {
                mir_table_columns.Add(col.colName);
            }

            for (int i = 0; i < dbTblPairList[pair_index].dbColPairList.Count; i++)
            {
                DbColPair colPair = dbTblPairList[pair_index].dbColPairList[i];

                // The match ignores case and returns the mirror column's own spelling. For
                // example, source "Id" finds "ID".
                string matched_col_name = Find(mir_table_columns, colPair.src_column.colName);

                if (matched_col_name != null)
                {
                    for (int j = 0; j < mirDbCols.Count; j++)
                    {
                        DbCol mir_dbCol = mirDbCols[j];

                        if (mir_dbCol.colName == matched_col_name)
                        {
                            colPair.mir_column = mir_dbCol;
                            colPair.isCompared = true;
                        }

                        // As in SuggestTables, a column pair that was already compared stops after
                        // the first mirror column, so it is re-pointed only when index 0 holds the
                        // matched name.
                        if (colPair.isCompared)
                            break;
                    }
                }
                else
                    colPair.isCompared = false;
            }
        }


        /// <summary>
        /// Runs after any cell edit in the tables grid. It copies the row's compare tick to the
        /// model and, when the chosen mirror table differs from the pair's current one, re-pairs
        /// the table and re-suggests its columns.
        /// </summary>
        private void MirrorTableChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (dgvTables.CurrentRow == null)
                return;

            int index_row = dgvTables.CurrentRow.Index;

            if (index_row < 0)
                return;

            DataGridViewRow row = dgvTables.CurrentRow;

            // Appending "" makes both values non-null strings, so the later null checks only ever
            // see empty strings.
            string currentMirTable = row.Cells[2].Value + "";
            string currentSrcTable = row.Cells[1].Value + "";

            // A row with no mirror table chosen returns here, so its compare tick is not copied to
            // the model.
            if (currentMirTable == null || currentMirTable.Length == 0)
                return;

            bool isCompared = false;
            
            // The compare checkbox is copied to the model on any edit of the row, even when the
            // mirror table is unchanged.
            if (Boolean.TryParse(row.Cells[0].Value + "", out isCompared))
            {
                for (int i = 0; i < dbTblPairList.Count; i++)
                {
                    if (dbTblPairList[i].srcDbTbl.tableName == currentSrcTable)
                    {               
                        dbTblPairList[i].isCompared = isCompared;
                        break;
                    }
                }
            }

            if (currentSrcTable == null || currentSrcTable.Length == 0)
                return;

            if (mirDbTblList == null)
                mirDbTblList = tpair.mirror.GetTables();

            // The pair is looked up by the source table name, because grid rows and list positions
            // differ once filters hide rows.
            for (int j = 0; j < dbTblPairList.Count; j++)
            {
                if (dbTblPairList[j].srcDbTbl.tableName == currentSrcTable)
                {
                    // The following runs only when the chosen mirror table differs from the
                    // current pairing. Column pairings are reset and suggested again for the new
                    // table.
                    if (currentMirTable != null && (dbTblPairList[j].mirDbTbl == null || currentMirTable != dbTblPairList[j].mirDbTbl.tableName))
                    {
                        // clear

                        for (int colPairIndex = 0; colPairIndex < dbTblPairList[j].dbColPairList.Count; colPairIndex++)
                        {
                            DbColPair colPair = dbTblPairList[j].dbColPairList[colPairIndex];
                            colPair.isCompared = false;
                            // Clearing every column pair before re-suggesting means columns that
                            // find no match in the new table end up unpaired, not still pointing
                            // at the old table.
                            colPair.mir_column = null;
                        }

                        // There is no break here, so if several mirror tables share a name, the
                        // last one wins.
                        foreach (DbTbl mir_dbTbl in mirDbTblList)
                        {
                            if (mir_dbTbl.tableName == currentMirTable)
                            {
                                dbTblPairList[j].mirDbTbl = mir_dbTbl;
                            }
                        }

                        if (dbTblPairList[j].mirDbTbl != null)
                        {
                            // Matched columns are marked compared. The table-level isCompared
                            // comes only from the checkbox copied above.
                            SuggestColumnsPair(j, dbTblPairList[j].srcDbTbl.tableName, dbTblPairList[j].mirDbTbl.tableName);
                        }

                        // The grids are not rebuilt inside this edit event. UcTables_Paint does it
                        // on the next paint.
                        bRefresh = true;
                        // Stops at the first pair with this source name, after a change of mirror
                        // table.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// DisplayTables creates new rows and cells, so a row redrawn with its key cell false
        /// starts again with default colors.
        /// </summary>
        private void dgvTables_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The column is found by name, so the highlight survives column reordering. Rows whose
            // keys were checked get a yellow background on every cell.
            if (dgvTables.Columns[e.ColumnIndex].Name.Equals("ColumnKeys"))
            {
                bool col_val = false;
                
                // The value arrives as a bool, and its "True"/"False" text parses back.
                if (Boolean.TryParse(e.Value + "", out col_val))
                {
                    if (col_val)
                    {
                        for (int i = 0; i < dgvTables.Rows[e.RowIndex].Cells.Count; i++)
                        {
                            dgvTables.Rows[e.RowIndex].Cells[i].Style.BackColor = Color.Yellow;
                            dgvTables.Rows[e.RowIndex].Cells[i].Style.SelectionBackColor = Color.YellowGreen;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies an edit in the columns grid to the column pair at e.RowIndex of the table pair
        /// matching the current tables row. A pair matches only if both its source name (cell 1)
        /// and its mirror table name (cell 2) agree with the row, so a table with no mirror takes
        /// no column edits.
        /// </summary>
        private void MirrorColumnChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow row = dgvColumns.CurrentRow;

            int i = 0;

            string currentMirColumn, currentTable, currentMirTable;

            // Only grid columns 0 (compare), 2 (mirror column) and 4 (key) are editable. The
            // source and status columns are read-only.
            switch (e.ColumnIndex)
            {
                case 0:  // check column

                    bool isCompared = Convert.ToBoolean(row.Cells[0].Value + "");
                    
                    // The tables grid row is the context here. The columns grid always shows the
                    // columns of the table in dgvTables.CurrentRow.
                    currentMirTable = dgvTables.CurrentRow.Cells[2].Value + "";
                    currentTable = dgvTables.CurrentRow.Cells[1].Value + "";

                    i = 0;

                    for (; i < dbTblPairList.Count; i++)
                    {
                        // A failing lookup on one pair is swallowed, and the loop moves on to the
                        // next pair.
                        try
                        {
                            if (dbTblPairList[i].mirDbTbl != null && dbTblPairList[i].mirDbTbl.tableName == currentMirTable && dbTblPairList[i].srcDbTbl.tableName == currentTable)
                            {
                                dbTblPairList[i].dbColPairList[e.RowIndex].isCompared = isCompared;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    break;

                // The chosen combo text is a Display() string and is matched back to a mirror
                // column below.
                case 2: // combo for mir column changed

                    if (row.Cells[2].Value == null)
                        return;

                    currentMirColumn = row.Cells[2].Value + "";

                    currentMirTable = dgvTables.CurrentRow.Cells[2].Value + "";
                    currentTable = dgvTables.CurrentRow.Cells[1].Value + "";

                    i = 0;

                    for (; i < dbTblPairList.Count; i++)
                    {
                        try
                        {
                            if (dbTblPairList[i].mirDbTbl != null && dbTblPairList[i].mirDbTbl.tableName == currentMirTable && dbTblPairList[i].srcDbTbl.tableName == currentTable)
                            {
                                foreach (DbCol col in dbTblPairList[i].mirDbTbl.dbColList)
                                {
                                    if (col.Display() == currentMirColumn)
                                    {
                                        dbTblPairList[i].dbColPairList[e.RowIndex].mir_column = col;
                                        // There is no break, so the scan continues through the
                                        // remaining columns and pairs, and a later column with the
                                        // same Display() string replaces this one.
                                        bRefresh = true;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    break;

                case 4: // key column

                    bool isKey = Convert.ToBoolean(row.Cells[4].Value + "");

                    currentMirTable = dgvTables.CurrentRow.Cells[2].Value + "";
                    currentTable = dgvTables.CurrentRow.Cells[1].Value + "";

                    i = 0;

                    for (; i < dbTblPairList.Count; i++)
                    {
                        try
                        {
                            if (dbTblPairList[i].mirDbTbl != null && dbTblPairList[i].mirDbTbl.tableName == currentMirTable && dbTblPairList[i].srcDbTbl.tableName == currentTable)
                            {
                                // Setting a key marks the column pair, the source column at the
                                // same row index and the mirror column paired with it.
                                dbTblPairList[i].dbColPairList[e.RowIndex].isKey = isKey;
                                dbTblPairList[i].srcDbTbl.dbColList[e.RowIndex].isKeyCmp = isKey;
                                // If the column pair has no mirror column, this line throws. The
                                // empty catch then skips the break, leaving the first two
                                // assignments made, and the loop goes on to the next pair.
                                dbTblPairList[i].dbColPairList[e.RowIndex].mir_column.isKeyCmp = isKey;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    break;
            }
        }
        /// <summary>
        /// Returns the first entry in list order that equals seek_word, ignoring case, or null if
        /// there is none.
        /// </summary>
        private string Find(List<string> table, string seek_word)
        {
            // The field is static, so the search word is shared by all UcTables instances, and a
            // Find and its FindAll must run together.
            seekWord = seek_word;

            // FindAll collects every match. For example, a list {"Orders","ORDERS"} searched for
            // "orders" returns both, and the first, "Orders", is kept.
            List<string> results = table.FindAll(Matched);

            if (results == null || results.Count == 0)
                return null;
            else
                return results[0];
        }

        /// <summary>
        /// An empty candidate never matches. For example, "orders" matches "ORDERS", and "" never
        /// matches anything.
        /// </summary>
        private static bool Matched(string s)
        {
            // ToLower uses the current culture, so case folding follows that culture's rules. An
            // empty candidate is rejected before any comparison.
            if (s.ToLower().Length > 0 && s.ToLower() == seekWord.ToLower())
                return true;
            else
                return false;
        }

        /// <summary>
        /// A rebuild happens only when an edit handler has set bRefresh. Rebuilding here avoids
        /// clearing grid rows inside their own CellEndEdit event.
        /// </summary>
        private void UcTables_Paint(object sender, PaintEventArgs e)
        {
            if (bRefresh)
            {
                // The index is taken before DisplayTables clears the rows and is used to select
                // the same position again.
                int idx = dgvTables.CurrentRow.Index;
                DisplayTables();
                // The rebuilt grid selects its first row; the edited row is selected again.
                if (idx < dgvTables.Rows.Count)
                    dgvTables.CurrentCell = dgvTables.Rows[idx].Cells[1];
                // Rebuilt after the tables row is reselected, so it shows that table's columns.
                DisplayColumns();
                // The flag is cleared before Refresh. Refresh repaints at once, and the nested
                // Paint must not rebuild the grids again.
                bRefresh = false;
                this.Refresh();
            }
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal, not from a finalizer
            // call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Designer layout: an options bar with six buttons at the top, the two filter combos at
        /// the bottom, and the tables and columns grids in a horizontal split. It also wires Paint
        /// to UcTables_Paint. The button captions set here are replaced by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.butSuggestKeys = new System.Windows.Forms.Button();
            this.butLoad = new System.Windows.Forms.Button();
            this.butCheckKeys = new System.Windows.Forms.Button();
            this.butCheckStruct = new System.Windows.Forms.Button();
            this.butClear = new System.Windows.Forms.Button();
            this.butSuggest = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.cmbKeys = new System.Windows.Forms.ComboBox();
            this.cmbCompare = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.dgvTables = new System.Windows.Forms.DataGridView();
            this.ColumnToCompare = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnSourceTable = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnMirrorTable = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnStatus = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnKeys = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.txtStatusColumns = new System.Windows.Forms.TextBox();
            this.dgvColumns = new System.Windows.Forms.DataGridView();
            this.ColumnIsCompared = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnSource = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnMirror = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnStatusC = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnIsKeyColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTables)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvColumns)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.butSuggestKeys);
            this.groupBox1.Controls.Add(this.butLoad);
            this.groupBox1.Controls.Add(this.butCheckKeys);
            this.groupBox1.Controls.Add(this.butCheckStruct);
            this.groupBox1.Controls.Add(this.butClear);
            this.groupBox1.Controls.Add(this.butSuggest);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(658, 48);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Options";
            // 
            // butSuggestKeys
            // 
            this.butSuggestKeys.Location = new System.Drawing.Point(356, 19);
            this.butSuggestKeys.Name = "butSuggestKeys";
            this.butSuggestKeys.Size = new System.Drawing.Size(109, 23);
            this.butSuggestKeys.TabIndex = 6;
            this.butSuggestKeys.Text = "Su&ggest keys";
            this.butSuggestKeys.UseVisualStyleBackColor = true;
            // 
            // butLoad
            // 
            this.butLoad.Location = new System.Drawing.Point(11, 19);
            this.butLoad.Name = "butLoad";
            this.butLoad.Size = new System.Drawing.Size(109, 23);
            this.butLoad.TabIndex = 5;
            this.butLoad.Text = "&Retrieve tables";
            this.butLoad.UseVisualStyleBackColor = true;
            // 
            // butCheckKeys
            // 
            this.butCheckKeys.Location = new System.Drawing.Point(471, 19);
            this.butCheckKeys.Name = "butCheckKeys";
            this.butCheckKeys.Size = new System.Drawing.Size(109, 23);
            this.butCheckKeys.TabIndex = 4;
            this.butCheckKeys.Text = "Check &keys";
            this.butCheckKeys.UseVisualStyleBackColor = true;
            // 
            // butCheckStruct
            // 
            this.butCheckStruct.Location = new System.Drawing.Point(241, 19);
            this.butCheckStruct.Name = "butCheckStruct";
            this.butCheckStruct.Size = new System.Drawing.Size(109, 23);
            this.butCheckStruct.TabIndex = 3;
            this.butCheckStruct.Text = "C&heck";
            this.butCheckStruct.UseVisualStyleBackColor = true;
            // 
            // butClear
            // 
            this.butClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butClear.Location = new System.Drawing.Point(543, 19);
            this.butClear.Name = "butClear";
            this.butClear.Size = new System.Drawing.Size(109, 23);
            this.butClear.TabIndex = 1;
            this.butClear.Text = "&Clear";
            this.butClear.UseVisualStyleBackColor = true;
            // 
            // butSuggest
            // 
            this.butSuggest.Location = new System.Drawing.Point(126, 19);
            this.butSuggest.Name = "butSuggest";
            this.butSuggest.Size = new System.Drawing.Size(109, 23);
            this.butSuggest.TabIndex = 0;
            this.butSuggest.Text = "&Suggest";
            this.butSuggest.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.cmbKeys);
            this.groupBox4.Controls.Add(this.cmbCompare);
            this.groupBox4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox4.Location = new System.Drawing.Point(0, 510);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(658, 35);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            // 
            // cmbKeys
            // 
            this.cmbKeys.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbKeys.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbKeys.FormattingEnabled = true;
            this.cmbKeys.Items.AddRange(new object[] {
            "Both valid and invalid keys",
            "Valid keys only",
            "Invalid keys only"});
            this.cmbKeys.Location = new System.Drawing.Point(429, 13);
            this.cmbKeys.Name = "cmbKeys";
            this.cmbKeys.Size = new System.Drawing.Size(224, 21);
            this.cmbKeys.TabIndex = 8;
            // 
            // cmbCompare
            // 
            this.cmbCompare.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbCompare.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCompare.FormattingEnabled = true;
            this.cmbCompare.Items.AddRange(new object[] {
            "Both chosen and not chosen to compare",
            "Chosen to compare only",
            "Not chosen to compare only"});
            this.cmbCompare.Location = new System.Drawing.Point(4, 13);
            this.cmbCompare.Name = "cmbCompare";
            this.cmbCompare.Size = new System.Drawing.Size(224, 21);
            this.cmbCompare.TabIndex = 7;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.splitContainer1);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 48);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(658, 462);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Pairs of tables to compare";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            this.splitContainer1.Location = new System.Drawing.Point(3, 16);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox3);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox5);
            this.splitContainer1.Size = new System.Drawing.Size(652, 443);
            this.splitContainer1.SplitterDistance = 247;
            this.splitContainer1.SplitterWidth = 10;
            this.splitContainer1.TabIndex = 5;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.txtStatus);
            this.groupBox3.Controls.Add(this.dgvTables);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(0, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(648, 243);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Tables";
            // 
            // txtStatus
            // 
            this.txtStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtStatus.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.txtStatus.Enabled = false;
            this.txtStatus.Location = new System.Drawing.Point(6, 217);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.Size = new System.Drawing.Size(636, 20);
            this.txtStatus.TabIndex = 1;
            // 
            // dgvTables
            // 
            this.dgvTables.AllowUserToAddRows = false;
            this.dgvTables.AllowUserToDeleteRows = false;
            this.dgvTables.AllowUserToResizeColumns = false;
            this.dgvTables.AllowUserToResizeRows = false;
            this.dgvTables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvTables.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvTables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnToCompare,
            this.ColumnSourceTable,
            this.ColumnMirrorTable,
            this.ColumnStatus,
            this.ColumnKeys});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvTables.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvTables.Location = new System.Drawing.Point(6, 19);
            this.dgvTables.MultiSelect = false;
            this.dgvTables.Name = "dgvTables";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvTables.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvTables.RowHeadersVisible = false;
            this.dgvTables.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvTables.Size = new System.Drawing.Size(636, 192);
            this.dgvTables.TabIndex = 0;
            // 
            // ColumnToCompare
            // 
            this.ColumnToCompare.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.ColumnToCompare.HeaderText = "Compare?";
            this.ColumnToCompare.Name = "ColumnToCompare";
            this.ColumnToCompare.Width = 61;
            // 
            // ColumnSourceTable
            // 
            this.ColumnSourceTable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnSourceTable.HeaderText = "Source Table";
            this.ColumnSourceTable.Name = "ColumnSourceTable";
            this.ColumnSourceTable.ReadOnly = true;
            this.ColumnSourceTable.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnMirrorTable
            // 
            this.ColumnMirrorTable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnMirrorTable.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.ColumnMirrorTable.DisplayStyleForCurrentCellOnly = true;
            this.ColumnMirrorTable.HeaderText = "Mirror Table";
            this.ColumnMirrorTable.Name = "ColumnMirrorTable";
            // 
            // ColumnStatus
            // 
            this.ColumnStatus.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.ColumnStatus.HeaderText = "Status";
            this.ColumnStatus.Name = "ColumnStatus";
            this.ColumnStatus.ReadOnly = true;
            this.ColumnStatus.Width = 43;
            // 
            // ColumnKeys
            // 
            this.ColumnKeys.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ColumnKeys.HeaderText = "Checked keys";
            this.ColumnKeys.Name = "ColumnKeys";
            this.ColumnKeys.ReadOnly = true;
            this.ColumnKeys.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.txtStatusColumns);
            this.groupBox5.Controls.Add(this.dgvColumns);
            this.groupBox5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox5.Location = new System.Drawing.Point(0, 0);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(648, 182);
            this.groupBox5.TabIndex = 4;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Columns";
            // 
            // txtStatusColumns
            // 
            this.txtStatusColumns.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtStatusColumns.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.txtStatusColumns.Enabled = false;
            this.txtStatusColumns.Location = new System.Drawing.Point(6, 159);
            this.txtStatusColumns.Name = "txtStatusColumns";
            this.txtStatusColumns.Size = new System.Drawing.Size(636, 20);
            this.txtStatusColumns.TabIndex = 2;
            // 
            // dgvColumns
            // 
            this.dgvColumns.AllowUserToAddRows = false;
            this.dgvColumns.AllowUserToDeleteRows = false;
            this.dgvColumns.AllowUserToResizeColumns = false;
            this.dgvColumns.AllowUserToResizeRows = false;
            this.dgvColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvColumns.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dgvColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvColumns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIsCompared,
            this.ColumnSource,
            this.ColumnMirror,
            this.ColumnStatusC,
            this.ColumnIsKeyColumn});
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvColumns.DefaultCellStyle = dataGridViewCellStyle5;
            this.dgvColumns.Location = new System.Drawing.Point(6, 16);
            this.dgvColumns.MultiSelect = false;
            this.dgvColumns.Name = "dgvColumns";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvColumns.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dgvColumns.RowHeadersVisible = false;
            this.dgvColumns.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvColumns.Size = new System.Drawing.Size(636, 137);
            this.dgvColumns.TabIndex = 0;
            // 
            // ColumnIsCompared
            // 
            this.ColumnIsCompared.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.ColumnIsCompared.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ColumnIsCompared.HeaderText = "Compare?";
            this.ColumnIsCompared.Name = "ColumnIsCompared";
            this.ColumnIsCompared.Width = 61;
            // 
            // ColumnSource
            // 
            this.ColumnSource.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnSource.HeaderText = "SourceColumn";
            this.ColumnSource.Name = "ColumnSource";
            this.ColumnSource.ReadOnly = true;
            this.ColumnSource.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnMirror
            // 
            this.ColumnMirror.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnMirror.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ColumnMirror.HeaderText = "MirrorColumn";
            this.ColumnMirror.Name = "ColumnMirror";
            // 
            // ColumnStatusC
            // 
            this.ColumnStatusC.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.ColumnStatusC.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ColumnStatusC.HeaderText = "Status";
            this.ColumnStatusC.Name = "ColumnStatusC";
            this.ColumnStatusC.ReadOnly = true;
            this.ColumnStatusC.Width = 43;
            // 
            // ColumnIsKeyColumn
            // 
            this.ColumnIsKeyColumn.HeaderText = "Is key?";
            this.ColumnIsKeyColumn.Name = "ColumnIsKeyColumn";
            // 
            // UcTables
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox1);
            this.Name = "UcTables";
            this.Size = new System.Drawing.Size(658, 545);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UcTables_Paint);
            this.groupBox1.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTables)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvColumns)).EndInit();
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button butClear;
        private System.Windows.Forms.Button butSuggest;
        private System.Windows.Forms.Button butCheckStruct;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox txtStatus;
        /// <summary>
        /// Rows are added only in code by DisplayTables, and users cannot add or delete them.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvTables;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.TextBox txtStatusColumns;
        private System.Windows.Forms.DataGridView dgvColumns;
        private System.Windows.Forms.Button butCheckKeys;
        private System.Windows.Forms.ComboBox cmbKeys;
        private System.Windows.Forms.ComboBox cmbCompare;
        private System.Windows.Forms.Button butLoad;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnToCompare;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSourceTable;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnMirrorTable;
        /// <summary>
        /// Declared as a combo column, but DisplayTables fills it with text box cells, so it shows
        /// read-only status text.
        /// </summary>
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnStatus;
        /// <summary>
        /// Its Name "ColumnKeys" is what dgvTables_CellFormatting compares against, so renaming it
        /// stops the yellow highlight.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnKeys;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnIsCompared;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSource;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnMirror;
        /// <summary>
        /// Like ColumnStatus, this combo column receives text box cells from DisplayColumns and
        /// shows only status text with tooltips.
        /// </summary>
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnStatusC;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnIsKeyColumn;
        private System.Windows.Forms.Button butSuggestKeys;

        #endregion
    }
}
