using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DYMO.CrossPlatform.Common.Helpers
{
    /// <summary>
    /// Helper methods for strings.
    /// </summary>
    public static class StringHelpers
    {
        /// <summary>
        /// Method for removing whitespaces from a string.
        /// </summary>
        /// <param name="original">The original string</param>
        /// <returns>A new string with removed whitespaces</returns>
        public static string RemoveWhitespace(this string original)
        {
            // Only the space character is stripped; tabs, newlines and other whitespace stay.
            return original.RemoveCharacter(' ');
        }

        /// <summary>
        /// Remove special characters not allowed in NTFS.
        /// </summary>
        /// <param name="original">String which contains word</param>
        /// <returns>String without special characters</returns>
        public static string RemoveSpecialCharacters(this string original)
        {
            // A new list is built on every call; order does not matter because each character is
            // removed separately.
            List<char> removeChars = new List<char>();

            removeChars.Add(' ');
            removeChars.Add('!');
            removeChars.Add('@');
            removeChars.Add('#');
            removeChars.Add('$');
            removeChars.Add('%');
            removeChars.Add('&');
            removeChars.Add('*');
            removeChars.Add('(');
            removeChars.Add(')');
            removeChars.Add('[');
            removeChars.Add(']');
            removeChars.Add('{');
            removeChars.Add('}');
            removeChars.Add(';');
            removeChars.Add(':');
            removeChars.Add('"');
            removeChars.Add('\'');
            removeChars.Add('\\');
            removeChars.Add('|');
            removeChars.Add(',');
            removeChars.Add('<');
            removeChars.Add('.');
            removeChars.Add('>');
            removeChars.Add('/');
            removeChars.Add('?');
            removeChars.Add('-');
            removeChars.Add('€');

            var modified = original;
            foreach (var removeChar in removeChars)
            {
                // RemoveCharacter already strips every occurrence, so this loop runs at most once
                // for each character found.
                while (modified.IndexOf(removeChar) >= 0)
                {
                    modified = modified.RemoveCharacter(removeChar);
                }
            }

            return modified;
        }

        /// <summary>
        /// Method for removing a specific character from a string.
        /// </summary>
        /// <param name="original">The original string.</param>
        /// <param name="cRemove">The character to be removed.</param>
        /// <returns>A new string without the character.</returns>
        public static string RemoveCharacter(this string original, char cRemove)
        {
            string cleanString = original;
            // Each removal rebuilds the string, so a string with k matches costs about k passes
            // over its length.
            int index = cleanString.IndexOf(cRemove);
            while(index >= 0)
            {
                // Example: "a b c" with ' ' becomes "ab c" and then "abc".
                cleanString = cleanString.Substring(0, index) + cleanString.Substring(index + 1);
                index = cleanString.IndexOf(cRemove);
            }

            return cleanString;
        }

        /// <summary>
        /// Method for checking if a string is numeric.
        /// </summary>
        /// <param name="original">The original string.</param>
        /// <returns>True if numeric, otherwise false.</returns>
        public static bool IsNumeric(this string original)
        {
            bool retValue = true;

            // Only FormatException is caught, so a null input still throws, and an input too large
            // for float may throw too, depending on the runtime; parsing uses the current culture.
            try
            {
                float.Parse(original);
                retValue = true;
            }
            catch (FormatException)
            {
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Converts a given string into URL encoded string.
        /// </summary>
        /// <param name="original">String input</param>
        /// <returns>The converted string</returns>
        public static string UrlEncode(this string original)
        {
            // Reserved characters are percent-encoded, and spaces become '+'.
            return Uri.EscapeDataString(original).Replace("%20", "+");
        }

        /// <summary>
        /// Converts a string to a MemeryStream.
        /// </summary>
        /// <param name="s">String input</param>
        /// <returns>Converted stream</returns>
        public static Stream GenerateStream(this string s)
        {
            var stream = new MemoryStream();
            // The writer is not disposed, because disposing it would also close the returned
            // stream; the writer uses UTF-8 and writes no byte order mark.
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            // The stream is rewound so the caller reads from the first byte.
            stream.Position = 0;

            return stream;
        }

        /// <summary>
        /// Converts hex string input to string
        /// </summary>
        /// <param name="hexString">Hex encoded string input</param>
        /// <returns>Converted string</returns>
        public static string ConvertFromHex(string hexString)
        {
            string ascii = string.Empty;

            StringBuilder sb = new StringBuilder();

            // Each char comes from a pair of hex digits, and an odd final digit is ignored.
            // Example: "414" gives "A". A non-hex pair throws FormatException.
            for (int i = 0; i < hexString.Length - 1; i += 2)
            {
                // grap the hex character
                string hs = hexString.Substring(i, 2);

                sb.Append(Convert.ToChar(Convert.ToUInt32(hs, 16)));
            }

            ascii = sb.ToString();

            return ascii;
        }

        /// <summary>
        /// Converts to string from UTF-8 encoded byte array.
        /// </summary>
        /// <param name="buffer">Byte input</param>
        /// <returns>Converted string</returns>
        public static string ConvertFromHex(byte[] buffer)
        {
            // Despite the name, this decodes the bytes as UTF-8 and does no hex parsing.
            return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
        }
    }
}
