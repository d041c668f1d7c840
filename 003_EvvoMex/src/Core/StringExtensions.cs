/*
 * Extension that joins a list of strings with commas and no spaces.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EvvoMex.Core
{
    public static class StringExtensions
    {
        //taken from here: http://stackoverflow.com/questions/3260975/how-do-i-join-using-linq
        public static String ToCommaSeparatedString(this IList<String> list)
        {
            // An empty list returns an empty string instead of reaching list[Count - 1] below.
            if (list.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder buf = new StringBuilder();
            // The loop stops one short so the last item gets no trailing comma: ["a","b","c"]
            // gives "a,b,c", and a single item skips the loop.
            for (int i = 0; i < list.Count - 1; i++)
            {
                buf.Append(list[i]);
                buf.Append(",");
            }
            buf.Append(list[list.Count - 1]);
            return buf.ToString();
        }
    }
}
