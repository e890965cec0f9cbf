/*
 * Reads delimited text into rows of string fields. A constructor fixes the source and the
 * separator, and Read or Read2 loads the remaining text in one go. Parse picks a separator if none
 * was given, skips leading blanks and hands off to a lazy loop that emits a row at each line
 * break. Each helper takes the current index and returns the index after what it consumed, so the
 * loop threads one position through quoted fields, plain fields, separators and blank runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace DYMO.Common
{
    public sealed class CsvReader : IDisposable
    {
        /// <summary>
        /// A null encoding lets Tools.AutoDetectEncoding choose one, with Encoding.Default as its
        /// fallback; a separator of '\0' tells Parse to detect the separator.
        /// </summary>
        public CsvReader(string path, Encoding encoding, char separator)
        {
            if (encoding == null)
                encoding = Tools.AutoDetectEncoding(path, Encoding.Default);

            _streamReader = new StreamReader(path, encoding);
            _separator = separator;
        }

        public CsvReader(Stream stream, Encoding encoding, char separator)
        {
            if (encoding == null)
                encoding = Tools.AutoDetectEncoding(stream, Encoding.Default);

            _streamReader = new StreamReader(stream, encoding);
            _separator = separator;
        }

        public List<List<string>> Read()
        {
            var content = _streamReader.ReadToEnd();
            return new List<List<string>>(Parse(content));
        }

        public IEnumerable<List<string>> Read2()
        {
            var content = _streamReader.ReadToEnd();
            return Parse(content);
        }

        private IEnumerable<List<string>> Parse(string content)
        {
            var separator = _separator;
            if (separator == '\0')
                separator = GetSeparatorChar(content, _quoteChar);

            var delims = ParseGetDelims(separator);

            var l = content.Length;
            var i = 0;
            i = ParseSkipSpaces(content, i, l, delims);
            // Text made only of blanks gives no rows at all.
            if (i >= l) return new List<List<string>>();

            return ParseProcess(separator, content, _quoteChar, i, l, delims);
        }

        private static IEnumerable<List<string>> ParseProcess(char separator, string content, char quoteChar, int i, int l, string delims)
        {
            var currentLine = new List<string>();
            while (i < l)
            {
                var ch = content[i];

                // A break yields the current row even when it is empty, so a blank line becomes an
                // empty row. After the loop, the last row is yielded only when it holds a field.
                if (ch == '\r' || ch == '\n')
                {
                    yield return currentLine;

                    i = ParseProcessNewLine(content, i, l, ch, ref currentLine);
                    continue;
                }

                if (ch == quoteChar)
                {
                    i = ParseProcessQuote(content, quoteChar, i, currentLine);
                }
                else
                {
                    i = ParseProcessOtherChar(separator, content, i, l, currentLine);
                }

                // Blanks around a field and after a separator are dropped. A trailing separator
                // adds no empty field, so "a,\n" yields just ["a"]. By contrast, ",," yields two
                // empty fields, because a plain field stops at once on the separator.
                i = ParseSkipSpaces(content, i, l, delims);

                //Skip separator
                if (i < l && content[i] == separator)
                {
                    ++i;

                    i = ParseSkipSpaces(content, i, l, delims);
                }
            }

            if (currentLine.Count > 0)
                yield return currentLine;
        }

        /// <summary>
        /// A plain field runs until the separator or any control character, including CR, LF and
        /// tab; spaces inside the field or at its end stay in it.
        /// </summary>
        private static int ParseProcessOtherChar(char separator, string content, int i, int l, List<string> currentLine)
        {
            var start = i;
            while (i < l)
            {
                var cch = content[i];

                if (cch < ' ') break;

                if (cch == separator) break;


                ++i;
            }

            var str = content.Substring(start, i - start);

            currentLine.Add(str);
            return i;
        }

        private static int ParseProcessQuote(string content, char quoteChar, int i, List<string> currentLine)
        {
            var str = ExtractQuotedString(content, i, quoteChar);

            currentLine.Add(str);

            // Advance past the source text: each quote in the unescaped value stood for two
            // characters, plus the opening and closing quotes. For "a""b", the value a"b has
            // length 3 and holds one quote, so 3 + 1 + 2 = 6 characters are consumed.
            i += str.Length + GetCharCount(str, quoteChar) + 2;
            return i;
        }

        private static int ParseProcessNewLine(string content, int i, int l, char ch, ref List<string> currentLine)
        {
            currentLine = new List<string>();

            if (ch == '\r' && i + 1 < l)
            {
                if (content[i + 1] == '\n')
                    i += 2;
                else
                    ++i;
            }
            else
            {
                ++i;
            }
            return i;
        }

        private static int ParseSkipSpaces(string content, int i, int l, string delims)
        {
            while (i < l)
            {
                if (delims.IndexOf(content[i]) < 0) break;

                ++i;
            }
            return i;
        }

        private static string ParseGetDelims(char separator)
        {
            // Characters 0 to 32 are 33 values, and removing CR and LF leaves 31 slots. The
            // separator is dropped too when it falls in that range, so k can end below 31, for
            // example 30 for a tab separator.
            var delims = new char[' ' + 1 - 2];
            int k = 0;

            for (var i = '\0'; i <= ' '; ++i)
            {
                if (i == '\r' || i == '\n'
                    || i == separator) continue;

                delims[k++] = i;
            }

            return new string(delims, 0, k);
        }

        /// <summary>
        /// A tab found outside quoted text selects tab; otherwise the first character of the
        /// current culture's list separator is used, or a comma when that is empty.
        /// </summary>
        private static char GetSeparatorChar(string content, char quoteChar)
        {
            var i = 0;
            var l = content.Length;
            var defaultSeparator = '\t';
            while (i < l)
            {
                if (content[i] == defaultSeparator)
                    return defaultSeparator;

                if (content[i] == quoteChar)
                {
                    var str = ExtractQuotedString(content, i, quoteChar);

                    i += str.Length + GetCharCount(str, quoteChar) + 2;
                }
                else
                {
                    ++i;
                }
            }

            var ci = CultureInfo.CurrentCulture;
            var csl = ci.TextInfo.ListSeparator;
            var separator = ',';

            if (!String.IsNullOrEmpty(csl))
                separator = csl[0];

            return separator;
        }

        /// <summary>
        /// Returns the unescaped value of the quoted field at startIndex, turning each doubled
        /// quote into one. An unterminated quote returns everything to the end, and an index that
        /// is not at a quote gives an empty string.
        /// </summary>
        private static string ExtractQuotedString(string quotedString, int startIndex, char quoteChar)
        {
            var sb = new StringBuilder();
            var l = quotedString.Length;

            if (l == startIndex || quotedString[startIndex] != quoteChar) return "";

            var i = startIndex + 1;
            while (i < l)
            {
                if (quotedString[i] == quoteChar)
                {
                    if ((i + 1) == l) return sb.ToString();
                    if (quotedString[i + 1] != quoteChar) return sb.ToString();

                    i += 2;
                    sb.Append(quoteChar);
                }
                else
                {
                    sb.Append(quotedString[i]);
                    ++i;
                }
            }
            return sb.ToString();
        }

        private static int GetCharCount(IEnumerable<char> s, char ch)
        {
            var i = 0;
            foreach (var cch in s)
            {
                if (cch == ch)
                    ++i;
            }
            return i;
        }


        public void Dispose()
        {
            if (_streamReader != null) _streamReader.Dispose();
        }

        private readonly StreamReader _streamReader;
        private readonly char _separator;

        private const char _quoteChar = '"';
    }

}
