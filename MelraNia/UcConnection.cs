/*
 * A reusable panel that lets the user pick a SQL Server host and database and builds a DbDs for
 * that choice. The local/remote radio buttons reset the host and database lists. The host button
 * fills hosts from DbDs.GetDataSourcesNames. The database button builds a DbConn from the form
 * fields and fills the database list. Picking a database writes it into that DbConn and tests the
 * connection. DataSource is replaced on each database listing, so GetConnectionString needs a
 * listing to have run or a caller to have set DataSource.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbCmp;

namespace MelraNia
{
    public partial class UcConnection : UserControl
    {
        /// <summary>
        /// Back colours for the credential boxes: C_ON when SQL Server login is chosen, C_OFF
        /// otherwise.
        /// </summary>
        Color C_ON = SystemColors.Control;
        Color C_OFF = SystemColors.ControlDark;

        public UcConnection()
        {
            InitializeComponent();
            // Starts in the local state, which matches radioButtonLocal being checked by the
            // designer.
            SetLocal();
        }
     
        public string ATitle
        {
            get { return gbTitle.Text; }
            set { gbTitle.Text = value; }
        }

        public DbDs DataSource
        {
            get { return _cdatasource; }
			set { _cdatasource = value; }
        }
        DbDs _cdatasource;
        
        void CheckedChanged(object sender, EventArgs e)
        {
            CheckEnables();
        }

        public string GetConnectionString()
        {
            // Throws if DataSource is still null, that is, before a database listing or a caller
            // has assigned it.
            return DataSource.dbConn.GetConnString();
        }

        void OnLoad(object sender, EventArgs e)
        {
            CheckEnables();
        }

        void CheckEnables()
        {
            // Credentials are editable only while SQL Server authentication is selected; both
            // authentication radio buttons route here, so either change re-evaluates this.
            textBoxUsername.Enabled = textBoxPassword.Enabled = radioButtonSql.Checked;
            if (radioButtonSql.Checked)
            {
                textBoxPassword.BackColor =  textBoxUsername.BackColor = C_ON;
            }
            else
            {
                textBoxPassword.BackColor = textBoxUsername.BackColor = C_OFF;
            }
        }

        void GetDataSources(object sender, EventArgs e)
        {
            GetDataSources();
        }

        void GetDatabases(object sender, EventArgs e)
        {
            GetDatabases();
        }

        void GetDatabases()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                DbConn dbConn = new DbConn();
                dbConn.isTrusted = radioButtonWindows.Checked;
                dbConn.username = textBoxUsername.Text;
                dbConn.password = textBoxPassword.Text;
                // isRemote is set true even for the local choice, where the server text is
                // "(local)".
                dbConn.isRemote = true;
                dbConn.server = cmbHostnames.Text;
                // DataSource is replaced before listing, so a failed listing still leaves this
                // new, untested DbDs in place.
                DataSource = new DbDs(dbConn);
                List<string> dbs = DataSource.GetDatabasesNames();
                cmbDatabase.Items.Clear();
                foreach (string item in dbs)
                {
                    cmbDatabase.Items.Add(item);
                }
                // Setting index 0 raises SelectedValueChanged, so SetCDataSource immediately tests
                // a connection to the first database.
                if (cmbDatabase.Items.Count > 0)
                    cmbDatabase.SelectedIndex = 0;
                
            }
            catch (Exception ee)
            {
                var resSql = MessageBox.Show ("Chosen database does not reply. If you want to see SQL Server problem description click Yes.", "Information", MessageBoxButtons.YesNo,  MessageBoxIcon.Asterisk);
       
                if (resSql == DialogResult.Yes)
					MessageBox.Show (ee.Message, "Native SQL Server problem description",MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                
            }
            finally
            {
                // The database list is enabled even after a failure, leaving any earlier items
                // selectable.
                cmbDatabase.Enabled = true;
                this.Cursor = Cursors.Default;
            }
        }
        void SetCDataSource(object sender, EventArgs e)
        {
            // Any non-empty text passes; the blank item added by the remote reset skips the test.
            // Both the committed and value-changed events land here, so a single user pick can
            // test twice.
            if (cmbDatabase.Text == null || cmbDatabase.Text.Length > 0)
            {
                this.DataSource.dbConn.database = cmbDatabase.Text;
                if (!this.DataSource.TestConnection ())
                {
					MessageBox.Show("Set Connection(s) is invalid!", "Connection status", MessageBoxButtons.OK,MessageBoxIcon.Asterisk );
                }

            }

        }
        
        void GetDataSources()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Each row supplies ServerName and InstanceName columns; the host list is rebuilt
                // from scratch on every click.
                DataTable dt = DbDs.GetDataSourcesNames();
                cmbHostnames.Items.Clear();
                foreach (DataRow dr in dt.Rows)
                {
                    string server = dr["ServerName"].ToString();
                    string instance = dr["InstanceName"].ToString();
                    // An empty InstanceName lists the server name; otherwise a named instance is
                    // listed as server\instance.
                    if (instance.Length == 0) 
                    { 
                        cmbHostnames.Items.Add(server);
                    }
                    else
                    {
                        cmbHostnames.Items.Add(server + "\\" + instance);
                    }
                }
                if (cmbHostnames.Items.Count > 0)
                    cmbHostnames.SelectedIndex = 0;
				else
					MessageBox.Show ("No data source found!", "Data sources",MessageBoxButtons.OK,  MessageBoxIcon.Asterisk);
            }
            catch (Exception ee)
            {
                MessageBox.Show (ee.Message, "Data sources", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                cmbHostnames.Enabled = true;
                // The database button becomes available after any listing attempt, including a
                // failed or empty one.
                buttonGetDb.Enabled = true;
                this.Cursor = Cursors.Default;
            }

        }
        void SetLocal()
        {
            cmbHostnames.Enabled = false;
            buttonGetDs.Enabled = false;
            buttonGetDb.Enabled = true;
            cmbDatabase.Enabled = false;
            cmbHostnames.Items.Clear();
            cmbHostnames.Items.Add("(local)");
            cmbHostnames.SelectedIndex = 0;
        }
        /// <summary>
        /// Runs on every Checked change of the local button; when it is cleared, the remote setup
        /// is kept.
        /// </summary>
        void IsLocal(object sender, EventArgs e)
        {
            SetLocal(radioButtonLocal.Checked);
        }

        /// <summary>
        /// With b true this repeats SetLocal(); with b false it applies the same reset as IsRemote,
        /// so the user must fetch hosts before databases.
        /// </summary>
        void SetLocal(bool b)
        {
            if (b)
            {
                cmbHostnames.Enabled = false;
                buttonGetDs.Enabled = false;
                buttonGetDb.Enabled = true;
                cmbDatabase.Enabled = false;
                cmbHostnames.Items.Clear();
                cmbHostnames.Items.Add("(local)");
                cmbHostnames.SelectedIndex = 0;
            }
            else
            {
                cmbHostnames.Enabled = false;
                buttonGetDs.Enabled = true;
                buttonGetDb.Enabled = false;
                cmbDatabase.Enabled = false;
                cmbHostnames.Items.Clear();
                cmbHostnames.Items.Add("");
                cmbHostnames.SelectedIndex = 0;
                cmbDatabase.Items.Clear();
                cmbDatabase.Items.Add("");
                cmbDatabase.SelectedIndex = 0;
            }
        }

        void IsRemote(object sender, EventArgs e)
        {
            // Runs on every Checked change of the remote button, so it also fires when switching
            // back to local, alongside IsLocal. The host box stays disabled until GetDataSources
            // enables it.
            cmbHostnames.Enabled = false;
            buttonGetDs.Enabled = true;
            buttonGetDb.Enabled = false;
            cmbDatabase.Enabled = false;
            cmbHostnames.Items.Clear();
            cmbHostnames.Items.Add("");
            cmbHostnames.SelectedIndex = 0;
            cmbDatabase.Items.Clear();
            cmbDatabase.Items.Add("");
            cmbDatabase.SelectedIndex = 0;
        }
    }
}
