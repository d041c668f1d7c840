using System;
using System.Collections.Generic;
using System.Text;

namespace EvvoMex.Web
{
    /// <summary>
    /// An advanced URI, useful for generating request URIs
    /// </summary>
    public class AdvancedUri
    {
        string _baseUri;
        Dictionary<string, string> _queryParams;

        /// <summary>
        /// The base URI
        /// </summary>
        public string BaseUri { get { return _baseUri; } }

        /// <summary>
        /// The query parameters, editable
        /// </summary>
        public Dictionary<string, string> Parameters { get { return _queryParams; } }

        /// <summary>
        /// Create an instance given a base URI
        /// </summary>
        /// <param name="baseUri">base URI</param>
        public AdvancedUri(string baseUri)
        {
            _baseUri = baseUri;
            _queryParams = new Dictionary<string, string>();
        }

        /// <summary>
        /// Create an instance given a base URI
        /// </summary>
        /// <param name="baseUri">base URI</param>
        public AdvancedUri(Uri baseUri)
        {
            // Scheme, host, port and path are kept; any existing query of the given Uri is dropped.
            _baseUri = baseUri.GetLeftPart(UriPartial.Path);
            _queryParams = new Dictionary<string, string>();
        }

        /// <summary>
        /// Set (or replace) a query parameter
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value</param>
        public void SetQueryParam(String key, String value)
        {
            // Remove-then-Add replaces an existing key rather than throwing on a duplicate as Add
            // alone would.
            _queryParams.Remove(key);
            _queryParams.Add(key, value);
        }

        /// <summary>
        /// Convert into a string
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_baseUri);
            
            // The "?" is added only when there are parameters, so a bare base address stays
            // unchanged.
            if (_queryParams.Count > 0)
            {
                sb.Append("?");
            }

            AppendQueryParameters(sb);

            System.String s = sb.ToString();
            // Escaping is applied to the whole assembled string; keys and values are not encoded
            // separately, so "&" or "=" inside a value stay as separators.
            System.String escaped = Uri.EscapeUriString(s);
            return escaped;
        }

        public String GetGetString()
        {
            return ToString();
        }

        /// <summary>
        /// Builds the same "k=v&amp;k2=v2" text for a form body, without the base address, "?" or
        /// escaping.
        /// </summary>
        public String GetPostString()
        {
            StringBuilder sb = new StringBuilder();
            AppendQueryParameters(sb);

            System.String s = sb.ToString();
            return s;
        }

        private void AppendQueryParameters(StringBuilder sb)
        {
            int i = 0;
            // Parameter order follows the dictionary's enumeration order, which is not guaranteed
            // to match insertion order.
            foreach (String key in _queryParams.Keys)
            {
                String value = _queryParams[key];

                sb.Append(key + "=" + value);

                //append a separator as long as we're not on the last element
                if ( (++i) < _queryParams.Count)
                {
                    sb.Append("&");
                }
            }
        }
    }
}
