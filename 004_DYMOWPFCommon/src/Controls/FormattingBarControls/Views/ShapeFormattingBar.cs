using System;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls.FormattingBarControls.Views
{
    /// <summary>
    /// Toolbar control for shape formatting; its style comes from a shared template and its data
    /// context is a ShapeFormattingModel.
    /// </summary>
    public class ShapeFormattingBar : Control
    {
        private const string Template_URL = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/ShapeFormattingBarTemplate.xaml";
        private static Style _style = null;

        public ShapeFormattingBar()
        {
            if (_style == null)
            {
                ResourceDictionary themeDictionary = new ResourceDictionary()
                {
                    Source = new Uri(Template_URL)
                };

                _style = themeDictionary["ShapeFormattingStyle"] as Style;
            }
            this.Style = _style;
        }
    }
}
