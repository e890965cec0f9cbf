using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common.Interfaces;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    /// <summary>
    /// helper class to retrieve a list of enum values
    /// </summary>
    public class DefaultEnumValues<T> : IDefaultItems where T : struct
    {
        public IEnumerable<object> GetDefaultItems()
        {
            return Enum.GetValues(typeof(T)).OfType<object>();
        }
    }

    /// <summary>
    /// helper class to retrieve a list of enum values, excluding QrCodes
    /// </summary>
    public class BarcodeEnumValues<T> : IDefaultItems where T : struct
    {
        public IEnumerable<object> GetDefaultItems()
        {
            // Each value is cast to EBarcodeType, so T must be that enum or the cast throws.
            return Enum.GetValues(typeof(T)).OfType<object>().Where(u => (EBarcodeType)u != EBarcodeType.QRCode);
        }
    }

    /// <summary>
    /// helper class to retrieve the default fonts for stencil model
    /// </summary>
    public class DefaultFonts : IDefaultItems
    {
        public IEnumerable<object> GetDefaultItems()
        {
            var fontList = new List<CrossPlatform.Common.FontPair>();
            foreach (var item in CrossPlatform.Common.DYMOSystemFonts.Instance.FontFamilies)
            {
                fontList.Add(new CrossPlatform.Common.FontPair(item.Key, item.Value.IsCustomFont));
            }

            // Font pairs sorted by name.
            return fontList.OrderBy(p => p.FontName).ToList();
        }
    }

    /// <summary>
    /// helper class to retrieve the default brush list
    /// </summary>
    public class DefaultBrushes : IDefaultItems
    {
        public IEnumerable<object> GetDefaultItems()
        {
            var greyList = new List<IDYMOBrush>();
            // Transparent comes first, followed by eleven greys.
            greyList.Add(Brushes.Transparent);
            // Intensity runs from 1.0 down to 0.0 in tenths, so it goes from white to black.
            for (var i = 10; i >= 0; i--)
            {
                var intensity = i / 10.0f;
                // The first argument is alpha, fully opaque.
                var color = new DYMOColor(1f, intensity, intensity, intensity);
                greyList.Add(new DYMOSolidColorBrush(color));
            }

            return greyList.OfType<object>();
        }
    }
}
