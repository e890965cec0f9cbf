/*
 * Base class for label widgets: it holds the shared appearance state (name, colors, linked name,
 * rotation, mirroring, variable flag, group id, outline), reads it from an XmlRetriever, writes it
 * to an XmlComposer, and also exposes ordered shadow properties for XmlSerializer. Render draws
 * the background, then RenderRotated pushes a rotation transform and hands zero-origin bounds to
 * RenderMirrowed, which draws one or two halves through the subclass override RenderOnePart.
 * GetContentSize does the same axis swap and half split for measuring, calling
 * GetContentSizeOnePart. Setters raise PropertyChanged through a custom event that records its
 * handlers so ClearPropertyChangedHandlers can detach them all.
 */
using DYMO.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;

namespace DYMO.CALROREX.Runtime
{
    public abstract class LabelObject : ICloneable, INotifyPropertyChanged
    {
        //
        // Serialization related
        //
        private const string NameTag = "Name";
        /// <summary>
        /// These tags name the XML elements for both the XmlRetriever/XmlComposer path and the
        /// XmlSerializer path, and most of them double as the PropertyChanged name, since each
        /// matches its property's name.
        /// </summary>
        private const string ForeColorTag = "ForeColor";
        private const string BackColorTag = "BackColor";
        private const string LinkedObjectNameTag = "LinkedObjectName";
        private const string RotationTag = "Rotation";
        private const string MirroredTag = "IsMirrored";
        private const string VariableTag = "IsVariable";
        private const string GroupIDTag = "GroupID";
        private const string IsOutlinedTag = "IsOutlined";

        private string _name;
        private string _linkedObjectName = string.Empty;

        private Color _backgroundColor = Colors.Transparent;
        private Color _foregroundColor = Colors.Black;
        private WidgetRotation _rotation;
        private bool _isMirrored = false;
        private bool _isVariable = false;
        /// <summary>
        /// Stays -1 when the XML read by the XmlRetriever constructor has no GroupID element.
        /// </summary>
        private int _groupID = -1;

        private bool _isOutlined = false;
        private Color _outlineColor = Colors.Black;

        /// <summary>
        /// Called first by Clone to get a subclass instance; Clone then copies the base fields over
        /// it.
        /// </summary>
        protected abstract LabelObject CloneWidget();

        [XmlIgnore]
        public string WidgetClass
        {
            get
            {
                // Uses the runtime type, so each subclass reports the SerializationNameAttribute
                // on its own class.
                return GetWidgetClass(this.GetType());
            }
        }


        internal static string GetWidgetClass(Type widgetType)
        {
            SerializationNameAttribute serAttr =
                TypeDescriptor.GetAttributes(widgetType)[typeof(SerializationNameAttribute)] as SerializationNameAttribute;

            return serAttr.Name;
        }

        #region Visible properties
        /// <summary>
        /// Unlike most properties here, Name and LinkedObjectName raise no PropertyChanged when
        /// set.
        /// </summary>
        [XmlElement(Order = 0)]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        [XmlElement(Order = 3)]
        public string LinkedObjectName
        {
            get
            {
                return _linkedObjectName;
            }
            set
            {
                _linkedObjectName = value;
            }
        }

        #endregion

        protected LabelObject(string name)
        {
            _name = name;
        }
        
        protected LabelObject(string name, Color backgroundColor, Color foregroundColor,
            string linkedWidgetName, bool isVariable, bool isMirrored)
        {
            _name             = name;
            _backgroundColor  = backgroundColor;
            _foregroundColor  = foregroundColor;
            _linkedObjectName = linkedWidgetName;
            _isVariable       = isVariable;
            _isMirrored       = isMirrored;
        }

