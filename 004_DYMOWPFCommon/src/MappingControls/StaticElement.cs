/*
 * Defines the elements a mapping is built from. StaticEOL marks a line break and maps to a
 * new-line item. StaticElement is a user control that hosts one TextBlock in a StackPanel; its
 * text, font and colors pass through to that block, some changes raise PropertyChanged, and its
 * mapping item is a field item built from FieldName. SpaceStaticElementHost and StaticElementHost
 * hold only strings and show no text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

using DYMO.CALROREX.Runtime;
using Thickness = System.Windows.Thickness;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.MappingControls
{
    //
    // Static carriage return element
    //
    public class StaticEOL : IMapElement, ICloneable
    {
        #region constructor
        public StaticEOL()
        {

        }
        #endregion

        #region IMapElement Members

        public MapElementType ElementType
        {
            get
            {
                return MapElementType.StaticEOL;
            }
        }

        public DataMappingItem MappingItem
        {
            get
            {
                // A new mapping item is created on each read.
                return new DataMappingNewLineItem();
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new StaticEOL();
        }

        #endregion
    }

    //
    // Static text element
    //
    public class StaticElement : UserControl, IMapElement, ICloneable, INotifyPropertyChanged
    {
        #region members

        /// <summary>
        /// Protected so subclasses can restyle the block in their own constructors.
        /// </summary>
        protected TextBlock _staticBlock;
        protected string _fieldname;
        private string _content;
        /// <summary>
        /// Keeps the last requested family name, even an empty one; the FontFamilyName getter reads
        /// the block instead, while Clone copies this field.
        /// </summary>
        private string _fontFamilyName;

        #endregion

        #region constructor

        public StaticElement()
        {
            // extract the text block
            _staticBlock = new TextBlock();
            // Default look is a gray background with small side margins and padding;
            // SpaceStaticElement replaces all three.
            _staticBlock.Background = new SolidColorBrush(Colors.LightGray);
            _staticBlock.Margin = new Thickness(1, 0, 1, 0);
            _staticBlock.Padding = new Thickness(4, 0, 4, 0);
            _fieldname = String.Empty;
            _content = String.Empty;

            // host the block
            StackPanel hostPanel = new StackPanel();
            hostPanel.Children.Add(_staticBlock);
            // Only the panel is the control's content, so the text shows inside the panel.
            this.Content = hostPanel;

        }

        #endregion

        #region properties

        #region IMapElement Members
        public MapElementType ElementType
        {
            get
            {
                return MapElementType.StaticElement;
            }
        }

        #endregion

        //
        // Text block background
        //
        public Brush Background
        {
            // Hides Control.Background without an override, so a StaticElement reference reaches
            // the inner text block while a Control reference reaches the user control's own
            // background; Foreground works the same way.
            get
            {
                return _staticBlock.Background;
            }
            set
            {
                _staticBlock.Background = value;
            }
        }

        public Brush Foreground
        {
            get
            {
                return _staticBlock.Foreground;
            }
            set
            {
                _staticBlock.Foreground = value;
            }
        }

       

        public TextStyle TextStyle
        {
            get
            {

                // FontInfo.Style.None is passed whatever the block's FontStyle or FontWeight are,
                // so those are not carried in the returned style.
                FontInfo fontInfo = new FontInfo(_staticBlock.FontFamily.Source,
                    _staticBlock.FontSize,
                    FontInfo.Style.None
                    );
                Color textColor;
                // Any brush that is not solid, such as a gradient, is reported as black.
                if (_staticBlock.Foreground is SolidColorBrush)
                    textColor = ((SolidColorBrush)_staticBlock.Foreground).Color;
                else
                    textColor = Colors.Black;

                // return the text style
                return new TextStyle(fontInfo, textColor);
            }
            set
            {
                // A null style changes nothing and raises no events.
                if (value == null)
                {
                    return;
                }
                _staticBlock.FontFamily = value.FontInfo.FontFamily;
                OnPropertyChange("FontFamilyName");

                FontSizeConverter fontConverter = new FontSizeConverter();
                // The point size is turned into device-independent units by formatting it as
                // "Npt"; for example 12 becomes "12pt", which converts to 16 at 96 per inch.
                _staticBlock.FontSize = (double)fontConverter.ConvertFrom(string.Format("{0}pt", value.FontInfo.SizeInPoints));
                OnPropertyChange("FontSize");

                // Style and weight are assigned only when they differ, and no change event is
                // raised for them.
                if (_staticBlock.FontStyle != value.FontInfo.FontStyle)
                {
                    _staticBlock.FontStyle = value.FontInfo.FontStyle;
                }
                if (_staticBlock.FontWeight != value.FontInfo.FontWeight)
                {
                    _staticBlock.FontWeight = value.FontInfo.FontWeight;
                }

                // Decorations are replaced every time, so a style with none clears earlier
                // underlines.
                _staticBlock.TextDecorations = value.FontInfo.TextDecorations;

                //need new instance of SolidColorBrush because of possible appearance of sharing in DOM
                _staticBlock.Foreground = new SolidColorBrush(value.TextColor);
                OnPropertyChange("Foreground");

            }

        }

       
        #region IMapElement Members

        public virtual DataMappingItem MappingItem
        {
            get
            {
                // The mapping item uses only the field name; the displayed Data is not passed.
                return new DataMappingFieldItem(_fieldname, null);
            }
        }

        #endregion

        // Handle clone request
        #region ICloneable Members

        public object Clone()
        {
            // Initializers run in order, so TextStyle, applied last, sets the font family again
            // from this element's block after FontFamilyName; the background is not copied.
            return new StaticElement()
            {
                FieldName = _fieldname,
                Data = _content,
                FontFamilyName = _fontFamilyName,
                TextStyle = TextStyle
            };
        }

        #endregion
        #endregion

        #region UIElement members
        public UIElement StaticControl
        {
            get
            {
                // Exposes the inner TextBlock, not the user control itself.
                return _staticBlock;
            }
        }
        #endregion

        #region  static element members
        public string FontFamilyName
        {
            get
            {
                // Reports the family actually in use, which can differ from the last name passed
                // to the setter.
                return _staticBlock.FontFamily.Source;
            }
            set
            {
                _fontFamilyName = value;
                // A null or empty name leaves the current family unchanged.
                if (!String.IsNullOrEmpty(_fontFamilyName))
                {
                    _staticBlock.FontFamily = new FontFamily(_fontFamilyName);
                }
            }
        }

        /// <summary>
        /// Read-only values taken from the inner block rather than from the control's own FontSize
        /// and FontWeight.
        /// </summary>
        public double FontSize2
        {
            get
            {
                return _staticBlock.FontSize;
            }
        }

        public FontWeight FontWeight2
        {
            get
            {
                return _staticBlock.FontWeight;
            }
        }

        public string FieldName
        {
            get
            {
                return _fieldname;
            }
            set
            {
                // Setting the field name changes neither the displayed text nor any event.
                _fieldname = value;
            }
        }
        public string Data
        {
            get
            {
                return _content;
            }
            set
            {
                // Goes through UpdateContent so the block's text and the change event stay in step
                // with the stored value.
                UpdateContent(value);
            }
        }
        public void UpdateContent(string content)
        {
            _content = content;
            _staticBlock.Text = _content;
            // Raised after the block's text is set, so listeners read the new text.
            OnPropertyChange("Data");
        }
        #endregion

        #region overrides
        public override string ToString()
        {
            // Returns the displayed text, which UpdateContent keeps equal to Data.
            return _staticBlock.Text;
        }
        #endregion

        #region Data notification changes

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChange(string property)
        {
            // Without subscribers the change is silent.
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion

    }

    //
    // Static space element host (without direct framework element)
    //
    public class SpaceStaticElementHost : UserControl
    {
        #region members

        /// <summary>
        /// Only stores the name; this host has no text block to apply it to.
        /// </summary>
        private string _fontFamilyName;

        #endregion

        #region properties

        public string FontFamilyName
        {
            get
            {
                return _fontFamilyName;
            }
            set
            {
                _fontFamilyName = value;
            }
        }

        #endregion

        public SpaceStaticElementHost()
        {

        }

    }

    //
    // Static text element (without direct framework element)
    //
    public class StaticElementHost : UserControl
    {
        #region members

        private string _fieldname;
        private string _content;
        private string _fontFamilyName;

        #endregion

        #region constructor

        public StaticElementHost()
        {
            // Field name and data start empty, while the font family name stays null until set.
            _fieldname = String.Empty;
            _content = String.Empty;
        }

        #endregion

        #region properties

        public string FieldName
        {
            get
            {
                return _fieldname;
            }
            set
            {
                _fieldname = value;
            }
        }
        public string Data
        {
            get
            {
                return _content;
            }
            set
            {
                // Unlike StaticElement.Data, this only stores the value: nothing is displayed and
                // no event is raised.
                _content = value;
            }
        }
        public string FontFamilyName
        {
            get
            {
                return _fontFamilyName;
            }
            set
            {
                _fontFamilyName = value;
            }
        }

        #endregion
    }
}
