using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Runtime.TS;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
    /// <summary>
    /// The objects of a 500TS label that data is mapped to, by the names its mappings target: its
    /// text and, when it has one, its barcode.
    /// </summary>
    public class TsLabelMappedObjectsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var label = value as TsLabel;
            if (label == null)
                return null;
            var objects = new List<LabelObject> { new TextObject(TsLabel.TextObjectName) };
            if (label.Barcode != null)
                objects.Add(new BarcodeObject(TsLabel.BarcodeObjectName, TsLabel.ToCalrorexBarcodeType(label.Barcode.Type), label.Barcode.Data));
            return objects;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
