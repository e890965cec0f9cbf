/*
 * Parses delimited text from a file or stream into rows of string values. A constructor opens a
 * StreamReader, sniffing the encoding from a byte-order mark when none is given. Read or Read2
 * then read the whole text and hand it to Parse. When the separator is zero, Parse picks tab if
 * one appears outside quotes, else the culture's list separator. It then skips leading whitespace
 * and lets ParseProcess walk the text character by character: quoted values unescape doubled
 * quotes, unquoted ones end at a control character or the separator, and each line break closes a
 * row.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;

namespace DYMO.LabelAPI
{
	internal sealed class CsvReader : IDisposable
	{
		private readonly StreamReader _streamReader;
		private readonly char _separator;

		/// <summary>
		/// A null encoding makes the constructor open the file once to read its byte-order mark,
		/// then the StreamReader opens it again.
		/// </summary>
		public CsvReader(string path, Encoding encoding, char separator)
		{
			if (encoding == null)
			{
				encoding = AutoDetectEncoding(path, Encoding.Default);
			}
			this._streamReader = new StreamReader(path, encoding);
			this._separator = separator;
		}


		/// <summary>
		/// With a null encoding the stream must support Seek, since detection reads up to ten bytes
		/// and rewinds them.
		/// </summary>
		public CsvReader(Stream stream, Encoding encoding, char separator)
		{
			if (encoding == null)
			{
				encoding = AutoDetectEncoding(stream, Encoding.Default);
			}
			this._streamReader = new StreamReader(stream, encoding);
			this._separator = separator;
		}

		/// <summary>
		/// Read all lines from csv file.
		/// </summary>
		/// <returns>Lists of CSV values</returns>
		public List<List<string>> Read()
		{
			string content = _streamReader.ReadToEnd();
			return new List<List<string>>(this.Parse(content));
		}

        /// <summary>
        /// Read copies every row into a list up front; Read2 reads the text at once but parses row
        /// by row only as the caller enumerates.
        /// </summary>
        public IEnumerable<List<string>> Read2()
        {
            string content = _streamReader.ReadToEnd();
            return Parse(content);
        }      

		private IEnumerable<List<string>> Parse(string content)
		{
			char separator = _separator;
			// A zero separator means one is chosen from the content.
			if (separator == 0)
			{
				separator = GetSeparatorChar(content, '"');
			}
			string delims = ParseGetDelims(separator);
			int l = content.Length;
			int i = 0;
			i = ParseSkipSpaces(content, i, l, delims);
			// Text that is empty or only whitespace gives no rows.
			if (i >= l)
			{
				return new List<List<string>>();
			}

			return ParseProcess(separator, content, '"', i, l, delims);

		}

		private static IEnumerable<List<string>> ParseProcess(char separator, string content, char quoteChar, int i, int l, string delims)
		{
			List<string> currentLine = new List<string>();
			while (i < l)
			{
				char ch = content[i];

				if (ch == '\r' || ch == '\n')
				{
					// The finished row is yielded before ParseProcessNewLine replaces currentLine
					// with a new list, so rows already handed out are never added to; a blank line
					// yields an empty list.
					yield return currentLine; // return the completed line
					i = ParseProcessNewLine(content, i, l, ch, ref currentLine);

				}
				else
				{
					if (ch == quoteChar)
					{
						i = ParseProcessQuote(content, quoteChar, i, currentLine);
					}
					else
					{
						i = ParseProcessOtherChar(separator, content, i, l, currentLine);
					}
					i = ParseSkipSpaces(content, i, l, delims);
					// One separator after a value is consumed together with the spaces around it.
					// Two separators in a row leave the next value empty, since
					// ParseProcessOtherChar then stops at once. A separator right before a line
					// break adds no trailing empty value.
					if (i < l && content[i] == separator)
					{
						i++;
						i = ParseSkipSpaces(content, i, l, delims);
					}
				}
			}
			//add last line
			if (currentLine.Count > 0)
			{
				// A final row is emitted only if it holds values, so a trailing line break adds no
				// empty row.
				yield return currentLine;
			}

		}

		private static int ParseProcessOtherChar(char separator, string content, int i, int l, List<string> currentLine)
		{
			int start = i;
			for (; i < l; i++)
			{
				// Any character below space, including tab, CR and LF, ends an unquoted value;
				// spaces stay part of it.
				if (content[i] < ' ' || content[i] == separator)
				{
					break;
				}
			}
			string value = content.Substring(start, i - start);
			currentLine.Add(value);
			return i;
		}

		private static int ParseProcessQuote(string content, char quoteChar, int i, List<string> currentLine)
		{
			string value = ExtractQuotedString(content, i, quoteChar);
			currentLine.Add(value);
			// The quoted text is longer than the unescaped value: each quote inside was doubled,
			// plus the two enclosing quotes. For "a""b" (6 characters) the value a"b gives 3 + 1 +
			// 2 = 6.
			i += value.Length + GetCharCount(value, quoteChar) + 2;
			return i;
		}

		private static int ParseProcessNewLine(string content, int i, int l, char ch, ref List<string> currentLine)
		{
			currentLine = new List<string>();
			// CR LF counts as one break; a lone CR or a lone LF counts as one too.
			if (ch == '\r' && i + 1 < l)
			{
				if (content[i + 1] == '\n')
					i += 2;
				else
					i += 1;
			}
			else
			{
				i += 1;
			}
			return i;
		}

		private static int ParseSkipSpaces(string content, int i, int l, string delims)
		{
			for (; i < l; i++)
			{
				if (delims.IndexOf(content[i]) < 0)
				{
					break;
				}
			}
			return i;
		}

		private static string ParseGetDelims(char separator)
		{
			// Codes 0 to 32 are control characters and space; dropping CR, LF and the separator
			// leaves at most 31. With a tab separator, the tab is therefore not skipped as
			// whitespace.
			char[] delims = new char[31];
			int count = 0;
			for (int j = 0; j < 33; j++)
			{
				char c = (char)j;
				if (c != '\r' && c != '\n' && c != separator)
				{
					delims[count++] = c;
				}
			}
			return new string(delims, 0, count);
		}

		private static char GetSeparatorChar(string content, char quoteChar)
		{
			int i = 0;
			int length = content.Length;
			char tab = '\t';
			while (i < length)
			{
				if (content[i] == tab)
				{
					return tab;
				}
				// Quoted text is stepped over whole, so a tab inside quotes does not choose the
				// separator.
				if (content[i] == quoteChar)
				{
					string quasQuotedString = ExtractQuotedString(content, i, quoteChar);
					i += quasQuotedString.Length + GetCharCount(quasQuotedString, quoteChar) + 2;
					continue;
				}
				i++;
			}
			// no tab found - use current culture's list separator
			string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
			char result = ',';
			if (!String.IsNullOrEmpty(listSeparator))
			{
				result = listSeparator[0];
			}

			return result;
		}

		private static string ExtractQuotedString(string quotedString, int startIndex, char quoteChar)
		{
			StringBuilder sb = new StringBuilder();
			int length = quotedString.Length;
			// Returns an empty string when startIndex is at the end or not on a quote.
			if (length == startIndex || quotedString[startIndex] != quoteChar)
			{
				return "";
			}
			int i = startIndex + 1;
			while (i < length)
			{
				if (quotedString[i] == quoteChar)
				{
					if (i + 1 == length)
					{
						return sb.ToString();
					}
					// A quote followed by another quote is an escaped literal quote; any other
					// quote closes the value. Without a closing quote the value runs to the end of
					// the text.
					if (quotedString[i + 1] != quoteChar)
					{
						return sb.ToString();
					}
					i += 2;
					sb.Append(quoteChar);
					continue;
				}
				sb.Append(quotedString[i]);
				i++;
			}
			return sb.ToString();
		}

		private static int GetCharCount(IEnumerable<char> s, char ch)
		{
			int count = 0;
			foreach (char c in s)
			{
				if (c == ch)
				{
					count++;
				}
			}
			return count;
		}


		/// <summary>
		/// Disposing the StreamReader also closes the stream given to the constructor.
		/// </summary>
		public void Dispose()
		{
			if (this._streamReader != null)
			{
				this._streamReader.Dispose();
			}

		}

		private static Encoding AutoDetectEncoding(string path, Encoding defaultEncoding)
		{
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				return AutoDetectEncoding(stream, defaultEncoding);
			}
		}

		private static Encoding AutoDetectEncoding(Stream stream, Encoding defaultEncoding)
		{
			byte[] fileContent = new byte[10];
			long lenth = stream.Read(fileContent, 0, 10);
			// Seeks back by the number of bytes actually read, so the StreamReader starts at the
			// mark.
			stream.Seek(-lenth, SeekOrigin.Current);

			// UTF-32 is checked first because its little-endian mark FF FE 00 00 starts with the
			// UTF-16 mark FF FE, which the loop could otherwise match first.
			byte[] preambule = Encoding.UTF32.GetPreamble();
			if (CompareArrays(fileContent, preambule, preambule.Length))
			{
				return Encoding.UTF32;
			}

			// The first registered encoding whose non-empty preamble matches wins; encodings
			// without a preamble never match, because CompareArrays rejects a zero length.
			foreach (var encod in Encoding.GetEncodings())
			{
				Encoding enc = Encoding.GetEncoding(encod.CodePage);
				preambule = enc.GetPreamble();
				if (CompareArrays(fileContent, preambule, preambule.Length))
				{
					return enc;
				}
			}

			return defaultEncoding;
		}

		private static bool CompareArrays(byte[] array1, byte[] array2, int length)
		{
			// Compares the first length bytes and fails if either array is shorter.
			if (length == 0 || array1 == null || array2 == null) { return false; }
			int l = array1.Length;
			int k = array2.Length;
			for (int i = 0; i < length; i++)
			{
				if (i >= l || i >= k) { return false; }
				if (array1[i] != array2[i]) { return false; }
			}
			return true;
		}
	}


}
