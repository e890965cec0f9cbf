/*
 * A border that uses TopInnerShadowBorderTemplate from the shared border dictionary. The template
 * is loaded on first construction, cached in a static field and assigned to every later instance
 * without reloading the dictionary.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls
{
    public class TopInnerShadowBorder : InnerGlowBorder
    {
        private const string STYLE_URI = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/BorderTemplates.xaml";

        private static ControlTemplate _controlTemplate;

        public TopInnerShadowBorder()
        {
            if (_controlTemplate == null)
            {
                ResourceDictionary dict = new ResourceDictionary();
                dict.Source = new Uri(STYLE_URI);
                _controlTemplate = dict["TopInnerShadowBorderTemplate"] as ControlTemplate;
            }
            Template = _controlTemplate;
        }
    }
}
