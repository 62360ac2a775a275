namespace MelraNia
{
    partial class UcConnection
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gbTitle = new System.Windows.Forms.GroupBox();
            this.gbLocalRemote = new System.Windows.Forms.GroupBox();
            this.radioButtonRemote = new System.Windows.Forms.RadioButton();
            this.radioButtonLocal = new System.Windows.Forms.RadioButton();
            this.gbHostDb = new System.Windows.Forms.GroupBox();
            this.buttonGetDb = new System.Windows.Forms.Button();
            this.buttonGetDs = new System.Windows.Forms.Button();
            this.cmbDatabase = new System.Windows.Forms.ComboBox();
            this.cmbHostnames = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.gbAuthentication = new System.Windows.Forms.GroupBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.radioButtonSql = new System.Windows.Forms.RadioButton();
            this.radioButtonWindows = new System.Windows.Forms.RadioButton();
            this.gbTitle.SuspendLayout();
            this.gbLocalRemote.SuspendLayout();
            this.gbHostDb.SuspendLayout();
            this.gbAuthentication.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbTitle
            // 
            this.gbTitle.BackColor = System.Drawing.SystemColors.Control;
            this.gbTitle.Controls.Add(this.gbLocalRemote);
            this.gbTitle.Controls.Add(this.gbHostDb);
            this.gbTitle.Controls.Add(this.gbAuthentication);
            this.gbTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbTitle.Location = new System.Drawing.Point(0, 0);
            this.gbTitle.Name = "gbTitle";
            this.gbTitle.Size = new System.Drawing.Size(295, 236);
            this.gbTitle.TabIndex = 1;
            this.gbTitle.TabStop = false;
            this.gbTitle.Text = "Title";
            // 
            // gbLocalRemote
            // 
            this.gbLocalRemote.Controls.Add(this.radioButtonRemote);
            this.gbLocalRemote.Controls.Add(this.radioButtonLocal);
            this.gbLocalRemote.Location = new System.Drawing.Point(6, 18);
            this.gbLocalRemote.Name = "gbLocalRemote";
            this.gbLocalRemote.Size = new System.Drawing.Size(282, 49);
            this.gbLocalRemote.TabIndex = 16;
            this.gbLocalRemote.TabStop = false;
            this.gbLocalRemote.Text = "Types";
            // 
            // radioButtonRemote
            // 
            this.radioButtonRemote.AutoSize = true;
            this.radioButtonRemote.Location = new System.Drawing.Point(140, 19);
            this.radioButtonRemote.Name = "radioButtonRemote";
            this.radioButtonRemote.Size = new System.Drawing.Size(118, 17);
            this.radioButtonRemote.TabIndex = 1;
            this.radioButtonRemote.Text = "Remote connection";
            this.radioButtonRemote.UseVisualStyleBackColor = true;
            this.radioButtonRemote.CheckedChanged += new System.EventHandler(this.IsRemote);
            // 
            // radioButtonLocal
            // 
            this.radioButtonLocal.AutoSize = true;
            this.radioButtonLocal.Checked = true;
            this.radioButtonLocal.Location = new System.Drawing.Point(15, 19);
            this.radioButtonLocal.Name = "radioButtonLocal";
            this.radioButtonLocal.Size = new System.Drawing.Size(119, 17);
            this.radioButtonLocal.TabIndex = 0;
            this.radioButtonLocal.TabStop = true;
            this.radioButtonLocal.Text = "This machine (local)";
            this.radioButtonLocal.UseVisualStyleBackColor = true;
            this.radioButtonLocal.CheckedChanged += new System.EventHandler(this.IsLocal);
            // 
            // gbHostDb
            // 
            this.gbHostDb.Controls.Add(this.buttonGetDb);
            this.gbHostDb.Controls.Add(this.buttonGetDs);
            this.gbHostDb.Controls.Add(this.cmbDatabase);
            this.gbHostDb.Controls.Add(this.cmbHostnames);
            this.gbHostDb.Controls.Add(this.label3);
            this.gbHostDb.Controls.Add(this.label4);
            this.gbHostDb.Location = new System.Drawing.Point(6, 153);
            this.gbHostDb.Name = "gbHostDb";
            this.gbHostDb.Size = new System.Drawing.Size(282, 74);
            this.gbHostDb.TabIndex = 15;
            this.gbHostDb.TabStop = false;
            this.gbHostDb.Text = "Hostname and database";
            // 
            // buttonGetDb
            // 
            this.buttonGetDb.Location = new System.Drawing.Point(248, 43);
            this.buttonGetDb.Name = "buttonGetDb";
            this.buttonGetDb.Size = new System.Drawing.Size(28, 23);
            this.buttonGetDb.TabIndex = 7;
            this.buttonGetDb.Text = "...";
            this.buttonGetDb.UseVisualStyleBackColor = true;
            this.buttonGetDb.Click += new System.EventHandler(this.GetDatabases);
            // 
            // buttonGetDs
            // 
            this.buttonGetDs.Location = new System.Drawing.Point(248, 17);
            this.buttonGetDs.Name = "buttonGetDs";
            this.buttonGetDs.Size = new System.Drawing.Size(28, 23);
            this.buttonGetDs.TabIndex = 6;
            this.buttonGetDs.Text = "...";
            this.buttonGetDs.UseVisualStyleBackColor = true;
            this.buttonGetDs.Click += new System.EventHandler(this.GetDataSources);
            // 
            // cmbDatabase
            // 
            this.cmbDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDatabase.FormattingEnabled = true;
            this.cmbDatabase.Location = new System.Drawing.Point(74, 45);
            this.cmbDatabase.Name = "cmbDatabase";
            this.cmbDatabase.Size = new System.Drawing.Size(168, 21);
            this.cmbDatabase.TabIndex = 5;
            this.cmbDatabase.SelectionChangeCommitted += new System.EventHandler(this.SetCDataSource);
            this.cmbDatabase.SelectedValueChanged += new System.EventHandler(this.SetCDataSource);
            // 
            // cmbHostnames
            // 
            this.cmbHostnames.FormattingEnabled = true;
            this.cmbHostnames.Location = new System.Drawing.Point(74, 19);
            this.cmbHostnames.Name = "cmbHostnames";
            this.cmbHostnames.Size = new System.Drawing.Size(168, 21);
            this.cmbHostnames.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Database:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Hostname:";
            // 
            // gbAuthentication
            // 
            this.gbAuthentication.Controls.Add(this.textBoxPassword);
            this.gbAuthentication.Controls.Add(this.textBoxUsername);
            this.gbAuthentication.Controls.Add(this.label2);
            this.gbAuthentication.Controls.Add(this.label1);
            this.gbAuthentication.Controls.Add(this.radioButtonSql);
            this.gbAuthentication.Controls.Add(this.radioButtonWindows);
            this.gbAuthentication.Location = new System.Drawing.Point(6, 73);
            this.gbAuthentication.Name = "gbAuthentication";
            this.gbAuthentication.Size = new System.Drawing.Size(282, 74);
            this.gbAuthentication.TabIndex = 14;
            this.gbAuthentication.TabStop = false;
            this.gbAuthentication.Text = "Authentication";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(176, 45);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(102, 20);
            this.textBoxPassword.TabIndex = 7;
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(176, 19);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(102, 20);
            this.textBoxUsername.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(112, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Password:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(112, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Username:";
            // 
            // radioButtonSql
            // 
            this.radioButtonSql.AutoSize = true;
            this.radioButtonSql.Location = new System.Drawing.Point(15, 44);
            this.radioButtonSql.Name = "radioButtonSql";
            this.radioButtonSql.Size = new System.Drawing.Size(80, 17);
            this.radioButtonSql.TabIndex = 3;
            this.radioButtonSql.Text = "SQL Server";
            this.radioButtonSql.UseVisualStyleBackColor = true;
            this.radioButtonSql.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // radioButtonWindows
            // 
            this.radioButtonWindows.AutoSize = true;
            this.radioButtonWindows.Checked = true;
            this.radioButtonWindows.Location = new System.Drawing.Point(15, 20);
            this.radioButtonWindows.Name = "radioButtonWindows";
            this.radioButtonWindows.Size = new System.Drawing.Size(69, 17);
            this.radioButtonWindows.TabIndex = 2;
            this.radioButtonWindows.TabStop = true;
            this.radioButtonWindows.Text = "Windows";
            this.radioButtonWindows.UseVisualStyleBackColor = true;
            this.radioButtonWindows.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // UcConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.gbTitle);
            this.Name = "UcConnection";
            this.Size = new System.Drawing.Size(295, 236);
            this.Load += new System.EventHandler(this.OnLoad);
            this.gbTitle.ResumeLayout(false);
            this.gbLocalRemote.ResumeLayout(false);
            this.gbLocalRemote.PerformLayout();
            this.gbHostDb.ResumeLayout(false);
            this.gbHostDb.PerformLayout();
            this.gbAuthentication.ResumeLayout(false);
            this.gbAuthentication.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox gbTitle;
        private System.Windows.Forms.GroupBox gbHostDb;
        private System.Windows.Forms.ComboBox cmbDatabase;
        private System.Windows.Forms.ComboBox cmbHostnames;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox gbAuthentication;
        private System.Windows.Forms.RadioButton radioButtonSql;
        private System.Windows.Forms.RadioButton radioButtonWindows;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxUsername;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonGetDs;
        private System.Windows.Forms.Button buttonGetDb;
        private System.Windows.Forms.GroupBox gbLocalRemote;
        private System.Windows.Forms.RadioButton radioButtonRemote;
        private System.Windows.Forms.RadioButton radioButtonLocal;
    }
}
