/*
 * Makes a static element whose text is a fixed mark standing for a space; it restyles the text
 * block inherited from StaticElement to be transparent, blue and without margin or padding, and
 * uses the mark as both field name and data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.MappingControls
{
    public class SpaceStaticElement : StaticElement, ICloneable
    {
        #region constants

        public const string SpaceFieldName = "•";

        #endregion

        #region constructor
        public SpaceStaticElement()
        {
            // The base constructor has already created _staticBlock, so only its styling is
            // replaced here.
            _staticBlock.Background = Brushes.Transparent;
            _staticBlock.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0x4C, 0xB7, 0xFF));
            _staticBlock.Margin = new Thickness(0);
            _staticBlock.Padding = new Thickness(0, 0, 0, 0);

            FieldName = SpaceFieldName;
            this.Data = SpaceFieldName;
        }

        #endregion

        #region IClonable members

        /// <summary>
        /// Hides StaticElement.Clone, so a call through a StaticElement reference still builds a
        /// plain StaticElement, while a call through ICloneable, which this class redeclares,
        /// reaches this method.
        /// </summary>
        public new object Clone()
        {
            return new SpaceStaticElement()
            {
                FontFamilyName = this.FontFamilyName,
                TextStyle = this.TextStyle
            };
        }

        #endregion

    }
}
