/*
 * Finds a longest common subsequence of two strings, or of two lists by first mapping each
 * distinct item to a character. LCS fills the dynamic programming table _c with the lengths for
 * every pair of prefixes. Backtrack then walks that table back from the full lengths and collects
 * every longest subsequence, memoizing each cell in _found. GetLCS must run LCS before Backtrack,
 * since Backtrack reads _c, and it returns the alphabetically smallest result so the choice among
 * ties is fixed.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Business.Logic.Algorithmic
{
    public class LongestCommonSubsequence
    {
        private int[,] _c;
        private SortedSet<string>[,] _found;

        public LongestCommonSubsequence()
        { }

        /// <summary>
        /// Example: ABC and ACB share AB and AC, both of length 2, and the sorted set gives AB.
        /// Strings with no common character, or an empty input, give the empty string.
        /// </summary>
        public string GetLCS(string s1, string s2)
        {
            _c = new int[s1.Length + 1, s2.Length + 1];      //the table of subresults
            this.LCS(s1, s2);                                //fill results table
            _found = new SortedSet<string>[s1.Length + 1, s2.Length + 1];
            // Backtracking collects every LCS, which can grow exponentially with input length; the
            // set of each cell is kept, so no cell is worked out twice.
            SortedSet<string> all = Backtrack(s1, s2,
                s1.Length, s2.Length);     //find all

            if (all.Count > 0)
                return all.Min;
            else
                return null;
        }

        /// <summary>
        /// Items get characters starting at 'A' and are compared through the dictionary's equality,
        /// then the string result is mapped back. Each item in the result is the instance first
        /// seen for its character.
        /// </summary>
        public List<T> GetLCS<T>(List<T> list1, List<T> list2)
        {
            var map = new Dictionary<T, char>();
            short counter = 65;
            var s1 = ObjToString(list1, map,  true, ref counter);
            // An item that repeats, within list1 too, keeps the char it got first.
            var s2 = ObjToString(list2, map,  false, ref counter);
            var revMap = FlipDictionary(map);
            var lcsString = GetLCS(s1, s2);
            var lcs = StringToObj(lcsString, revMap);
            return lcs;

        }

        /// <summary>
        /// Reuses the character of an item already in the map and otherwise takes the next one from
        /// counter. The caller shares counter and map across both lists, so a given item gets one
        /// character.
        /// </summary>
        internal string ObjToString<T>(List<T> list, Dictionary<T, char> map, bool allAreNew, ref short counter)
        {
            var builder = new StringBuilder();
            foreach (var t in list)
            {
                char c = ' ';
                if (map.ContainsKey(t))
                {
                    c = map[t];
                }
                else
                {
                    c = Convert.ToChar(counter++);
                    map.Add(t, c);
                }

                builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Every character must be in the map, which holds for GetLCS output because it contains
        /// only characters from the inputs.
        /// </summary>
        internal List<T> StringToObj<T>(string s, Dictionary<char, T> map)
        {
            var list = new List<T>();
            foreach (char c in s)
            {
                var t = map[c];
                list.Add(t);
            }
            return list;
        }

        /// <summary>
        /// Values must be distinct or Add throws; ObjToString gives each item its own character, so
        /// this holds for its maps.
        /// </summary>
        internal Dictionary<U, T> FlipDictionary<T, U>(Dictionary<T, U> dic)
        {
            var newDic = new Dictionary<U, T>();
            foreach (var key in dic.Keys)
            {
                newDic.Add(dic[key], key);
            }
            return newDic;
        }


        private static int max(int a, int b)
        { return a > b ? a : b; }

        /// <summary>
        /// _c[i, j] is the LCS length of the first i characters of s1 and the first j of s2. On a
        /// match it is one more than the diagonal cell; otherwise it is the larger of the cells
        /// above and to the left.
        /// </summary>
        private int LCS(string s1, string s2)
        {
            _c = new int[s1.Length + 1, s2.Length + 1];
            for (int i = 1; i <= s1.Length; i++)
                _c[i, 0] = 0;
            for (int j = 1; j <= s2.Length; j++)
                _c[0, j] = 0;
            for (int i = 1; i <= s1.Length; i++)
                for (int j = 1; j <= s2.Length; j++)
                    if (s1[i - 1] == s2[j - 1])
                        _c[i, j] = _c[i - 1, j - 1] + 1;
                    else
                        _c[i, j] = max(_c[i - 1, j], _c[i, j - 1]);

            return _c[s1.Length, s2.Length];
        }

        /// <summary>
        /// On a match, every subsequence from the diagonal is extended by that character. Otherwise
        /// the walk follows whichever neighbour has the longer length, and both on a tie, so all
        /// longest subsequences are gathered. Cached sets are returned as they are.
        /// </summary>
        private SortedSet<string> Backtrack(string s1, string s2, int i, int j)
        {
            if (i == 0 || j == 0)
                return new SortedSet<string> { "" };
            if (_found[i, j] != null)
                return _found[i, j];
            if (s1[i - 1] == s2[j - 1])
            {
                var c = new SortedSet<string>();
                var lcst = Backtrack(s1, s2, i - 1, j - 1);
                foreach (string str in lcst)
                    c.Add(str + s1[i - 1]);
                return _found[i, j] = c;
            }
            else
            {
                var c = new SortedSet<string>();
                if (_c[i - 1, j] >= _c[i, j - 1])
                {
                    var lcst = Backtrack(s1, s2, i - 1, j);
                    foreach (string s in lcst)
                        c.Add(s);
                }
                if (_c[i, j - 1] >= _c[i - 1, j])
                {
                    var lcst = Backtrack(s1, s2, i, j - 1);
                    foreach (string s in lcst)
                        c.Add(s);
                }
                return _found[i, j] = c;
            }
        }
    }
}
