using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Resources;
using DYMO.Common.Resources;
using System.IO;

namespace DYMO.Common
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Maps each label color to a resource key for its localized name; keys are colors, so two
        /// schemes sharing a color must not both be added.
        /// </summary>
        static Dictionary<Color, String> _colorDict = new Dictionary<Color, String>();
        static ResourceManager _resourceManager = new ResourceManager(typeof(DYMO.Common.Resources.DYMOCommonResources));

        /// <summary>
        /// Add throws on a duplicate key, so only one entry per distinct Color value may appear
        /// here.
        /// </summary>
        static ExtensionMethods()
        {
            _colorDict.Add(LabelColors.BlackOnWhite.ForegroundColor, "Black");
            _colorDict.Add(LabelColors.BlackOnWhite.BackgroundColor, "White");
            _colorDict.Add(LabelColors.BlackOnGray.BackgroundColor, "Gray");
            _colorDict.Add(LabelColors.BlackOnOrange.BackgroundColor, "Orange");
            _colorDict.Add(LabelColors.BlackOnYellow.BackgroundColor, "Yellow");
            _colorDict.Add(LabelColors.WhiteOnRed.BackgroundColor, "Red");
            _colorDict.Add(LabelColors.WhiteOnBlue.BackgroundColor, "Blue");
            _colorDict.Add(LabelColors.WhiteOnBrown.BackgroundColor, "Brown");
            _colorDict.Add(LabelColors.WhiteOnGreen.BackgroundColor, "Green");
            _colorDict.Add(LabelColors.WhiteOnPurple.BackgroundColor, "Purple");
            _colorDict.Add(Colors.Transparent, "Clear");
        }

        /// <summary>
        /// Colors not in the table, including any near match, fall back to the default color name.
        /// </summary>
        public static String GetLocalizedColorName(this Color color)
        {
            String localizedColorName = DYMOCommonResources.DefaultColor;

            if (_colorDict.ContainsKey(color))
            {
                string resourceKey = _colorDict[color];
                localizedColorName = _resourceManager.GetString(resourceKey);
            }

            return localizedColorName;
        }

        /// <summary>
        /// Tries to open an existing file for read and write; an IOException such as a sharing
        /// violation counts as in use. A missing file counts as not in use.
        /// </summary>
        public static bool IsFileInUse(this String filePath)
        {
            bool fileInUse = false;
            if (File.Exists(filePath))
            {
                FileStream fs = null;
                try
                {
                    fs = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite);
                    // Disposing the reader also closes the stream, which releases the handle at
                    // once.
                    using (StreamReader reader = new StreamReader(fs))
                    {
                    }
                }
                catch (IOException)
                {
                    fileInUse = true;
                }
            }

            return fileInUse;
        }

        /// <summary>
        /// Returns the index of the first item in a collection that meets some criteria, or -1 if there is no match
        /// </summary>
        /// <typeparam name="T">The type of the collection items</typeparam>
        /// <param name="items">The collection of items</param>
        /// <param name="predicate">Used to test for matching items</param>
        /// <returns>The index of the matching item, or -1 if there is no match</returns>
        public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            if (items == null) throw new ArgumentNullException(DYMO.Common.Tools.GetMemberName(() => items));
            if (predicate == null) throw new ArgumentNullException(DYMO.Common.Tools.GetMemberName(() => predicate));

            var retVal = 0;
            foreach (var item in items)
            {
                if (predicate(item))
                    return retVal;
                retVal++;
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of a value in an IEnumerable matched using object equality
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            // Uses the default equality comparer, so null items can be matched.
            return items.FindIndex(i => EqualityComparer<T>.Default.Equals(i, item));
        }
    }
}
