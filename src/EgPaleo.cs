/*
 * Loads a comma-separated paleontological tops file into two Oracle tables named after the chosen
 * dataset: a control table with one row per well and a data table with one row per top. The header
 * line is checked, then wells are counted for display; the Load button starts a worker thread. The
 * thread groups consecutive lines that share the same second field and hands each group to
 * Parse_Paleo_Data. Parse_Paleo_Data reuses or creates the well's control row and REFNUM,
 * optionally deletes the well's old data rows once per load, and inserts every line as a data row.
 * The click handlers and the worker share the line list, the REFNUM counter, the delete list and
 * the fresh-table flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace EgPaleoLoader
{
    /// <summary>
    /// Form that drives one load. Its line list, REFNUM counter and delete list live across the
    /// worker thread's whole run and are reset or reseeded by the Load click.
    /// </summary>
    public class EgPaleoLoader : EgDbMgrCommon.cDbMgrLoader
    {
        /// <summary>
        /// PrepareSQLforCNTL reads only REFNUM, WELL_ID and FILE_ID from this; the other
        /// control-row values are written as fixed literals or today's date.
        /// </summary>
        private struct PALEO_CNTL_STRUCT
        {
            public Int32  REFNUM;        
            public String WELL_ID;              
            public String FILE_ID;           
            public Int32  ENTRY_DATE;         
            public Int32  REVISION_DATE;      
            public String LAST_REV_BY;       
            public char   DEPTH_UNIT;          
            public char   ACT;              
        }

        /// <summary>
        /// One row of the _WTOP_DATA table; Parse_Paleo_Data fills it from one file line and always
        /// sets TYPE to "PAL".
        /// </summary>
        private struct PALEO_DATA_STRUCT
        {
            public Int32  REFNUM;           
            public String NAME;
            public String ECOZONE;            
            public Int32  TOP_MDEPTH;         
            public float  TOP_TIME;           
            public String COMM;
            public String COMPANY_SOURCE;      
            public String TYPE;     
        }

        /// <summary>
        /// Lines of the well being collected; Load_PaleoData fills it, Parse_Paleo_Data consumes
        /// it, and it is cleared after each group.
        /// </summary>
        private List<string> m_strPaleoDataList;
        /// <summary>
        /// WELL_IDs whose old data rows were already deleted in this load, so a well split over
        /// several groups is deleted only once; cleared at each Load click.
        /// </summary>
        private List<string> m_DeleteAPIList;
        /// <summary>
        /// Highest REFNUM handed out so far: seeded from the table's maximum at Load, raised by one
        /// per group and lowered back when the well already exists.
        /// </summary>
        private int m_iMaxRefnum;
        /// <summary>
        /// Computed once in the constructor and used for both control-row dates with the 'yyyymmdd'
        /// mask, so GetToday must return that form.
        /// </summary>
        protected string m_Todate;
        /// <summary>
        /// Snapshot of the delete checkbox taken when Load is clicked, so toggling it during a run
        /// has no effect.
        /// </summary>
        protected bool m_bDeleteData;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkBox_Delete_Old_Data;

       
        /// <summary>
        /// Sets the file filter, load type, config file name and today's date used by all inserts
        /// of this form's lifetime.
        /// </summary>
        public EgPaleoLoader()
        {
            InitializeComponent();

            m_strFile_Filter = "All files (*.TXT)|*.TXT";
            m_strFile_Type = "Ascii Files";
            m_eLoadType = EgDbMgrCommon.CommonType.LoadType.PDILoad_PALEOTOPS;
            m_strLoadType = "PALEO";
            m_Utility.CFG_Filename = "PALEO.ini";
            m_Todate = m_Utility.GetToday();
        }


        /// <summary>
        /// The line lists are created here, so Parse_Paleo_Data's null check covers any call before
        /// the form has loaded.
        /// </summary>
        private void EgPaleo_Load(object sender, EventArgs e)
        {
            base.Setup_DbLoaderLog(m_strLoadType);
            m_cEgLog.Diagnostics = true;
            m_cEgLogSQL.Diagnostics = true;
            m_cEgLogDbg.Diagnostics = true;
            m_cEgLogMisc.Diagnostics = true;

            // When no connection can be made, the login handler is run and the database name
            // shown.
            if (!base.MakeOracleConnection())
            {
                LogIn_DB_Click(sender, e);
                tb_Database.Text = m_DB;
            }

            m_strPaleoDataList = new List<string>(); 
            m_DeleteAPIList = new List<string>(); 
            
            m_dbOracle.LOG_FILE = m_cEgLogSQL;
            base.PopulateDS();

            m_CurrDataFolder = m_Utility.Get_MRU_DataSource(m_strLoadType);
            Configure_Control();
        }


        private void Configure_Control()
        {
            richTextFileBrowser.Text = m_CurrDataFolder;
            // Only CreatePaleoTables sets this true; resetting it here makes a normal load delete
            // old rows of existing wells when asked.
            m_bFreshTable = false;
        }


        /// <summary>
        /// Counts wells in the chosen file without loading it: the count goes up each time the
        /// second field changes between consecutive lines. Counting stops at the first line with
        /// fewer than two fields or a field shorter than 12 characters, so wells after that line are
        /// not counted.
        /// </summary>
        private void GetFileRecords()
        {
            // The worker later opens m_fileInfo.Filename, so this assignment is what selects the
            // file for Load.
            m_fileInfo.Filename = richTextFileBrowser.Text;
            m_fileInfo.nRecords = 0;
            // The field count shown is fixed at 7, not measured from the file.
            m_fileInfo.nFields = 7;

            using (StreamReader f = File.OpenText(m_fileInfo.Filename))
            {
                string pSRecord = f.ReadLine();

                // Each of the eight words must occur somewhere in the first line; order is not
                // checked and substrings count. An empty file gives null and is rejected.
                if (pSRecord == null ||
                    !pSRecord.Contains("RECORD") ||
                    !pSRecord.Contains("API") ||
                    !pSRecord.Contains("MDEPTH") ||
                    !pSRecord.Contains("FAUNA") ||
                    !pSRecord.Contains("AGE") ||
                    !pSRecord.Contains("ECO") ||
                    !pSRecord.Contains("COMMENTS") ||
                    !pSRecord.Contains("SOURCE"))
                {                                      
                    m_fileInfo.nRecords = 0;
                    m_fileInfo.nFields = 0;
                    MessageBox.Show("Invalid PDI Paleo Data File");
                    return;
                }
                else
                {
                    // Starting from "0" makes the first accepted line always differ, so it counts
                    // as the first well.
                    string szCurrRecord = "0";
                    string szRecord = "1";

                    bool isValid = true;

                    while (!f.EndOfStream && isValid != false)
                    {
                        //Get Current Record
                        pSRecord = f.ReadLine();
                        pSRecord.Trim();

                        string[] szFields = pSRecord.Split(',');
                        isValid = szFields.Length > 1;
                        if (isValid)
                        {
                            //Just in case the order of headers has changed
                            szRecord = szFields[1];
                            // Only surrounding double quotes are removed; a value must still have
                            // at least 12 characters to count.
                            szRecord = szRecord.TrimStart('"');
                            szRecord = szRecord.TrimEnd('"');

                            if (szRecord.Length < 12) isValid = false;
                        }

                        if (isValid)
                        {
                            // Only changes between neighbouring lines count: second fields A, A,
                            // B, A give a count of 3, because A's second run is counted again.
                            if (szRecord != szCurrRecord)
                                    m_fileInfo.nRecords++;

                            szCurrRecord = szRecord;
                        }                         
                    } //while (!f.EndOfStream)

                    f.Close();
                }
            } //using (StreamReader f = File.OpenText(m_fileInfo.Filename))
        }


        /// <summary>
        /// Counts the wells in the file named in the text box and shows that count with the fixed
        /// field count.
        /// </summary>
        private void buttonDataBrowser_Click(object sender, EventArgs e)
        {
            GetFileRecords();
            tbRecords.Text = m_fileInfo.nRecords.ToString();
            tbField.Text = m_fileInfo.nFields.ToString();
        }


        /// <summary>
        /// Values are positional, so they must match the column order of _WTOP_CNTL: REFNUM,
        /// WELL_ID, FILE_ID, two dates, 'EGCLIENT', 'F' and a single space. Single quotes in the
        /// text are doubled.
        /// </summary>
        private string PrepareSQLforCNTL (PALEO_CNTL_STRUCT ePaleo_cntl)
        {
            string szSQL = " insert into ";
            szSQL += m_Dataset;
            szSQL += "_WTOP_CNTL values (";
            szSQL += ePaleo_cntl.REFNUM.ToString();
            szSQL += ",";
            szSQL += "'";
            szSQL += ePaleo_cntl.WELL_ID.Replace("'", "''");
            szSQL += "'";
            szSQL += ",";
            szSQL += "'";
            szSQL += ePaleo_cntl.FILE_ID.Replace("'", "''");
            szSQL += "'";
            szSQL += ",";
            szSQL += "to_date('" + m_Todate + "', 'yyyymmdd')";
            szSQL += ",";
            szSQL += "to_date('" + m_Todate + "', 'yyyymmdd')";
            szSQL += ",";
            szSQL += "'EGCLIENT'";
            szSQL += ",";
            szSQL += "'F'";
            szSQL += ",";
            szSQL += "' '";
            szSQL += ")";

            return szSQL;
        }


        /// <summary>
        /// Columns are listed by name, so column order in the table does not matter. AddField gets
        /// kind 4 for each text value, 1 for the integer depth and 2 for the float time.
        /// </summary>
        private string PrepareSQLforDATA(PALEO_DATA_STRUCT dataStruct)
        {
            string szSQL = " insert into ";
            szSQL += m_Dataset ;
            szSQL += "_WTOP_DATA ";
            szSQL += "(REFNUM, NAME, TOP_MDEPTH, TOP_TIME, TYPE, ECOZONE, COMM, COMPANY_SOURCE) ";
            szSQL += " values (";            
            szSQL += dataStruct.REFNUM.ToString();
            szSQL += ", ";
            szSQL += AddField(dataStruct.NAME, 4);          
            szSQL += ", ";
            szSQL += AddField(dataStruct.TOP_MDEPTH, 1);
            szSQL += ", ";
            szSQL += AddField(dataStruct.TOP_TIME, 2);
            szSQL += ", ";
            szSQL += AddField(dataStruct.TYPE, 4);
            szSQL += ", ";
            szSQL += AddField(dataStruct.ECOZONE, 4);
            szSQL += ", ";
            szSQL += AddField(dataStruct.COMM, 4);
            szSQL += ", ";
            szSQL += AddField(dataStruct.COMPANY_SOURCE, 4);           
            szSQL += ")";
            
            return szSQL;
         }



        /// <summary>
        /// szRecord is the group's file id, the largest first field among its lines. The first line
        /// decides the control row and REFNUM; every line then becomes a data row under that
        /// REFNUM.
        /// </summary>
        private void Parse_Paleo_Data(string szRecord)
        {
            if (m_strPaleoDataList == null) return; 
            if (m_strPaleoDataList.Count < 1) return;      
            string szSQL = "";
            bool bContinue = true;
            int counter = m_strPaleoDataList.Count;                     

            // The counter is raised before the lookup and lowered at the existing-well branch.
            // With a maximum of 10, a new well gets 11; an existing well keeps its stored REFNUM
            // and the counter returns to 10.
            m_iMaxRefnum++; //if a new API
            int refnum = m_iMaxRefnum;
            bool bExisted = false;

            for (int i = 0; i < counter; i++)
            {
                string szCurr = m_strPaleoDataList[i];
            
                string szSQLWhere = "";

                szCurr.Trim();
                string[] szFields = szCurr.Split(',');
                int fieldsCount = szFields.Length;
                
                // Source is always the last field and comment the second-to-last. Load_PaleoData
                // only passes lines with more than five fields, so both indexes exist.
                string szSourceOrg = szFields[fieldsCount - 1];                
                string szCommentOrg = szFields[fieldsCount - 2];  

                // With 10 fields, fields 6, 7 and 8 are joined with spaces into the comment and
                // field 9 is the source, so commas inside the comment become spaces.
                if (fieldsCount > 8)
                {
                   //Because original comment and/or source contain ','.
                   //So from the end to get source and comment field.                   
                   szSourceOrg = szFields[fieldsCount - 1];
                   szCommentOrg = szFields[6];
                   for (int k = 7; k <= fieldsCount-2; k++)
                   {
                       szCommentOrg += " ";
                       szCommentOrg += szFields[k];
                   }

                }   
             
                bContinue = (szFields.Length > 0 );

                // Serves as the default stored file id; GetStringItem overwrites it when the well
                // exists.
                string szOrigRecord = szFields[0];

                if (bContinue)
                {
                    //Parse PALEO_CNTL
                    if (i == 0)
                    {
                        PALEO_CNTL_STRUCT pPaleoCntl = new PALEO_CNTL_STRUCT();
                        pPaleoCntl.FILE_ID = szRecord;
                        // The well is identified by the second field of the group's first line.
                        pPaleoCntl.WELL_ID = m_Utility.TrimString(szFields[1]);

                        bExisted = m_dbOracle.IsStringItemExisted("WELL_ID", pPaleoCntl.WELL_ID , m_Dataset, "_WTOP_CNTL");

                        if (bExisted)
                        {
                            szSQLWhere = " where WELL_ID ='" + pPaleoCntl.WELL_ID.Replace("'", "''") + "'";
                            // refnum is replaced by the well's stored REFNUM so its new data rows
                            // join the existing control row.
                            bContinue = m_dbOracle.GetIntItem("REFNUM", m_Dataset + "_WTOP_CNTL", szSQLWhere, ref refnum);
                            m_iMaxRefnum--;

                            //if file has been change, updated
                            m_dbOracle.GetStringItem("FILE_ID", m_Dataset + "_WTOP_CNTL", szSQLWhere, ref szOrigRecord);                   
                            if (szOrigRecord != szRecord)
                            {
                                // The stored FILE_ID is replaced only when the new id sorts after
                                // it: stored "A" with new "B" is updated, new "A" over stored "B"
                                // is not. The data rows are inserted either way.
                                if (szRecord.CompareTo(szOrigRecord) > 0)
                                {                                
                                    m_cEgLogSQL.LogMsg(szOrigRecord + " (current) vs. (new) " + szRecord);

                                    szSQL = "Update ";                            
                                    szSQL += m_Dataset;
                                    szSQL += "_WTOP_CNTL";
                                    szSQL += " set FILE_ID = '" + pPaleoCntl.FILE_ID.Replace("'", "''") + "'";
                                    szSQL += " where WELL_ID = '" + pPaleoCntl.WELL_ID.Replace("'", "''") + "'";                                 
                                    m_cEgLogSQL.LogMsg(szSQL);
                                    m_dbOracle.DoExecuteNonQuery(szSQL);
                                }
                            }

                            //delete the existing data rows of this well once per load
                            if (m_bDeleteData && !m_bFreshTable && !m_DeleteAPIList.Contains(pPaleoCntl.WELL_ID)) 
                            {
                                // The delete step is skipped when the tables were just created or
                                // the checkbox was off. After the first group of a well, its
                                // WELL_ID is on the list, so later groups keep their rows.
                                m_DeleteAPIList.Add(pPaleoCntl.WELL_ID);
                                szSQL = " delete from " + m_Dataset + "_WTOP_DATA where REFNUM=" + refnum.ToString();
                                m_dbOracle.DoExecuteNonQuery(szSQL);
                            }
                        }
                        else //prepare sql for insert cntl table
                        {
                            // A new well takes the incremented counter as its REFNUM.
                            pPaleoCntl.REFNUM = refnum;
                            szSQL = PrepareSQLforCNTL(pPaleoCntl);                            
                            m_dbOracle.DoExecuteNonQuery(szSQL);                              
                        }
                        m_cEgLogDbg.LogMsg("\r\n");           
                    }

                    
                    // Every line of the group, the first included, becomes one data row.
                    PALEO_DATA_STRUCT pPaleoData = new PALEO_DATA_STRUCT();
                    pPaleoData.TYPE    = "PAL";
                    pPaleoData.REFNUM = refnum;
                    // Fields 2 to 5 are read by position as depth, name, time and ecozone,
                    // whatever order the header words had.
                    pPaleoData.TOP_MDEPTH = m_Utility.GetIntegerFromString(szFields[2]);
                    pPaleoData.NAME   = m_Utility.TrimString(szFields[3]);
                    pPaleoData.TOP_TIME = m_Utility.GetFloatFromString(szFields[4]);
                    pPaleoData.ECOZONE = m_Utility.TrimString(szFields[5]);
                    pPaleoData.COMM = m_Utility.TrimString(szCommentOrg);
                    // Text longer than the limit is cut to its first 100 characters after a log
                    // entry; COMPANY_SOURCE is cut the same way to 20.
                    if (pPaleoData.COMM.Length > 100)
                    {
                        m_cEgLogSQL.LogMsg("Length of COMM exceeds 100 characters - " + pPaleoData.COMM.Length.ToString());
                        pPaleoData.COMM = pPaleoData.COMM.Substring(0, 100);
                    }

                    pPaleoData.COMPANY_SOURCE = m_Utility.TrimString(szSourceOrg);
                    if (pPaleoData.COMPANY_SOURCE.Length > 20)
                    {
                        m_cEgLogSQL.LogMsg("Length of COMPANY_SOURCE exceeds 20 characters - " + pPaleoData.COMPANY_SOURCE.Length.ToString());
                        pPaleoData.COMPANY_SOURCE = pPaleoData.COMPANY_SOURCE.Substring(0, 20);
                    }

                    szSQL = PrepareSQLforDATA(pPaleoData);
                    m_dbOracle.DoExecuteNonQuery(szSQL);

                } //if(bContinue)
            } //for (int i = 0; i < counter; i++)
        }


        /// <summary>
        /// Resets the per-load delete list, validates the dataset, asks for confirmation, disables
        /// the buttons, seeds the REFNUM counter and runs the load on a worker thread.
        /// </summary>
        private void buLoad_Click_Paleo(object sender, EventArgs e)
        {
            m_DeleteAPIList.Clear();
            m_bDeleteData = chkBox_Delete_Old_Data.Checked;

            tbRecordDone.Text = "0";
                 
            if (comboBoxDS.Text.Length < 1)     
            {
                MessageBox.Show("Please Select a Dataset");
                return;   
            }

            m_Dataset = comboBoxDS.Text;

            m_cEgLog.LogMsg("buLoad_Click_Paleo-" + m_strFileName);
            m_cEgLogSQL.LogMsg("buLoad_Click_Paleo-" + m_strFileName);
            m_cEgLogDbg.LogMsg("buLoad_Click_Paleo-" + m_strFileName);
            m_cEgLogMisc.LogMsg("buLoad_Click_Paleo-" + m_strFileName);

            DialogResult result = MessageBox.Show("Do you want to load Paleo Data by PDI into Dataset " + m_Dataset.ToUpper() + "?",
                                                 "Important Query",
                                                  MessageBoxButtons.YesNo,
                                                  MessageBoxIcon.Question);
            if (result == DialogResult.No)
                return;
            
            buLoad.Enabled = false;
            buStop.Enabled = false;

            m_bCancel = false;

            // New wells are numbered upward from the current largest REFNUM in the control table.
            m_iMaxRefnum = Convert.ToInt32(m_dbOracle.GetMaxRefnum(m_Dataset + "_WTOP_CNTL"));

            //Initialize delegates
            #region "Delegates"
            this.del_SetProgress = new EgDbMgrCommon.cDbMgrLoader.ObjectDelegate(base.SetProgress);
            this.del_InitializeControl = new EgDbMgrCommon.cDbMgrLoader.ObjectDelegate(base.InitializeControl);
            this.del_StopLoading = new EgDbMgrCommon.cDbMgrLoader.ObjectDelegate(base.StopLoading);
            this.del_SetResult = new EgDbMgrCommon.cDbMgrLoader.ObjectDelegate(base.SetResult);
            #endregion

            this.del_SetProgress(0);
            this.del_SetResult(-1);
            this.del_StopLoading(1);
            this.del_InitializeControl(1);

            // The worker checks m_bCancel before reading each line, which is how Stop ends the
            // run.
            theThread = new Thread(this.Load_PaleoData);
            theThread.Start();
        }


        /// <summary>
        /// Reads the file line by line and keeps lines of one well together. When the second field
        /// changes, the previous group is written with its largest first field as file id and
        /// progress advances by one well.
        /// </summary>
        private void Load_PaleoData()
        {
            int wellCount = 0;

            base.SetProgress(0);

            using (StreamReader f = File.OpenText(m_fileInfo.Filename))
            {
                //Check file header in ASCII Paleo file             
                string pSRecord = f.ReadLine();

                if (pSRecord == null ||
                    !pSRecord.Contains("RECORD") ||
                    !pSRecord.Contains("API") ||
                    !pSRecord.Contains("MDEPTH") ||
                    !pSRecord.Contains("FAUNA") ||
                    !pSRecord.Contains("AGE") ||
                    !pSRecord.Contains("ECO") ||
                    !pSRecord.Contains("COMMENTS") ||
                    !pSRecord.Contains("SOURCE"))
                {
                    // This message box is shown from the worker thread.
                    MessageBox.Show("Invalid PDI Paleo Data File");
                    base.StopLoading(1);
                    return;
                }
                else
                {
                    string szCurrRecord = "0";
                    string szRecord = "1";
                    string szFirstRecord = "";
                    string signFile = "";

                    bool isValid = true;
                    bool flag = true;

                    while (!f.EndOfStream && (isValid && !m_bCancel))
                    {
                        //Get Current Record
                        pSRecord = f.ReadLine();
                        pSRecord.Trim();

                        string[] szFields = pSRecord.Split(',');
                        // A line needs at least six fields here, stricter than the counting pass,
                        // so the shown count and the processed count can differ. Reading stops at
                        // the first rejected line.
                        isValid = (szFields.Length > 5);
                        if (isValid)
                        {
                            signFile = szFields[0];
                            
                            //Just in case the order of headers has changed
                            szRecord = szFields[1];
                            szRecord = m_Utility.TrimString(szRecord);                            
                    
                            if (szRecord.Length < 12)
                            {
                                isValid = false;
                            }
                        }

                        if (isValid ) //collect each well's specified tops
                        {
                            // The first accepted line seeds the current well and its file id.
                            if (flag)
                            {
                                szCurrRecord = szRecord;
                                flag = false;
                                szFirstRecord = signFile;
                            }

                            // Lines with second fields A, A, B give one flush of the two A lines
                            // when B arrives; B then starts a new group.
                            if (szRecord != szCurrRecord)
                            {
                                Parse_Paleo_Data(szFirstRecord);
                                m_strPaleoDataList.Clear();
                                m_strPaleoDataList.Add(pSRecord);
                                szFirstRecord = signFile;
                                wellCount++;
                                base.SetProgress(wellCount);
                            }
                            else
                                m_strPaleoDataList.Add(pSRecord);

                            szCurrRecord = szRecord;                            

                            // Within a group the largest first field wins: first fields F1, F3, F2
                            // give F3 as the file id.
                            if (signFile.CompareTo(szFirstRecord) > 0 ) //save the "most upper"              
                                szFirstRecord = signFile;
                        }

                    } //while (!f.EndOfStream)

                    f.Close();

                    // The last group is written after the loop, also when the loop ended on cancel
                    // or on a rejected line.
                    Parse_Paleo_Data(szFirstRecord);
                    m_strPaleoDataList.Clear();
                    wellCount++;
                    base.SetProgress(wellCount);

                    base.StopLoading(1);
                    // Later loads delete old rows again unless the tables are recreated first.
                    m_bFreshTable = false;

                }
            } //using (StreamReader f = File.OpenText(m_fileInfo.Filename))
        }


        /// <summary>
        /// Drops and recreates the dataset's tables. A successful create marks them fresh, so the
        /// next load skips the per-well delete since there is nothing to remove.
        /// </summary>
        private void CreatePaleoTables()
        {
            m_Dataset = comboBoxDS.Text;
            m_dbOracle.Drop_PaleoTOPS_Dataset(m_Dataset);
            m_bFreshTable = m_dbOracle.Create_PaleoTOPS_Dataset(m_Dataset);
        }


        private void buttonCreateDS_Click_1(object sender, EventArgs e)
        {
            CreatePaleoTables();
        }


        /// <summary>
        /// Setting m_bCancel ends the worker's read loop before the next line; the group already
        /// collected is still written afterwards.
        /// </summary>
        private void OnStopLoading()
        {
            //To change UI component "buttons" values need calls a delegate as below:  
            this.del_StopLoading(1);
            m_bCancel = true;
            buLoad.Enabled = false;
            buStop.Enabled = false;
            m_bFreshTable = false;
        }


        /// <summary>
        /// Asks for confirmation before stopping the worker.
        /// </summary>
        private void buStop_Click(object sender, EventArgs e)
        {
            string msg1 = "Do you want to stop Loading Paleo Data ";

            DialogResult result = MessageBox.Show(msg1, "Loading Paleo Data",
                      MessageBoxButtons.YesNo,
                      MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                base.StopLoading(1);
                this.OnStopLoading();
            }
            
        }


        /// <summary>
        /// Refreshes the database name and dataset list only when a connection object exists.
        /// </summary>
        private void LogIn_DB_Click_1(object sender, EventArgs e)
        {
            if (m_dbOracle != null)
            {
                 tb_Database.Text = m_DB;
                 PopulateDS();
            }
        }


        private void bu_Exit_Click(object sender, EventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Disposes the designer container when disposing is true, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Adjusts the inherited layout, hides the multi-file options, and wires the buttons and
        /// the Load event. It also adds the delete checkbox, checked by default, so old rows are
        /// deleted unless it is cleared.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkBox_Delete_Old_Data = new System.Windows.Forms.CheckBox();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Size = new System.Drawing.Size(118, 13);
            this.label3.Text = "Actual wells processed:";
            // 
            // label1
            // 
            this.label1.Size = new System.Drawing.Size(95, 15);
            this.label1.Text = "Number Of Wells:";
            // 
            // progressBar1
            // 
            this.progressBar1.Size = new System.Drawing.Size(343, 10);
            // 
            // cb_FileProcessing
            // 
            this.cb_FileProcessing.Size = new System.Drawing.Size(212, 23);
            // 
            // comboBoxDS
            // 
            this.comboBoxDS.Size = new System.Drawing.Size(216, 23);
            // 
            // rb_ByFile
            // 
            this.rb_ByFile.Checked = true;
            this.rb_ByFile.TabStop = true;
            // 
            // rb_ByFolder
            // 
            this.rb_ByFolder.Checked = false;
            this.rb_ByFolder.Enabled = false;
            this.rb_ByFolder.TabStop = false;
            // 
            // buttonDataBrowser
            // 
            this.buttonDataBrowser.Text = "Select Data File ...";
            this.buttonDataBrowser.Click += new System.EventHandler(this.buttonDataBrowser_Click);
            // 
            // buttonCreateDS
            // 
            this.buttonCreateDS.Click += new System.EventHandler(this.buttonCreateDS_Click_1);
            // 
            // LogIn_DB
            // 
            this.LogIn_DB.Click += new System.EventHandler(this.LogIn_DB_Click_1);
            // 
            // buLoad
            // 
            this.buLoad.Location = new System.Drawing.Point(516, 272);
            this.buLoad.Click += new System.EventHandler(this.buLoad_Click_Paleo);
            // 
            // buStop
            // 
            this.buStop.Location = new System.Drawing.Point(516, 324);
            this.buStop.Click += new System.EventHandler(this.buStop_Click);
            // 
            // rb_LoadSelected
            // 
            this.rb_LoadSelected.Visible = false;
            // 
            // rb_LoadALLFiles
            // 
            this.rb_LoadALLFiles.Visible = false;
            // 
            // bu_Exit
            // 
            this.bu_Exit.Location = new System.Drawing.Point(516, 374);
            this.bu_Exit.Click += new System.EventHandler(this.bu_Exit_Click);
            // 
            // chkBox_Delete_Old_Data
            // 
            this.chkBox_Delete_Old_Data.AutoSize = true;
            this.chkBox_Delete_Old_Data.Checked = true;
            this.chkBox_Delete_Old_Data.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBox_Delete_Old_Data.Location = new System.Drawing.Point(401, 200);
            this.chkBox_Delete_Old_Data.Name = "chkBox_Delete_Old_Data";
            this.chkBox_Delete_Old_Data.Size = new System.Drawing.Size(308, 17);
            this.chkBox_Delete_Old_Data.TabIndex = 76;
            this.chkBox_Delete_Old_Data.Text = "Delete Top Data Of Existing Well Prior To Loading From File";
            this.chkBox_Delete_Old_Data.UseVisualStyleBackColor = true;
            // 
            // EgPaleoLoader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(738, 435);
            this.Controls.Add(this.chkBox_Delete_Old_Data);
            this.Name = "EgPaleoLoader";
            this.Text = "EgPaleo";
            this.Load += new System.EventHandler(this.EgPaleo_Load);
            this.Controls.SetChildIndex(this.bu_Exit, 0);
            this.Controls.SetChildIndex(this.buStop, 0);
            this.Controls.SetChildIndex(this.chkBox_Delete_Old_Data, 0);
            this.Controls.SetChildIndex(this.buLoad, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.rb_LoadALLFiles, 0);
            this.Controls.SetChildIndex(this.rb_LoadSelected, 0);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

    
    /// <summary>
    /// Subclass whose only change is the window title and its own designer container.
    /// </summary>
    public class EgPaleo : EgPaleoLoader
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Runs after the base constructor, so this title replaces the base form's "EgPaleo".
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "Eg Paleo Loader";
        }


        public EgPaleo()
        {
            InitializeComponent();
        }
    }
}
