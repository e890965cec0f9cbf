/*
 * Text variant of StaticElement that exposes its inherited field name and text style as a static
 * text mapping item.
 */
using System.Windows;
using System.Windows.Controls;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.MappingControls;
using System.Windows.Controls.Primitives;

namespace DYMO.WPFCommon.DataSourceClasses
{
    #region text static element class

    public class TextStaticElement : StaticElement
    {
        #region constructor

        public TextStaticElement()
            : base()
        {
        }

        #endregion

        #region public properties

        public override DataMappingItem MappingItem
        {
            get
            {
                // Each read builds a new item, so callers never share one instance; the inherited
                // _fieldname becomes the styled text, wrapped through StyledText, TextData and
                // DataMappingStaticTextItem.
                return new DataMappingStaticTextItem(new TextData(new StyledText(_fieldname, TextStyle)));
            }
        }

        #endregion
    }

    #endregion
}
