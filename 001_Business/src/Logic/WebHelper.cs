/*
 * Builds HttpWebRequest objects and sends them, returning the reply body as a string or, for JSON
 * posts, as a parsed object. Every request passes through SetupRequest, so the proxy, timeouts,
 * redirect handling and write buffering come from Context and the static flag. GetPostReqest
 * builds on GetGetRequest and writes the body before it returns, so callers only need to read the
 * response. JsonHttpPost turns any failure into an HttpQueryException that carries the URL, the
 * posted body and the HtmlResult filled in so far.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Business.Entities;
using EvvoMex.Core;
using EvvoMex.Google.Proxies;
using EvvoMex.Logic;
using EvvoMex.Web;
using CookieCollection = Business.Entities.CookieCollection;

namespace Business.Logic
{
    /// <summary>
    /// Plain HTTP requests with the application's proxy and timeouts. Redirects are never
    /// followed, since the login reads each 302 itself.
    /// </summary>
    public class WebHelper
    {
        /// <summary>
        /// Given to every request that SetupRequest prepares.
        /// </summary>
        public static bool AllowWriteStreamBuffering = true;

        /// <summary>
        /// Used only by JsonHttpPost, so that HtmlResult can parse the reply.
        /// </summary>
        private IJsonApi _jsonApi;

        public WebHelper(IJsonApi jsonApi)
        {
            _jsonApi = jsonApi;
        }

        public static void SetupRequest(HttpWebRequest request)
        {
            // With no proxy in Context, the request keeps the default proxy that WebRequest gave
            // it.
            if (Context.Proxy != null)
            {
                request.Proxy = Context.Proxy;
            }
            // Timeout bounds GetResponse and GetRequestStream; ReadWriteTimeout bounds each read
            // or write on the streams.
            request.Timeout = Context.HttpTimeout;
            request.ReadWriteTimeout = Context.HttpTimeout;
            request.AllowAutoRedirect = false;
            request.AllowWriteStreamBuffering = AllowWriteStreamBuffering;
        }

        public HttpWebRequest GetGetRequest(string url, WebHeaderCollection headers)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            SetupRequest(request);
            if (headers != null)
            {
                request.Headers.Add(headers);
            }
            return request;
        }

        /// <summary>
        /// A form POST with the body already written.
        /// </summary>
        public HttpWebRequest GetPostReqest(string url, string body, WebHeaderCollection headers)
        {
            HttpWebRequest request = GetGetRequest(url, headers);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // A null body is sent as an empty one, with ContentLength 0.
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
            // ContentLength must be set before GetRequestStream opens the stream.
            request.ContentLength = bytes.Length;
            // The stream is closed before returning, which ends the body; the caller then only
            // calls GetResponse.
            using (Stream s = request.GetRequestStream())
            {
                s.Write(bytes, 0, bytes.Length);
            }
            return request;
        }

        public string HttpGet(string url, CookieCollection cookies)
        {
            WebHeaderCollection headers = new WebHeaderCollection();
            // A null or empty collection sends no Cookie header at all.
            if (cookies != null && cookies.Count > 0)
            {
                headers.Set("Cookie", cookies.ToStringFor(url));
            }
            return ReadResponse(GetGetRequest(url, headers));
        }

        public string HttpPost(string url, string body, WebHeaderCollection headers)
        {
            return ReadResponse(GetPostReqest(url, body, headers));
        }

        /// <summary>
        /// Posts the form body and parses the JSON reply. A failure, or an error reply such as
        /// {"error":"invalid_grant"}, throws an HttpQueryException whose message is the error text.
        /// </summary>
        public T JsonHttpPost<T>(string url, string body, WebHeaderCollection headers = null)
        {
            // Created before the try so that every catch can attach what was read so far to the
            // exception.
            HtmlResult result = new HtmlResult(_jsonApi);
            try
            {
                HttpWebRequest request = GetPostReqest(url, body, headers);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Only a successful response gets here, because GetResponse throws a
                    // WebException for error statuses.
                    result.ResultCode = (int)response.StatusCode;
                    result.Html = ReadBody(response);
                }
                return result.JsonDeserialize<T>();
            }
            catch (WebException e)
            {
                // With no response, the failure happened before any reply arrived, for example a
                // timeout or a refused connection, so there is no body to read.
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response == null)
                {
                    result.Exception = e;
                    throw Fail(e.Message, e, url, body, result);
                }
                // An error status still carries a body; it is read so that the server's error text
                // can be used.
                result.ResultCode = (int)response.StatusCode;
                result.Html = ReadBody(response);
                // The body is parsed as a GoogleSimpleError only for the effect of that parse. A
                // GoogleException thrown there supplies the message of the HttpQueryException. Any
                // other parse failure is ignored, and the WebException's message is used instead.
                try
                {
                    result.JsonDeserialize<GoogleSimpleError>();
                }
                catch (EvvoMex.Google.GoogleException ge)
                {
                    throw Fail(ge.Message, ge, url, body, result);
                }
                catch (Exception)
                {
                }
                result.Exception = e;
                throw Fail(e.Message, e, url, body, result);
            }
            catch (HttpQueryException)
            {
                // An HttpQueryException thrown by a call inside the try passes on unchanged
                // instead of being wrapped again by the catch below.
                throw;
            }
            catch (Exception e)
            {
                // Keeps an exception already stored on the result; otherwise records this one.
                result.Exception = result.Exception ?? e;
                throw Fail(e.Message, e, url, body, result);
            }
        }

        /// <summary>
        /// The status code is copied from the result, so it is the last one read before the
        /// failure.
        /// </summary>
        private static HttpQueryException Fail(string message, Exception inner, string url, string body, HtmlResult result)
        {
            return new HttpQueryException(message, inner) { Uri = url, PostData = body, Result = result, ResultCode = result.ResultCode };
        }

        private static string ReadResponse(HttpWebRequest request)
        {
            using (WebResponse response = request.GetResponse())
            {
                return ReadBody(response);
            }
        }

        private static string ReadBody(WebResponse response)
        {
            // The body is decoded as UTF-8 regardless of the charset in the response headers.
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
