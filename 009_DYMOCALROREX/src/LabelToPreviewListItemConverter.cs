/*
 * Binding converter for preview list items. It takes a TemplateInfo, SavedLabelInfo or
 * PrintedLabelInfo and returns either the label object or a display string, depending on the
 * target type. Built-in template labels are localized in place the first time each instance is
 * converted, and a weak table records which ones are done. Target types other than Label and
 * string get null, and conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;

namespace DYMO.CALROREX
{
    public class LabelToPreviewListItemConverter : IValueConverter
    {
        /// <summary>
        /// Weak keys do not keep labels alive, and a reloaded label is a new instance, so it is
        /// localized again.
        /// </summary>
        private static readonly ConditionalWeakTable<DYMO.CALROREX.Runtime.Label, object> localizedLabels =
            new ConditionalWeakTable<DYMO.CALROREX.Runtime.Label, object>();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object val = null;
            TemplateInfo templateInfo = value as TemplateInfo;
            SavedLabelInfo savedLabelInfo = value as SavedLabelInfo;
            PrintedLabelInfo printedLabelInfo = value as PrintedLabelInfo;

            if (targetType == typeof(DYMO.CALROREX.Runtime.Label))
            {
                if (templateInfo != null)
                {
                    val = templateInfo.LabelTemplate;
                }
                else if (savedLabelInfo != null)
                {
                    val = savedLabelInfo.Label;
                }
                else if (printedLabelInfo != null)
                {
                    val = printedLabelInfo.LabelTemplate;
                }

                DYMO.CALROREX.Runtime.Label label = val as DYMO.CALROREX.Runtime.Label;
                if (label != null && templateInfo != null && templateInfo.IsBuiltIn)
                {
                    // A built-in template label is localized in place once, treating its text as
                    // English; user templates, saved and printed labels keep their own text.
                    object marker;
                    if (!localizedLabels.TryGetValue(label, out marker))
                    {
                        localizedLabels.Add(label, new object());
                        DYMO.CALROREX.TemplateInfo.UpdateObjectNameAndText(label, true);
                    }
                }
            }
            else if (targetType == typeof(string))
            {
                if (templateInfo != null)
                {
                    val = templateInfo.TemplateName;
                }
                else if (savedLabelInfo != null)
                {
                    // A saved label shows its full file name, unlike GetSelectedLabel, which
                    // strips the path and extension.
                    val = savedLabelInfo.FileName;
                }
                else if (printedLabelInfo != null)
                {
                    val = printedLabelInfo.TemplateName;
                }
                else
                {
                    val = string.Empty;
                }
            }

            return val;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
