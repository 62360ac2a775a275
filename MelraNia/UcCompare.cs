/*
 * Walks the user from a list of chosen table pairs, through a comparison run, to a result view for
 * each pair. FillPairs lists the compared pairs and shows the pre-comparison layout. Compare runs
 * a StatusDialog over dbTblPairList, takes its dbDataResultList and writes the totals into
 * dbDsPair. On OK it selects the first pair, and SelectedChanged then binds the summary text and
 * four grids. The source and mirror grids follow each other's selection and scrolling, and rows
 * with a nonzero status are coloured. The sync scripts of all results can be saved to one chosen
 * file or split into numbered temp files.
 */
using System;
using System.Text;
using System.Drawing;
using System.Data.SqlClient;

using System.Windows.Forms;
using System.Collections.Generic;

namespace MelraNia
{
	/// <summary>
	/// Shows the chosen table pairs, runs the data comparison and displays the results for each
	/// pair. dbTblPairList must be filled before FillPairs is called.
	/// </summary>
	public class UcCompare : UserControl
	{
		#region designer code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox gbResultPairs;
		
		private System.Windows.Forms.ComboBox cmbTablesPairs;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox gbResultTabs;
		
		private System.Windows.Forms.TabControl tabResults;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;

		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.TextBox txtResume;
		
		private System.Windows.Forms.Button butCompare;
		
		private System.Windows.Forms.SplitContainer splitContainerSamesDiffs;
		private System.Windows.Forms.SplitContainer splitContainerMissAdds;
		private System.Windows.Forms.GroupBox gbMissing;
		private System.Windows.Forms.DataGridView dgvMissing;
		private System.Windows.Forms.GroupBox gbAdditional;
		private System.Windows.Forms.DataGridView dgvAdditional;
		private System.Windows.Forms.GroupBox gbSourceTable;
		private System.Windows.Forms.DataGridView dgvSource;
		private System.Windows.Forms.GroupBox gbMirrorTable;
		private System.Windows.Forms.DataGridView dgvMirror;
		private System.Windows.Forms.Button butSaveScript;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.GroupBox gbBeforeCompare;
		private System.Windows.Forms.TextBox txtBeforeCompare;
		
		/// <summary>
		/// Disposes the designer container only when called from Dispose(), not from a finalizer;
		/// the base call then disposes the child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
                components.Dispose();
            
            base.Dispose(disposing);
		}
		