        /// <summary>
        /// Every tag except GroupID and IsOutlined is read unconditionally; those two are first
        /// checked for presence on Root, so documents without them keep the defaults -1 and false.
        /// </summary>
        protected LabelObject(XmlRetriever xmlRetriever)
        {
            _name              = xmlRetriever.AsString(NameTag);
            _backgroundColor   = xmlRetriever.AsColor(BackColorTag);
            _foregroundColor   = xmlRetriever.AsColor(ForeColorTag);
            _linkedObjectName  = xmlRetriever.AsString(LinkedObjectNameTag);
            _rotation          = xmlRetriever.AsEnum<WidgetRotation>(RotationTag);
            _isMirrored        = xmlRetriever.AsBool(MirroredTag);
            _isVariable        = xmlRetriever.AsBool(VariableTag);

            if(xmlRetriever.Root[GroupIDTag] != null)
                _groupID = xmlRetriever.AsInt(GroupIDTag);

            if (xmlRetriever.Root[IsOutlinedTag] != null)
                _isOutlined = xmlRetriever.AsBool(IsOutlinedTag);
        }

        /// <summary>
        /// Copies the base fields onto the subclass instance; OutlineColor and Tag keep whatever
        /// CloneWidget gave them.
        /// </summary>
        public object Clone()
        {
            LabelObject clone = CloneWidget();
            clone._name             = _name;
            clone._isMirrored       = _isMirrored;
            clone._backgroundColor  = _backgroundColor;
            clone._foregroundColor  = _foregroundColor;
            clone._linkedObjectName = _linkedObjectName;
            clone._rotation         = _rotation;
            clone._isVariable       = _isVariable;
            clone._groupID          = _groupID;
            clone._isOutlined       = _isOutlined;
            return clone;
        }


        #region Color Properties
        /// <summary>
        /// This property is used to get background color of the widget
        /// which will be used internally
        /// </summary>
        [XmlIgnore]
        public Color BackgroundColor
        {
            get { return GetBackgroundColor(); }
            set
            {
                SetBackgroundColor(value);
                OnPropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// Background color of the widget which will be used for serialization
        /// </summary>
        [XmlElement(ElementName=BackColorTag, Order = 2)]
        public XmlColor XmlBackgroundColor
        {
            // A new XmlColor is built on each read; the setter routes through BackgroundColor, so
            // both "BackgroundColor" and "XmlBackgroundColor" change notifications fire.
            get { return new XmlColor(this.BackgroundColor); }
            set
            {
                this.BackgroundColor = value.GetColor();
                OnPropertyChanged("XmlBackgroundColor");
            }
        } 

        /// <summary>
        /// The color accessors are virtual so a subclass can store or derive its colors elsewhere;
        /// the public properties, rendering and ResetToDefaultColors all go through them, while
        /// Serialize, Clone and EqualsBase read the base fields directly.
        /// </summary>
        protected virtual Color GetBackgroundColor()
        {
            return _backgroundColor;
        }

        protected virtual void SetBackgroundColor(Color color)
        {
            _backgroundColor = color;
        }

        protected virtual Color GetForegroundColor()
        {
            return _foregroundColor;
        }

        protected virtual void SetForegroundColor(Color color)
        {
            _foregroundColor = color;
        }

        [XmlIgnore]
        public Color ForegroundColor
        {
            get { return GetForegroundColor(); }
            set
            {
                SetForegroundColor(value);
                OnPropertyChanged("ForegroundColor");
            }
        }

        /// <summary>
        /// A transparent background stays transparent: with background Transparent, only the
        /// foreground is replaced; with background White, both are replaced.
        /// </summary>
        public virtual void ResetToDefaultColors(Color background, Color foreground)
        {
            if(GetBackgroundColor() != Colors.Transparent)
                SetBackgroundColor(background);
            
            SetForegroundColor(foreground);
        }

        /// <summary>
        /// The Forecolor property for serialization.
        /// </summary>
        [XmlElement(ElementName = ForeColorTag, Order = 1)]
        public XmlColor XmlForegroundColor
        {
            get { return new XmlColor(this.ForegroundColor); }
            set
            {
                this.ForegroundColor = value.GetColor();
                OnPropertyChanged("XmlForegroundColor");
            }
        }
        #endregion

        #region Properties
        [XmlElement(Order = 4)]
        public WidgetRotation Rotation
        {
            get { return _rotation; }
            set 
            { 
                _rotation = value; 
                OnPropertyChanged(RotationTag);
            }
        }

        /// <summary>
        /// Booleans are written as the strings bool.TrueString/bool.FalseString ("True"/"False");
        /// bool.Parse on read accepts them case-insensitively and throws FormatException on any
        /// other text.
        /// </summary>
        [XmlElement(Order = 5, ElementName=MirroredTag)]
        public string IsMirroredSerialize
        {
            get
            {
                string retVal = bool.FalseString;
                if (this.IsMirrored)
                    retVal = bool.TrueString;

                return retVal;
            }
            set
            {
                this.IsMirrored = bool.Parse(value);
            }
        }

        [XmlIgnore]
        public bool IsMirrored
        {
            get { return _isMirrored; }
            set 
            { 
                _isMirrored = value;
                OnPropertyChanged(MirroredTag);
            }
        }

        [XmlElement(Order = 6, ElementName = VariableTag)]
        public string IsVariableSerialize
        {
            get
            {
                string retVal = bool.FalseString;
                if (this.IsVariable)
                    retVal = bool.TrueString;

                return retVal;
            }
            set
            {
                this.IsVariable = bool.Parse(value);
            }
        }

        [XmlIgnore]
        public bool IsVariable
        {
            get { return _isVariable; }
            // Same string round-trip as IsMirroredSerialize, backing the IsVariable element.
            set { _isVariable = value; OnPropertyChanged(VariableTag); }
        }

        [XmlElement(Order = 7)]
        public int GroupID
        {
            get { return _groupID; }
            set { _groupID = value; OnPropertyChanged(GroupIDTag); }
        }

        /// <summary>
        /// Same string round-trip as IsMirroredSerialize, backing the IsOutlined element.
        /// </summary>
        [XmlElement(Order = 8, ElementName = IsOutlinedTag)]
        public string IsOutlinedSerialize
        {
            get
            {
                string retVal = bool.FalseString;
                if (this.IsOutlined)
                    retVal = bool.TrueString;

                return retVal;
            }
            set
            {
                this.IsOutlined = bool.Parse(value);
            }
        }

        [XmlIgnore]
        public virtual bool IsOutlined
        {
            get { return _isOutlined; }
            set { _isOutlined = value; OnPropertyChanged(IsOutlinedTag); }
        }

        private object _tag;
        [XmlIgnore]
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
                OnPropertyChanged("Tag");
            }
        }


