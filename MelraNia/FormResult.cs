using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DbCmp;

namespace MelraNia
{
    /// <summary>
    /// Compares the chosen pairs' data (UcCompare) and shows whether the mirror is in line.
    /// </summary>
    public class FormResult : Form
    {
        private MelraNia.UcCompare ucCompare;

        public FormResult(DbDsPair dbDsPair, List<DbTblPair> dbTblPairList)
        {
            InitializeComponent();

            ucCompare.dbDsPair = dbDsPair;
            ucCompare.dbTblPairList = dbTblPairList;
            ucCompare.FillPairs();
        }

        private void InitializeComponent()
        {
            this.ucCompare = new MelraNia.UcCompare(this);
            this.SuspendLayout();
            // 
            // ucCompare
            // 
            this.ucCompare.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucCompare.Name = "ucCompare";
            this.ucCompare.TabIndex = 0;
            // 
            // FormResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(780, 560);
            this.Controls.Add(this.ucCompare);
            this.Name = "FormResult";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DbCmp - comparison";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Called after a comparison with whether any pair has missing, additional or differing
        /// rows.
        /// </summary>
        public void SetSynchronized(bool b)
        {
            this.Text = b ? "DbCmp - comparison: not synchronized" : "DbCmp - comparison: synchronized";
        }
    }
}
