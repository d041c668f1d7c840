/*
 * Holds a request's raw text and any error, and deserializes that text as JSON through an
 * IJsonApi. Before deserializing, JsonDeserialize has GuardForGoogleError probe the text for two
 * Google error shapes and throw a GoogleException on a match. Other failures, including an
 * Exception already stored here, surface as a DeserializeException carrying the target type and
 * the text.
 */
using System;
using System.IO;
using System.Text;
using EvvoMex.Core;
using EvvoMex.Google;
using EvvoMex.Google.Proxies;
using EvvoMex.Web;

namespace EvvoMex.Logic
{
    public class HtmlResult
    {
        IJsonApi _jsonApi;

        public Exception Exception { get; set; }
        public String Html { get; set; }
        public int ResultCode { get; set; }

        public static IJsonApi DefaultJsonApi { get; set; }

        public HtmlResult()
        {
            // DefaultJsonApi is read once here, so changing it later does not affect existing
            // instances.
            _jsonApi = DefaultJsonApi;
        }

        public HtmlResult(IJsonApi jsonApi)
        {
            _jsonApi = jsonApi;
        }

        public T JsonDeserialize<T>()
        {
            if (_jsonApi == null)
            {
                throw new Exception("Json API not set");
            }

            // A stored request error is reported as a DeserializeException before any parsing is
            // tried.
            if (Exception != null)
                throw new DeserializeException(Exception.Message, Exception, typeof(T), Html);

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // This UTF-16 stream feeds only the Google error probe; the result itself is
                    // read from the Html string.
                    UnicodeEncoding enc = new UnicodeEncoding();
                    byte[] bytes = enc.GetBytes(Html);
                    ms.Write(bytes, 0, bytes.Length);
                    ms.Seek(0, SeekOrigin.Begin);
                    GuardForGoogleError(ms, typeof(T));
                    return _jsonApi.Deserialize<T>(Html);
                }
            }
            catch (GoogleException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DeserializeException(e.Message, e, typeof(T), Html);
            }
        }

        private void GuardForGoogleError(MemoryStream ms, Type attemptedType)
        {
            Exception theException = null;

            // Each probe rewinds first, because the previous read leaves the position advanced.
            ms.Seek(0, SeekOrigin.Begin);
            try
            {
                GoogleErrorRoot error = _jsonApi.Deserialize<GoogleErrorRoot>(ms);
                if (error.error != null)
                {
                    theException = new GoogleException(error.error);
                }
            }
            catch(Exception e)
            {
                //normal
            }

            ms.Seek(0, SeekOrigin.Begin);
            try
            {
                GoogleSimpleError error = _jsonApi.Deserialize<GoogleSimpleError>(ms);
                // If both shapes match, this simple error replaces the one found above.
                if (error.error != null)
                {
                    theException = new GoogleException(error);
                }
            }
            catch (Exception e)
            {
                //normal
            }

            ms.Seek(0, SeekOrigin.Begin);

            if (theException != null)
            {
                throw theException;
            }
        }
    }
}
