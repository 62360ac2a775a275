/*
 * Shows the source and mirror connection panels and a Pair tables button. Its click takes each
 * panel's DataSource, and only when both are set and both pass TestConnection does it put them
 * into a DbDsPair and open FormPairCmp modally over this window.
 */
using System;
using System.Windows.Forms;
using DbCmp;

namespace MelraNia
{
    /// <summary>
    /// The main window: the source and the mirror connection side by side, and the way on to the
    /// pairing of their tables.
    /// </summary>
    public class FormConn : Form
    {
        private MelraNia.UcConnection ucSource;
        private MelraNia.UcConnection ucMirror;
        private System.Windows.Forms.Button butPair;

        public FormConn()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.ucSource = new MelraNia.UcConnection();
            this.ucMirror = new MelraNia.UcConnection();
            this.butPair = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ucSource
            // 
            this.ucSource.ATitle = "Source";
            this.ucSource.Location = new System.Drawing.Point(12, 12);
            this.ucSource.Name = "ucSource";
            this.ucSource.TabIndex = 0;
            // 
            // ucMirror
            // 
            this.ucMirror.ATitle = "Mirror";
            this.ucMirror.Location = new System.Drawing.Point(319, 12);
            this.ucMirror.Name = "ucMirror";
            this.ucMirror.TabIndex = 1;
            // 
            // butPair
            // 
            this.butPair.Location = new System.Drawing.Point(464, 256);
            this.butPair.Name = "butPair";
            this.butPair.Size = new System.Drawing.Size(150, 23);
            this.butPair.TabIndex = 2;
            this.butPair.Text = "&Pair tables";
            this.butPair.Click += new System.EventHandler(this.PairTables);
            // 
            // FormConn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(626, 291);
            this.Controls.Add(this.ucSource);
            this.Controls.Add(this.ucMirror);
            this.Controls.Add(this.butPair);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormConn";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DbCmp - connections";
            this.ResumeLayout(false);
        }

        void PairTables(object sender, EventArgs e)
        {
            // The null checks come first, so TestConnection is never called on a missing data
            // source; any one failure shows the message and stops there.
            if (ucSource.DataSource == null || ucMirror.DataSource == null || !ucSource.DataSource.TestConnection() || !ucMirror.DataSource.TestConnection())
            {
                MessageBox.Show("Set Connection(s) is invalid!", "Connection status", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            DbDsPair dbDsPair = new DbDsPair();
            dbDsPair.source = ucSource.DataSource;
            dbDsPair.mirror = ucMirror.DataSource;

            // Not disposed: disposing the grids raises their selection events on half-freed grids.
            new FormPairCmp(dbDsPair).ShowDialog(this);
        }
    }
}