        #endregion
        // some widgets make sense to define how the text should be handled for them;
        // for other widgets this will be just a stub
        [XmlIgnore]
        public virtual IText TextData
        {
            // Widgets without text report a fresh empty SimpleText on each read and refuse
            // assignment; widgets that handle text override both accessors.
            get { return new SimpleText(string.Empty, null); }
            set { throw new NotSupportedException(); }
        }

        [XmlIgnore]
        public virtual object Data
        {
            // Base widgets carry no data: reads give null and assignments are ignored.
            get { return null; }
            set { }
        }

        [XmlIgnore]
        public Color OutlineColor
        {
            get
            {
                return _outlineColor;
            }
            set
            {
                _outlineColor = value;
                OnPropertyChanged("OutlineColor");
            }
        }
        
        #region Operations
                
        public virtual void RenderOnePart(RenderParams renderParams)
        { }

        /// <summary>
        /// The background is drawn in untransformed device bounds before any rotation or mirroring,
        /// so it always fills the full widget rectangle.
        /// </summary>
        public virtual void Render(RenderParams renderParams)
        {
            RenderBackground(renderParams);
            RenderRotated(renderParams);
        }

        protected virtual void RenderBackground(RenderParams renderParams)
        {
            // The outline is a one-point pen, converted by Utils.PointsToDip; with a transparent
            // background and no outline nothing is drawn here.
            Pen borderPen = null;
            if (IsOutlined)
                borderPen = new Pen(new SolidColorBrush(OutlineColor), Utils.PointsToDip(1));

            if (BackgroundColor != Colors.Transparent)
            {
                renderParams.RenderDrawingContext.DrawRectangle(new SolidColorBrush(BackgroundColor),
                    borderPen, renderParams.Bounds);
            }
            else if (borderPen != null)
            {
                // A null brush draws only the border, keeping a transparent background
                // see-through.
                renderParams.RenderDrawingContext.DrawRectangle(null, borderPen, renderParams.Bounds);
            }
        }

