using System;
using System.Net;

namespace Business.Entities
{
    /// <summary>
    /// One HTTP exchange of the login or the old Tasks protocol, kept in the error package. Only
    /// strings and cookie lists, so it serializes to XML.
    /// </summary>
    [Serializable]
    public class HttpLog
    {
        public string Url;
        public int CheckPoint;
        public string HeadersIn;
        public string HeadersOut;
        public string PostData;
        public string Html;
        public CookieCollection CookiesIn;
        public CookieCollection CookiesOut;

        public HttpLog()
        {
        }

        public HttpLog(string url, int checkPoint)
        {
            Url = url;
            CheckPoint = checkPoint;
        }

        public void SetHtml(string html)
        {
            Html = html;
        }

        public void SetPostData(string postData)
        {
            PostData = postData;
        }

        public void SetHeadersIn(HttpWebRequest request)
        {
            HeadersIn = request.Method + " " + request.RequestUri + "\r\n" + request.Headers;
        }

        public void SetHeadersOut(WebResponse response)
        {
            HttpWebResponse http = response as HttpWebResponse;
            HeadersOut = (http == null ? "" : (int)http.StatusCode + " " + http.StatusDescription + "\r\n") + response.Headers;
        }
    }
}
