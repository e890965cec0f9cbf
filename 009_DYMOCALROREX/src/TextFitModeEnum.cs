/*
 * Builds a list pairing every TextFitMode value with its display name, for binding and for lookup
 * by mode. Names come from TextFitModeConverter.Default, so they reflect the Strings values at
 * construction time.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;

using DYMO.Common;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    public class TextFitModeEnum : IEnumerable
    {
        public static TextFitModeEnum Default = new TextFitModeEnum();
        
        private readonly ObservableCollection<TextFitModeInfo> _items;

        /// <summary>
        /// Code still holding the old Default keeps the old names; only code that reads Default
        /// after this call sees the rebuilt list.
        /// </summary>
        public static void Update()
        {
            Default = new TextFitModeEnum();
        }
        
        public TextFitModeEnum()
        {
            _items = new ObservableCollection<TextFitModeInfo>();
            foreach (TextFitMode fitMode in System.Enum.GetValues(typeof(TextFitMode)))
            {
                string fitModeName = TextFitModeConverter.Default.Convert(fitMode, null, null, CultureInfo.CurrentUICulture).ToString();
                _items.Add(new TextFitModeInfo(fitMode, fitModeName));
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public TextFitModeInfo this[TextFitMode fitMode]
        {
            get
            {
                return FP.Find<TextFitModeInfo>(_items, fi => fi.TextFitMode == fitMode).First;
            }
        }
    }
}
