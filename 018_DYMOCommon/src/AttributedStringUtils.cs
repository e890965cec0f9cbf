/*
 * Converts attributed text between horizontal lines and a vertical layout that holds one character
 * per line, keeping each run's attributes. SeparateToLines splits the text at CR, LF or CRLF and
 * pairs each line with the attributes found at its break. Verticalize and UnVerticalize walk those
 * pairs and rebuild the text in a mutable string, reusing the break attributes for the newlines
 * they insert. IsVerticalized decides whether Verticalize has anything to do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DYMO.Common
{
    public static class AttributedStringUtils
    {
        /// <summary>
        /// Each yielded pair holds a line without its break and the attributes at the break
        /// character. The last line has no break, so it takes the attributes of the final
        /// character. Empty text yields nothing, while text that ends in a break yields a trailing
        /// empty line.
        /// </summary>
        public static IEnumerable<Pair<IAttributedString<T>, T>> SeparateToLines<T>(IAttributedString<T> attrStr)
        {
            var str = attrStr.String;
            var len = str.Length;

            if (len == 0)
                yield break;

            var firstIdx = 0;
            for (var i = 0; i < len; i++)
            {
                var ch = str[i];

                if (ch == '\r' || ch == '\n')
                {
                    yield return new Pair<IAttributedString<T>, T>
                    (
                        new AttributedString<T>(attrStr.GetElementsByRange(new Range(firstIdx, i - firstIdx))),
                        attrStr.GetAttributesAtIndex(i).First);

                    // A CR followed by LF counts as one break; skipping the LF here keeps it from
                    // producing an extra empty line.
                    if (ch == '\r' && i + 1 < len)
                    {
                        if (str[i + 1] == '\n')
                            i++;
                    }

                    firstIdx = i + 1;
                }
            }

            yield return new Pair<IAttributedString<T>, T>
            (
                new AttributedString<T>(attrStr.GetElementsByRange(new Range(firstIdx, len - firstIdx))),
                attrStr.GetAttributesAtIndex(len - 1).First);
        }

        public static bool IsVerticalized<T>(IAttributedString<T> text)
        {
            return IsVerticalized(text.String);
        }

        /// <summary>
        /// True when no line is longer than one character, so empty text and text made only of
        /// blank lines also count.
        /// </summary>
        public static bool IsVerticalized(string text)
        {
            return !Tools.SeparateStringToLines(text).Exists(l => l.Length > 1);
        }

        public static IAttributedString<T> UnVerticalize<T>(IAttributedString<T> text)
        {
            var prevLine = default(Pair<IAttributedString<T>, T>);
            var dest = new MutableAttributedString<T>();

            foreach (var line in SeparateToLines(text))
            {
                // A break is kept only after a line whose length is not 1, so single-character
                // lines are joined: "a\nb\nc" becomes "abc", while a line such as "ab" keeps the
                // break that follows it.
                if (prevLine != null && prevLine.First.Length != 1)
                    dest.Append("\n", prevLine.Second);

                dest.Append(line.First);

                prevLine = line;
            }

            return new AttributedString<T>(dest);
        }

        public static IAttributedString<T> Verticalize<T>(IAttributedString<T> text)
        {
            // Text that is already vertical comes back as the same instance.
            if (IsVerticalized(text))
                return text;

            var prevLine = default(Pair<IAttributedString<T>, T>);
            var dest = new MutableAttributedString<T>();

            foreach (var line in SeparateToLines(text))
            {
                if (prevLine != null)
                    dest.Append("\n", prevLine.Second);

                if (!line.First.IsEmpty)
                {
                    if (line.First.Length == 1)
                    {
                        dest.Append(line.First);
                    }
                    else
                    {
                        // Each element is a run with one set of attributes. Runs are split
                        // character by character, and a newline carrying the previous run's
                        // attributes joins them, so runs "ab" and "cd" on one line become
                        // "a\nb\nc\nd".
                        AttributedStringElement<T> prevAttrrStringElement = null;
                        foreach (var attrrStringElement in line.First)
                        {
                            if (prevAttrrStringElement != null)
                                dest.Append("\n", prevAttrrStringElement.Attributes);

                            var sb = new StringBuilder();
                            bool firstCh = true;
                            string s = attrrStringElement.String;
                            for (int l = 0; l < s.Length; l++)
                            {
                                char ch = s[l];
                                if (!firstCh)
                                    sb.Append("\n");

                                sb.Append(ch.ToString());

                                firstCh = false;
                            }
                            dest.Append(sb.ToString(), attrrStringElement.Attributes);
                            prevAttrrStringElement = attrrStringElement;
                        }
                    }
                }

                prevLine = line;
            }

            // An empty last line gets one more break appended, carrying that line's break
            // attributes.
            if (prevLine != null && prevLine.First.IsEmpty)
                dest.Append("\n", prevLine.Second);

            return new AttributedString<T>(dest);
        }
    }
}
