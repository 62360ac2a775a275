/*
 * Runs the comparisons on the UI thread from the Shown handler, so the dialog is visible before
 * the work starts, and setting DialogResult then closes a modal showing. It ends with OK after
 * every flagged pair, with Cancel after a click on the button, or with Abort after the first
 * exception; the results gathered so far stay in dbDataResultList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DbCmp;

namespace MelraNia
{
    /// <summary>
    /// Once shown, compares the data of each pair marked to compare, in list order, and keeps the
    /// results; all done, it closes with DialogResult.OK.
    /// </summary>
    public class StatusDialog : Form
    {
        private System.Windows.Forms.Label labStatus;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button butCancel;

        public List<DbDataResult> dbDataResultList = new List<DbDataResult>();
        private List<DbTblPair> dbTblPairList;
        private bool cancelled;

        public StatusDialog(List<DbTblPair> dbTblPairList)
        {
            InitializeComponent();

            this.dbTblPairList = dbTblPairList;
            this.Shown += new EventHandler(this.RunCompare);
        }

        private void InitializeComponent()
        {
            this.labStatus = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.butCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labStatus
            // 
            this.labStatus.Location = new System.Drawing.Point(12, 12);
            this.labStatus.Name = "labStatus";
            this.labStatus.Size = new System.Drawing.Size(360, 20);
            this.labStatus.TabIndex = 0;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 38);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(360, 20);
            this.progressBar.TabIndex = 1;
            // 
            // butCancel
            // 
            this.butCancel.Location = new System.Drawing.Point(297, 68);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 2;
            this.butCancel.Text = "Cancel";
            this.butCancel.Click += new System.EventHandler(this.Cancel);
            // 
            // StatusDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 103);
            this.ControlBox = false;
            this.Controls.Add(this.labStatus);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "StatusDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Comparing data";
            this.ResumeLayout(false);
        }

        void RunCompare(object sender, EventArgs e)
        {
            // Maximum counts only the flagged pairs, which matches the one step per finished pair;
            // for example, 5 flagged of 8 listed gives Maximum 5.
            List<DbTblPair> compared = dbTblPairList.FindAll(p => p.isCompared);
            progressBar.Maximum = compared.Count;
            try
            {
                foreach (DbTblPair pair in compared)
                {
                    labStatus.Text = "Comparing " + pair.srcDbTbl.tableName + " - " + pair.mirDbTbl.tableName;
                    // Lets the label paint and the Cancel button be clicked between the pairs.
                    Application.DoEvents();
                    // A click is handled only inside DoEvents, so a DataCompare that is running is
                    // never cut short.
                    if (cancelled)
                        return;

                    dbDataResultList.Add(pair.DataCompare());
                    progressBar.Value++;
                }
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Comparison problem", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.DialogResult = DialogResult.Abort;
            }
        }

        void Cancel(object sender, EventArgs e)
        {
            cancelled = true;
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
