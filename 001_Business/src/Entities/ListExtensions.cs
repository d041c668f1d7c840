/*
 * Dump puts a newline after every item, so two items give two lines with a trailing newline, and
 * an empty list yields an empty string.
 */
using System;
using System.Collections.Generic;

namespace Business.Entities
{
    public static class ListExtensions
    {
        public static string Dump(this List<string> list)
        {
            string result = "";
            foreach (string item in list)
                result += item + Environment.NewLine;
            return result;
        }
    }
}
