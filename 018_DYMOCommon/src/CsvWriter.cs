/*
 * Writes rows of text as delimited lines, quoting every field. Each Write call starts a row, and a
 * line break goes before every row but the first, so the output has no trailing break.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace DYMO.Common
{
    public sealed class CsvWriter : IDisposable
    {
        public CsvWriter(string path, bool append, Encoding encoding, char separator)
        {
            _writer = new StreamWriter(path, append, encoding);
            _separator = separator;
        }

        public CsvWriter(Stream stream, Encoding encoding, char separator)
        {
            _writer = new StreamWriter(stream, encoding);
            _separator = separator;
        }


        public void Dispose()
        {
            _writer.Dispose();
        }

        private void WriteNewLine()
        {
            if (!_isFirstLine)
                _writer.WriteLine();

            _isFirstLine = false;
        }

        /// <summary>
        /// Writes a row that holds one quoted field.
        /// </summary>
        public void Write(string str)
        {
            WriteNewLine();

            _writer.Write(QuoteString(str));
        }

        public void Write(string[] strs)
        {
            WriteNewLine();

            var l = strs.Length;
            var sep = Separator;

            // Separators go only between fields, so an empty array or list still starts an empty
            // row.
            for (var k = 0; k < l; ++k)
            {
                _writer.Write(QuoteString(strs[k]));

                if (k < l - 1)
                    _writer.Write(sep);
            }
        }

        public void Write(List<string> ss)
        {
            WriteNewLine();

            var sep = Separator;
            var l = ss.Count;

            for (var k = 0; k < l; ++k)
            {
                _writer.Write(QuoteString(ss[k]));
                if (k < l - 1)
                    _writer.Write(sep);
            }
        }

        /// <summary>
        /// A separator of '\0' means the first character of the current culture's list separator,
        /// or a comma when the culture gives none; this is looked up again for each row.
        /// </summary>
        private char Separator
        {
            get
            {
                var separator = _separator;
                if (_separator == '\0')
                {
                    var ci = CultureInfo.CurrentCulture;
                    var csl = ci.TextInfo.ListSeparator;

                    separator = CsvReaderDefaultSeparator;

                    if (!String.IsNullOrEmpty(csl))
                        separator = csl[0];
                }
                return separator;
            }
        }

        /// <summary>
        /// Every field is wrapped in quotes and inner quotes are doubled, so a"b becomes "a""b",
        /// which CsvReader's quote parsing turns back into a"b.
        /// </summary>
        private static string QuoteString(IEnumerable<char> s)
        {
            var res = _quoteChar.ToString();
            foreach (var ch in s)
            {
                if (ch == _quoteChar)
                    res += _quoteChar.ToString() + _quoteChar.ToString();
                else
                    res += ch;
            }
            res += _quoteChar;
            return res;
        }

        private bool _isFirstLine = true;

        private readonly StreamWriter _writer;
        private readonly char _separator;
        private const char _quoteChar = '"';
        private const char CsvReaderDefaultSeparator = ',';
    }
}
