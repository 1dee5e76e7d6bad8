/*
 * Base WinForms form for the loaders. It lays out the shared controls and opens logs named after
 * the load type. It connects with the login saved in the config file or one typed into cLogInDlg,
 * and it remembers the last data folder. A derived loader must set m_Utility.CFG_Filename,
 * m_strLoadType and the dialog strings before any config or dialog code runs, because the config
 * path and the MRU key are built from them. A worker thread drives progress and buttons through
 * four public methods, and each of them re-enters itself on the UI thread through OnUIThread.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace EgDbMgrCommon
{
    /// <summary>
    /// Base form of the loaders: the controls, logs, Oracle connection and login, the data file
    /// dialog, and the progress and button state that a loader's worker thread drives.
    /// </summary>
    public class cDbMgrLoader : Form
    {
        public delegate void ObjectDelegate(object obj);

        /// <summary>
        /// Facts about the chosen data file; in this class only nRecords is read, as the progress
        /// bar maximum.
        /// </summary>
        public struct FILE_INFO_STRUCT
        {
            public string Filename;
            public int nRecords;
            public int nFields;
        }

        protected string m_strFile_Filter;
        protected string m_strFile_Type;
        protected CommonType.LoadType m_eLoadType;
        protected string m_strLoadType;
        /// <summary>
        /// Every config path is built from its CFG_Filename, so that must be set before the first
        /// GetConfigValue or SetConfigValue call.
        /// </summary>
        protected cUtility m_Utility = new cUtility();
        protected cEgLog m_cEgLog;
        protected cEgLog m_cEgLogSQL;
        protected cEgLog m_cEgLogDbg;
        protected cEgLog m_cEgLogMisc;
        /// <summary>
        /// Holds at most one open connection; a successful Connect replaces it and a failed one
        /// keeps it.
        /// </summary>
        protected cDbOracle m_dbOracle = new cDbOracle();
        protected string m_DB;
        protected string m_Dataset;
        protected string m_strFileName;
        protected string m_CurrDataFolder;
        protected bool m_bFreshTable;
        /// <summary>
        /// Written and read from different threads; volatile stops a read from using a stale cached
        /// value.
        /// </summary>
        protected volatile bool m_bCancel;
        protected FILE_INFO_STRUCT m_fileInfo;
        protected Thread theThread;

        /// <summary>
        /// Each is bound in the constructor to the method of the same name, so OnUIThread can hand
        /// a worker's call back to that very method on the UI thread.
        /// </summary>
        protected ObjectDelegate del_SetProgress;
        protected ObjectDelegate del_InitializeControl;
        protected ObjectDelegate del_StopLoading;
        protected ObjectDelegate del_SetResult;

        protected Label label1;
        protected Label label3;
        protected ProgressBar progressBar1;
        protected ComboBox cb_FileProcessing;
        protected ComboBox comboBoxDS;
        protected RadioButton rb_ByFile;
        protected RadioButton rb_ByFolder;
        protected Button buttonDataBrowser;
        protected Button buttonCreateDS;
        protected Button LogIn_DB;
        protected Button buLoad;
        protected Button buStop;
        protected Button bu_Exit;
        protected RadioButton rb_LoadSelected;
        protected RadioButton rb_LoadALLFiles;
        protected GroupBox groupBox2;
        protected RichTextBox richTextFileBrowser;
        protected TextBox tb_Database;
        protected TextBox tbRecords;
        protected TextBox tbField;
        protected TextBox tbRecordDone;

        public cDbMgrLoader()
        {
            InitializeComponent();

            del_SetProgress = SetProgress;
            del_InitializeControl = InitializeControl;
            del_StopLoading = StopLoading;
            del_SetResult = SetResult;
        }

        /// <summary>
        /// Opens the loader's four logs in the Log folder beside the exe, named after the load type.
        /// </summary>
        protected void Setup_DbLoaderLog(string strLoadType)
        {
            string strFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            Directory.CreateDirectory(strFolder);
            // With strLoadType "PALEO" the files are PALEO.log, PALEO_SQL.log, PALEO_Dbg.log and
            // PALEO_Misc.log.
            m_cEgLog = new cEgLog(Path.Combine(strFolder, strLoadType + ".log"));
            m_cEgLogSQL = new cEgLog(Path.Combine(strFolder, strLoadType + "_SQL.log"));
            m_cEgLogDbg = new cEgLog(Path.Combine(strFolder, strLoadType + "_Dbg.log"));
            m_cEgLogMisc = new cEgLog(Path.Combine(strFolder, strLoadType + "_Misc.log"));
        }

        /// <summary>
        /// Connects and, on success, shows the database and saves the login in the config file.
        /// </summary>
        private bool Connect(string strDB, string strUser, string strPassword)
        {
            // On failure nothing here changes: m_DB, the shown database and the saved login keep
            // their previous values.
            if (!m_dbOracle.Connect(strDB, strUser, strPassword)) return false;

            m_DB = strDB;
            tb_Database.Text = m_DB;
            // Saved only after the connection opened, so the config holds the last login that
            // worked, which MakeOracleConnection retries at the next start.
            m_Utility.SetConfigValue("DATABASE", strDB);
            m_Utility.SetConfigValue("USER", strUser);
            m_Utility.SetConfigValue("PASSWORD", strPassword);
            return true;
        }

        /// <summary>
        /// Connects with the login saved in the config file.
        /// </summary>
        protected bool MakeOracleConnection()
        {
            string strDB = m_Utility.GetConfigValue("DATABASE");
            // GetConfigValue returns "" for a missing file or key, so no saved database means no
            // connect attempt and false.
            if (strDB.Length < 1) return false;

            // A successful retry rewrites the same three keys; SetConfigValue drops each old line
            // and appends a new one at the end of the file.
            return Connect(strDB, m_Utility.GetConfigValue("USER"), m_Utility.GetConfigValue("PASSWORD"));
        }

        protected void LogIn_DB_Click(object sender, EventArgs e)
        {
            using (cLogInDlg dlg = new cLogInDlg())
            {
                dlg.tb_Database.Text = m_Utility.GetConfigValue("DATABASE");
                dlg.tb_User.Text = m_Utility.GetConfigValue("USER");
                if (dlg.ShowDialog(this) != DialogResult.OK) return;

                if (!Connect(dlg.tb_Database.Text, dlg.tb_User.Text, dlg.tb_Password.Text))
                    MessageBox.Show("Cannot log in to " + dlg.tb_Database.Text + " as " + dlg.tb_User.Text);
            }
        }

        /// <summary>
        /// Lists the datasets of the connected database in comboBoxDS.
        /// </summary>
        protected void PopulateDS()
        {
            // Cleared first so repeated calls add no duplicates; a failed query yields an empty
            // list and an empty box.
            comboBoxDS.Items.Clear();
            foreach (string strDataset in m_dbOracle.GetDatasets())
                comboBoxDS.Items.Add(strDataset);
        }

        /// <summary>
        /// A value as an SQL literal: iType 1 an integer, 2 a float, 4 a quoted string.
        /// </summary>
        protected string AddField(object value, int iType)
        {
            // Any iType but 1 or 2 gives a quoted string: AddField("5230", 1) gives 5230,
            // AddField(25.1, 2) gives 25.1, AddField("it's", 4) gives 'it''s'.
            switch (iType)
            {
                case 1:
                    // Invariant culture keeps a dot as decimal separator whatever the machine's
                    // locale, so the literal reads as SQL.
                    return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
                case 2:
                    return Convert.ToSingle(value).ToString(CultureInfo.InvariantCulture);
                default:
                    return "'" + Convert.ToString(value).Replace("'", "''") + "'";
            }
        }

        /// <summary>
        /// Called from the worker thread, hands del and obj on to the UI thread and returns true.
        /// </summary>
        private bool OnUIThread(ObjectDelegate del, object obj)
        {
            if (!InvokeRequired) return false;
            // Invoke is synchronous: the worker waits until the UI thread has run del, so updates
            // arrive in order, and the UI thread must keep pumping messages while a load runs.
            Invoke(del, obj);
            return true;
        }

        /// <summary>
        /// Shows the wells processed so far.
        /// </summary>
        public void SetProgress(object obj)
        {
            if (OnUIThread(del_SetProgress, obj)) return;
            // Clamped because a Value above Maximum throws ArgumentOutOfRangeException; Maximum 3
            // and obj 5 shows 3. obj must not be negative, as Minimum is 0.
            progressBar1.Value = Math.Min(Convert.ToInt32(obj), progressBar1.Maximum);
            SetResult(obj);
        }

        /// <summary>
        /// Sets the progress range from the file's well count and the buttons for a running load.
        /// </summary>
        public void InitializeControl(object obj)
        {
            if (OnUIThread(del_InitializeControl, obj)) return;
            progressBar1.Minimum = 0;
            // m_fileInfo.nRecords must be filled before this call; a file of 3 wells gives a 0 to
            // 3 range.
            progressBar1.Maximum = m_fileInfo.nRecords;
            buLoad.Enabled = false;
            buStop.Enabled = true;
        }

        /// <summary>
        /// Sets the buttons for no running load.
        /// </summary>
        public void StopLoading(object obj)
        {
            if (OnUIThread(del_StopLoading, obj)) return;
            buLoad.Enabled = true;
            buStop.Enabled = false;
        }

        /// <summary>
        /// Shows the number of wells processed; a negative number clears it.
        /// </summary>
        public void SetResult(object obj)
        {
            if (OnUIThread(del_SetResult, obj)) return;
            int nWells = Convert.ToInt32(obj);
            tbRecordDone.Text = nWells < 0 ? "" : nWells.ToString();
        }

        /// <summary>
        /// Asks for the data file, starting in the last-used folder, which is then saved for the
        /// next start. The loader's own handler, wired after this one, reads the file.
        /// </summary>
        private void buttonDataBrowser_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = m_strFile_Type;
                dlg.Filter = m_strFile_Filter;
                dlg.InitialDirectory = m_CurrDataFolder;
                if (dlg.ShowDialog(this) != DialogResult.OK) return;

                m_strFileName = dlg.FileName;
                richTextFileBrowser.Text = m_strFileName;
                // Stored under the load type's MRU key, so the next dialog and the next start open
                // in this folder.
                m_CurrDataFolder = Path.GetDirectoryName(m_strFileName);
                m_Utility.Set_MRU_DataSource(m_strLoadType, m_CurrDataFolder);
            }
        }

        /// <summary>
        /// Builds the controls by hand at pixel bounds with layout suspended; Stop starts disabled,
        /// the file processing box is disabled and the info boxes are read-only, and only Log In
        /// and the data file button get handlers here.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label3 = new Label();
            this.progressBar1 = new ProgressBar();
            this.cb_FileProcessing = new ComboBox();
            this.comboBoxDS = new ComboBox();
            this.rb_ByFile = new RadioButton();
            this.rb_ByFolder = new RadioButton();
            this.buttonDataBrowser = new Button();
            this.buttonCreateDS = new Button();
            this.LogIn_DB = new Button();
            this.buLoad = new Button();
            this.buStop = new Button();
            this.bu_Exit = new Button();
            this.rb_LoadSelected = new RadioButton();
            this.rb_LoadALLFiles = new RadioButton();
            this.groupBox2 = new GroupBox();
            this.richTextFileBrowser = new RichTextBox();
            this.tb_Database = new TextBox();
            this.tbRecords = new TextBox();
            this.tbField = new TextBox();
            this.tbRecordDone = new TextBox();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();

            this.LogIn_DB.SetBounds(12, 12, 100, 23);
            this.LogIn_DB.Text = "Log In";
            this.LogIn_DB.Click += new EventHandler(this.LogIn_DB_Click);
            this.tb_Database.SetBounds(124, 13, 216, 20);
            this.tb_Database.ReadOnly = true;

            this.comboBoxDS.SetBounds(12, 50, 216, 23);
            this.buttonCreateDS.SetBounds(240, 49, 100, 23);
            this.buttonCreateDS.Text = "Create Dataset";

            this.groupBox2.SetBounds(12, 84, 328, 48);
            this.groupBox2.Text = "Load";
            this.rb_ByFile.SetBounds(10, 18, 100, 20);
            this.rb_ByFile.Text = "By File";
            this.rb_ByFolder.SetBounds(120, 18, 100, 20);
            this.rb_ByFolder.Text = "By Folder";
            this.groupBox2.Controls.Add(this.rb_ByFile);
            this.groupBox2.Controls.Add(this.rb_ByFolder);
            this.rb_LoadSelected.SetBounds(401, 96, 120, 20);
            this.rb_LoadSelected.Text = "Load Selected";
            this.rb_LoadALLFiles.SetBounds(531, 96, 120, 20);
            this.rb_LoadALLFiles.Text = "Load All Files";

            this.buttonDataBrowser.SetBounds(12, 146, 120, 23);
            this.buttonDataBrowser.Click += new EventHandler(this.buttonDataBrowser_Click);
            this.richTextFileBrowser.SetBounds(12, 176, 370, 50);
            this.cb_FileProcessing.SetBounds(12, 236, 212, 23);
            this.cb_FileProcessing.Enabled = false;

            this.label1.SetBounds(12, 282, 95, 15);
            this.tbRecords.SetBounds(140, 280, 80, 20);
            this.tbRecords.ReadOnly = true;
            this.tbField.SetBounds(230, 280, 50, 20);
            this.tbField.ReadOnly = true;
            this.label3.SetBounds(12, 312, 118, 13);
            this.tbRecordDone.SetBounds(140, 310, 80, 20);
            this.tbRecordDone.ReadOnly = true;
            this.progressBar1.SetBounds(12, 350, 343, 10);

            this.buLoad.SetBounds(516, 272, 100, 30);
            this.buLoad.Text = "Load";
            this.buStop.SetBounds(516, 324, 100, 30);
            this.buStop.Text = "Stop";
            this.buStop.Enabled = false;
            this.bu_Exit.SetBounds(516, 374, 100, 30);
            this.bu_Exit.Text = "Exit";

            this.Controls.AddRange(new Control[] {
                this.LogIn_DB, this.tb_Database, this.comboBoxDS, this.buttonCreateDS, this.groupBox2,
                this.rb_LoadSelected, this.rb_LoadALLFiles, this.buttonDataBrowser, this.richTextFileBrowser,
                this.cb_FileProcessing, this.label1, this.tbRecords, this.tbField, this.label3,
                this.tbRecordDone, this.progressBar1, this.buLoad, this.buStop, this.bu_Exit });
            this.ClientSize = new System.Drawing.Size(738, 435);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
