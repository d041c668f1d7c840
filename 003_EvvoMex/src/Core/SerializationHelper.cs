/*
 * Strips null-valued properties out of a JSON string using plain text replacement.
 */
using System;
using System.Text.RegularExpressions;

namespace EvvoMex.Core
{
    public class SerializationHelper
    {
        public static String RemoveNullsFromJsonString(String text)
        {
            System.String REGEX_EXP_KEYVALUE = "\"[A-Za-z0-9_]+\":null,?";
            String ret = Regex.Replace(text, REGEX_EXP_KEYVALUE, string.Empty);
            // A removed last pair leaves a dangling comma: {"a":1,"b":null} becomes {"a":1,} and
            // then {"a":1}.
            ret = ret.Replace(",}", "}");
            return ret;
        }
    }
}
