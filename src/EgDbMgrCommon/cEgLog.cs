using System;
using System.IO;

namespace EgDbMgrCommon
{
    /// <summary>
    /// One log file: LogMsg appends a time-stamped line while Diagnostics is on. The worker thread
    /// and the form write to the same logs, so each line is written under a lock.
    /// </summary>
    public class cEgLog
    {
        public bool Diagnostics;
        private readonly string m_strFilename;

        public cEgLog(string strFilename)
        {
            m_strFilename = strFilename;
        }

        public void LogMsg(string strMsg)
        {
            if (!Diagnostics) return;

            lock (this)
            {
                File.AppendAllText(m_strFilename, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + strMsg + Environment.NewLine);
            }
        }
    }
}
