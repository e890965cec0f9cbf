/*
 * Collects every character a font maps to a glyph into SymbolList as strings. Setting Font to a
 * different name that exists clears the list and refills it from the first typeface of that WPF
 * font family. An unknown name throws ArgumentException and leaves the previous font in place. The
 * static Extract builds a throwaway extractor and returns its list.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace DYMO.Common
{
    public class FontSymbolExtractor
    {
        string font;
        const string DefaultFont = "Calibri";

        ObservableCollection<String> _symbols = new ObservableCollection<String>();

        /// <summary>
        /// The font field starts null, so any non-null name here triggers extraction, and a missing
        /// font makes construction throw.
        /// </summary>
        public FontSymbolExtractor(string font = DefaultFont)
        {
            this.Font = font;
        }

        public string Font
        {
            get { return font; }

            set
            {
                // Assigning the current name again does not re-extract the symbols.
                if (value != font)
                {
                    if (FontUtils.DoesFontExist(value))
                    {
                        font = value;
                        Extract();
                    }
                    else
                    {
                        throw FontException(value);
                    }
                }
            }
        }

        public ObservableCollection<string> SymbolList
        {
            get { return _symbols; }

            // After replacement, later extractions clear and fill the new collection.
            set { _symbols = value; }
        }

        private ArgumentException FontException(string font)
        {
            return new ArgumentException("The Font \"" + font + "\" does not exist.");
        }

        public static ObservableCollection<String> Extract(string font)
        {
            var extractor = new FontSymbolExtractor(font);
            return extractor.SymbolList;
        }

        private void Extract()
        {
            this.SymbolList.Clear();

            //Throws an exception if the target font does not exist.
            FontFamily fontFamily = FontUtils.GetMediaFontFamily(this.Font);

            if (fontFamily == null)
            {
                throw FontException(font);
            }

            FamilyTypefaceCollection faces = fontFamily.FamilyTypefaces;

            if (faces.Count > 0)
            {
                // Only the first listed face is read, so characters found only in other weights or
                // styles are not collected.
                FamilyTypeface charSetFamily = faces[0];

                var fontTypeFace = new Typeface(fontFamily, charSetFamily.Style, charSetFamily.Weight, charSetFamily.Stretch);

                ExtractSymbolsFromTypeface(fontTypeFace);
            }
        }

        private void ExtractSymbolsFromTypeface(Typeface typeface)
        {
            GlyphTypeface glyphFace;
            // If no glyph typeface is available, the list stays empty and no error is raised.
            if (typeface.TryGetGlyphTypeface(out glyphFace))
            {
                foreach (int unicodeVal in glyphFace.CharacterToGlyphMap.Keys)
                {
                    // Code points above U+FFFF come back as two-char surrogate pair strings.
                    string symbolString = char.ConvertFromUtf32(unicodeVal);

                    if (!string.IsNullOrEmpty(symbolString))
                    {
                        SymbolList.Add(symbolString);
                    }
                }
            }
        }
    }
}
