/*
 * Mirrors the text-formatting settings of the current TextObject and any selected TextObjects as
 * bindable properties, in both directions. Reading goes through UpdateUIProperty, which recomputes
 * backing fields from the objects and raises notifications. Writing goes through the property
 * setters, which store the value and call SetValue, and through UpdateObjectProperty, which writes
 * a change into the current object and every selected text object between undo calls on
 * LabelEditFrameMediator's frame. Font size is held in three forms that must stay in step:
 * ObjectFontSize is what objects receive, UIFontSize is what the bar shows (0 means autofit), and
 * DisplayFontSize is its text. Nullable flags and colors use null for a mixed selection, and the
 * text color is a blend of ForegroundColor and BackgroundColor at the FPercentageColor percentage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System.Windows.Controls;
using System.Windows.Media;
using DYMO.Common.Resources;
using System.Windows;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    // This model is used to bind properties in first part of editFormattingBar(to change other properties)
    public class TextFormattingModel : BaseFormattingModel
    {
        /// <summary>
        /// Plain flag with no notification. HandleTextFitMode clears it, together with the current
        /// object's IsOverFlow, whenever autofit is switched on.
        /// </summary>
        public bool IsOverFlowed
        {
            get
            {
                return _IsOverFlowed;
            }
            set
            {
                _IsOverFlowed = value;
            }
        }

        #region property names

        /// <summary>
        /// Model-side names, used as keys for SetValue, propInfo lookups, OnPropertyChanged and
        /// event arguments. InitilaizeProperties pairs each one with the label object property it
        /// mirrors; the internal ones are also visible to other classes in the assembly.
        /// </summary>
        private const string IsObjectOutlinedName	= "IsObjectOutlined";
        private const string FontRotationName       = "FontRotation";
        private const string IsVerticalName         = "IsVertical";
        private const string HAlignmentName         = "HAlignment";
        private const string VAlignmentName         = "VAlignment";
		internal const string fitModeName			= "fitMode";
		internal const string fontInforName			= "fontInfor";
		internal const string textStyleName			= "textStyle";
		internal const string UIFontSizeName         = "UIFontSize";
		private const string FontFamilyName			= "FontFamily";
        internal const string IsBoldName = "IsBold";
        internal const string IsItalicName = "IsItalic";
        internal const string UnderlinedName = "Underlined";
        private const string FPercentageColorName = "FPercentageColor";
        private const string fColorName             = "fColor";

        #endregion

		#region delegates

        /// <summary>
        /// Signatures of the three events declared under Events. Each handler receives this model
        /// as sender and an argument object that carries the relevant property name or sizes.
        /// </summary>
        public delegate void OnTextFormattingModelChangedHandler(object sender, OnTextFormattingModelChanged e);
		public delegate void OnAutoLayoutChangedHandler( object sender, OnAutoLayoutChanged e );
		public delegate void OnIsAutoFitChangedHandler( object sender, OnIsAutoFitChangedEvent e);
		
		#endregion

        #region Properties

        /// <summary>
        /// Smallest selectable size, held as Utils.PointsToDip(4). SetMinimumFont copies it into
        /// both size fields before switching to fixed size.
        /// </summary>
        public double minFontSize
        {
            get 
            {
                return minFontSizeProperty;
            }
            set
            {
                minFontSizeProperty = value;
            }
        }


        /// <summary>
        /// Filled on the first read of fontsizeList and returned as is afterwards, so the list is
        /// built only once per model.
        /// </summary>
        List<DoubelDescriptor> fontsizeListPriperty = null;
        /// <summary>
        /// Turns fontsizeArray into dropdown entries. A numeric entry such as "12" becomes a header
        /// of "12", a space and the FontSizeUnit resource, with Data 12. An entry that does not
        /// parse, which is the autofit item, keeps its raw text as header and gets Data
        /// AutoFitFontSize, which is 0.
        /// </summary>
        public List<DoubelDescriptor> fontsizeList
        {
            get
            {
                if (fontsizeListPriperty == null)
                {
                    fontsizeListPriperty = new List<DoubelDescriptor>();
                    for (int i = 0; i < fontsizeArray.Count(); i++)
                    {
                        double resultSize = double.NaN;
                        string valuforheader = fontsizeArray[i].ToString();
                        if (!double.TryParse(fontsizeArray[i], out resultSize)) //this was to be parsed
                        {
                            resultSize = AutoFitFontSize;
                        }
                        else
                        {
                            valuforheader = valuforheader + " " + DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.FontSizeUnit;
                        }
                        fontsizeListPriperty.Add(new DoubelDescriptor() { Header = valuforheader, Data = resultSize });
                    }
                }
                return fontsizeListPriperty;
            }
        }

        /// <summary>
        /// Set to true only around the fit-mode change that the UIFontSize setter makes. While it
        /// is true, UpdateObjectProperty skips all of its UndoBeginInvoke and UndoEndInvoke calls.
        /// </summary>
        bool skipFitModewithUndo = false;

        bool IsObjectOutlinedProperty  = false;
        /// <summary>
        /// The undo notice is raised while the backing field still holds the old outline state.
        /// After that the field changes and the value goes to SetValue. Equal values return early
        /// and raise nothing.
        /// </summary>
        public bool IsObjectOutlined
        {
            get
            {
                return IsObjectOutlinedProperty;
            }
            set
            {
                if (IsObjectOutlinedProperty == value)
                    return;

                if(OnTextFormatChanged!=null)
                    this.OnTextFormatChanged(this, new OnTextFormattingModelChanged("UpdateUndoForOutLine"));

                IsObjectOutlinedProperty = value;
                SetValue(IsObjectOutlinedName, value);
            }
        }

        /// <summary>
        /// Like the alignment and vertical properties below, the setter returns on an equal value,
        /// so SetValue runs only on a real change. This backing field is public, so writing it
        /// directly bypasses SetValue.
        /// </summary>
        public WidgetRotation? FontRotationProperty = null;
        public WidgetRotation? FontRotation
        {
            get
            {
                return FontRotationProperty;
            }
            set
            {
                if (FontRotationProperty == value)
                    return;

                FontRotationProperty = value;
                SetValue(FontRotationName, value);
            }
        }

        private DYMO.CALROREX.Runtime.TextAlignment? HAlignmentProperty = null;
        public DYMO.CALROREX.Runtime.TextAlignment? HAlignment
        {
            get
            {
                return HAlignmentProperty;
            }
            set
            {
                if (HAlignmentProperty == value)
                    return;

                HAlignmentProperty = value;
                SetValue(HAlignmentName, value);
            }
        }

        private TextVerticalAlignment? VAlignmentProperty = null;
        public TextVerticalAlignment? VAlignment
        {
            get
            {
                return VAlignmentProperty;
            }
            set
            {
                if (VAlignmentProperty == value)
                    return;

                VAlignmentProperty = value;
                SetValue(VAlignmentName, value);
            }
        }

        private bool? IsVerticalProperty = null;
        public bool? IsVertical
        {
            get
            {
                return IsVerticalProperty;
            }
            set
            {
                if (IsVerticalProperty == value)
                    return;

                IsVerticalProperty = value;
                // Turning vertical text off on an object whose IsAutoLayout is set raises
                // OnAutoLayoutChanged before SetValue. Setting it to true or to null raises
                // nothing extra.
                if (this.currentTextObject != null && this.currentTextObject.IsAutoLayout && IsVerticalProperty != null && !(bool)IsVerticalProperty)
                    RaiseAutoLayoutChanged(IsVerticalName);

                SetValue(IsVerticalName, value);
            }
        }

        /// <summary>
        /// Written directly by HandleTextFitMode and HandleTextFitModeByUIFontSize, which compare
        /// against it to detect a real mode change.
        /// </summary>
        private TextFitMode fitModeProperty = TextFitMode.None;
        public TextFitMode fitMode
        {
            get
            {
                return fitModeProperty;
            }
            // There is no equality check. HandleTextFitMode always runs, so assigning the current
            // mode still refreshes the size display, and SetValue is called even when the mode has
            // not changed.
            set
            {
                HandleTextFitMode(value);
                SetValue(fitModeName, value);
            }
        }

        /// <summary>
        /// Size applied to text objects through fontInfor and FontInfoUpdatetoObject, in the same
        /// unit as UIFontSizeProperty. Unlike UIFontSize it keeps a real size while autofit is on,
        /// and it is reset to defaultFontSize when SetFontInfo changes mode.
        /// </summary>
        double ObjectFontSizeProperty;
        public double ObjectFontSize
        {
            get { return ObjectFontSizeProperty; }
            set {ObjectFontSizeProperty = value; }
        }

        /// <summary>
        /// Text shown in the size box. It stays null until it is first assigned, and the
        /// DisplayFontSize getter calls Replace on it, so it must be set before that getter is
        /// read.
        /// </summary>
        string DisplayFontSizePropety = null;
        /// <summary>
        /// True only while the UIFontSize setter is running. The setter returns at once when it is
        /// already true, so nested writes made during its own notifications and fit-mode handling
        /// are ignored.
        /// </summary>
        bool IsFontSizeUpdatedFromUI = false;

        public string DisplayFontSize
        {
            get
            {
                // Strips the FontSizeUnit resource and returns an empty string when nothing is
                // left, which is how the mixed-size state shows an empty box. Text that contains
                // the unit or equals AutofitDisplay is returned unchanged, and the list's autofit
                // text is mapped to AutofitDisplay. A bare number such as "12" gets a space and
                // the unit appended.
                if (DisplayFontSizePropety.Replace(DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.FontSizeUnit, "").Trim().Length>0)
                {
                    if (DisplayFontSizePropety.Contains(DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.FontSizeUnit) || DisplayFontSizePropety == DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.AutofitDisplay)
                        return DisplayFontSizePropety;
                    
                    if (DisplayFontSizePropety == DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.Autofitinlist)
                        return DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.AutofitDisplay;
                    

                    return DisplayFontSizePropety + " " + DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.FontSizeUnit;
                }
                else 
                {
                    return string.Empty;
                }

            }
            set 
            {
                // Input that carries the unit, or that is one of the two autofit strings, is
                // checked against the model. A number is kept only when it equals UIFontSize, so
                // entering 14 with the unit while UIFontSize is 12 leaves the old text in place.
                if (value.Contains(DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.FontSizeUnit) || value == DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.Autofitinlist|| value==DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.AutofitDisplay)
                {
                    double resultSize = double.NaN;
                    if (double.TryParse(value.Replace(DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.FontSizeUnit, "").Trim(), out resultSize))
                    {
                        if (resultSize != double.NaN && resultSize == this.UIFontSize)
                        {
                            DisplayFontSizePropety = value;
                        }
                    }
                    else
                    {
                        // Unparseable input keeps the autofit strings as they are. Anything else
                        // is rebuilt from UIFontSize, giving AutofitDisplay when the size is 0 and
                        // the number text otherwise.
                        if (value == DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.AutofitDisplay || value == DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.Autofitinlist)
                            DisplayFontSizePropety = value;
                        else
                            DisplayFontSizePropety = this.UIFontSize == AutoFitFontSize ? DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.AutofitDisplay : this.UIFontSize.ToString();
                    }
                }
                else
                {
                    // A bare value gets the unit appended, so the truncated size written as "12"
                    // by the code here becomes "12", a space and the unit.
                    DisplayFontSizePropety = value + " " + DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.FontSizeUnit;
                }

                // Raised on every assignment, even when the stored text is unchanged or was
                // rejected, so bound views re-read the text that was kept.
                OnPropertyChanged("DisplayFontSize");
            }
        }

        /// <summary>
        /// Stored in the PointsToDip unit and exposed in points by UIFontSize. A value of 0
        /// (AutoFitFontSize) means autofit, and 0.1 marks mixed sizes.
        /// </summary>
        double UIFontSizeProperty;
        public double UIFontSize
        {
            get { return Utils.DipToPoints(UIFontSizeProperty); }
            set
            {
                // Returns without any change when the value is equal, when
                // ValidToChangeFontInfoProperties refuses it, or when this setter is already
                // running.
                if (this.UIFontSize == value || !ValidToChangeFontInfoProperties(UIFontSizeName) || IsFontSizeUpdatedFromUI)
                    return;
                
                IsFontSizeUpdatedFromUI = true;
                
                // The value is clamped to 1..1638 points before conversion, so 0.5 becomes 1 and
                // 2000 becomes 1638. The autofit test below uses the unclamped value, so 0 still
                // selects autofit through the fitMode setter.
                UIFontSizeProperty = Utils.PointsToDip(Math.Min(1638d, Math.Max(1d, value)));
                // For a real size such as 12, ObjectFontSize takes the same stored size and the
                // fit mode is forced to None with undo bracketing suppressed. The size then goes
                // through SetValue, and the display becomes 12 with the unit; 12.7 shows as 12
                // because of Math.Truncate.
                if (value != AutoFitFontSize)
                {
                    skipFitModewithUndo = true;
                    this.ObjectFontSizeProperty = this.UIFontSizeProperty;
                    HandleTextFitModeByUIFontSize(DYMO.CALROREX.Runtime.TextFitMode.None);
                    // Written again after the fit-mode call, so the object size ends equal to the
                    // chosen UI size whatever the events and the object update triggered in
                    // between did.
                    this.ObjectFontSizeProperty = this.UIFontSizeProperty;
                    skipFitModewithUndo = false;
                    SetValue(UIFontSizeName, UIFontSizeProperty);
                    this.DisplayFontSize = Math.Truncate(Math.Round(this.UIFontSize, 3)).ToString();
                }
                else
                    this.fitMode = DYMO.CALROREX.Runtime.TextFitMode.AlwaysFit;

                IsFontSizeUpdatedFromUI = false;
            }
        }

        string FontFamilyProperty = null;
        /// <summary>
        /// The value is stored and passed to SetValue with no equality or validity check. fontInfor
        /// does not read this property; it takes the font from
        /// LabelEditFrameMediator.Instance._dymoFont.
        /// </summary>
        public string FontFamily
        {
            get
            {
                return FontFamilyProperty;
            }
            set
            {
                FontFamilyProperty = value;
                SetValue(FontFamilyName, value);
            }
        }

        bool? IsBoldProperty = null;
        public bool? IsBold
        {
            get
            {
                return IsBoldProperty;
            }
            
            set
            {
                // Turning bold on is refused when ValidToChangeFontInfoProperties says no, while
                // turning it off or to null is always accepted. When either side is null,
                // SetValueForAmbiguous decides: from the mixed state any request gives true, and a
                // null request flips a known value.
                if (value.HasValue && value.Value && !ValidToChangeFontInfoProperties(IsBoldName))
                    return;

                if (IsBoldProperty == null || value == null) //in case of ambigous, we need to set the value to Not IsBoldProperty
                    IsBoldProperty = SetValueForAmbiguous(IsBoldProperty, value);
                else
                    IsBoldProperty = value;

                SetValue(IsBoldName, IsBoldProperty);
            }
        }

        bool? IsItalicProperty = null;
        public bool? IsItalic
        {
            get
            {
                return IsItalicProperty;
            }
            set
            {
                // Unlike IsBold, a null request returns at once here, so only a mixed current
                // state reaches SetValueForAmbiguous, which then yields true.
                if (value == null || (value.HasValue && value.Value && !ValidToChangeFontInfoProperties(IsItalicName)))
                    return;

                if (IsItalicProperty == null || value == null) //in case of ambigous, we need to set the value to Not IsItalicProperty
                    IsItalicProperty = SetValueForAmbiguous(IsItalicProperty, value);
                else
                    IsItalicProperty = value;

                SetValue(IsItalicName, value);
            }
        }

        bool? UnderlinedProperty = null;
        public bool? Underlined
        {
            get
            {
                return UnderlinedProperty;
            }
            set
            {
                // Same rules as IsItalic: a null request is ignored, turning the flag on needs
                // ValidToChangeFontInfoProperties, and a mixed current state becomes true.
                if (value == null || (value.HasValue && value.Value && !ValidToChangeFontInfoProperties(UnderlinedName)))
                    return;

                if (UnderlinedProperty == null || value == null) //in case of ambigous, we need to set the value to Not UnderlinedProperty
                    UnderlinedProperty = SetValueForAmbiguous(UnderlinedProperty, value);
                else
                    UnderlinedProperty = value;

                SetValue(UnderlinedName, value);
            }
        }

        /// <summary>
        /// Refreshes the UI from a FontInfo by writing backing fields directly, so none of the
        /// setters' checks, SetValue calls or undo handling run, and fitMode itself is left
        /// unchanged. Mode None copies Value.Size into both size fields and shows it truncated. Any
        /// other mode shows autofit with a UI size of 0, and resets ObjectFontSize to
        /// defaultFontSize only when the mode differs from the current fitMode.
        /// </summary>
        public void SetFontInfo(TextFitMode mode, FontInfo Value)
        {
            this.FontFamilyProperty = Value.Name;
            this.IsBoldProperty = Value.IsBold;
            this.IsItalicProperty = Value.IsItalic;
            this.UnderlinedProperty = Value.IsUnderline;
            if (mode == TextFitMode.None)
            {
                this.ObjectFontSize = Value.Size;
                this.UIFontSizeProperty = Value.Size;
                OnPropertyChanged(UIFontSizeName);
                this.DisplayFontSize = Math.Truncate(Math.Round(this.UIFontSize, 3)).ToString();
            }
            else
            {
                if (this.fitMode != mode)
                    this.ObjectFontSize = defaultFontSize;
                this.UIFontSizeProperty = this.AutoFitFontSize;
                OnPropertyChanged(UIFontSizeName);
                this.DisplayFontSize = DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.AutofitDisplay;
            }

         
            OnPropertyChanged(IsBoldName);
            OnPropertyChanged(IsItalicName);
            OnPropertyChanged(UnderlinedName);
            OnPropertyChanged(FontFamilyName);
        }


        /// <summary>
        /// Setting it, even to the same value, raises OnTextFormatChanged with "symbolvalue" when a
        /// handler is attached.
        /// </summary>
        private string symbolvalueproperty = null;
        public string symbolvalue
        {
            get
            {
                return symbolvalueproperty;
            }
            set
            {
                symbolvalueproperty = value;                
                if (OnTextFormatChanged != null)
                    this.OnTextFormatChanged(this, new OnTextFormattingModelChanged("symbolvalue"));
            }
        }


        private FontFamily SymbolFamilyproperty = null;
        public FontFamily SymbolFamily
        {
            get
            {
                return SymbolFamilyproperty;
            }
            set
            {
                SymbolFamilyproperty = value;
            }
        }

        /// <summary>
        /// While FPercentageColor has a value, every read recomputes the color by blending
        /// ForegroundColor with BackgroundColor at that percentage and caches it in the field.
        /// Otherwise the last stored color is returned, which is null in the mixed state.
        /// </summary>
        Color? fColorProperty;
        public Color? fColor
        {
            get
            {
                if (FPercentageColor != null)
                {
                    Color f = ForegroundColor;
                    Color b = BackgroundColor;
                    fColorProperty = Tools.BlendWithColor(ForegroundColor, BackgroundColor, (double)(FPercentageColor.Value));
                }

                return fColorProperty;
            }
            set
            {
                // Null is ignored. The value is then compared with the blends at 100 and at 0
                // (10*10 and 0*10); on a match FPercentageColor is set to that percentage, and
                // otherwise it keeps its previous value.
                if (value == null)
                    return;

                fColorProperty = value;
                int[] tempcol = new int[] { 10, 0 };
                for (int i =0; i < 2; i++)
                {
                    Color c = Tools.BlendWithColor(ForegroundColor, BackgroundColor, (double)(tempcol[i]*10));
                    if ((value != null) && (c == value.GetValueOrDefault()))
                    {
                        FPercentageColor = tempcol[i]*10;
                        break;
                    }
                }
                OnPropertyChanged(fColorName);
              
            }
        }

        int? FPercentageColorProperty = null;
        /// <summary>
        /// Null writes are ignored, and any other value goes to SetValue unconditionally.
        /// HandleTextColor and SetTextStyle write the field directly, which is how it becomes null
        /// for mixed colors.
        /// </summary>
        public int? FPercentageColor
        {
            get
            {
                return FPercentageColorProperty;
            }
            set
            {
                if (value == null)
                    return;

                FPercentageColorProperty = value;
                SetValue(FPercentageColorName, value);
            }
        }

        /// <summary>
        /// Public field that fontInfor overwrites with a new instance on every read.
        /// </summary>
        public FontInfo fontInforProperty = null;
        public FontInfo fontInfor
        {
            // Builds a new FontInfo on every read from the mediator's _dymoFont, ObjectFontSize
            // and the style flags. A null (mixed) flag counts as off, so bold on, italic on and
            // underline mixed give Bold|Italic. skipCompareFontSize is set only when the fit mode
            // is AlwaysFit.
            get
            {
                FontInfo.Style style = 0;
                if (this.IsBold != null && (bool)this.IsBold)
                    style |= FontInfo.Style.Bold;
                if (this.IsItalic != null && (bool)this.IsItalic)
                    style |= FontInfo.Style.Italic;
                if (this.Underlined != null && (bool)this.Underlined)
                    style |= FontInfo.Style.Underline;

                fontInforProperty = new FontInfo(LabelEditFrameMediator.Instance._dymoFont, this.ObjectFontSize, style);
                fontInforProperty.skipCompareFontSize = fitMode == DYMO.CALROREX.Runtime.TextFitMode.AlwaysFit;
                return fontInforProperty;
            }
        }

        /// <summary>
        /// Reading builds a TextStyle from fontInfor, from fColor (falling back to ForegroundColor
        /// when null) and from FPercentageColor (100 when null), with the current fit mode. Writing
        /// goes through SetTextStyle, which only refreshes the model.
        /// </summary>
        public TextStyle textStyle
        {
            get
            {
                Color textCol = (fColor == null ? this.ForegroundColor : fColor.Value);
                TextStyle tStyle = new TextStyle(this.fontInfor, textCol, FPercentageColor == null ? 100 : FPercentageColor.Value) ;
                tStyle.setFitmode(this.fitMode);
                return tStyle;
            }
            set
            {
                this.SetTextStyle(value);
            }
        }

        /// <summary>
        /// Cast of CurrentObject, which throws InvalidCastException when the current object is not
        /// a TextObject. Most handlers below dereference it, so they need a current text object to
        /// be set.
        /// </summary>
        private TextObject currentTextObject
        {
            get { return (TextObject)CurrentObject; }
        }
        #endregion

        #region Events

        /// <summary>
        /// The Target type of OnTextFormatChanged's subscriber steers undo bracketing in
        /// UpdateObjectProperty and the return value of RaiseTextChangedEvent. When
        /// OnSetAutoFitFontSize is attached, it replaces the OnTextFormatChanged notice on fit-mode
        /// changes.
        /// </summary>
        public event OnTextFormattingModelChangedHandler OnTextFormatChanged = null;
        public event OnAutoLayoutChangedHandler OnAutoLayoutChanged = null;
        public event OnIsAutoFitChangedHandler OnSetAutoFitFontSize = null;
        #endregion
        
        #region constructor
        private double minFontSizeProperty = Utils.PointsToDip(4d);
        // when the value is autofit we keep the value of fontsize 0 in this list
        private string[] fontsizeArray = { "4", "6", "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72", DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.Autofitinlist };
        
        /// <summary>
        /// Static 11-point size, used as the object size when autofit is entered or left, and when
        /// a text object offers nothing to read a size from.
        /// </summary>
        public static double defaultFontSize = Utils.PointsToDip(11d);
        /// <summary>
        /// Registers the property mapping first, then puts the sizes into their starting state:
        /// ObjectFontSize is defaultFontSize and the UI size is 0, which is autofit.
        /// </summary>
        public TextFormattingModel()
        {
            skipFitModewithUndo = false;

            InitilaizeProperties();
            this.RunPropertyChangeAfterLabelObjectChanged();
        }



        /// <summary>
        /// Pairs each model-side name with the label object property it mirrors and a default
        /// value. Every name that this class's own switches in UpdateUIProperty and
        /// UpdateObjectProperty handle is registered with the trailing false. The outline,
        /// rotation, alignment and vertical entries use the three-argument form.
        /// </summary>
        void InitilaizeProperties()
        {
            this.registerLabelObjectProperty(IsObjectOutlinedName, "IsOutlined", false);
            this.registerLabelObjectProperty(FontRotationName, "Rotation", null);
            this.registerLabelObjectProperty(HAlignmentName, "HorizontalAlignment", null);
            this.registerLabelObjectProperty(VAlignmentName, "VerticalAlignment", null);
            this.registerLabelObjectProperty(IsVerticalName, "Verticalized", null);
            this.registerLabelObjectProperty(fitModeName, "FitMode", TextFitMode.None, false);
            this.registerLabelObjectProperty(UIFontSizeName, "FontSize", null, false);
            this.registerLabelObjectProperty(FontFamilyName, FontFamilyName, null, false);
            this.registerLabelObjectProperty(IsBoldName, IsBoldName, null, false);
            this.registerLabelObjectProperty(IsItalicName, IsItalicName, null, false);
            this.registerLabelObjectProperty(UnderlinedName, UnderlinedName, null, false);
            this.registerLabelObjectProperty(fColorName, "TextColor", null, false);
            this.registerLabelObjectProperty(FPercentageColorName, "HueScale", null, false);
        }

        /// <summary>
        /// Resets only the two size fields, without any notification. DisplayFontSize and the other
        /// properties keep their previous values.
        /// </summary>
        public override void RunPropertyChangeAfterLabelObjectChanged()
        {
            ObjectFontSize = defaultFontSize;
            UIFontSizeProperty = AutoFitFontSize;
        }
        #endregion

        #region event registery
        /// <summary>
        /// Setting the background raises no notification, while ForegroundColor notifies
        /// FillColors. fColor and FillColors blend both colors on each read.
        /// </summary>
        public Color BackgroundColor
        {
            get { return _bgColor; }
            set { _bgColor = value; }
        }

        public Color ForegroundColor
        {
            get { return _fgColor; }
            set { _fgColor = value; OnPropertyChanged("FillColors"); }
        }
        /// <summary>
        /// Every read builds a new two-entry collection from the current colors: the blend at 100
        /// and the blend at 0, the same two percentages the fColor setter matches against.
        /// </summary>
        public ObservableCollection<Color> FillColors
        {
            get
            {
                _colors = new ObservableCollection<Color>();
                int[] tempcol = new int[] { 10, 0 };
                for (int i = 0; i < 2; i++)
                {
                    _colors.Add( Tools.BlendWithColor(ForegroundColor, BackgroundColor, (double)(tempcol[i]*10)));
                }
                return _colors;
            }
            set
            {
                _colors = value;
                OnPropertyChanged("FillColors");
            }
        }
        #endregion

        #region private member functions

        /// <summary>
        /// Brings the size fields and the display in line with a fit mode. Entering AlwaysFit from
        /// another mode announces it through OnSetAutoFitFontSize with the old object size and the
        /// default size, or else through OnTextFormatChanged; it then clears both overflow flags
        /// and sets the UI size to 0. None reports the default size and the object size when
        /// leaving another mode, then shows the truncated size. Any other mode changes nothing
        /// here.
        /// </summary>
        private void HandleTextFitMode(TextFitMode Value)
        {
            if (Value == TextFitMode.AlwaysFit)
            {
                if (fitMode != TextFitMode.AlwaysFit)
                {
                    fitModeProperty = TextFitMode.AlwaysFit;
                    if (OnSetAutoFitFontSize != null)
                        this.OnSetAutoFitFontSize(this, new OnIsAutoFitChangedEvent(ObjectFontSize, defaultFontSize));
                    else
                    {
                        if (this.OnTextFormatChanged != null)
                            this.OnTextFormatChanged(this, new OnTextFormattingModelChanged(fitModeName));
                    }
                    // A null CurrentObject passes the cast and skips the overflow reset.
                    if ((TextObject)CurrentObject != null)
                    {
                        if (IsOverFlowed)
                            IsOverFlowed = false;
                        if (((TextObject)CurrentObject).IsOverFlow)
                            ((TextObject)CurrentObject).IsOverFlow = false;

                    }
                    this.UIFontSizeProperty = this.AutoFitFontSize;
                }

                // The null test short-circuits before the DisplayFontSize getter, which calls
                // Replace on the stored text. The display is set to AutofitDisplay and announced
                // even when autofit was already on.
                if (!(this.DisplayFontSizePropety != null && this.DisplayFontSize == DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.Autofitinlist))
                {
                    this.DisplayFontSizePropety = DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.AutofitDisplay;
                    OnPropertyChanged("DisplayFontSize");
                }

                OnPropertyChanged(UIFontSizeName);
            }
            else if (Value == TextFitMode.None)
            {
                // Runs on every None call, not only on a mode change, so a fractional size never
                // stays after fixed size is applied: 12.7 points becomes 12.
                this.ObjectFontSizeProperty = Utils.PointsToDip(Math.Truncate(Utils.DipToPoints(ObjectFontSizeProperty)));
                if (fitMode != TextFitMode.None)
                {
                    fitModeProperty = TextFitMode.None;
                    if (this.OnSetAutoFitFontSize != null)
                        this.OnSetAutoFitFontSize(this, new OnIsAutoFitChangedEvent(defaultFontSize, ObjectFontSize));
                }

                this.UIFontSizeProperty = ObjectFontSize;
                OnPropertyChanged(UIFontSizeName);
                this.DisplayFontSize = Math.Truncate(Math.Round(this.UIFontSize, 3)).ToString();
                OnPropertyChanged(fitModeName);
            }

        }

        /// <summary>
        /// Variant used by the UIFontSize setter. It writes the new mode straight into propInfo
        /// instead of through SetValue and then pushes it to the objects itself. Its
        /// OnSetAutoFitFontSize arguments are the default size and then the object size, for any
        /// mode.
        /// </summary>
        void HandleTextFitModeByUIFontSize(DYMO.CALROREX.Runtime.TextFitMode textFitMode)
        {
            if (fitMode != textFitMode)
            {
                fitModeProperty = textFitMode;
                propInfo[fitModeName].propValue = fitModeProperty;
                if (OnSetAutoFitFontSize != null)
                    this.OnSetAutoFitFontSize(this, new OnIsAutoFitChangedEvent(defaultFontSize, ObjectFontSize));
                else
                {
                    if (this.OnTextFormatChanged != null)
                        this.OnTextFormatChanged(this, new OnTextFormattingModelChanged(fitModeName));
                }

            }
            // True when there is no selection list, or when no selected text object differs from
            // the target mode. Example: target None, current object None and one selected object
            // AlwaysFit gives false, so the update below still runs.
            bool FontModeNotEqtoObjectsFitmode = (this.SelectedjectList == null || (this.SelectedjectList != null && this.SelectedjectList.Where(o => o is DYMO.CALROREX.Runtime.TextObject && ((TextObject)o).FitMode != textFitMode).Count() <= 0));
            if (((TextObject)CurrentObject).FitMode != textFitMode || !FontModeNotEqtoObjectsFitmode)
            {
                UpdateObjectProperty(propInfo[fitModeName]);
            }

            OnPropertyChanged(fitModeName);
        }

        /// <summary>
        /// Derives the color state from the text. The first element's color is the candidate; any
        /// element that differs in this object or in a selected text object marks the state as
        /// mixed, which sets both fColor and FPercentageColor to null. An object with no text but a
        /// DefaultTextStyleOverride is read through a temporary StyledText built from that style.
        /// </summary>
        private void HandleTextColor(TextObject txtObj)
        {
            Color firstColor = ForegroundColor;
            bool textColorNotsame = false;
            StyledText styledtext = txtObj.StyledText;
            if (txtObj.TextData.Text.Length <= 0 && txtObj.DefaultTextStyleOverride != null)
                styledtext = new StyledText("Text", txtObj.DefaultTextStyleOverride);
            if (styledtext.Elements.Count() > 0)
            {
                if (styledtext.Elements.Count() > 0)
                    firstColor = styledtext.Elements.First().Attributes.TextColor;
                textColorNotsame = styledtext.Elements.Where(a => a.Attributes.TextColor != firstColor).Count() > 0;

                if (!textColorNotsame && this.SelectedjectList != null && this.SelectedjectList.Count > 0)
                {
                    foreach (StyledText sText in this.SelectedjectList.Where(o => o is TextObject).Select(o =>((TextObject)o).StyledText).ToList())
                    {
                        if (sText.Elements.Where(t => t.Attributes.TextColor != firstColor).Count() > 0)
                        {
                            textColorNotsame = true;
                            break;
                        }
                    }
                }
            }

            // In the uniform case FPercentageColor keeps its previous value, and only fColor is
            // replaced when it differs. With no elements the candidate stays ForegroundColor.
            if (textColorNotsame)
            {
                FPercentageColorProperty = null;
                fColorProperty = null;
            }
            else if (fColorProperty == null || fColorProperty.GetValueOrDefault() != firstColor)
            {
                fColorProperty = firstColor;
            }
            OnPropertyChanged(FPercentageColorName);
            OnPropertyChanged(fColorName);
        }

        /// <summary>
        /// Reads font state from the objects into the model. Size is read only when the current
        /// object is in fixed mode; under autofit the fields keep the values that HandleTextFitMode
        /// set.
        /// </summary>
        private void HandleUIPropertyForFontInfo(formattingPropertyInfo propInfo)
        {
            switch (propInfo.propertyName)
            {
                case UIFontSizeName:
                    if (currentTextObject.FitMode == DYMO.CALROREX.Runtime.TextFitMode.None)
                    {
                        double firstSize = defaultFontSize;
                        // The size comes from the first styled element when there is text,
                        // otherwise from DefaultTextStyleOverride, and otherwise it stays
                        // defaultFontSize.
                        if (this.currentTextObject.TextData.Text.Length > 0)
                        {
                            firstSize = this.currentTextObject.StyledText.Elements.First().Attributes.FontInfo.Size;
                            
                        }
                        else if (currentTextObject.DefaultTextStyleOverride != null)
                            firstSize = currentTextObject.DefaultTextStyleOverride.FontInfo.Size;

                        UIFontSizeProperty = firstSize;
                        ObjectFontSizeProperty = firstSize;

                        OnPropertyChanged(propInfo.propertyName);
                        this.DisplayFontSize = Math.Truncate(Math.Round(this.UIFontSize, 3)).ToString();
                        propInfo.propValue = firstSize;

                        // Any element with a different size counts as mixed. The
                        // sentinel 0.1 DIP then makes the box display empty, and propValue is
                        // null.
                        if (this.currentTextObject.StyledText.Elements.Where(at => at.Attributes.FontInfo.Size != firstSize).Count() > 0)
                        {
                            UIFontSizeProperty = 0.1;
                            OnPropertyChanged(propInfo.propertyName);
                            DisplayFontSizePropety = string.Empty; // forcing to reevaluate           
                            this.OnPropertyChanged("DisplayFontSize");
                            propInfo.propValue = null;
                            break;
                        }

                        // Selected objects are compared with UIFontSize in points. One differing
                        // object is enough to show the mixed state, and the loop then continues
                        // without changing that outcome.
                        if (this.SelectedjectList != null && this.SelectedjectList.Count > 0)
                        {
                            foreach (LabelObject w in this.SelectedjectList)
                            {
                                TextObject tw = w as TextObject;
                                if (tw != null && tw.FontSizeInPoints != UIFontSize)
                                {
                                    UIFontSizeProperty = 0.1;
                                    OnPropertyChanged(propInfo.propertyName);
                                    DisplayFontSizePropety = string.Empty; // forcing to reevaluate           
                                    this.OnPropertyChanged("DisplayFontSize");
                                    propInfo.propValue = null;
                                }
                            }
                        }
                    }
                    break;
                case IsBoldName:
                    IsBoldProperty = TextEditorHelper.CheckStyleFromTextObject(currentTextObject, SelectedjectList, IsBoldName);
                    OnPropertyChanged(propInfo.propertyName);
                    break;
                case IsItalicName:
                    IsItalicProperty = TextEditorHelper.CheckStyleFromTextObject(currentTextObject, SelectedjectList, IsItalicName);
                    OnPropertyChanged(propInfo.propertyName);
                    break;
                case UnderlinedName:
                    UnderlinedProperty = TextEditorHelper.CheckStyleFromTextObject(currentTextObject, SelectedjectList, UnderlinedName);
                    OnPropertyChanged(propInfo.propertyName);
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Writes one font attribute into the current object and into every selected TextObject, by
        /// replacing their StyledText with the one GetStyledTextWithNewStyle returns. Size uses
        /// ObjectFontSize, and a style flag that is null (mixed) is not written at all.
        /// </summary>
        private void FontInfoUpdatetoObject(formattingPropertyInfo propInfo)
        {
            switch (propInfo.propertyName)
            {
                case UIFontSizeName:
                    currentTextObject.StyledText = TextEditorHelper.GetStyledTextWithNewStyle(currentTextObject, UIFontSizeName, this.ObjectFontSize).StyledText;
                    if (this.SelectedjectList != null && this.SelectedjectList.Count > 0)
                    {
                        foreach (LabelObject w in this.SelectedjectList)
                        {
                            TextObject tw = w as TextObject;
                            if (tw != null)
                            {
                                tw.StyledText = TextEditorHelper.GetStyledTextWithNewStyle(w as TextObject, UIFontSizeName, this.ObjectFontSize).StyledText;
                            }
                        }
                    }
                    break;
                case IsBoldName:
                    if (IsBold != null)
                    {
                        currentTextObject.StyledText = TextEditorHelper.GetStyledTextWithNewStyle(currentTextObject, IsBoldName, IsBoldProperty.Value).StyledText;
                        if (this.SelectedjectList != null && this.SelectedjectList.Count > 0)
                        {
                            foreach (LabelObject w in this.SelectedjectList)
                            {
                                if (w is TextObject) ((TextObject)w).StyledText = TextEditorHelper.GetStyledTextWithNewStyle(w as TextObject, IsBoldName, IsBoldProperty.Value).StyledText;
                            }
                        }
                    }
                    break;
                case IsItalicName:
                    if (IsItalic != null)
                    {
                        currentTextObject.StyledText = TextEditorHelper.GetStyledTextWithNewStyle(currentTextObject, IsItalicName, IsItalicProperty.Value).StyledText;
                        if (this.SelectedjectList != null && this.SelectedjectList.Count > 0)
                        {
                            foreach (LabelObject w in this.SelectedjectList)
                            {
                                if (w is TextObject) ((TextObject)w).StyledText = TextEditorHelper.GetStyledTextWithNewStyle(w as TextObject, IsItalicName, IsItalicProperty.Value).StyledText;
                            }
                        }
                    }

                    break;
                case UnderlinedName:
                    if (Underlined != null)
                    {
                        currentTextObject.StyledText = TextEditorHelper.GetStyledTextWithNewStyle(currentTextObject, UnderlinedName, UnderlinedProperty.Value).StyledText;
                        if (this.SelectedjectList != null && this.SelectedjectList.Count > 0)
                        {
                            foreach (LabelObject w in this.SelectedjectList)
                            {
                                if (w is TextObject) ((TextObject)w).StyledText = TextEditorHelper.GetStyledTextWithNewStyle(w as TextObject, UnderlinedName, UnderlinedProperty.Value).StyledText;
                            }
                        }
                    }
                    break;
                default:
                    break;

            }
        }
        /// <summary>
        /// Copies color and hue into the backing fields without notification. SetFontInfo then
        /// applies the font while keeping the current fit mode and raises the font notifications.
        /// </summary>
        void SetTextStyle(TextStyle textStyle)
        {
            this.fColorProperty = textStyle.TextColor;
            this.FPercentageColorProperty = textStyle.HueScale;
            this.SetFontInfo(fitMode, textStyle.FontInfo);
        }

        /// <summary>
        /// Sets the outline flag without the undo notice and the SetValue call that the
        /// IsObjectOutlined setter makes.
        /// </summary>
        internal void SetObjectOutLine(bool isOutlined)
        {
            this.IsObjectOutlinedProperty = isOutlined;
        }


        /// <summary>
        /// Applies a hue percentage. Objects without styled elements get a new
        /// DefaultTextStyleOverride that keeps their font info; other objects get HueScale set on
        /// every element. Each object's ForegroundColor then takes fColor, so fColor, and for empty
        /// objects an existing override, must be present.
        /// </summary>
        void UpdateTextStyleFromHueValue(formattingPropertyInfo propInfo)
        {
           

            // A null hue, which is the mixed state, changes nothing.
            if (propInfo.propValue != null)
            {
                if (currentTextObject.StyledText.Elements.Count() <= 0)
                {
                    currentTextObject.DefaultTextStyleOverride = new TextStyle(currentTextObject.DefaultTextStyleOverride.FontInfo, fColor.Value, (int)propInfo.propValue);
                }
                else
                {
                    foreach (AttributedStringElement<TextStyle> attr in currentTextObject.StyledText.Elements)
                    {
                        attr.Attributes.HueScale = (int)propInfo.propValue;
                    }
                }
                currentTextObject.ForegroundColor = fColor.Value;

                if (this.SelectedjectList != null && this.SelectedjectList.Count > 0)
                {
                    foreach (LabelObject w in this.SelectedjectList)
                    {
                        if (w is TextObject)
                        {
                            if (((TextObject)w).StyledText.Elements.Count() <= 0)
                            {
                                ((TextObject)w).DefaultTextStyleOverride = new TextStyle(((TextObject)w).DefaultTextStyleOverride.FontInfo, fColor.Value, (int)propInfo.propValue);
                            }
                            else
                            {
                                foreach (AttributedStringElement<TextStyle> attr in ((TextObject)w).StyledText.Elements)
                                {
                                    attr.Attributes.HueScale = (int)propInfo.propValue;
                                }
                            }
                            ((TextObject)w).ForegroundColor = fColor.Value;

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Refuses only when the current object has no text and nothing listens to
        /// OnTextFormatChanged. With a listener attached, styling empty text is allowed.
        /// </summary>
        bool ValidToChangeFontInfoProperties(string propName)
        {
            bool m_allowToChanged = true;
            if (currentTextObject.TextData.Text.Length <= 0 && this.OnTextFormatChanged == null)
            {
                m_allowToChanged = false;
            }
            return m_allowToChanged;
        }

        /// <summary>
        /// Resolves a tri-state toggle. A mixed current value becomes true, and a null request
        /// flips a known value, so true gives false. Two known values give null, a case the
        /// property setters never pass here.
        /// </summary>
        bool? SetValueForAmbiguous(bool? CurrentValueProperty, bool? Value)
        {
            bool? IsValue = null;
            if (CurrentValueProperty == null)
            {
                IsValue = true;
            }
            else if (Value == null)
            {
                IsValue = !CurrentValueProperty.Value;
            }
            return IsValue;
        }

        /// <summary>
        /// Raised only when there is a listener and no multi-selection, and not for fit-mode
        /// updates while AlwaysFit is on. Returns true when the listener's Target is exactly
        /// OverFlowMapEditBox, which makes UpdateObjectProperty skip its own object update. For a
        /// multicast event, Target is that of the last handler.
        /// </summary>
        bool RaiseTextChangedEvent(formattingPropertyInfo propInfo)
        {
            bool meteredDYMOFontSelected = false;
            if (OnTextFormatChanged != null)
            {
                if (SelectedjectList == null || (SelectedjectList != null && SelectedjectList.Count == 0))
                {
                    if (propInfo.propertyName != fitModeName || fitMode != TextFitMode.AlwaysFit) //because we don't want this event to be raised for Autofit changes
                    {
                        OnTextFormatChanged(this, new OnTextFormattingModelChanged(propInfo.propertyName));
                        if (OnTextFormatChanged.Target.GetType() == typeof(OverFlowMapEditBox))
                            meteredDYMOFontSelected = true;
                    }
                }
            }
            return meteredDYMOFontSelected;
        }

        public void RaiseAutoLayoutChanged(string propName)
        {
            if (this.OnAutoLayoutChanged != null)
            {
                this.OnAutoLayoutChanged(this, new OnAutoLayoutChanged(propName));
            }
        }

        /// <summary>
        /// Maps each font property to fontInforName and the hue to textStyleName, the composite
        /// properties that carry them; other names map to themselves. For example, IsBold gives
        /// fontInfor.
        /// </summary>
        string getRefPropertyName(string propName)
        {
            if(propName == UIFontSizeName || propName == FontFamilyName || propName == IsBoldName || propName == IsItalicName || propName == UnderlinedName)
                return fontInforName;
            else if (propName == FPercentageColorName)
                return textStyleName;
            else
                return propName;
        }

        #endregion

        #region member function Interface
        /// <summary>
        /// Both sizes are set to the 4-point minimum before fitMode is assigned, because the None
        /// handling then truncates ObjectFontSize and copies it to the UI size and display.
        /// Assigning the mode first would show the old size.
        /// </summary>
        internal void SetMinimumFont()
        {
            UIFontSizeProperty = minFontSize;
            ObjectFontSize = minFontSize;
            fitMode = DYMO.CALROREX.Runtime.TextFitMode.None;
        }

        /// <summary>
        /// Writes only the cached color, without notification. fColor reads still return the blend
        /// while FPercentageColor has a value.
        /// </summary>
        internal void SetDefaultColor(Color color)
        {
            fColorProperty = color;
        }

        /// <summary>
        /// Re-derives the color from the current percentage through the fColor setter. That setter
        /// raises its notification and may re-pick FPercentageColor when the blend matches 100 or
        /// 0. In the mixed state it does nothing.
        /// </summary>
        internal void ConsistenceColorUpdate()
        {
            Color col;
            if (FPercentageColor != null)
            {
                col = Tools.BlendWithColor(ForegroundColor, BackgroundColor, (double)FPercentageColor.Value);
                fColor = col;
            }
        }

        /// <summary>
        /// Detaches from the current object and the selection, then copies the other model's fit
        /// mode and font info into this model's fields without changing this model's fitMode. The
        /// copied font comes from the mediator font, because fontInfor builds it that way.
        /// </summary>
        internal void SetDefault(TextFormattingModel textFormattingModel)
        {
            CurrentObject = null;
            SelectedjectList = null;
            SetFontInfo(textFormattingModel.fitMode, textFormattingModel.fontInfor);
        }

        #endregion

        #region overides

        /// <summary>
        /// Object-level properties go to the base class, while style-level ones are recomputed here
        /// from the current text object and the selection. The closing notification is raised for
        /// every property name, including names that no case handles.
        /// </summary>
        internal override void UpdateUIProperty(formattingPropertyInfo propInfo)
        {
            if (propInfo.IsObjectProperty) //Independent of any stylesinfo(i.e. properties related to labelobject)
                base.UpdateUIProperty(propInfo);
            else
            {
                switch (propInfo.propertyName)
                {
                    case fitModeName:
                        HandleTextFitMode(((TextObject)CurrentObject).FitMode);
                        break;
                    case FPercentageColorName:
                        HandleTextColor(currentTextObject);
                        break;
                    case UIFontSizeName:
                    case IsBoldName:
                    case IsItalicName:
                    case UnderlinedName:
                        HandleUIPropertyForFontInfo(propInfo);
                        break;
                    default:
                        break;
                }
            }
            OnPropertyChanged(propInfo.propertyName);
        }

        /// <summary>
        /// Pushes a model change to the objects inside an undo block. When the listener is a
        /// TextObjectEditFrame with no overflow editor open, the whole method is bracketed; for
        /// other listeners only the style-level write is. All bracketing is skipped while
        /// skipFitModewithUndo is set.
        /// </summary>
        internal override void UpdateObjectProperty(formattingPropertyInfo propInfo)
        {
            bool UpdateCurrentObjectAlso = false;
            if (!skipFitModewithUndo && OnTextFormatChanged != null && (OnTextFormatChanged.Target is TextObjectEditFrame && !((TextObjectEditFrame)OnTextFormatChanged.Target).IsOverFlowTextEditorOpened))
                LabelEditFrameMediator.Instance.LabelEditFrame.UndoBeginInvoke("LEF");

            // With no multi-selection the listener gets the first say, and an OverFlowMapEditBox
            // listener stops any write here. Otherwise auto-layout is notified, the mapping is
            // refreshed when the frame forbids object manipulation, and the change is applied.
            if (SelectedjectList == null || (SelectedjectList != null && SelectedjectList.Count == 0))
            {
                if (!RaiseTextChangedEvent(propInfo))
                {
                    this.RaiseAutoLayoutChanged(propInfo.propertyName);

                    if (!(LabelEditFrameMediator.Instance.LabelEditFrame).AllowObjectManipulation)
                        LabelEditFrameMediator.Instance.UpdateMapping(this, false);
                    
                    if (propInfo.IsObjectProperty)
                    {
                        base.UpdateObjectProperty(propInfo);
                    }
                    else
                        UpdateCurrentObjectAlso = true;
                }
            }
            else
            {
                // With a selection, neither the text-changed event nor the auto-layout notice is
                // raised, and the change goes straight to the objects.
                if (propInfo.IsObjectProperty)
                {
                    base.UpdateObjectProperty(propInfo);
                }
                else
                    UpdateCurrentObjectAlso = true;
            }

            if (UpdateCurrentObjectAlso)
            {
                if (!skipFitModewithUndo && OnTextFormatChanged != null)
                {
                    if (!(OnTextFormatChanged.Target is TextObjectEditFrame))
                        LabelEditFrameMediator.Instance.LabelEditFrame.UndoBeginInvoke("LEF");
                }
                // Style-level properties are written to the current object and to each selected
                // TextObject. Names such as FontFamily or fColor match none of these branches and
                // change nothing here.
                if (propInfo.propertyName == FPercentageColorName)
                {
                    UpdateTextStyleFromHueValue(propInfo);
                }
                else if (propInfo.propertyName == UIFontSizeName || propInfo.propertyName == IsBoldName || propInfo.propertyName == IsItalicName || propInfo.propertyName == UnderlinedName)
                {
                    FontInfoUpdatetoObject(propInfo);
                }
                else if (propInfo.propertyName == fitModeName)
                {
                    ((TextObject)currentTextObject).FitMode = (TextFitMode)propInfo.propValue;
                    // The fit mode is set on the current object above and then on each selected
                    // text object. propValue must hold a TextFitMode, or the unboxing casts throw.
                    if (SelectedjectList != null && SelectedjectList.Count > 0)
                    {
                        foreach (LabelObject w in SelectedjectList)
                        {
                            if (w is TextObject) ((TextObject)w).FitMode = (TextFitMode)propInfo.propValue;
                        }
                    }
                }

                if (!skipFitModewithUndo && OnTextFormatChanged != null)
                {
                    if (!(OnTextFormatChanged.Target is TextObjectEditFrame))
                        LabelEditFrameMediator.Instance.LabelEditFrame.UndoEndInvoke("LEF");
                }
            }
            if (!skipFitModewithUndo && OnTextFormatChanged != null && (OnTextFormatChanged.Target is TextObjectEditFrame && !((TextObjectEditFrame)OnTextFormatChanged.Target).IsOverFlowTextEditorOpened))
                LabelEditFrameMediator.Instance.LabelEditFrame.UndoEndInvoke("LEF");
        }
        #endregion

        #region privatemember variables

        ObservableCollection<Color> _colors;
        Color _bgColor;
		Color _fgColor;
        private bool _IsOverFlowed = false;
        /// <summary>
        /// Size value that means autofit. A UIFontSize equal to it shows the autofit text, the
        /// list's autofit entry carries it, and choosing it in the UIFontSize setter switches the
        /// fit mode to AlwaysFit.
        /// </summary>
        private double AutoFitFontSize = 0d;
        #endregion
    }
}
