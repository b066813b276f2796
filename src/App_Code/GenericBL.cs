/*
 * Application-wide helpers: ErrorLog appends exception entries to App_Data/Error.log,
 * GenericConfigManager reads an appSettings flag, and MsgManager maps message codes to text from
 * App_Data/Messages.txt.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace FT.GenericBL
{
    public class ErrorLog
    {
        public static void WriteLog(string strPage, string strMethod, bool blnStackTrace, Exception ex)
        {
            // Creates the file if absent; with the flag on, ex.ToString() adds the exception type
            // and stack trace, so one entry can span several lines.
            File.AppendAllText(HttpContext.Current.Server.MapPath("~/App_Data/Error.log"),
                DateTime.Now + " " + strPage + " " + strMethod + ": " + (blnStackTrace ? ex.ToString() : ex.Message) + Environment.NewLine);
        }
    }

    public class GenericConfigManager
    {
        /// <summary>
        /// Only the exact lowercase string "true" enables it; a missing key or "True" gives false.
        /// </summary>
        public static bool EXCEPTION_STACKTRACE_STATUS => ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"] == "true";
    }

    public class MsgManager
    {
        public static string GetMsgCodeValue(string strCode)
        {
            foreach (string strLine in File.ReadAllLines(HttpContext.Current.Server.MapPath("~/App_Data/Messages.txt")))
            {
                // The "=" in the prefix keeps code "PR2" from matching a line "PR20=x"; the first
                // matching line wins, and an unmatched code is returned as it is.
                if (strLine.StartsWith(strCode + "="))
                {
                    return strLine.Substring(strCode.Length + 1);
                }
            }
            return strCode;
        }
    }
}
