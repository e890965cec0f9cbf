using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Windows.Data;
using System.Windows.Media;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Index 0 puts a font in the "all fonts" group, and any other index puts it in the recent
    /// group.
    /// </summary>
    public class RecentlyUsedFontGroupConverter : IValueConverter
    {
        public static RecentlyUsedFontGroupConverter Default = new RecentlyUsedFontGroupConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (((FontFamilyInfo) value).RecentlyUsedIndex == 0)
            {
                return Strings.AppFonts_AllFonts;
            }
            return Strings.AppFonts_RecentFonts;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// Immutable; changing a font's recent position creates a new instance.
    /// </summary>
    public class FontFamilyInfo
    {
        /// <summary>
        /// Used in place of symbol fonts wherever their names are drawn in the UI.
        /// </summary>
        private static readonly FontFamily _symbolUIFontFamily = new FontFamily("Arial");
        private readonly FontFamily _fontFamily;
        private readonly bool _isSymbolFont;
        private readonly int _recentlyUsedIndex;
        private readonly string _sampleText;

        public FontFamily FontFamily
        {
            get { return _fontFamily; }
        }

        /// <summary>
        /// Is the "Symbol" or "Wingdings" font?
        /// </summary>
        public bool IsSymbolFont
        {
            get { return _isSymbolFont; }
        }

        /// <summary>
        /// Get 0 if it is part of the "All fonts" group; otherwise an integer number indicating the position with in the "Recent Fonts" group
        /// </summary>
        public int RecentlyUsedIndex
        {
            get { return _recentlyUsedIndex; }
        }

        public string SampleText
        {
            get { return _sampleText; }
        }

        public string FontName
        {
            get
            {
                // Uses the family name for the current UI culture and falls back to Source when
                // there is none.
                var xmlLanguage = System.Windows.Markup.XmlLanguage.GetLanguage(Thread.CurrentThread.CurrentUICulture.Name);
                string name = _fontFamily.FamilyNames.ContainsKey(xmlLanguage) ? _fontFamily.FamilyNames[xmlLanguage] : string.Empty;
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
                return _fontFamily.Source;
            }
        }

        /// <summary>
        /// Return the font family that can be used within the UI (Symbol and Wingdings can't be used in the UI)
        /// </summary>
        public FontFamily UIFontFamily
        {
            get { return (_isSymbolFont) ? _symbolUIFontFamily : _fontFamily; }
        }

        /// <summary>
        /// Crreate a font info specifying that the font is or not symbol
        /// </summary>
        /// <param name="fontFamily"></param>
        /// <param name="isSymbolFont"></param>
        /// <param name="recentlyUsedIndex"></param>
        public FontFamilyInfo(FontFamily fontFamily, bool isSymbolFont, int recentlyUsedIndex, string sampleText)
        {
            _fontFamily = fontFamily;
            _recentlyUsedIndex = recentlyUsedIndex;
            _isSymbolFont = isSymbolFont;
            _sampleText = sampleText;
        }

        /// <summary>
        /// Create a font info based on an existing instance
        /// </summary>
        /// <param name="fontInfo"></param>
        internal FontFamilyInfo(FontFamilyInfo fontInfo, int recentlyUsedIndex)
        {
            _fontFamily = fontInfo._fontFamily;
            _isSymbolFont = fontInfo._isSymbolFont;
            _recentlyUsedIndex = recentlyUsedIndex;
            _sampleText = fontInfo._sampleText;
        }
    }

    /// <summary>
    /// _fonts holds all system fonts with index 0, followed by the recent section, whose indexes
    /// grow towards the end with the newest last. Recent entries are copies, so a family can appear
    /// twice.
    /// </summary>
    public class AppFonts
    {
        private readonly ObservableCollection<FontFamilyInfo> _fonts;
        /// <summary>
        /// Starts at 1 because 0 means "not recent", and it only ever increases.
        /// </summary>
        private int _lastRecentlyUsedIndex = 1;
        private int _maxRecentlyUsedCount = 7;

        public ObservableCollection<FontFamilyInfo> AllFonts
        {
            get { return _fonts; }
        }

        /// <summary>
        /// Walks back through the recent section only. Reaching the first index-0 entry means the
        /// font is not recent, so a copy is appended. A font already newest returns null and
        /// nothing changes. Example: recent [A(3), B(4)] with A added gives [B(4), A(5)] and
        /// returns A(5). Matching is by FontFamily reference, so callers must pass instances from
        /// this list. Null input or an empty list returns null.
        /// </summary>
        public FontFamilyInfo AddToRecent(FontFamilyInfo fontInfo)
        {
            FontFamilyInfo addedFont = null;
            if (fontInfo == null)
            {
                return addedFont;
            }
            //find the font in the whole collection
            for (int i = _fonts.Count - 1; i >= 0; i--)
            {
                FontFamilyInfo info = _fonts[i];
                if (info.RecentlyUsedIndex == 0)
                {
                    //As all the "recently used" fonts are stored after all the other fonts
                    //we may not find the font we're lokking for.
                    //In this case we have to copy the font into the "Recently used part" of the collection
                    addedFont = new FontFamilyInfo(fontInfo, _lastRecentlyUsedIndex++);
                    // Evicts before adding so the section never exceeds MaxRecentlyUsedCount. At 7
                    // entries, the oldest is removed.
                    if (RecentlyUsedCount >= MaxRecentlyUsedCount)
                    {
                        RemoveLeastRecentlyUsed();
                    }
                    _fonts.Add(addedFont);
                    break;
                }
                if (ReferenceEquals(info.FontFamily, fontInfo.FontFamily))
                {
                    //the font has been found: move it at the end of the array (link it so to say)
                    if (info.RecentlyUsedIndex != _lastRecentlyUsedIndex - 1)
                    {
                        //the font is already part of the "Recently used" group
                        addedFont = new FontFamilyInfo(info, _lastRecentlyUsedIndex++);
                        _fonts.RemoveAt(i);
                        _fonts.Add(addedFont);
                    }
                    //we don't need to add it to the MRU or link it again!
                    break;
                }
            }
            return addedFont;
        }

        /// <summary>
        /// Searches from the end, so a recent copy is returned ahead of the system entry. Returns
        /// null when the reference is not in the list.
        /// </summary>
        public FontFamilyInfo GetFontInfoForFamily(FontFamily fontFamily)
        {
			for (int i = _fonts.Count - 1; i >= 0; i--)
			{
				FontFamilyInfo info = _fonts[i];
				if (ReferenceEquals(info.FontFamily, fontFamily))
				{
					return info;
				}
			}
			return null;
        }

        /// <summary>
        /// The entry right after the last index-0 entry is the oldest recent one.
        /// </summary>
        private void RemoveLeastRecentlyUsed()
        {
            for (int i = _fonts.Count - 1; i >= 0; i--)
            {
                if (_fonts[i].RecentlyUsedIndex == 0)
                {
                    //if no recently used font follows there is nothing to remove
                    if (i + 1 < _fonts.Count)
                    {
						_fonts.RemoveAt(i + 1);
						return;
                    }
                    break;
                }
            }
        }

        public int MaxRecentlyUsedCount
        {
            get { return _maxRecentlyUsedCount; }
            set { _maxRecentlyUsedCount = value; }
        }

        /// <summary>
        /// Counts the trailing entries whose index is not 0.
        /// </summary>
        private int RecentlyUsedCount
        {
            get
            {
                var count = 0;
                for (int i = _fonts.Count - 1; i >= 0; i--)
                {
                    if (_fonts[i].RecentlyUsedIndex == 0)
                    {
                        break;
                    }
                    count++;
                }
                return count;
            }
        }

        public AppFonts()
        {
            _fonts = new ObservableCollection<FontFamilyInfo>(LoadSystemFonts());
        }

        /// <summary>
        /// Load all of the available fonts in the Fonts folder
        /// </summary>
        internal static List<FontFamilyInfo> LoadSystemFonts()
        {
            var fonts = new List<FontFamilyInfo>();

            foreach (FontFamily fontFamily in Fonts.SystemFontFamilies)
            {
                try
                {
                    FamilyTypefaceCollection familyTypefaces = fontFamily.FamilyTypefaces;

                    // Only the first typeface is checked. Fonts without a glyph typeface are
                    // skipped, and a failing font is logged and skipped without stopping the load.
                    if (familyTypefaces.Count > 0)
                    {
                        FamilyTypeface familyTypeface = familyTypefaces[0];
                        var typeface = new Typeface(fontFamily, familyTypeface.Style, familyTypeface.Weight, familyTypeface.Stretch);
                        if (typeface.TryGetGlyphTypeface(out GlyphTypeface glyphTypeface))
                        {
                            fonts.Add(CreateSystemFontInfo(fontFamily, glyphTypeface));
                        }
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceWarning("Unable to load font {0}: {1}", fontFamily, DYMO.CALROREX.Runtime.ExceptionUtils.GetExceptionTraceInfo(e));
                }
            }
            return fonts;
        }

        private static FontFamilyInfo CreateSystemFontInfo(FontFamily fontFamily, GlyphTypeface glyphTypeface)
        {
            string text = glyphTypeface.SampleTexts[System.Globalization.CultureInfo.CurrentUICulture];
            // Only symbol fonts get the fixed sample; other fonts keep whatever the culture lookup
            // gave.
            if (string.IsNullOrEmpty(text) && glyphTypeface.Symbol)
            {
                text = " Aa Bb Cc";
            }
            return new FontFamilyInfo(fontFamily, glyphTypeface.Symbol, 0, text);
        }
    }
}
