using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace EgDbMgrCommon
{
    /// <summary>
    /// Field parsing and the loader's config file: CFG_Filename, beside the exe, holds plain
    /// KEY=VALUE lines for the last good login and the last-used data folder per load type.
    /// </summary>
    public class cUtility
    {
        public string CFG_Filename;

        private string CFG_Path
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CFG_Filename); }
        }

        public string GetToday()
        {
            return DateTime.Now.ToString("yyyyMMdd");
        }

        public string GetConfigValue(string strKey)
        {
            if (!File.Exists(CFG_Path)) return "";

            foreach (string strLine in File.ReadAllLines(CFG_Path))
            {
                if (strLine.StartsWith(strKey + "="))
                    return strLine.Substring(strKey.Length + 1);
            }
            return "";
        }

        public void SetConfigValue(string strKey, string strValue)
        {
            List<string> lines = new List<string>();
            if (File.Exists(CFG_Path))
                lines = File.ReadAllLines(CFG_Path).Where(l => !l.StartsWith(strKey + "=")).ToList();

            lines.Add(strKey + "=" + strValue);
            File.WriteAllLines(CFG_Path, lines);
        }

        public string Get_MRU_DataSource(string strLoadType)
        {
            return GetConfigValue(strLoadType + "_MRU_FOLDER");
        }

        public void Set_MRU_DataSource(string strLoadType, string strFolder)
        {
            SetConfigValue(strLoadType + "_MRU_FOLDER", strFolder);
        }

        /// <summary>
        /// Strips spaces and double quotes from both ends of a field.
        /// </summary>
        public string TrimString(string strValue)
        {
            return strValue.Trim(' ', '"');
        }

        /// <summary>
        /// A field that is not a whole number gives 0.
        /// </summary>
        public int GetIntegerFromString(string strValue)
        {
            int iValue;
            int.TryParse(TrimString(strValue), NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue);
            return iValue;
        }

        /// <summary>
        /// A field that is not a number gives 0.
        /// </summary>
        public float GetFloatFromString(string strValue)
        {
            float fValue;
            float.TryParse(TrimString(strValue), NumberStyles.Float, CultureInfo.InvariantCulture, out fValue);
            return fValue;
        }
    }
}
