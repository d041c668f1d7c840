using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace Business.Entities
{
    /// <summary>
    /// One cookie as received in a Set-Cookie header. A null Domain or Path matches any host or
    /// path.
    /// </summary>
    [Serializable]
    public class Cookie
    {
        public string Name;
        public string Value;
        public string Domain;
        public string Path;

        public bool MatchesUrl(Uri uri)
        {
            string domain = Domain == null ? null : Domain.TrimStart('.').ToLowerInvariant();
            string host = uri.Host.ToLowerInvariant();
            bool domainOk = string.IsNullOrEmpty(domain) || host == domain || host.EndsWith("." + domain);
            return domainOk && (string.IsNullOrEmpty(Path) || uri.AbsolutePath.StartsWith(Path));
        }
    }

    /// <summary>
    /// The cookies kept between requests of the login and the old Tasks protocol. Set-Cookie
    /// headers are parsed here, since the requests don't use a CookieContainer.
    /// </summary>
    [Serializable]
    public class CookieCollection : List<Cookie>
    {
        /// <summary>
        /// The value of a Cookie header for the given URL: name=value pairs separated by "; ".
        /// </summary>
        public string ToStringFor(string url)
        {
            Uri uri = new Uri(url);
            List<string> pairs = new List<string>();
            foreach (Cookie c in this)
            {
                if (c.MatchesUrl(uri))
                {
                    pairs.Add(c.Name + "=" + c.Value);
                }
            }
            return string.Join("; ", pairs.ToArray());
        }

        /// <summary>
        /// Reads the Set-Cookie headers of the response into this collection. A cookie replaces one
        /// of the same name, domain and path; an expired or emptied cookie removes it. Returns the
        /// cookies that the response set.
        /// </summary>
        public CookieCollection SetCookiesFiltered(WebResponse response)
        {
            CookieCollection received = new CookieCollection();
            string[] values = response.Headers.GetValues("Set-Cookie");
            if (values == null)
            {
                return received;
            }

            // The values may come split at the commas inside an Expires date, so they are joined
            // and split again only where a comma starts a new name=value pair.
            foreach (string header in Regex.Split(string.Join(",", values), @",(?=\s*[^;,=\s]+=)"))
            {
                string[] parts = header.Split(';');
                int eq = parts[0].IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }

                Cookie cookie = new Cookie { Name = parts[0].Substring(0, eq).Trim(), Value = parts[0].Substring(eq + 1).Trim(), Domain = response.ResponseUri.Host, Path = "/" };
                bool expired = cookie.Value.Length == 0;
                for (int i = 1; i < parts.Length; i++)
                {
                    string[] attr = parts[i].Split(new[] { '=' }, 2);
                    string key = attr[0].Trim().ToLowerInvariant();
                    string val = attr.Length > 1 ? attr[1].Trim() : "";
                    DateTime expires;
                    if (key == "domain" && val.Length > 0)
                        cookie.Domain = val;
                    else if (key == "path" && val.Length > 0)
                        cookie.Path = val;
                    else if (key == "max-age" && val.StartsWith("-") || key == "max-age" && val == "0")
                        expired = true;
                    else if (key == "expires" && DateTime.TryParse(val, out expires) && expires.ToUniversalTime() < DateTime.UtcNow)
                        expired = true;
                }

                RemoveAll(c => c.Name == cookie.Name && string.Equals(c.Domain, cookie.Domain, StringComparison.OrdinalIgnoreCase) && c.Path == cookie.Path);
                if (!expired)
                {
                    Add(cookie);
                    received.Add(cookie);
                }
            }
            return received;
        }

        public CookieCollection CloneShallow()
        {
            CookieCollection clone = new CookieCollection();
            clone.AddRange(this);
            return clone;
        }
    }
}