		/// <summary>
		/// The fixed Locations and Sizes are only starting values, because BeforeCompare and
		/// AfterCompare re-dock the group boxes. The combo box, scroll and row pre-paint handlers
		/// are wired here, and the constructor wires the rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbResultPairs = new System.Windows.Forms.GroupBox();
			this.cmbTablesPairs = new System.Windows.Forms.ComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.butSaveScript = new System.Windows.Forms.Button();
			this.butCompare = new System.Windows.Forms.Button();
			this.gbResultTabs = new System.Windows.Forms.GroupBox();
			this.tabResults = new System.Windows.Forms.TabControl();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.txtResume = new System.Windows.Forms.TextBox();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.splitContainerMissAdds = new System.Windows.Forms.SplitContainer();
			this.gbMissing = new System.Windows.Forms.GroupBox();
			this.dgvMissing = new System.Windows.Forms.DataGridView();
			this.gbAdditional = new System.Windows.Forms.GroupBox();
			this.dgvAdditional = new System.Windows.Forms.DataGridView();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.splitContainerSamesDiffs = new System.Windows.Forms.SplitContainer();
			this.gbSourceTable = new System.Windows.Forms.GroupBox();
			this.dgvSource = new System.Windows.Forms.DataGridView();
			this.gbMirrorTable = new System.Windows.Forms.GroupBox();
			this.dgvMirror = new System.Windows.Forms.DataGridView();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.gbBeforeCompare = new System.Windows.Forms.GroupBox();
			this.txtBeforeCompare = new System.Windows.Forms.TextBox();
			this.gbResultPairs.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.gbResultTabs.SuspendLayout();
			this.tabResults.SuspendLayout();
			this.tabPage4.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.splitContainerMissAdds.Panel1.SuspendLayout();
			this.splitContainerMissAdds.Panel2.SuspendLayout();
			this.splitContainerMissAdds.SuspendLayout();
			this.gbMissing.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvMissing)).BeginInit();
			this.gbAdditional.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvAdditional)).BeginInit();
			this.tabPage2.SuspendLayout();
			this.splitContainerSamesDiffs.Panel1.SuspendLayout();
			this.splitContainerSamesDiffs.Panel2.SuspendLayout();
			this.splitContainerSamesDiffs.SuspendLayout();
			this.gbSourceTable.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvSource)).BeginInit();
			this.gbMirrorTable.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvMirror)).BeginInit();
			this.gbBeforeCompare.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbResultPairs
			// 
			this.gbResultPairs.Controls.Add(this.cmbTablesPairs);
			this.gbResultPairs.Location = new System.Drawing.Point(88, 19);
			this.gbResultPairs.Name = "gbResultPairs";
			this.gbResultPairs.Size = new System.Drawing.Size(232, 48);
			this.gbResultPairs.TabIndex = 0;
			this.gbResultPairs.TabStop = false;
			this.gbResultPairs.Text = "Compared pairs";
			// 
			// cmbTablesPairs
			// 
			this.cmbTablesPairs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cmbTablesPairs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTablesPairs.FormattingEnabled = true;
			this.cmbTablesPairs.Location = new System.Drawing.Point(3, 16);
			this.cmbTablesPairs.Name = "cmbTablesPairs";
			this.cmbTablesPairs.Size = new System.Drawing.Size(226, 21);
			this.cmbTablesPairs.TabIndex = 0;
			this.cmbTablesPairs.SelectedValueChanged += new System.EventHandler(this.SelectedChanged);
			
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.butSaveScript);
			this.groupBox2.Controls.Add(this.butCompare);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBox2.Location = new System.Drawing.Point(0, 316);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(668, 43);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			// 
			// butSaveScript
			// 
			this.butSaveScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left));
			this.butSaveScript.Location = new System.Drawing.Point(75, 14);
			this.butSaveScript.Name = "butSaveScript";
			this.butSaveScript.Size = new System.Drawing.Size(270, 23);
			this.butSaveScript.TabIndex = 3;
			this.butSaveScript.Text = "Save synchronization script(s)";
			this.butSaveScript.UseVisualStyleBackColor = true;
			// 
			// butCompare
			// 
			this.butCompare.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.butCompare.Location = new System.Drawing.Point(367, 14);
			this.butCompare.Name = "butCompare";
			this.butCompare.Size = new System.Drawing.Size(147, 23);
			this.butCompare.TabIndex = 2;
			this.butCompare.Text = "Compare data";
			this.butCompare.UseVisualStyleBackColor = true;
			
			// 
			// gbResultTabs
			// 
			this.gbResultTabs.Controls.Add(this.tabResults);
			this.gbResultTabs.Location = new System.Drawing.Point(283, 116);
			this.gbResultTabs.Name = "gbResultTabs";
			this.gbResultTabs.Size = new System.Drawing.Size(291, 179);
			this.gbResultTabs.TabIndex = 2;
			this.gbResultTabs.TabStop = false;
			this.gbResultTabs.Text = "Results";
			// 
			// tabResults
			// 
			this.tabResults.Controls.Add(this.tabPage4);
			this.tabResults.Controls.Add(this.tabPage1);
			this.tabResults.Controls.Add(this.tabPage2);
			this.tabResults.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabResults.Location = new System.Drawing.Point(3, 16);
			this.tabResults.Name = "tabResults";
			this.tabResults.SelectedIndex = 0;
			this.tabResults.Size = new System.Drawing.Size(285, 160);
			this.tabResults.TabIndex = 3;
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.txtResume);
			this.tabPage4.Location = new System.Drawing.Point(4, 22);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size(277, 134);
			this.tabPage4.TabIndex = 3;
			this.tabPage4.Text = "Resume";
			this.tabPage4.UseVisualStyleBackColor = true;
			// 
			// txtResume
			// 
			this.txtResume.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.txtResume.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtResume.Location = new System.Drawing.Point(0, 0);
			this.txtResume.Multiline = true;
			this.txtResume.Name = "txtResume";
			this.txtResume.Size = new System.Drawing.Size(277, 134);
			this.txtResume.TabIndex = 1;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.splitContainerMissAdds);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(277, 134);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Missings/Additionals";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// splitContainerMissAdds
			// 
			this.splitContainerMissAdds.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerMissAdds.Location = new System.Drawing.Point(3, 3);
			this.splitContainerMissAdds.Name = "splitContainerMissAdds";
			// 
			// splitContainerMissAdds.Panel1
			// 
			this.splitContainerMissAdds.Panel1.Controls.Add(this.gbMissing);
			// 
			// splitContainerMissAdds.Panel2
			// 
			this.splitContainerMissAdds.Panel2.Controls.Add(this.gbAdditional);
			this.splitContainerMissAdds.Size = new System.Drawing.Size(271, 128);
			this.splitContainerMissAdds.SplitterDistance = 130;
			this.splitContainerMissAdds.TabIndex = 7;
			// 
			// gbMissing
			// 
			this.gbMissing.Controls.Add(this.dgvMissing);
			this.gbMissing.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbMissing.Location = new System.Drawing.Point(0, 0);
			this.gbMissing.Name = "gbMissing";
			this.gbMissing.Size = new System.Drawing.Size(130, 128);
			this.gbMissing.TabIndex = 7;
			this.gbMissing.TabStop = false;
			this.gbMissing.Text = "Missing rows";
			// 
			// dgvMissing
			// 
			this.dgvMissing.AllowUserToAddRows = false;
			this.dgvMissing.AllowUserToDeleteRows = false;
			this.dgvMissing.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvMissing.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvMissing.Location = new System.Drawing.Point(3, 16);
			this.dgvMissing.Name = "dgvMissing";
			this.dgvMissing.RowHeadersVisible = false;
			this.dgvMissing.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvMissing.Size = new System.Drawing.Size(124, 109);
			this.dgvMissing.TabIndex = 5;
			// 
			// gbAdditional
			// 
			this.gbAdditional.Controls.Add(this.dgvAdditional);
			this.gbAdditional.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbAdditional.Location = new System.Drawing.Point(0, 0);
			this.gbAdditional.Name = "gbAdditional";
			this.gbAdditional.Size = new System.Drawing.Size(137, 128);
			this.gbAdditional.TabIndex = 6;
			this.gbAdditional.TabStop = false;
			this.gbAdditional.Text = "Additional rows";
			// 
			// dgvAdditional
			// 
			this.dgvAdditional.AllowUserToAddRows = false;
			this.dgvAdditional.AllowUserToDeleteRows = false;
			this.dgvAdditional.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvAdditional.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvAdditional.Location = new System.Drawing.Point(3, 16);
			this.dgvAdditional.Name = "dgvAdditional";
			this.dgvAdditional.RowHeadersVisible = false;
			this.dgvAdditional.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvAdditional.Size = new System.Drawing.Size(131, 109);
			this.dgvAdditional.TabIndex = 4;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.splitContainerSamesDiffs);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(277, 134);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Sames and differences";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// splitContainerSamesDiffs
			// 
			this.splitContainerSamesDiffs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerSamesDiffs.Location = new System.Drawing.Point(3, 3);
			this.splitContainerSamesDiffs.Name = "splitContainerSamesDiffs";
			// 
			// splitContainerSamesDiffs.Panel1
			// 
			this.splitContainerSamesDiffs.Panel1.Controls.Add(this.gbSourceTable);
			// 
			// splitContainerSamesDiffs.Panel2
			// 
			this.splitContainerSamesDiffs.Panel2.Controls.Add(this.gbMirrorTable);
			this.splitContainerSamesDiffs.Size = new System.Drawing.Size(271, 128);
			this.splitContainerSamesDiffs.SplitterDistance = 131;
			this.splitContainerSamesDiffs.TabIndex = 2;
			// 
			// gbSourceTable
			// 
			this.gbSourceTable.Controls.Add(this.dgvSource);
			this.gbSourceTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbSourceTable.Location = new System.Drawing.Point(0, 0);
			this.gbSourceTable.Name = "gbSourceTable";
			this.gbSourceTable.Size = new System.Drawing.Size(131, 128);
			this.gbSourceTable.TabIndex = 2;
			this.gbSourceTable.TabStop = false;
			this.gbSourceTable.Text = "Source table";
			// 
			// dgvSource
			// 
			this.dgvSource.AllowUserToAddRows = false;
			this.dgvSource.AllowUserToDeleteRows = false;
			this.dgvSource.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dgvSource.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvSource.Location = new System.Drawing.Point(3, 16);
			this.dgvSource.MultiSelect = false;
			this.dgvSource.Name = "dgvSource";
			this.dgvSource.ReadOnly = true;
			this.dgvSource.RowHeadersVisible = false;
			this.dgvSource.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvSource.Size = new System.Drawing.Size(125, 109);
			this.dgvSource.TabIndex = 2;
			this.dgvSource.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgvSource_Scroll);
			this.dgvSource.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dgvSource_RowPrePaint);
			// 
			// gbMirrorTable
			// 
			this.gbMirrorTable.Controls.Add(this.dgvMirror);
			this.gbMirrorTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbMirrorTable.Location = new System.Drawing.Point(0, 0);
			this.gbMirrorTable.Name = "gbMirrorTable";
			this.gbMirrorTable.Size = new System.Drawing.Size(136, 128);
			this.gbMirrorTable.TabIndex = 3;
			this.gbMirrorTable.TabStop = false;
			this.gbMirrorTable.Text = "Mirror table";
			// 
			// dgvMirror
			// 
			this.dgvMirror.AllowUserToAddRows = false;
			this.dgvMirror.AllowUserToDeleteRows = false;
			this.dgvMirror.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvMirror.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvMirror.Location = new System.Drawing.Point(3, 16);
			this.dgvMirror.MultiSelect = false;
			this.dgvMirror.Name = "dgvMirror";
			this.dgvMirror.ReadOnly = true;
			this.dgvMirror.RowHeadersVisible = false;
			this.dgvMirror.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvMirror.Size = new System.Drawing.Size(130, 109);
			this.dgvMirror.TabIndex = 4;
			this.dgvMirror.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgvMirror_Scroll);
			this.dgvMirror.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dgvMirror_RowPrePaint);
			
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.DefaultExt = "*.sql";
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// gbBeforeCompare
			// 
			this.gbBeforeCompare.Controls.Add(this.txtBeforeCompare);
			this.gbBeforeCompare.Location = new System.Drawing.Point(17, 116);
			this.gbBeforeCompare.Name = "gbBeforeCompare";
			this.gbBeforeCompare.Size = new System.Drawing.Size(200, 100);
			this.gbBeforeCompare.TabIndex = 3;
			this.gbBeforeCompare.TabStop = false;
			this.gbBeforeCompare.Text = "Information";
			// 
			// txtBeforeCompare
			// 
			this.txtBeforeCompare.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtBeforeCompare.Enabled = false;
			this.txtBeforeCompare.Location = new System.Drawing.Point(3, 16);
			this.txtBeforeCompare.Multiline = true;
			this.txtBeforeCompare.Name = "txtBeforeCompare";
			this.txtBeforeCompare.Size = new System.Drawing.Size(194, 81);
			this.txtBeforeCompare.TabIndex = 0;
			// 
			// UcCompare
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbBeforeCompare);
			this.Controls.Add(this.gbResultTabs);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.gbResultPairs);
			this.Name = "UcCompare";
			this.Size = new System.Drawing.Size(668, 359);
			this.gbResultPairs.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.gbResultTabs.ResumeLayout(false);
			this.tabResults.ResumeLayout(false);
			this.tabPage4.ResumeLayout(false);
			this.tabPage4.PerformLayout();
			this.tabPage1.ResumeLayout(false);
			this.splitContainerMissAdds.Panel1.ResumeLayout(false);
			this.splitContainerMissAdds.Panel2.ResumeLayout(false);
			this.splitContainerMissAdds.ResumeLayout(false);
			this.gbMissing.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvMissing)).EndInit();
			this.gbAdditional.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvAdditional)).EndInit();
			this.tabPage2.ResumeLayout(false);
			this.splitContainerSamesDiffs.Panel1.ResumeLayout(false);
			this.splitContainerSamesDiffs.Panel2.ResumeLayout(false);
			this.splitContainerSamesDiffs.ResumeLayout(false);
			this.gbSourceTable.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvSource)).EndInit();
			this.gbMirrorTable.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvMirror)).EndInit();
			this.gbBeforeCompare.ResumeLayout(false);
			this.gbBeforeCompare.PerformLayout();
			this.ResumeLayout(false);

		}
		
		#endregion
		
		/// <summary>
		/// Read by FillPairs and BeforeCompare for display, and handed to the StatusDialog in
		/// Compare.
		/// </summary>
		public List<DbCmp.DbTblPair> dbTblPairList = new List<DbCmp.DbTblPair>();
		/// <summary>
		/// One result per listed pair; Compare replaces it, and SelectedChanged indexes it with the
		/// combo box index, so its order must match the items FillPairs added.
		/// </summary>
		public List<DbCmp.DbDataResult> dbDataResultList = new List<DbCmp.DbDataResult>();
		/// <summary>
		/// Receives the totals from GetStats in Compare; SelectedChanged reads them for the summary
		/// line of every pair.
		/// </summary>
		public DbCmp.DbDsPair dbDsPair;
		
		/// <summary>
		/// Told by AfterCompare whether any pair has script content.
		/// </summary>
		public FormResult parentForm;
		
		/// <summary>
		/// Adds the handlers the designer code does not wire: the compare and save buttons, mirror
		/// cell formatting and both grids' selection syncing.
		/// </summary>
		public UcCompare(FormResult parent)
		{
			InitializeComponent();
			
			this.butCompare.Click += new EventHandler(butCompare_Click);
			this.dgvMirror.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvMirror_CellFormatting);
			this.dgvSource.SelectionChanged += new EventHandler(dgvSource_SelectionChanged);
			this.dgvMirror.SelectionChanged += new EventHandler(dgvMirror_SelectionChanged);
			this.butSaveScript.Click +=  new EventHandler(this.SaveScript);
			this.parentForm = parent;
		}
		
		/// <summary>
		/// Guards the two selection handlers against feeding each other, since selecting a row in
		/// one grid raises SelectionChanged on the other. A handler clears it before calling
		/// Select, and Select sets it back once both grids are updated.
		/// </summary>
		public bool syncSelection = true;
		
		/// <summary>
		/// Does nothing until both grids have a current row, and takes the mirror's current index
		/// for both grids.
		/// </summary>
		void dgvMirror_SelectionChanged(object sender, EventArgs e)
		{
			if ( syncSelection && dgvMirror.CurrentRow!=null && dgvSource.CurrentRow!=null )
			{
				syncSelection = false;
				int i = dgvMirror.CurrentRow.Index;
				Select(i);
			}
		}
		
		/// <summary>
		/// Pre-comparison layout: the information box is docked to fill and lists every pair as
		/// "source - mirror". The compare button fills the button bar and the save button is
		/// hidden.
		/// </summary>
		void BeforeCompare()
		{
			this.butSaveScript.Visible = false;
			
			this.gbResultPairs.Visible = true;
			this.gbResultTabs.Visible = true;
			
			this.gbBeforeCompare.Dock = DockStyle.Fill;
			
			gbBeforeCompare.Visible = true;
			txtBeforeCompare.Clear();
			
			txtBeforeCompare.AppendText("You have chosen the following tables to compare:" + Environment.NewLine + Environment.NewLine);
			foreach ( DbCmp.DbTblPair p in dbTblPairList )
				txtBeforeCompare.AppendText(p.srcDbTbl.tableName + " - " + p.mirDbTbl.tableName + Environment.NewLine);
			
			txtBeforeCompare.AppendText(Environment.NewLine + "Click Compare button to start");
			
			this.butCompare.Visible = true;
			this.butCompare.Dock = DockStyle.Fill;
		}
		
		/// <summary>
		/// Post-comparison layout: the pair selector is docked on top, the result tabs fill the
		/// rest and the save button replaces the compare button.
		/// </summary>
		void AfterCompare()
		{
			this.gbBeforeCompare.Visible = false;
			this.butCompare.Visible = false;
			
			butSaveScript.Visible = true;
			butSaveScript.Dock = DockStyle.Fill;
			
			this.gbResultPairs.Dock = DockStyle.Top;
			this.gbResultPairs.Visible = true;
			this.gbResultTabs.Dock = DockStyle.Fill;
			this.gbResultTabs.Visible = true;
			
			// The button bar stays visible only when some pair has missing, additional or
			// differing rows, and the parent receives the same result.
			bool b = AnyScript();
			this.groupBox2.Visible = b;
			parentForm.SetSynchronized(b);
		}
		
		/// <summary>
		/// The totals over all results, in the resume's order: diff, same, missing, additional
		/// and not supported.
		/// </summary>
		public List<int> GetStats()
		{
			// Five zeroed slots; with no results, every total stays 0.
			List<int> stats = new List<int> { 0, 0, 0, 0, 0 };
			foreach ( DbCmp.DbDataResult dr in dbDataResultList )
			{
				stats[0] += dr.diff;
				stats[1] += dr.same;
				stats[2] += dr.missRows;
				stats[3] += dr.addiRows;
				stats[4] += dr.not_supp;
			}
			return stats;
		}
		
		/// <summary>
		/// Same and not-supported counts are ignored, so results made only of such rows give false.
		/// </summary>
		public bool AnyScript()
		{
			foreach ( DbCmp.DbDataResult dr in dbDataResultList)
			{
				// Any missing, additional or differing row means the sync script has content.
				if ( dr.missRows>0 || dr.addiRows>0 || dr.diff>0 )
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Writes the sync scripts of all results into numbered temp files and returns their paths
		/// in order. Returns null when there are no results or any write fails, so callers must
		/// check for null.
		/// </summary>
		public List<string> SaveTempScript()
		{
			// Called with no results, it returns null rather than an empty list.
			if ( dbDataResultList==null || dbDataResultList.Count==0 )
				return null;
			
			List<string> result = new List<string>();
			string tempFilename = null;
			try
			{		
				// With max at 1, every "COMMIT TRANSACTION" element closes the current file and
				// opens the next, so each file holds one transaction. The count is checked after
				// the write, so the commit stays in the file it ends.
				int max = 1;
				
				int j = 0;
				
				// GetTempFileName creates the file, so a unique name is reserved before the
				// numbered names are derived from it.
				tempFilename = System.IO.Path.GetTempFileName();
				// Only its name is used; the numbered files are written beside it.
				System.IO.File.Delete(tempFilename);
				
				// The first numbered file uses counter 0, for example "tmpA10.tmp" for
				// "tmpA1.tmp".
				string n = this.Transform(tempFilename, j++);
				
				result.Add(n);
				
				// OpenOrCreate opens an existing file without truncating it.
				System.IO.FileStream fs = new System.IO.FileStream(n,
			               System.IO.FileMode.OpenOrCreate,
			               System.IO.FileAccess.Write,
			               System.IO.FileShare.ReadWrite);
				
				// Encoding.Unicode writes UTF-16 little-endian with a byte-order mark, so every
				// numbered file starts with its own mark.
				System.IO.TextWriter tw = new System.IO.StreamWriter(fs, System.Text.Encoding.Unicode);
				
				int i = 0;
				
				foreach ( DbCmp.DbDataResult dbDataResult in dbDataResultList  )
				{
					// The argument here is 500, while SaveScript passes 1000.
					List<List<string>> l = dbDataResult.GenerateSyncScript(500);
					foreach ( List<string> li in l )
						foreach ( string s in li )
						{
							if ( s.ToUpper() == "COMMIT TRANSACTION" )
								i++;
							
							tw.Write(s);
							
							// After the last commit a further file is opened and listed, so the
							// final path can hold only what follows that commit, or nothing.
							// Example: two results with one transaction each give files 0 and 1,
							// plus file 2 for any trailing text.
							if ( i>=max )
							{
								tw.Flush();
								tw.Close();
								fs.Close();
								
								string s1 = this.Transform( tempFilename, j++ );
								
								fs = new System.IO.FileStream(s1,
				                           System.IO.FileMode.OpenOrCreate,
				                           System.IO.FileAccess.Write,
				                           System.IO.FileShare.ReadWrite);
								tw = new System.IO.StreamWriter(fs, System.Text.Encoding.Unicode);
								result.Add(s1);
								
								i = 0;
							}
						}
				}
				
				tw.Flush();
				tw.Close();
				fs.Close();
			}
			catch ( Exception )
			{
				return null;
			}
			
			return result;
		}
		
		/// <summary>
		/// Inserts the counter before the last extension. Example: "C:\Temp\tmpA1.tmp" with i = 2
		/// gives "C:\Temp\tmpA12.tmp"; other dots in the path are kept.
		/// </summary>
		private string Transform(string s, int i)
		{
			// Trace: "C:\Temp\tmpA1.tmp" splits into "C:\Temp\tmpA1" and "tmp", the loop joins all
			// but the last part, then "2." and "tmp" are appended. A name without a dot, such as
			// "name" with i = 2, gives "2.name".
			string result = "";
			string[] l = s.Split('.');
			if ( l.Length == 0 )
				return s;
			for ( int j = 0; j < l.Length-1; j++ )
				result += (j > 0 ? "." : "") + l[j];
			result += i + ".";
			result += l[l.Length-1];
			return result;
		}
		
		/// <summary>
		/// Unlike SaveTempScript, writes every result into one file without splitting at commits,
		/// and returns silently when there are no results or the dialog is not confirmed.
		/// </summary>
		void SaveScript(object sender, EventArgs e)
		{
			if ( dbDataResultList==null || dbDataResultList.Count==0 )
				return;
			
			string filepath = SelectTextFile();
			
			if ( filepath==null )
				return;
			
			try
			{		
				int max = 1000;
					
				// FileMode.Create overwrites any existing file at the chosen path.
				System.IO.FileStream fs = new System.IO.FileStream(filepath,
			               System.IO.FileMode.Create,
			               System.IO.FileAccess.Write,
			               System.IO.FileShare.ReadWrite);
				
				System.IO.TextWriter tw = new System.IO.StreamWriter(fs, System.Text.Encoding.Unicode);
				
				foreach ( DbCmp.DbDataResult dbDataResult in dbDataResultList  )
				{
					// Each pair's script is preceded by a SQL comment naming the source and mirror
					// tables.
					tw.WriteLine("-- " + dbDataResult.srcDbTbl.tableName + " " + dbDataResult.mirDbTbl.tableName);

					List<List<string>> l = dbDataResult.GenerateSyncScript(max);
					foreach ( List<string> li in l )
						foreach ( string s in li )
						{
							tw.Write(s);
						}
				}
				tw.Flush();
				tw.Close();
				fs.Close();
			}
			catch ( Exception ex )
			{
				// Any I/O or script error ends the save with its message.
				MessageBox.Show(ex.Message, "Save a script(s)", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			
		}
		
		private string SelectTextFile()
		{
		    SaveFileDialog od = new SaveFileDialog();
		    
		    od.Filter = "sql files (*.sql)|*.sql|All files (*.*)|*.*";
		    
		    od.Title = "Save a script(s)";
		    
		    // Null means the dialog was not confirmed, and SaveScript then writes nothing.
		    if ( od.ShowDialog() != System.Windows.Forms.DialogResult.OK )
		    	return null;
		    
		    return od.FileName;
		}
		
		
		/// <summary>
		/// The comparison itself runs inside Compare, which also reports its errors.
		/// </summary>
		void butCompare_Click(object sender, EventArgs e)
		{
			Compare();
		}

		/// <summary>
		/// Selects the same row index in both grids, so the source and mirror comparable tables
		/// must line up row for row. An index past the end of either grid throws.
		/// </summary>
		void Select(int index)
		{
			// With MultiSelect off, selecting a row replaces the previous selection. The
			// SelectionChanged this raises is ignored while syncSelection is false.
			dgvSource.Rows[index].Selected = true;
			dgvMirror.Rows[index].Selected = true;
			syncSelection = true;
		}
		
		void dgvSource_SelectionChanged(object sender, EventArgs e)
		{
			if ( syncSelection && dgvMirror.CurrentRow!=null && dgvSource.CurrentRow!=null )
			{
				syncSelection = false;
				int i = dgvSource.CurrentRow.Index;
				Select(i);
			}
		}
		
				
		/// <summary>
		/// Paints the whole mirror row red, and purple when selected, once the status cell parses
		/// to a nonzero integer. Rows with status 0 or a non-numeric status keep their style.
		/// </summary>
		void dgvMirror_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
		{
			// Matched by name, so here the status column may sit anywhere in the grid.
			if ( dgvMirror.Columns[e.ColumnIndex].Name.Equals("DbCmp Status") ) 
			{
				int i = 0;
				if ( int.TryParse("" + e.Value, out i) )
				{
					if ( i != 0 )
					{
						for ( int j = 0; j < dgvMirror.Rows[e.RowIndex].Cells.Count; j++ )
						{
							dgvMirror.Rows[e.RowIndex].Cells[j].Style.BackColor = Color.Red;
							dgvMirror.Rows[e.RowIndex].Cells[j].Style.SelectionBackColor = Color.Purple;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Walks every source row once and looks at the header of the column matching the row's
		/// last cell.
		/// </summary>
		public void SourcePrepare()
		{
			for ( int i = 0; i < dgvSource.Rows.Count; i++ )
			{
				DataGridViewRow dr = dgvSource.Rows[i];
				
				// The status column must be last. Rows with a nonzero status are painted green.
				if ( dgvSource.Columns[dr.Cells.Count-1].Name.Equals("DbCmp Status") ) 
		        {
					int j = 0;
					if ( int.TryParse("" + dr.Cells[dr.Cells.Count-1].Value, out j) )
					{
						if ( j != 0 )
						{
							for ( j = 0; j < dr.Cells.Count; j++ )
					        {
								dr.Cells[j].Style.BackColor = Color.Green;
								dr.Cells[j].Style.SelectionBackColor = Color.GreenYellow;
							}
						}
					}
		        }
			}
			
		}
		
		/// <summary>
		/// Same check as the mirror formatter, but paints the source row green, and green-yellow
		/// when selected.
		/// </summary>
		void dgvSource_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
		{
			if ( dgvSource.Columns[e.ColumnIndex].Name.Equals("DbCmp Status") ) 
	        {
				int i = 0;
				if ( int.TryParse("" + e.Value, out i) )
				{
					if ( i != 0 )
					{
						for ( int j = 0; j < dgvSource.Rows[e.RowIndex].Cells.Count; j++ )
				        {
							dgvSource.Rows[e.RowIndex].Cells[j].Style.BackColor = Color.Green;
							dgvSource.Rows[e.RowIndex].Cells[j].Style.SelectionBackColor = Color.GreenYellow;
						}
					}
				}
	        }
		}
		
		/// <summary>
		/// Lists only pairs marked as compared. A pair without a mirror table shows an empty name
		/// after the slash. Ends in the pre-comparison layout.
		/// </summary>
		public void FillPairs()
		{
			// Pairs not marked as compared are skipped, so combo box indexes count only the listed
			// pairs.
			for ( int i = 0; i < dbTblPairList.Count; i++ )
			{
				if ( dbTblPairList[i].isCompared )
					cmbTablesPairs.Items.Add( "" + dbTblPairList[i].srcDbTbl.tableName + "/" + (dbTblPairList[i].mirDbTbl==null? "" : dbTblPairList[i].mirDbTbl.tableName) );
			}
			
			BeforeCompare();
		}
		
		public void Compare()
		{
			// A null list is replaced so that GetStats below has something to iterate.
			if ( dbDataResultList==null )
				dbDataResultList = new List<DbCmp.DbDataResult>();
			
			try
			{
				// The wait cursor is reset on both the normal path and the error path.
				Cursor.Current = Cursors.WaitCursor;
				
				// Clearing the selection raises SelectedChanged with -1, which empties all four
				// grids before the new run.
				cmbTablesPairs.SelectedIndex = -1;
				
				// The dialog is given the pair list and exposes its results through
				// dbDataResultList once closed.
				StatusDialog sd = new StatusDialog(dbTblPairList);
				DialogResult d = sd.ShowDialog();
				
				// Taken from the dialog whatever it returned, so a cancelled run still replaces
				// earlier results.
				this.dbDataResultList = sd.dbDataResultList;
				// Totals over all pairs; the summary of each pair shows them next to that pair's
				// own counts.
				List<int> stats = GetStats();
				dbDsPair.diff = stats[0];
				dbDsPair.same = stats[1];
				dbDsPair.missRows = stats[2];
				dbDsPair.addiRows = stats[3];
				dbDsPair.not_supp = stats[4];
				
				Cursor.Current = Cursors.Default;
				
				if ( d == DialogResult.OK )
				{
					this.cmbTablesPairs.Enabled = true;
					// Selecting the first pair raises SelectedChanged, which fills the summary and
					// the grids.
					this.cmbTablesPairs.SelectedIndex = 0;
					AfterCompare();
				}
				else
				{
					// A cancelled run keeps the pre-comparison layout, and the disabled selector
					// blocks browsing the partial results.
					this.cmbTablesPairs.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show(ex.Message, "Comparison problem", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		
		/// <summary>
		/// Binds the summary and the four grids for the pair at the combo box index, using the same
		/// index into dbDataResultList.
		/// </summary>
		void SelectedChanged(object sender, EventArgs e)
		{
			// Grids are unbound first so that a cleared selection or a failure below leaves them
			// empty rather than showing the previous pair.
			dgvSource.DataSource = null;
			dgvMirror.DataSource = null;
			dgvAdditional.DataSource = null;
			dgvMissing.DataSource = null;
	
			int i = cmbTablesPairs.SelectedIndex;
	
			Cursor.Current = Cursors.WaitCursor;
			
			// With index -1 the grids stay empty and nothing else is shown.
			if ( i < 0 )
				return;
			
			DbCmp.DbDataResult drToDisplay = null;
			// With no results, drToDisplay stays null, so the first dereference below throws and
			// the catch leaves the summary empty.
			if ( dbDataResultList!=null && dbDataResultList.Count>0 )
				drToDisplay = dbDataResultList[i];
			
			try
			{
				this.txtResume.Clear();
				
				txtResume.AppendText(" Comparison of : " + drToDisplay.srcDbTbl.tableName + " and " + drToDisplay.mirDbTbl.tableName + " tables. " + Environment.NewLine);
				
				this.txtResume.AppendText(" Comparison result: " + drToDisplay.dbTblStatus + Environment.NewLine);
				this.txtResume.AppendText(" Additional(s): " + drToDisplay.additionalTable.Rows.Count + Environment.NewLine);
				this.txtResume.AppendText(" Missing(s): " + drToDisplay.missingTable.Rows.Count + Environment.NewLine);
				// The compared count is taken from the source side of the comparable tables.
				this.txtResume.AppendText(" Compared: " + drToDisplay.comparableTableList[0].Rows.Count + Environment.NewLine);
				// These totals come from dbDsPair, not from the selected pair, so dbDsPair must be
				// assigned before any pair is selected.
				this.txtResume.AppendText(string.Format(" Diff:{0}; Sames: {1}; Miss: {2}; Addi: {3}; Not supp: {4} ",
					dbDsPair.diff, dbDsPair.same, dbDsPair.missRows, dbDsPair.addiRows, dbDsPair.not_supp) + Environment.NewLine);
	
				dgvAdditional.DataSource = drToDisplay.additionalTable;
				dgvMissing.DataSource = drToDisplay.missingTable;
				
				// Index 0 is the source side and index 1 the mirror side; the two grids' row-sync
				// handlers rely on these lining up.
				dgvSource.DataSource = drToDisplay.comparableTableList[0];
				dgvMirror.DataSource = drToDisplay.comparableTableList[1];
			
				Cursor.Current = Cursors.Default;
			}
			catch
			{
				this.txtResume.Text = "";
				Cursor.Current = Cursors.Default;
			}
			
		}
		
		void dgvSource_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			// Only applies when the status column is the last column. A null or non-numeric status
			// fails TryParse and leaves the row unpainted. Any nonzero value marks a differing
			// row.
			if ( dgvSource.Columns[dgvSource.Columns.Count-1].Name.Equals("DbCmp Status") ) 
	        {
				int i = 0;
				if ( int.TryParse("" + dgvSource.Rows[e.RowIndex].Cells[dgvSource.Columns.Count-1].Value, out i) )
				{
					if ( i != 0 )
					{
						for ( int j = 0; j < dgvSource.Rows[e.RowIndex].Cells.Count; j++ )
				        {
							dgvSource.Rows[e.RowIndex].Cells[j].Style.BackColor = Color.Red;
							dgvSource.Rows[e.RowIndex].Cells[j].Style.SelectionBackColor = Color.Purple;
						}
					}
				}
	        }
		}
		
		/// <summary>
		/// Mirror counterpart of the source pre-paint handler, with the same last-column rule and
		/// the same red and purple colours.
		/// </summary>
		void dgvMirror_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			if ( dgvMirror.Columns[dgvMirror.Columns.Count-1].Name.Equals("DbCmp Status") ) 
	        {
				int i = 0;
				if ( int.TryParse("" + dgvMirror.Rows[e.RowIndex].Cells[dgvMirror.Columns.Count-1].Value, out i) )
				{
					if ( i != 0 )
					{
						for ( int j = 0; j < dgvMirror.Rows[e.RowIndex].Cells.Count; j++ )
				        {
							dgvMirror.Rows[e.RowIndex].Cells[j].Style.BackColor = Color.Red;
							dgvMirror.Rows[e.RowIndex].Cells[j].Style.SelectionBackColor = Color.Purple;
						}
					}
				}
	        }
		}
		
		void dgvSource_Scroll(object sender, ScrollEventArgs e)
		{
	        // Keeps the mirror grid showing the same rows as the source. An index past the
	        // mirror's rows throws, so both grids need the same row count.
	        dgvMirror.FirstDisplayedScrollingRowIndex = dgvSource.FirstDisplayedScrollingRowIndex;
		}
		
		void dgvMirror_Scroll(object sender, ScrollEventArgs e)
		{
			// Counterpart of the source handler, so scrolling either grid moves both.
			dgvSource.FirstDisplayedScrollingRowIndex = dgvMirror.FirstDisplayedScrollingRowIndex;
		}
	}
}