        private void RenderRotated(RenderParams renderParams)
        {
            // Each case rotates first and then translates, because TransformGroup applies its
            // children in order; the translation moves the rotated local origin to the matching
            // corner of the bounds.
            var transform = new TransformGroup();

            Rect bounds = renderParams.Bounds;
            // Keeps the untransformed bounds for the overflow warning, which is drawn after the
            // transform is popped.
            var origRenderParams = new RenderParams(renderParams, bounds);
            switch (Rotation)
            {
                // no transformations needed
                case WidgetRotation.Rotation0:
                    transform.Children.Add(new TranslateTransform(bounds.X, bounds.Y));
                    break;

                // translate back to the left & top edge of label
                // rotate clockwise by 90deg
                // translate right
                case WidgetRotation.Rotation90:
                    // Maps local (x,y) to (X+y, Bottom-x); for bounds (10,20,100,40) the local
                    // 40x100 area has its origin at (10,60) and its far corner (40,100) at
                    // (110,20), so it fills the bounds exactly.
                    transform.Children.Add(new RotateTransform(-90));
                    transform.Children.Add(new TranslateTransform(bounds.X, bounds.Bottom));
                    break;

                // translate back to the left & top edge of label
                // rotate clockwise by 180deg
                // translate right and down
                case WidgetRotation.Rotation180:
                    // Maps local (x,y) to (Right-x, Bottom-y), so the local origin lands at the
                    // bottom-right corner and the content appears upside down.
                    transform.Children.Add(new RotateTransform(180));
                    transform.Children.Add(new TranslateTransform(bounds.Right, bounds.Bottom));
                    break;

                // translate back to the left & top edge of label
                // rotate clockwise by 270deg
                // translate right 
                case WidgetRotation.Rotation270:
                    // Maps local (x,y) to (Right-y, Y+x); for bounds (10,20,100,40) the local
                    // origin lands at (110,20) and local (40,100) at (10,60).
                    transform.Children.Add(new RotateTransform(90));
                    transform.Children.Add(new TranslateTransform(bounds.Right, bounds.Y));
                    break;
            }

            // reverse width & height
            if (Rotation == WidgetRotation.Rotation90 || Rotation == WidgetRotation.Rotation270)
                bounds = new Rect(0, 0, bounds.Height, bounds.Width);
            else
                bounds = new Rect(0, 0, bounds.Width, bounds.Height);

            // The try/finally pops the pushed transform even if a subclass's rendering throws,
            // keeping the DrawingContext push/pop stack balanced.
            renderParams.RenderDrawingContext.PushTransform(transform);
            try
            {
                RenderMirrowed(new RenderParams(renderParams, bounds));
            }
            finally
            {
                renderParams.RenderDrawingContext.Pop();
            }
            
            // The warning is shown only on screen, never when printing, and only for a TextObject
            // whose text is non-empty and reported as overflowing.
            if (this is TextObject && !renderParams.IsPrinting)
            {
                var textObj = ((TextObject)this);
                if (textObj.IsOverFlow && textObj.TextData.Text.Length > 0)
                    textObj.RenderWarningImage(origRenderParams);
            }
        }

        /// <summary>
        /// Without mirroring the subclass draws once in the whole area; with mirroring each half
        /// gets half the height and the same content is drawn twice.
        /// </summary>
        private void RenderMirrowed(RenderParams renderParams)
        {
            if (!IsMirrored)
            {
                RenderOnePart(renderParams);
                return;
            }

            // At zero the two halves meet exactly at the midline.
            double mirrorOffset = 0;// offset in mm, to render each half prinlty cut
            var bounds = renderParams.Bounds;

            var rendBounds = new Rect(0, 0, bounds.Width, bounds.Height / 2.0 - mirrorOffset);
            var transform = new TransformGroup();

            // First copy: upright in the lower half; for bounds 0,0,100,40 it covers y 20 to 40.
            transform.Children.Add(new TranslateTransform(bounds.X,
                    bounds.Y + bounds.Height / 2.0 + mirrorOffset));
            RenderOnePartInternal(renderParams, rendBounds, transform);

            transform = new TransformGroup();
            // Second copy: rotated 180 about the midline, so local (0,0) maps to (Right, Top+20)
            // and local (100,20) to (Left, Top), filling the upper half upside down.
            transform.Children.Add(new RotateTransform(180));
            transform.Children.Add(new TranslateTransform(bounds.Right,
                bounds.Top + bounds.Height / 2.0 - mirrorOffset));
            RenderOnePartInternal(renderParams, rendBounds, transform);
        }

