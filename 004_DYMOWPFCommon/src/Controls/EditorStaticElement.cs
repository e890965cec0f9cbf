/*
 * A TextBlock that shows one field value either on a single line or stacked one character per
 * line, and copies a runtime TextStyle onto WPF font, colour and decoration properties. The
 * constructors store the raw value in Data and build the stacked form in VerticaledData. The
 * IsVerticalText setter then swaps Text between the two forms. Each TextStyle assignment sets
 * family, size, colour, underline, italic and bold together, so a new style replaces every part of
 * the previous one.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// This class is use to placed a control anywhere over CALROREX Editor and keep the same relative position relative to the current mouse position.
    /// </summary>
    public class EditorStaticElement : TextBlock
    {
        public String FieldName { get; set; }
        public String Data { get; set; }
        /// <summary>
        /// Data with each character on its own line, joined by Environment.NewLine; for example
        /// "AB" becomes "A", a line break, then "B".
        /// </summary>
        public String VerticaledData { get; private set; }

        private Boolean _IsVerticalText = false;
        public Boolean IsVerticalText
        {
            get
            {
                return _IsVerticalText;
            }
            set
            {
                if (value)
                {
                    // The stacked text is built only when it is missing, so it is not rebuilt if
                    // Data changes after it was first made.
                    if (VerticaledData == null)
                    {
                        // Data must be non-null here, because Select enumerates its characters.
                        VerticaledData = String.Join(Environment.NewLine, Data.Select(c => new string(c, 1)).ToArray());
                    }
                    Text = VerticaledData;
                }
                else
                {
                    // Only the horizontal branch forces NoWrap; the vertical branch relies on the
                    // explicit line breaks instead.
                    TextWrapping = System.Windows.TextWrapping.NoWrap;                    
                    Text = Data;
                }

                _IsVerticalText = value;
            }
        }


        private TextStyle txtStyleProperty;
        public TextStyle TextStyle
        {
            get
            {
                return txtStyleProperty;
            }
            set
            {
                // value must be non-null, since every property is read from it before it is
                // stored.
                this.FontFamily = value.FontInfo.FontFamily;
                this.FontSize =  value.FontInfo.Size;
                this.Foreground = new SolidColorBrush(value.TextColor);

                if (value.FontInfo.IsUnderline)
                {
                    this.TextDecorations = System.Windows.TextDecorations.Underline;
                }
                else
                {
                    System.Windows.TextDecorationCollection _noTextDecorations = null;
                    // Setting the shared TextDecorations property to null removes any underline
                    // left by an earlier style.
                    this.SetValue(System.Windows.Documents.Inline.TextDecorationsProperty, _noTextDecorations);
                }

                if (value.FontInfo.IsItalic)
                {
                    this.FontStyle = FontStyles.Italic;
                }
                else
                {
                    this.FontStyle = FontStyles.Normal;
                }

                if (value.FontInfo.IsBold)
                {
                    this.FontWeight = FontWeights.Bold;
                }
                else
                {
                    this.FontWeight = FontWeights.Normal;
                }

                txtStyleProperty = value;
            }
        }

        public EditorStaticElement()
        {
            
        }

        public EditorStaticElement(String _value, String fieldname)
            : this()
        {
            // The initial text goes in as a Run inline; Text itself is only assigned once
            // IsVerticalText is set.
            Run runElement = new Run(_value);
            this.Inlines.Add(runElement);
            this.Data = _value;
            this.FieldName = fieldname;
            // The stacked form is built up front, so the IsVerticalText setter can use it without
            // rebuilding it.
            VerticaledData = String.Join(Environment.NewLine, Data.Select(c => new string(c, 1)).ToArray()); 
        }

        public EditorStaticElement(String value, String fieldname, Brush backbrush, Brush foreBrush)
            : this(value, fieldname)
        {
            if (backbrush is SolidColorBrush)
            {
                SolidColorBrush brush = backbrush as SolidColorBrush;
                Color _col = brush.Color;
                if (_col.A == 0)
                {
                    _col.A = 1; //a workaround to get the panel responded to mouse events
                }
                    
                this.Background = new SolidColorBrush(Colors.LightGray);
            }
            // A plain black foreground is applied only when foreBrush is a SolidColorBrush; a
            // TextStyle assigned later overrides it.
            if (foreBrush is SolidColorBrush)
            {
                this.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
    }
}
