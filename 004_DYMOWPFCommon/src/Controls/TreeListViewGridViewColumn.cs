/*
 * Extends GridViewColumn with a TreeCellTemplate dependency property. It is registered without
 * metadata, so it defaults to null and has no change or coerce callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;


namespace DYMO.WPFCommon.Controls
{
    public class TreeListViewGridViewColumn : GridViewColumn
    {
        #region Methods and Delegates
        private static readonly DataTemplate TreeColumnCellTemplate = null;

        /// <summary>
        /// Matches the CoerceValueCallback signature but ignores both arguments and always returns
        /// the shared static template field, which is initialized to null.
        /// </summary>
        public static object CoerceCellTemplatePropertyValueCallback(DependencyObject d, object baseValue)
        {
            return TreeColumnCellTemplate;
        }
        #endregion

        #region Properties and Events

        public static readonly DependencyProperty TreeCellTemplateProperty = DependencyProperty.Register("TreeCellTemplate", typeof(DataTemplate), typeof(TreeListViewGridViewColumn));

        public DataTemplate TreeCellTemplate
        {
            get { return (DataTemplate)GetValue(TreeCellTemplateProperty); }
            set { SetValue(TreeCellTemplateProperty, value); }
        }
        #endregion
    }
}