        /// <summary>
        /// Pushes the given transform, renders one part in onePartBounds, then pops in finally so
        /// the stack stays balanced on exceptions.
        /// </summary>
        private void RenderOnePartInternal(RenderParams renderParams, Rect onePartBounds,
           TransformGroup transform)
        {
            renderParams.RenderDrawingContext.PushTransform(transform);
            try
            {
                RenderOnePart(new RenderParams(renderParams, onePartBounds));
            }
            finally
            {
                renderParams.RenderDrawingContext.Pop();
            }
        }

        /// <summary>
        /// Measures in the label's own axes: for 90/270 both resolution and bounds swap X with Y
        /// and width with height, and the result is swapped back at the end.
        /// </summary>
        public virtual Size GetContentSize(RenderParams renderParams)
        {
            var res = renderParams.DeviceResolution;
            var bounds = renderParams.Bounds;
            if (_rotation == WidgetRotation.Rotation90 || _rotation == WidgetRotation.Rotation270)
            {
                // switch to label coordinate system
                res = new Resolution(res.Y, res.X);
                bounds = new Rect(bounds.Y, bounds.X, bounds.Height, bounds.Width);
            }

            Size contentSize;
            if (_isMirrored)
            {
                // Mirrored content is measured in half the height and the height doubled; for
                // bounds 100x40 at Rotation90, the half area is 40x50, a result of 30x20 becomes
                // 30x40, then 40x30 after swapping back.
                var screenSize = GetContentSizeOnePart(
                    new RenderParams(renderParams.RenderDrawingContext, res,
                      renderParams.IsPrinting,
                      new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height / 2), renderParams.FlowDirection));
                contentSize = new Size(screenSize.Width, 2 * screenSize.Height);
            }
            else
            {
                contentSize = GetContentSizeOnePart(new RenderParams(renderParams.RenderDrawingContext, res,
                    renderParams.IsPrinting, bounds, renderParams.FlowDirection));
            }

            // switch back to device coordinate system
            if (_rotation == WidgetRotation.Rotation90 || _rotation == WidgetRotation.Rotation270)
                contentSize = new Size(contentSize.Height, contentSize.Width);

            return contentSize;
        }

        /// <summary>
        /// Default for widgets with nothing to measure; subclasses override it to size one
        /// unmirrored, unrotated part.
        /// </summary>
        protected virtual Size GetContentSizeOnePart(RenderParams renderParams)
        {
            return new Size(0, 0);
        }


        #endregion

        /// <summary>
        /// Writes the same tags the XmlRetriever constructor reads, GroupID and IsOutlined
        /// included, so a written widget reads back with these fields unchanged.
        /// </summary>
        public virtual void Serialize(XmlComposer xmlComposer)
        {
            xmlComposer.Add(NameTag, _name);
            xmlComposer.Add(ForeColorTag, _foregroundColor);
            xmlComposer.Add(BackColorTag, _backgroundColor);
            xmlComposer.Add(LinkedObjectNameTag, _linkedObjectName);
            xmlComposer.Add(RotationTag, Rotation.ToString());
            xmlComposer.Add(MirroredTag, _isMirrored);
            xmlComposer.Add(VariableTag, _isVariable);
            xmlComposer.Add(GroupIDTag, _groupID);
            xmlComposer.Add(IsOutlinedTag, _isOutlined);
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Compares only the serialized base fields, with colors compared through
        /// Utils.ColorEquals; OutlineColor and Tag take no part.
        /// </summary>
        protected virtual bool EqualsBase(LabelObject other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other == null) return false;

            return   _name == other._name
                  && Utils.ColorEquals(_foregroundColor, other._foregroundColor)
                  && Utils.ColorEquals(_backgroundColor, other._backgroundColor)
                  && _linkedObjectName == other._linkedObjectName
                  && _rotation == other._rotation
                  && _isMirrored == other._isMirrored
                  && _isVariable == other._isVariable
                  && _isOutlined == other._isOutlined
                  && _groupID == other._groupID;
        }

