/*
 * Gives the UcTables panel the connection pair right after building it. The comparison button
 * hands FormResult, shown modally, the flagged table pairs that have a mirror table; with none, it
 * only shows a message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DbCmp;

namespace MelraNia
{
    /// <summary>
    /// Pairs the tables of the source and the mirror (UcTables) and goes on to the comparison with
    /// the pairs marked to compare.
    /// </summary>
    public class FormPairCmp : Form
    {
        private MelraNia.UcTables ucTables;
        private System.Windows.Forms.Button butCompare;

        public FormPairCmp(DbDsPair dbDsPair)
        {
            InitializeComponent();

            // Set before the panel's buttons can run, as they all read it.
            ucTables.tpair = dbDsPair;
        }

        private void InitializeComponent()
        {
            this.ucTables = new MelraNia.UcTables(this);
            this.butCompare = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ucTables
            // 
            this.ucTables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucTables.Name = "ucTables";
            this.ucTables.TabIndex = 0;
            // 
            // butCompare
            // 
            this.butCompare.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.butCompare.Name = "butCompare";
            this.butCompare.Size = new System.Drawing.Size(658, 28);
            this.butCompare.TabIndex = 1;
            this.butCompare.Text = "Go to c&omparison";
            this.butCompare.Click += new System.EventHandler(this.Compare);
            // 
            // FormPairCmp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(780, 600);
            this.Controls.Add(this.ucTables);
            this.Controls.Add(this.butCompare);
            this.Name = "FormPairCmp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DbCmp - pairs of tables";
            this.ResumeLayout(false);
        }

        void Compare(object sender, EventArgs e)
        {
            // A pair without a mirror table has no matched column, so DataCompare could only
            // report NOT_PROPERLY_DEFINED for it.
            List<DbTblPair> pairs = ucTables.dbTblPairList.FindAll(p => p.isCompared && p.mirDbTbl != null);
            if (pairs.Count == 0)
            {
                MessageBox.Show("There is no pairs to compare.", "No pairs", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            new FormResult(ucTables.tpair, pairs).ShowDialog(this);
        }
    }
}
