/*
 * Caches SkiaSharp typefaces by family name, then by style, creating each with
 * SKTypeface.FromFamilyName on first request and returning that instance afterwards. The export
 * attribute registers it as a singleton, so all callers share one cache.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Objects;
using SkiaSharp;
using System;
using System.Collections.Generic;

namespace DYMO.LabelAPI.Windows
{
    [DYMOExport(typeof(ISKTypefaceProvider), singleton: true)]
    public class WindowsSKTypefaceProvider : ISKTypefaceProvider
    {

        private object _typefaceLock = new object();

        /// <summary>
        /// Entries are never removed, so the cache grows with each distinct name and style pair.
        /// </summary>
        private Dictionary<string, Dictionary<SKFontStyle, SKTypeface>> _cachedTypefaces = new Dictionary<string, Dictionary<SKFontStyle, SKTypeface>>();

        public SKTypeface GetTypeface(string name, SKFontStyle style)
        {
            // A single lock guards both dictionary levels and the final read, since Dictionary does
            // not support reads or writes while another thread writes.
            lock (_typefaceLock)
            {
                try
                {
                    // An empty inner dictionary is added first, so later styles of the same family
                    // reuse it.
                    if (!_cachedTypefaces.ContainsKey(name))
                    {
                        _cachedTypefaces.Add(name, new Dictionary<SKFontStyle, SKTypeface>());
                    }

                    if (!_cachedTypefaces[name].ContainsKey(style))
                    {
                        _cachedTypefaces[name].Add(style, SKTypeface.FromFamilyName(name, style));
                    }
                }
                catch (OutOfMemoryException ooMemEx)
                {
                    DYMOLog.Error(ooMemEx);
                }

                // Repeated calls with the same name and style return the same object.
                return _cachedTypefaces[name][style];
            }
        }
    }
}
