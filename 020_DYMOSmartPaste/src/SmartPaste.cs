/*
 * Turns pasted, file or string text into a list of label strings and exposes that list to COM
 * clients. ReadFromClipboard, ReadFromFile and ReadFromString each pass lines to SmartPasteParse,
 * which refills the one shared _parsedList and returns its count, or -1 on any exception.
 * GetLabelCount and GetLabel only read that list, so one of the Read calls must come first. If a
 * blank line sits between the first and last non-blank lines, each blank-separated block becomes
 * one label. Otherwise each row is split into fields, and the fields are joined with CRLF into one
 * label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DYMO.Common;

namespace DYMO.SmartPaste
{
    #region InterfaceDeclare
    [ComVisible(true), GuidAttribute("AA144B6D-8E12-4277-92B5-03BBBA510B7D")]
    public interface ISmartPaste
    {
        /// <summary>
        /// Fixed DispIds give late-bound COM clients stable member ids that do not depend on
        /// declaration order.
        /// </summary>
        [DispId(1)]
        int ReadFromClipboard();
        [DispId(2)]
        int ReadFromFile(string fileName);
        [DispId(3)]
        Int64 GetLabelCount();
        [DispId(4)]
        string GetLabel(Int64 index);
    }

    [ComVisible(true), GuidAttribute("54407C75-EBF2-46F3-BEEB-A9BF213369B7")]
    public interface ISmartPaste2 : ISmartPaste
    {
        /// <summary>
        /// Extends ISmartPaste, so a client holding ISmartPaste2 also reaches the four base
        /// members.
        /// </summary>
        [DispId(301)]
        int ReadFromString(string str);
    }
    #endregion

    [ComVisible(true), GuidAttribute("59A75135-A4ED-4da1-A877-569EB13CCD08")]
    public class SmartPaste : ISmartPaste2
    {
        #region Helper funtions
        public static string ctQuoteStr { get { return _ctQuoteStr; } }
        /// <summary>
        /// After an item is split and unquoted, every occurrence of this placeholder becomes a
        /// literal double quote character.
        /// </summary>
        private static string _ctQuoteStr = @"<&double_quote;>";
        private static string _defaultDelimiter = new string('\t', 1);
        /// <summary>
        /// Matches the shortest single- or double-quoted span; a quote with no closing partner
        /// matches nothing and stays in place.
        /// </summary>
        private static Regex _quotedStringRegex = new Regex("'[^']*?'|\"[^\"]*?\"", RegexOptions.Compiled);

        private string GetDelimiter(string line)
        {
            // Remove All quoted strings - the result should contain the separator 
            string lineWithoutquoted = _quotedStringRegex.Replace(line, String.Empty);
            // Tab is chosen only when a tab lies outside quotes: for "a<tab>b",c the quoted part
            // is removed, leaving ",c", so the culture's list separator is used instead (for
            // example a comma in en-US).
            if (!lineWithoutquoted.Contains(_defaultDelimiter))
            {
                return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            }
            return _defaultDelimiter;
        }


        private List<string> SplitItems(string srcString, string delimiter)
        {
            Regex quotedString = new Regex(string.Format("([\"']).*?\\1", Regex.Escape(delimiter)));
            // Delimiters inside quoted spans are masked as NUL so the split below does not cut
            // through them.
            string replaced = quotedString.Replace(srcString, m => m.Value.Replace(delimiter, "\0"));

            // Example with ",": "Smith, John",Boston masks to "Smith\0 John",Boston, splits into
            // two parts, restores the comma and unquotes to Smith, John and Boston. Empty parts
            // between adjacent delimiters are dropped.
            return replaced.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => UnquoteString(s.Replace("\0", delimiter).Trim()).Replace(ctQuoteStr, @"""")).ToList();
        }

        private List<string> SplitLines(string srcString)
        {
            // Empty entries are removed here, so only a line of spaces or tabs, trimmed to empty,
            // survives as a blank line for the mode check in SmartPasteParse.
            String[] slist = srcString.Split(new Char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            return slist.Select(s => s.Trim()).ToList();
        }

        private static String UnquoteString(String src)
        {
            // Null, whitespace-only and one-character inputs come back unchanged, so a lone quote
            // is never stripped.
            if (string.IsNullOrWhiteSpace(src) || src.Length < 2)
            {
                return src;
            }

            // Only a matching pair is stripped, and only one character from each end: 'ab' gives
            // ab, while 'ab" stays as it is.
            if ((src.StartsWith("\"") && src.EndsWith("\"")) || (src.StartsWith("'") && src.EndsWith("'")))
            {
                return src.Substring(1, src.Length - 2);
            }
            return src;
        }
        #endregion

        #region SmartPaste funcctions
        /// <summary>
        /// Holds the labels from the most recent Read call; each Read clears and refills it.
        /// </summary>
        private List<string> _parsedList = new List<string>();
        private void SmartPasteParse(string srcString, List<string> parsedStringList)
        {
            SmartPasteParse(SplitLines(srcString), parsedStringList);
        }

        private void SmartPasteParse(List<string> srcStringList, List<string> parsedStringList)
        {
            // A null output list makes the call do nothing; a null source leaves the output list
            // cleared and empty.
            if (parsedStringList != null)
            {
                parsedStringList.Clear();
            }
            else
            {
                return;
            }
            if (srcStringList == null)
            {
                return;
            }

            // With an empty list, startLine is 0 and endLine is -1, so no loop below runs; with
            // all lines blank, startLine passes endLine, with the same result.
            int startLine = 0;
            for (; startLine < srcStringList.Count; startLine++)
            {
                if (!String.IsNullOrEmpty(srcStringList[startLine].Trim()))
                {
                    break;
                }
            }

            int endLine = srcStringList.Count - 1;
            for (; endLine > 0; endLine--)
            {
                if (!String.IsNullOrEmpty(srcStringList[endLine].Trim()))
                {
                    break;
                }
            }


            // Check whether present fields/columns are formatted as fields/columns (not single column in lines).

            bool multilineFields = false;
            // One blank line anywhere inside the range switches the whole input to block mode.
            for (int lineIndex = startLine; lineIndex <= endLine; lineIndex++)
            {
                if (String.IsNullOrEmpty(srcStringList[lineIndex].Trim()))
                {
                    multilineFields = true;
                    break;
                }
            }

            if (multilineFields)
            {
                // The source is extracted as multiline merged fields.
                String multilinevalue = String.Empty;
                for (int lineIndex = startLine; lineIndex <= endLine; lineIndex++)
                {
                    string trimmedLine = srcStringList[lineIndex].Trim();

                    if (!String.IsNullOrEmpty(trimmedLine))
                    {
                        // CRLF is added after every line except endLine, so for A, B, blank, C the
                        // labels are "A\r\nB\r\n" and "C".
                        if (lineIndex < endLine)
                        {
                            multilinevalue += trimmedLine + "\r\n";
                        }
                        else
                        {
                            multilinevalue += trimmedLine;
                        }
                    }
                    else
                    {
                        // ckears the value and start a new one
                        if (!String.IsNullOrEmpty(multilinevalue.Trim()))
                        {
                            parsedStringList.Add(multilinevalue);
                        }
                        multilinevalue = String.Empty;
                    }
                }
                // add the last multiline value.
                if (!String.IsNullOrEmpty(multilinevalue.Trim()))
                {
                    parsedStringList.Add(multilinevalue);
                }
            }
            else
            {
                // The source is extracted as row data - can contain any number of columns in each row.
                for (int lineIndex = startLine; lineIndex <= endLine; lineIndex++)
                {
                    String line = srcStringList[lineIndex];
                    // The delimiter is chosen again for each line, so tab rows and separator rows
                    // can be mixed.
                    String delimiter = GetDelimiter(line);
                    List<String> rowitems = SplitItems(line, delimiter);

                    string collectedValue = string.Empty;
                    int maxIndex = rowitems.Count - 1;
                    int rowColIndex = 0;
                    foreach (var item in rowitems)
                    {
                        string trimmmedItem = item.Trim();
                        if (!string.IsNullOrEmpty(trimmmedItem))
                        {
                            // Every item except the one at maxIndex gets a trailing CRLF: Name,
                            // Street, City give "Name\r\nStreet\r\nCity".
                            if (rowColIndex < maxIndex)
                            {
                                collectedValue += trimmmedItem + "\r\n";
                            }
                            else
                            {
                                collectedValue += trimmmedItem;
                            }
                        }
                        rowColIndex++;
                    }

                    if (!string.IsNullOrEmpty(collectedValue.Trim()))
                    {
                        parsedStringList.Add(collectedValue);
                    }
                }
            }
        }

        #endregion

        #region Public implmentation methods

        // Default constructor. COM clients require such constructor.
        public SmartPaste() { }

        public int ReadFromClipboard()
        {
            int ret = 0;
            try
            {
                // Clipboard access is inside the try, so any exception it raises becomes a return
                // value of -1.
                SmartPasteParse(Clipboard.GetText(), _parsedList);
                ret = _parsedList.Count;
            }
            catch
            {
                ret = -1;
            }
            return ret;
        }

        public int ReadFromFile(string fileName)
        {
            int ret = 0;
            try
            {
                // The list is cleared first, so a missing file returns 0 and leaves no earlier
                // labels behind.
                _parsedList.Clear();
                if (File.Exists(fileName))
                {
                    // ReadAllLines keeps empty lines, so a truly blank line in a file selects
                    // block mode. The encoding comes from Tools.AutoDetectEncoding, which is given
                    // Encoding.Default.
                    SmartPasteParse(new List<string>(File.ReadAllLines(fileName, Tools.AutoDetectEncoding(fileName, Encoding.Default))), _parsedList);
                }
                ret = _parsedList.Count;
            }
            catch
            {
                ret = -1;
            }
            return ret;
        }

        public Int64 GetLabelCount()
        {
            return _parsedList.Count;
        }

        public String GetLabel(Int64 index)
        {
            // An out-of-range index returns an empty string, not an exception. The cast to int is
            // within range because the index is below Count.
            if (index >= 0 && index < _parsedList.Count)
            {
                return _parsedList[(int)index];
            }
            return "";
        }

        public int ReadFromString(string str)
        {
            int ret = 0;
            try
            {
                // A null string makes SplitLines throw, which is caught and returned as -1.
                SmartPasteParse(str, _parsedList);
                ret = _parsedList.Count;
            }
            catch
            {
                ret = -1;
            }
            return ret;
        }
        #endregion
    }
}
