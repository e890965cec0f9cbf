/*
 * A content control that applies a template from a shared resource dictionary, loaded from a pack
 * URI on first use, and exposes ArrowAlignment as a dependency property for that template.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls
{
    public class ArrowPanel : ContentControl
    {
        public ArrowPanel()
        {
            // The dictionary is static, so it is built on the first construction and the same
            // instance is merged into every later panel.
            if (_rd == null)
            {
                _rd = new ResourceDictionary();
                _rd.Source = new Uri(STYLE_URI);
            }
            Resources.MergedDictionaries.Add(_rd);
            // If the key is missing or is not a ControlTemplate, the cast gives null and the panel
            // is left with no template.
            Template = Resources["ArrowPanelTemplate"] as ControlTemplate;
        }

        public static readonly DependencyProperty ArrowAlignmentProperty = DependencyProperty.Register("ArrowAlignment", typeof(ArrowAlignment), typeof(ArrowPanel));

        public ArrowAlignment ArrowAlignment
        {
            get { return (ArrowAlignment)GetValue(ArrowAlignmentProperty); }
            set { SetValue(ArrowAlignmentProperty, value); }
        }

        private const string STYLE_URI = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/PanelTemplates.xaml";
        private static ResourceDictionary _rd;
    }
}
