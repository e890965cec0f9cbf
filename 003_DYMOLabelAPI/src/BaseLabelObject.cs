using System;
using System.ComponentModel;
using System.Xml;
using System.Runtime.CompilerServices;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Abstraction for any kind of a label object
    /// </summary>
    public abstract class BaseLabelObject: BasePropertyNotify, ILabelObject, ISupportsBorder
    {
        /// <summary>
        /// These element names are written and read in a fixed order, so renaming one breaks
        /// reading of existing XML.
        /// </summary>
        private const string NAME = "Name";
        private const string BRUSHES = "Brushes";
        private const string BG_BRUSH = "BackgroundBrush";
        private const string BORDER_BRUSH = "BorderBrush";
        private const string STROKE_BRUSH = "StrokeBrush";
        private const string FILL_BRUSH = "FillBrush";
        private const string ROTATION = "Rotation";
        private const string OUTLINETHICKNESS = "OutlineThickness";
        private const string ISOUTLINED = "IsOutlined";
        private const string MARGIN = "Margin";
        private const string BORDER_STYLE = "BorderStyle";

        /// <summary>
        /// The layout starts as null; the parameterless constructor leaves it unset until Layout is
        /// assigned or Deserialize runs.
        /// </summary>
        private ObjectLayout _layout = null;
        private ERotation _rotation;
        private EDashPattern _borderStyle;
        private bool _isOutlined = false;


        #region New properties.

        private bool _isValidated = true;
        private IDYMOBrush _backgroundBrush = Brushes.Transparent;
        private IDYMOBrush _borderBrush = Brushes.Black;
        private IDYMOBrush _fillBrush = Brushes.Black;
        private IDYMOBrush _strokeBrush = Brushes.Black;
        private DYMOThickness _margin = new DYMOThickness(0f);
        private float _outlineThickness = 1.0f;
        #endregion

        /// <summary>
        ///  Abstract clone operation.
        /// </summary>
        /// <returns></returns>
        public abstract object Clone();

        /// <summary>
        ///  Initializes a new instance of the BaseLabelObject.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="layout"></param>
        public BaseLabelObject(string name, ObjectLayout layout)
        {
            // Subscribes to the default margin instance so that edits to its own properties raise
            // a MARGIN content change.
            _margin.PropertyChanged += _margin_PropertyChanged;
            Name = name;
            Layout = layout;
        }


        /// <summary>
        ///  Initializes a new instance of the BaseLabelObject.
        /// </summary>
        public BaseLabelObject()
        {
            _margin.PropertyChanged += _margin_PropertyChanged;
        }

        #region properties

        /// <summary>
        ///  Returns the Validated state of the object.
        ///  All objects should be valid except for checkbox and barcode objects by default.
        /// </summary>
        public virtual bool IsValidRender { get { return _isValidated; } }

        /// <summary>
        /// Gets or sets name of the label object
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets spatial layout of the label object
        /// </summary>
        public ObjectLayout Layout
        {
            get
            {
                return this._layout;
            }

            set
            {
                // The comparison uses ObjectLayout.Equals. Assigning a layout that equals the
                // current one keeps the old instance and its subscription.
                if (!object.Equals(value, this._layout))
                {
                    if (_layout != null)
                    {
                        // Unsubscribes first so size events from a layout that has been replaced
                        // no longer reach this object.
                        _layout.OnSizeChanged -= _layout_OnSizeChanged;
                    }

                    this._layout = value;
                    base.OnPropertyChanged(nameof(Layout));

                    if (_layout != null)
                    {
                        _layout.OnSizeChanged += _layout_OnSizeChanged;
                        // Pushes the current size once so a subclass sees the initial size without
                        // waiting for a size event.
                        OnSizeChanged(_layout.Size);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public virtual IDYMOBrush BackgroundBrush
        {
            get { return _backgroundBrush; }
            set
            {
                if (_backgroundBrush != value)
                {
                    _backgroundBrush = value;
                    OnContentChanged(null, BG_BRUSH);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        public virtual IDYMOBrush BorderColor
        {
            get { return _borderBrush; }
            set
            {
                if (_borderBrush != value)
                {
                    _borderBrush = value;
                    // With no name passed, CallerMemberName supplies "BorderColor", so listeners
                    // see that property name.
                    OnContentChanged(null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the fill brush.
        /// </summary>
        public virtual IDYMOBrush FillBrush
        {
            get { return _fillBrush; }
            set
            {
                if (_fillBrush != value)
                {
                    _fillBrush = value;
                    OnContentChanged(null, FILL_BRUSH);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the StrokeBrush. For lines.
        /// </summary>
        public virtual IDYMOBrush StrokeBrush
        {
            get { return _strokeBrush; }
            set
            {
                if (_strokeBrush != value)
                {
                    _strokeBrush = value;
                    OnContentChanged(null, STROKE_BRUSH);
                }
            }
        }

        /// <summary>
        ///  The margin (between object bounds and the content inside).
        /// </summary>
        public virtual DYMOThickness Margin
        {
            get { return _margin; }
            set
            {
                if (_margin != value)
                {
                    // Because DYMOThickness is a refrence type, we need to unregister from it's 
                    // property changed before changing over to a new object.
                    if (_margin != null)
                    {
                        _margin.PropertyChanged -= _margin_PropertyChanged;
                    }

                    _margin = value;

                    if (_margin != null)
                    {
                        _margin.PropertyChanged += _margin_PropertyChanged;
                    }
                    OnContentChanged(null, MARGIN);
                }
            }
        }

        private void _margin_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnContentChanged(null, MARGIN);
        }

        /// <summary>
        /// Gets a value indicating if the rotation is enabled for this object.
        /// </summary>
        public virtual bool RotationEnabled { get { return true;} }

        /// <summary>
        /// Gets or sets object rotation.
        /// </summary>
        public virtual ERotation Rotation
        {
            get
            {
                return _rotation;
            }
            set
            {
                if (_rotation != value)
                {
                    _rotation = value;
                    OnContentChanged(null, ROTATION);
                }
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the border.
        /// </summary>
        public virtual float BorderThickness
        {
            get { return _outlineThickness; }
            set
            {
                if (value != _outlineThickness)
                {
                    _outlineThickness = value;
                    // CallerMemberName supplies "BorderThickness" here.
                    OnContentChanged(null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of dash pattern to use to draw the border.
        /// </summary>
        public virtual EDashPattern BorderStyle
        {
            get { return _borderStyle; }

            set
            {
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    OnContentChanged(null, BORDER_STYLE);
                }
            }
        }

        /// <summary>
        /// Gets or sets if object has a border.
        /// </summary>
        public virtual bool ShowBorder
        {
            get
            {
                return _isOutlined;
            }
            set
            {
                if (value != _isOutlined)
                {
                    _isOutlined = value;
                    // CallerMemberName supplies "ShowBorder" here.
                    OnContentChanged(null);
                }
            }
        }

        /// <summary>
        /// Gets the layout with the margins applied.
        /// </summary>
        public ObjectLayout LayoutWithMargins
        {
            get
            {
                // Each dimension is clamped at zero. Example: a 2 x 1 layout with 0.1 on every
                // side gives 1.8 x 0.8 at origin (0.1, 0.1). Margins of 0.6 top and bottom on a
                // height of 1 give 0.
                DYMOSize size = new DYMOSize(Math.Max(0.0f, Layout.Size.Width - Margin.Left - Margin.Right),
                    Math.Max(0.0f, Layout.Size.Height - Margin.Top - Margin.Bottom));

                // The origin is relative to the object's own frame, not the label, and the layout
                // has no parent.
                return new ObjectLayout(new DYMOPoint(Margin.Left, Margin.Top), size, null);
            }
        }

        /// <summary>
        /// Returns the layout with the margins and border applied.
        /// </summary>
        public ObjectLayout LayoutWithBorder
        {
            get
            {
                // Border thickness in inches instead of points.
                float border = BorderThickness / 72;

                // Starts from the margin-reduced layout, then shrinks it by the border width on
                // each side. Example: 1 pt gives 1/72 ≈ 0.0139, so each dimension drops by about
                // 0.0278 and the origin moves by 0.0139.
                ObjectLayout layout = LayoutWithMargins;
                DYMOSize size = layout.Size - (2 * border);
                return new ObjectLayout(layout.OriginLocation + new DYMOPoint(border, border), size, null);
            }
        }

        #endregion //properties

        /// <summary>
        ///  Measures and returns the size of the object using an optional max size as a constraint.
        /// </summary>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        public virtual DYMOSize GetDesiredSize(DYMOSize maxSize)
        {
            // A null layout yields a default size, so this never throws on an unplaced object.
            return Layout != null ? Layout.Size : new DYMOSize();
        }

        /// <summary>
        /// Draws the object to the specified drawing context.
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="size">Object's frame size.</param>
        public virtual void Render(IDrawingContext dc, DYMOSize size)
        {

        }

        /// <summary>
        ///  Rule an external action that might have changed the content of the object.
        /// </summary>
        public event EventHandler<LabelObjectContentChangedEventArgs> ContentChanged;

        /// <summary>
        ///  Rule an external action that might have changed the content of the object.
        /// </summary>
        /// <param name="args"></param>
        /// <param name="PropertyName"> The name of the property that changed. If null, it is set to the caller's method name.</param>
        protected void OnContentChanged(BaseLabelChangedEventArgs args = null, [CallerMemberName]string PropertyName = null)
        {
            // While IgnoreChanges is set, both ContentChanged and PropertyChanged are suppressed.
            if (!IgnoreChanges)
            {
                if (ContentChanged != null)
                {
                    // Callers pass args as null together with a constant name. When the name is
                    // omitted, CallerMemberName supplies the calling property's name.
                    LabelObjectContentChangedEventArgs newArgs = new LabelObjectContentChangedEventArgs(this, args, PropertyName);
                    ContentChanged(this, newArgs);
                }
                OnPropertyChanged(PropertyName);
            }
        }

        /// <summary>
        ///  Handle the ObjectLayout's size changed event.
        /// </summary>
        /// <param name="newSize"></param>
        protected virtual void OnSizeChanged(DYMOSize newSize)
        {

        }

        /// <summary>
        ///  Relay the event coming from the ObjectLayout.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _layout_OnSizeChanged(object sender, ObjectLayoutChangedEventArgs e)
        {
            // Reads Size from the current Layout, not from the event args.
            OnSizeChanged(Layout.Size);
        }

        /// <summary>
        /// Gets or sets a boolean as to whether we have completed either serialization or deserialization.
        /// </summary>
        protected bool IgnoreChanges { get; set; }

        /// <summary>
        ///  Gets or sets a boolean as to whether we are cloning.
        /// </summary>
        protected bool IsCloning { get; set; }

        /// <summary>
        /// Used in the clone method of inheriting classes to allow for their time to set
        /// their custom declared properties.
        /// </summary>
        /// <param name="other"></param>
        protected virtual void CloneHelper(BaseLabelObject other)
        {
            // Every assignment goes through the property setters of the target, so each one raises
            // change events on it unless its IgnoreChanges is set.
            other.Rotation = Rotation;
            other.FillBrush = FillBrush;
            other.StrokeBrush = StrokeBrush;
            other.BackgroundBrush = BackgroundBrush;
            other.BorderColor = BorderColor;
            other.BorderStyle = BorderStyle;
            other.ShowBorder = ShowBorder;
            other.BorderThickness = BorderThickness;
            // Margin is cloned rather than assigned, so the copy gets its own margin instance to
            // subscribe to.
            other.Margin = Margin.Clone() as DYMOThickness;
        }

        /// <summary>
        /// Used to Sort a collection of objects
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public virtual int CompareTo(object obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Tests another object to see if it is equal to this object by comparing their data.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool isEqual = false;

            // Any ILabelObject can compare equal. Subclass-specific data is checked only in the
            // overrides.
            ILabelObject otherlabelobject = obj as ILabelObject;

            if (otherlabelobject != null)
            {
                // Name
                if ((Name != null && otherlabelobject.Name != null && Name.Equals(otherlabelobject.Name))
                    || (Name == null && otherlabelobject.Name == null))
                {
                    // Layout
                    if ((Layout != null && otherlabelobject.Layout != null && Layout.Equals(otherlabelobject.Layout))
                        || (Layout == null && otherlabelobject.Layout == null))
                    {
                        // Rotation and brushes
                        if (Rotation.Equals(otherlabelobject.Rotation) &&
                            FillBrush.Equals(otherlabelobject.FillBrush) &&
                            BorderColor.Equals(otherlabelobject.BorderColor) &&
                            StrokeBrush.Equals(otherlabelobject.StrokeBrush) &&
                            BackgroundBrush.Equals(otherlabelobject.BackgroundBrush))

                        {
                            // Border
                            if (BorderThickness.Equals(otherlabelobject.BorderThickness))
                            {
                                if (ShowBorder.Equals(otherlabelobject.ShowBorder))
                                {
                                    if (BorderStyle.Equals(otherlabelobject.BorderStyle) &&
                                        Margin.Equals(otherlabelobject.Margin))
                                    {
                                        isEqual = true;
                                    }
                                }
                            }
                        }

                    }
                }
            }

            return isEqual;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        ///  Serialize this class to the specified XmlWriter object.
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(XmlWriter writer)
        {
            // Layout is written after all properties. Deserialize reads it in the same position.
            writer.WriteStartElement(this.GetXmlRootName());
            WriteProperties(writer);
            this.Layout.Serialize(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        ///  Deserialize this class from the specified XmlReader object.
        /// </summary>
        /// <param name="reader"></param>
        public void Deserialize(XmlReader reader)
        {
            // XmlReader is forward-only, so this read order must mirror Serialize exactly.
            reader.ReadStartElement(this.GetXmlRootName());
            ReadProperties(reader);
            // Assigning a new layout subscribes to it and reports its default size before the real
            // size is read.
            Layout = new ObjectLayout();
            Layout.Deserialize(reader);
            // Reports the size read from XML, whether or not deserializing the layout raised its
            // own size event.
            OnSizeChanged(Layout.Size);
            reader.ReadEndElement();
        }

        /// <summary>
        ///  Writes the properties of this class to the XmlWriter object.
        /// </summary>
        /// <param name="writer"></param>
        protected virtual void WriteProperties(XmlWriter writer)
        {
            writer.WriteElementString(NAME, Name);
            WriteBrushes(writer);
            writer.WriteElementString(ROTATION, Rotation.ToString());
            // XmlConvert writes the float in culture-invariant form, which
            // ReadElementContentAsFloat expects.
            writer.WriteElementString(OUTLINETHICKNESS, XmlConvert.ToString(BorderThickness));
            writer.WriteElementString(ISOUTLINED, ShowBorder.ToString());
            writer.WriteElementString(BORDER_STYLE, BorderStyle.ToString());
            writer.WriteStartElement(MARGIN);
            Margin.Serialize(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        ///  Reads the properties of this class from the reader object.
        /// </summary>
        /// <param name="reader"></param>
        protected virtual void ReadProperties(XmlReader reader)
        {
            // The parameterless ReadElementContent* calls do not check element names, so only the
            // order of WriteProperties identifies each value.
            Name = reader.ReadElementContentAsString();
            ReadBrushes(reader);
            // Enum.Parse throws on a name that is not defined in ERotation.
            Rotation = (ERotation)Enum.Parse(typeof(ERotation), reader.ReadElementContentAsString());
            BorderThickness = reader.ReadElementContentAsFloat();
            // bool.Parse accepts the "True"/"False" text written by bool.ToString.
            ShowBorder = bool.Parse(reader.ReadElementContentAsString());
            BorderStyle = (EDashPattern)Enum.Parse(typeof(EDashPattern), reader.ReadElementContentAsString());
            reader.ReadStartElement(MARGIN);
            // A fresh margin is assigned through the setter, which moves the change subscription,
            // before its contents are read.
            Margin = new DYMOThickness();
            Margin.Deserialize(reader);
            reader.ReadEndElement();
        }

        /// <summary>
        ///  Writes all of the brushes to the XmlWriter object.
        /// </summary>
        /// <param name="writer"></param>
        private void WriteBrushes(XmlWriter writer)
        {
            writer.WriteStartElement(BRUSHES);

            // Brush order here (background, border, stroke, fill) must match ReadBrushes.
            writer.WriteStartElement(BG_BRUSH);
            BackgroundBrush.Serialize(writer);
            writer.WriteEndElement();

            writer.WriteStartElement(BORDER_BRUSH);
            BorderColor.Serialize(writer);
            writer.WriteEndElement();

            writer.WriteStartElement(STROKE_BRUSH);
            StrokeBrush.Serialize(writer);
            writer.WriteEndElement();

            writer.WriteStartElement(FILL_BRUSH);
            FillBrush.Serialize(writer);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        ///  Reads the brushes from the XmlReader object.
        /// </summary>
        /// <param name="reader"></param>
        private void ReadBrushes(XmlReader reader)
        {
            reader.ReadStartElement(BRUSHES);

            reader.ReadStartElement(BG_BRUSH);
            // After ReadStartElement the reader sits on the brush's own root element. Its name
            // selects the concrete brush type, which then reads itself.
            BackgroundBrush = BrushFactory.CreateFromRootName(reader.Name);
            BackgroundBrush.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement(BORDER_BRUSH);
            BorderColor = BrushFactory.CreateFromRootName(reader.Name);
            BorderColor.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement(STROKE_BRUSH);
            StrokeBrush = BrushFactory.CreateFromRootName(reader.Name);
            StrokeBrush.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement(FILL_BRUSH);
            FillBrush = BrushFactory.CreateFromRootName(reader.Name);
            FillBrush.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadEndElement();
        }
    }
}
