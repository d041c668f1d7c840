using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Web;
using Business.Entities;

namespace Business.Logic
{
    public static class StringUtil
    {
        /// <summary>
        /// True for the Guid.ToString() form used for temporary ids; false for null.
        /// </summary>
        public static bool IsGuid(string s)
        {
            Guid g;
            return s != null && Guid.TryParseExact(s, "D", out g);
        }

        /// <summary>
        /// Encodes the JSON request for the form body of the old Tasks protocol.
        /// </summary>
        public static string GoogleEncode(string s)
        {
            return UrlEncode(s);
        }

        public static string UrlEncode(string s)
        {
            return HttpUtility.UrlEncode(s, Encoding.UTF8);
        }

        private static string[] SplitCategories(string categories)
        {
            if (categories == null)
                return new string[0];
            return categories.Split(';', ',').Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();
        }

        /// <summary>
        /// The list an Outlook task belongs to: the first category that starts with the prefix, or
        /// else the first category; the default list when there is none.
        /// </summary>
        public static string GetPrimaryCategory(string categories, char? prefix)
        {
            string[] cats = SplitCategories(categories);
            string cat = prefix == null ? null : cats.FirstOrDefault(c => c[0] == prefix.Value);
            return cat ?? cats.FirstOrDefault() ?? TaskList.DefaultListName;
        }

        /// <summary>
        /// The single synced list name when the task has it among its categories, else its first
        /// category (the default list when there is none).
        /// </summary>
        public static string GetSingleCategory(string categories, string name)
        {
            string[] cats = SplitCategories(categories);
            if (cats.Length == 0 || cats.Any(c => TaskList.ListNameEquals(name, c)))
                return cats.Length == 0 ? TaskList.DefaultListName : name;
            return cats[0];
        }

        /// <summary>
        /// First broken validation rule of a CSLA object, or null when it has none.
        /// </summary>
        public static string GetFirstErrorFromCslaObj(object o)
        {
            IDataErrorInfo info = o as IDataErrorInfo;
            if (info == null || string.IsNullOrEmpty(info.Error))
                return null;
            return info.Error.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[0];
        }

        public static bool TryParseInt(string s, ref int result)
        {
            int value;
            if (!int.TryParse(s, out value))
                return false;
            result = value;
            return true;
        }
    }
}
