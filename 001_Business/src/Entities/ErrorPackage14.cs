/*
 * Gathers the diagnostics for an error report and turns them into an XML string: the output log,
 * the assembly version, the exception message and stack trace, and a list of HTTP logs. The
 * constructor calls Reset first, so HttpLogs exists before any log is added.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Business.Entities
{
    [Serializable]
    public class ErrorPackage14
    {
        public string OutputLog;
        public string Version;
        public List<HttpLog> HttpLogs;
        public string ExceptionStackTrace;
        public string ExceptionMessage;

        public void SetException(Exception ex)
        {
            this.ExceptionStackTrace = ex.StackTrace;
            this.ExceptionMessage = ex.Message;
        }

        public int LastCheckPoint = -1;

        public ErrorPackage14()
        {
            Reset();

            // Versie info
            try
            {
                // The placeholder is assigned first so that it remains if reading the version
                // throws.
                Version = "N/A (100)";
                Version = Context.GetAssemblyVersion();
            }
            catch (Exception)
            {
            }
        }

        public string SerializeToString()
        {
            StringBuilder sb = new StringBuilder();
            using (StringWriter s = new System.IO.StringWriter(sb))
            {
                // Serializing by GetType() rather than by a fixed type lets a derived class
                // include its own public fields.
                XmlSerializer ser = new XmlSerializer(GetType());
                ser.Serialize(s, this);
                s.Close();
            }
            return sb.ToString();
        }

        internal void Reset()
        {
            this.LastCheckPoint = -1;
            // A new list is created rather than the old one cleared, so a list obtained earlier
            // keeps its entries.
            this.HttpLogs = new List<HttpLog>();
        }

        public void AddHttpLog(HttpLog log)
        {
            HttpLogs.Add(log);
        }

        public HttpLog AddNewHttpLog(string url, int checkPoint)
        {
            HttpLog old = new HttpLog(url, checkPoint);
            HttpLogs.Add(old);
            return old;
        }

        public HttpLog AddNewHttpLog(string url, CookieCollection cookiesIn, int checkPoint)
        {
            HttpLog old = new HttpLog(url, checkPoint);
            old.CookiesIn = cookiesIn.CloneShallow();
            HttpLogs.Add(old);
            return old;
        }
    }
}