        public bool Equals(LabelObject other)
        {
            return Utils.ObjEquals(this, other);
        }

        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// May hold the same handler several times; List.Remove and delegate removal each drop one
        /// occurrence, so adds and removes stay paired.
        /// </summary>
        private List<PropertyChangedEventHandler> _handlers = new List<PropertyChangedEventHandler>();

        /// <summary>
        /// _handlers records the handlers added and not yet removed. That lets
        /// ClearPropertyChangedHandlers detach handlers the caller no longer holds. Both accessors
        /// lock on the instance.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized makes each accessor lock on this instance, so concurrent add/remove
            // calls cannot interleave between the list and the delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _handlers.Add(value);
                _propertyChanged += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _handlers.Remove(value);
                _propertyChanged -= value;
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached; the sender is always this widget.
        /// </summary>
        protected void OnPropertyChanged(string PropertyName)
        {
            if (_propertyChanged != null)
                _propertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds without DEBUG defined; a
        /// name passes if it is a public property seen by TypeDescriptor or a non-public instance
        /// property found by reflection, and otherwise ArgumentException is thrown.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                PropertyInfo info = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic).FirstOrDefault(a => a.Name == propertyName);

                if (info == null)
                {
                    string msg = "Invalid property name: " + propertyName;
                    throw new ArgumentException(msg);
                }
            }
        }

        public void ClearPropertyChangedHandlers()
        {
            // Iterates a ToList copy because each PropertyChanged removal also removes from
            // _handlers, which would break enumeration of the live list.
            foreach(PropertyChangedEventHandler oneHandler in _handlers.ToList())
            {
                this.PropertyChanged -= oneHandler;
            }

            _handlers.Clear();
        }

        #endregion

        /// <summary>
        /// Immutable apart from OverhangAfterFix; nested render steps create copies with new bounds
        /// rather than changing an existing instance.
        /// </summary>
        [NoCoverage]
        public class RenderParams
        {
            private readonly DrawingContext _renderDrawingContext;
            private readonly bool _isPrinting;
            private readonly Rect _bounds;
            private readonly FlowDirection _flowDirection;
            private Resolution _deviceResolution;
            private bool _overhangFix;

            public DrawingContext RenderDrawingContext
            {
                get { return _renderDrawingContext; }
            }

            public bool IsPrinting { get { return _isPrinting; } }

            public Rect Bounds { get { return _bounds; } }

            public FlowDirection FlowDirection { get { return _flowDirection; } }

            public Resolution DeviceResolution
            {
                get { return _deviceResolution; }
            }

            public RenderParams(
                DrawingContext renderDrawingContext,
                Resolution deviceResolution,
                bool isPrinting,
                Rect bounds, FlowDirection flowDirection)
            {
                _renderDrawingContext = renderDrawingContext;
                _isPrinting = isPrinting;
                _bounds = bounds;
                _flowDirection = flowDirection;
                _deviceResolution = deviceResolution;
            }

            /// <summary>
            /// Copies context, printing flag, flow direction and resolution, and takes new bounds;
            /// OverhangAfterFix is not copied and starts false.
            /// </summary>
            public RenderParams(RenderParams renderParams, Rect bounds)
            {
                _renderDrawingContext = renderParams._renderDrawingContext;
                _isPrinting = renderParams._isPrinting;
                _bounds = bounds;
                _flowDirection = renderParams._flowDirection;
                _deviceResolution = renderParams._deviceResolution;
            }

            /// <summary>
            /// Plain flag that no code in this class reads or sets.
            /// </summary>
            public bool OverhangAfterFix
            {
                get { return _overhangFix; }
                set { _overhangFix = value; }
            }
        }
    }
}
