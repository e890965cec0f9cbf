using System;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls.FormattingBarControls.Views
{
    /// <summary>
    /// Toolbar control for image formatting; its style comes from a shared template and its data
    /// context is a ImageFormattingModel.
    /// </summary>
    public class ImageFormattingBar : Control
    {
        private const string Template_URL = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/ImageFormattingBarTemplate.xaml";
        private static Style _style = null;

        public ImageFormattingBar()
        {
            if (_style == null)
            {
                ResourceDictionary themeDictionary = new ResourceDictionary()
                {
                    Source = new Uri(Template_URL)
                };

                _style = themeDictionary["ImageFormattingStyle"] as Style;
            }
            this.Style = _style;
        }
    }
}
