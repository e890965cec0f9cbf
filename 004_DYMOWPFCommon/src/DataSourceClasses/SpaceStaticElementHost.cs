/*
 * A WPF UserControl that only stores a font family name, which stays null until FontFamilyName is
 * assigned.
 */
using DYMO.CALROREX.Runtime;
using System.Windows.Controls;
using System.Windows;

namespace DYMO.WPFCommon.DataSourceClasses
{
    public class SpaceStaticElementHost : UserControl
    {
        private string _fontFamilyName;

        public string FontFamilyName
        {
            get { return _fontFamilyName; }
            set { _fontFamilyName = value; }
        }       
        
    }
}
