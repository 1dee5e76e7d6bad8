using System;
using System.Collections.Generic;
using System.Data.Common;
using Oracle.ManagedDataAccess.Client;

namespace EgDbMgrCommon
{
    /// <summary>
    /// The loader's Oracle connection and the statements it runs. A failing statement is written
    /// with its error to LOG_FILE and reported by the return value, never thrown at the form.
    /// </summary>
    public class cDbOracle
    {
        public cEgLog LOG_FILE;
        private OracleConnection m_Connection;

        /// <summary>
        /// Opens a connection to strDB (EZConnect, host:port/service). On failure the connection
        /// held so far stays and false is returned.
        /// </summary>
        public bool Connect(string strDB, string strUser, string strPassword)
        {
            try
            {
                OracleConnection connection = new OracleConnection("Data Source=" + strDB + ";User Id=" + strUser + ";Password=" + strPassword);
                connection.Open();
                if (m_Connection != null) m_Connection.Dispose();
                m_Connection = connection;
                return true;
            }
            catch (Exception ex)
            {
                LogError("connect to " + strDB + " as " + strUser, ex);
                return false;
            }
        }

        private void LogError(string strWhat, Exception ex)
        {
            if (LOG_FILE != null)
                LOG_FILE.LogMsg("Failed: " + strWhat + " - " + ex.Message);
        }

        /// <summary>
        /// Runs strSQL through action, binding strValue to :val when given; onError comes back
        /// when the statement fails.
        /// </summary>
        private T Execute<T>(string strSQL, Func<OracleCommand, T> action, T onError, string strValue = null)
        {
            try
            {
                using (OracleCommand command = new OracleCommand(strSQL, m_Connection))
                {
                    if (strValue != null) command.Parameters.Add("val", strValue);
                    return action(command);
                }
            }
            catch (Exception ex)
            {
                LogError(strSQL, ex);
                return onError;
            }
        }

        public bool DoExecuteNonQuery(string strSQL)
        {
            return Execute(strSQL, c => { c.ExecuteNonQuery(); return true; }, false);
        }

        private object GetScalar(string strSQL)
        {
            object value = Execute(strSQL, c => c.ExecuteScalar(), null);
            return value is DBNull ? null : value;
        }

        public bool IsStringItemExisted(string strField, string strValue, string strDataset, string strTable)
        {
            string strSQL = "select count(*) from " + strDataset + strTable + " where " + strField + " = :val";
            return Execute(strSQL, c => Convert.ToInt32(c.ExecuteScalar()) > 0, false, strValue);
        }

        /// <summary>
        /// Reads strField of the first row of strTable that strWhere selects; false when there is
        /// none.
        /// </summary>
        public bool GetIntItem(string strField, string strTable, string strWhere, ref int iValue)
        {
            object value = GetScalar("select " + strField + " from " + strTable + strWhere);
            if (value == null) return false;
            iValue = Convert.ToInt32(value);
            return true;
        }

        public bool GetStringItem(string strField, string strTable, string strWhere, ref string strValue)
        {
            object value = GetScalar("select " + strField + " from " + strTable + strWhere);
            if (value == null) return false;
            strValue = value.ToString();
            return true;
        }

        /// <summary>
        /// The highest REFNUM in strTable, "0" when it has no rows.
        /// </summary>
        public string GetMaxRefnum(string strTable)
        {
            object value = GetScalar("select max(REFNUM) from " + strTable);
            return value == null ? "0" : Convert.ToInt32(value).ToString();
        }

        /// <summary>
        /// The datasets that have a _WTOP_CNTL table.
        /// </summary>
        public List<string> GetDatasets()
        {
            return Execute("select table_name from user_tables where table_name like '%_WTOP_CNTL'", c =>
            {
                List<string> datasets = new List<string>();
                using (DbDataReader reader = c.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string strTable = reader.GetString(0);
                        datasets.Add(strTable.Substring(0, strTable.Length - "_WTOP_CNTL".Length));
                    }
                }
                return datasets;
            }, new List<string>());
        }

        public void Drop_PaleoTOPS_Dataset(string strDataset)
        {
            DoExecuteNonQuery("drop table " + strDataset + "_WTOP_CNTL");
            DoExecuteNonQuery("drop table " + strDataset + "_WTOP_DATA");
        }

        /// <summary>
        /// Creates the dataset's control and data tables; true when both were made.
        /// </summary>
        public bool Create_PaleoTOPS_Dataset(string strDataset)
        {
            bool bCntl = DoExecuteNonQuery("create table " + strDataset + "_WTOP_CNTL (REFNUM INTEGER, WELL_ID VARCHAR(40), FILE_ID VARCHAR(40), " +
                "ENTRY_DATE DATE, REVISION_DATE DATE, LAST_REV_BY VARCHAR(20), DEPTH_UNIT CHAR(1), ACT CHAR(1))");
            bool bData = DoExecuteNonQuery("create table " + strDataset + "_WTOP_DATA (REFNUM INTEGER, NAME VARCHAR(100), ECOZONE VARCHAR(100), " +
                "TOP_MDEPTH INTEGER, TOP_TIME FLOAT, COMM VARCHAR(100), COMPANY_SOURCE VARCHAR(20), TYPE VARCHAR(3))");
            return bCntl && bData;
        }
    }
}
