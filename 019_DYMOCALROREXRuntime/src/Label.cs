using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics;

using Common = DYMO.Common;

using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Printing;

namespace DYMO.CALROREX.Runtime
{
    using DYMO.Common;

    
    
    

    /// <summary>
    /// Base class for labels.
    /// </summary>
    [XmlInclude(typeof(DieCutLabel))]
    [XmlInclude(typeof(ContinuousLabel))]
    public abstract class Label : IXmlSerializable
    {
        internal const string XmlNamespaceURI = "";
        internal static VersionNumber Version = new VersionNumber(8, 0, 0, 0);

        #region public constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="paperOrientation">paper orientation</param>
        /// <param name="isOutlined">outlined</param>
        protected Label(PaperOrientation paperOrientation, bool isOutlined = false)
        {
            _paperOrientation = paperOrientation;
            _isOutlined = isOutlined;
        }
        #endregion

        #region public properties

        /// <summary>
        /// LabelChanged event
        /// </summary>
        public event LabelAnyChangeHandler LabelChanged;

        /// <summary>
        /// LabelLayoutChanged event
        /// </summary>
        public event LabelChangedHandler LabelLayoutChanged;

        /// <summary>
        /// Enables or disables all label change events
        /// </summary>
        [XmlIgnore]
        public bool FireAllChangeEvents
        {
            get
            {
                return _fireAllChangeEvents;
            }

            set
            {
                _fireAllChangeEvents = value;
            }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Raises the "LabelChanged" event 
        /// </summary>
        /// <param name="changeType">What changed in the Label</param>
        /// <param name="labelObjectName">Name of the LabelObjecte</param>
        protected void OnLabelChanged(ELabelChangeType changeType, string labelObjectName = "")
        {
            OnLabelChanged(changeType, labelObjectName, "");
        }

        /// <summary>
        /// Raises the "LabelChanged" event 
        /// </summary>
        /// <param name="changeType">What changed in the Label</param>
        /// <param name="labelObjectName">Name of the LabelObjecte</param>
        /// <param name="objectPropertyName">Name of the property on the LabelObject that changed</param>
        protected void OnLabelChanged(ELabelChangeType changeType, string labelObjectName, string objectPropertyName = "")
        {
          // When change events are off, LabelChanged is suppressed entirely. LabelLayoutChanged
          // and DimensionChanged are not affected.
          if (!_fireAllChangeEvents)
          {
            return;
          }

          var e = new LabelChangedEventArgs(changeType);

            // labelObjectName must not be null. A blank or whitespace-only name leaves
            // LabelObjectName unset, meaning a change to the label itself.
            if (labelObjectName.Trim().Length > 0)
                e.LabelObjectName = labelObjectName;

            if (!string.IsNullOrEmpty(objectPropertyName))
              {
                e.PropertyName = objectPropertyName;
              }

            if (LabelChanged != null)
                LabelChanged(this, e);
        }

        /// <summary>
        /// Raises the "LabelLayoutChanged" event
        /// </summary>
        protected void OnLabelLayoutChanged()
        {
            if (LabelLayoutChanged != null)
                LabelLayoutChanged(this, EventArgs.Empty);
        }

        #endregion

        #region public events

        /// <summary>
        /// DimensionChanged event
        /// </summary>
        public event DimensionChangedHandler DimensionChanged;

        #endregion public events

        #region delegates and event handlers

        public delegate void LabelChangedHandler(object sender, EventArgs e);

        public delegate void LabelAnyChangeHandler(object sender, LabelChangedEventArgs e);

        public delegate void DimensionChangedHandler(object sender, DimensionChangedEventArgs e);

        #endregion delegates and event handlers

        #region private fields

        /// <summary>
        /// Value tracking if we should fire change events when the label or its LabelObjects change.
        /// </summary>
        private bool _fireAllChangeEvents = true;

        #endregion private fields

        #region protected methods

        /// <summary>
        /// Raises the "DimensionChanged" event when there are dimension listeners, then raises
        /// the "LabelLayoutChanged" and "LabelChanged" events.
        /// </summary>
        protected void OnDimensionChanged(DimensionChangeType type)
        {
            // DimensionChanged is raised only when someone listens to it. Layout and label change
            // events are raised either way, reporting an orientation change as such.
            if (DimensionChanged != null)
            {
                var e = new DimensionChangedEventArgs(type);
                DimensionChanged(this, e);
            }

            OnLabelLayoutChanged();

            var changeType = ELabelChangeType.LabelLength;
            if (type == DimensionChangeType.Orientation)
                changeType = ELabelChangeType.LabelOrientation;

            OnLabelChanged(changeType);
        }

        #endregion Protected Methods

        #region private methods

        /// <summary>
        /// The render parameters object per object
        /// </summary>
        /// <param name="renderParams">global render parameters</param>
        /// <param name="bounds">bounds</param>
        /// <returns>render parameters per object</returns>
        protected static LabelObject.RenderParams GetLabelObjectRenderParams(LabelRenderParams renderParams, Rect bounds)
        {
            return new LabelObject.RenderParams(renderParams.RenderGraphics, renderParams.PrinterResolution, renderParams.IsPrinting, bounds, renderParams.FlowDirection);
        }

        #endregion private methods

        #region Public Properties

        /// <summary>
        /// Gets or sets the paper orientation.
        /// </summary>
        [XmlIgnore]
        public PaperOrientation PaperOrientation
        {
            get
            {
                return _paperOrientation;
            }

            set
            {
                // Events fire only when the value actually changes; assigning the same orientation
                // is silent.
                if (value != _paperOrientation)
                {
                    _paperOrientation = value;
                    OnDimensionChanged(DimensionChangeType.Orientation);
                }
            }
        }

        private PaperOrientation _paperOrientation = PaperOrientation.Landscape;

        #endregion Public Properties

        #region public fields

        /// <summary>
        /// R/W property getting or setting the outline mode.
        /// A label is drawn with an outline when IsOutlined is true.
        /// </summary>
        public bool IsOutlined
        {
            get { return _isOutlined; }
            set
            {
                // Unlike PaperOrientation, this raises LabelOutline on every assignment, even when
                // the value is the same.
                _isOutlined = value;
                OnLabelChanged(ELabelChangeType.LabelOutline);
            }
        }


        #endregion

        #region private fields

        /// <summary>
        /// label outline mode
        /// </summary>
        private bool _isOutlined;

        #endregion

        #region "Construction"

        /// <summary>
        /// Constructor. Deserialized label from XML.
        /// </summary>
        /// <param name="retriever">XML retriever</param>
        protected Label(XmlRetriever retriever)
        {
            // Only the orientation is read here; IsOutlined keeps its default of false for labels
            // built from XML.
            _paperOrientation = retriever.AsEnum<PaperOrientation>(Tags.PaperOrientation);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected Label()
        {
        }

        #endregion "Construction"

        #region "Public Members"

        /// <summary>
        /// Returns a cloned instance of the label
        /// </summary>
        /// <returns>Cloned instance</returns>
        public abstract Label Clone();

        /// <summary>
        /// Gets the LabelInfo object describing this type of label as it relates to DYMO printers
        /// </summary>
        public abstract LabelInfo Info { get; }

        /// <summary>
        /// Accepts a visitor for this label
        /// </summary>
        /// <param name="visitor">visitor</param>
        public abstract void Visit(ILabelVisitor visitor);

        protected bool EqualsBase(Label other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other == null)
                return false;

            // Compares only the base-level state; label objects are left to the subclasses.
            return

                this._paperOrientation == other._paperOrientation &&
                this.IsOutlined == other.IsOutlined;
        }

        /// <summary>
        /// Gets offset that layout has on preview and print.
        /// Offset equals size of "hole" for die-cut labels.
        /// </summary>
        public virtual Double LabelOffset
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Is this label equal to another label
        /// </summary>
        /// <param name="other">label to compare to</param>
        /// <returns>true if labels are equal</returns>
        public bool Equals(Label other)
        {
            return Utils.ObjEquals(this, other);
        }

        /// <summary>
        /// Compares the label objects only.
        /// </summary>
        /// <param name="other">The other label to compare with</param>
        public virtual bool CompareLabelObjects(Label other)
        {
          throw new NotSupportedException();
        }

      /// <summary>
        /// Gets the LabelObjects in this label.
        /// All LabelObjects in the template (except LinkedObjects) are returned in this collection.
        /// </summary>
        public abstract IEnumerable<LabelObject> LabelObjects { get; }

        /// <summary>
        /// Sets the outlines for objects in the label. Useful for editing, so that the
        /// user can see the object boundaries.
        /// </summary>
        /// <param name="isOutlined">If true, the LabelObjects in the label have
        /// dotted outlines drawn around them. If false, no outlines are drawn around
        /// the LabelObjects in the label.</param>
        public abstract void SetObjectOutlines(bool isOutlined);

        public void ResetAllLabelObjectColors(Color background, Color foreground)
        {
            foreach (var labelObject in LabelObjects)
            {
                labelObject.ResetToDefaultColors(background, foreground);
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Renders label shape
        /// </summary>
        /// <param name="renderParams">render parameters</param>
        /// <param name="labelColor">label color</param>
        /// <param name="shadowColor">color</param>
        /// <param name="shadowOffset">shadow offset</param>
        protected abstract void DrawLabelShape(LabelRenderParams renderParams, Color labelColor, Color shadowColor,
                                               double shadowOffset);

        /// <summary>
        /// Renders label outline
        /// </summary>
        /// <param name="renderParams">render parameters</param>
        /// <param name="foregroundColor">foreground color</param>
        protected abstract void DrawLabelOutline(LabelRenderParams renderParams, Color foregroundColor);

        /// <summary>
        /// Renders the label content
        /// </summary>
        /// <param name="renderParams">render parameters</param>
        protected abstract void RenderLabel(LabelRenderParams renderParams);

        /// <summary>
        /// Renders the label
        /// </summary>
        /// <param name="renderParams">Render parameters</param>
        public virtual void Render(LabelRenderParams renderParams)
        {
            // Apply text data from records to widgets
            SetupObjectsData(LabelObjects, renderParams.TextRecord);

            // Set linked widget data from the widget with link name equal to widget name
            SetLinkedObjectData(LabelObjects);

            // Render its shape
            RenderLabel(renderParams);
            //render its outline last
            DrawLabelOutline(renderParams, Colors.Black);
        }

        public void Draw(LabelRenderParams renderParams, Color labelColor, Color shadowColor,
                                               double shadowOffset)
        {
            // Render label
            DrawLabelShape(renderParams, labelColor, shadowColor, shadowOffset);

            // Render its LabelObjects
            DrawObjects(renderParams);
        }

      public void Draw(LabelRenderParams renderParams, Color labelColor, Color shadowColor,
                                             double shadowOffset, Color foregroundColor)
      {
        // Render label
        DrawLabelShape(renderParams, labelColor, shadowColor, shadowOffset);

        // Render its LabelObjects
        DrawObjects(renderParams);

        // Draw the outline the color requested
        DrawLabelOutline(renderParams, foregroundColor);
      }

        public void Draw(LabelRenderParams renderParams)
        {
            // Draws a white label with a black shadow offset by 5 units.
            Draw(renderParams, Colors.White, Colors.Black, 5);
        }

        /// <summary>
        /// Renders LabelObjects with transformations applied if required
        /// </summary>
        /// <param name="renderParams">Render parameters</param>
        protected void DrawObjects(LabelRenderParams renderParams)
        {
            // The transform is pushed around the whole Render call and always popped, even when
            // rendering throws, so the offset never leaks into later drawing.
            Transform drawObjectsTransform = GetDrawObjectsTransform(renderParams);

            renderParams.RenderGraphics.PushTransform(drawObjectsTransform);
            try
            {
                Render(renderParams);
            }
            finally
            {
                renderParams.RenderGraphics.Pop();
            }
        }

        /// <summary>
        /// Gets transformation matrix for rendering LabelObjects
        /// </summary>
        /// <param name="renderParams">Render parameters</param>
        /// <returns>Transformation matrix for rendering LabelObjects</returns>
        protected Transform GetDrawObjectsTransform(LabelRenderParams renderParams)
        {
            var offset = GetDrawObjectsOffset(renderParams);

            if (offset.X == 0 && offset.Y == 0)
            {
                return Transform.Identity;
            }

            return new TranslateTransform(offset.X, offset.Y);
        }

        /// <summary>
        /// Gets offset that has to be applied to layout objects rendering
        /// </summary>
        /// <param name="renderParams">render params</param>
        /// <returns>The specified offset</returns>
        public virtual Vector GetDrawObjectsOffset(LabelRenderParams renderParams)
        {
            return new Vector();
        }

        /// <summary>
        /// Apply rotation to every text object
        /// during 180 degree rotation
        /// </summary>
        public virtual void Transform180Rotate(TransformGroup transformGroup, Size labelSize, Size printableArea, Double topOffset)
        {
            // Rotates 180° about the horizontal centre of the label and the vertical centre of the
            // printable area shifted down by topOffset. The empty translate is added as a
            // placeholder that subclasses may replace or adjust.
            transformGroup.Children.Add
               (new RotateTransform(180,
               labelSize.Width / 2,
               (printableArea.Height / 2) + topOffset));

            transformGroup.Children.Add(new TranslateTransform());
        }
        #endregion

        /// <summary>
        /// Gets LabelObject by name.
        /// LabelObject must be one of LabelObjects.
        /// </summary>
        /// <param name="name">LabelObject name</param>
        /// <returns>LabelObject if exists</returns>
        /// <example>
        /// Widget textObject = Label["MyBarcodeObject"];
        /// </example>
        public LabelObject this[string name]
        {
            get { return GetObjectByName(name, LabelObjects); }
        }

        private static LabelObject GetObjectByName(string name, IEnumerable<LabelObject> objects)
        {
            // Returns the first object with that exact, case-sensitive name, or null when there is
            // none; with duplicate names, later objects are never found.
            return FP.Find(objects, w => w.Name == name).First;
        }

        /// <summary>
        /// Looks for linked widgets and applies data to them
        /// </summary>
        /// <param name="objects">collection of objects</param>
        protected static void SetLinkedObjectData(IEnumerable<LabelObject> objects)
        {
            foreach (var labelObject in objects)
            {
                // Apply main LabelObject data to the linked object
                if (!string.IsNullOrEmpty(labelObject.LinkedObjectName))
                {
                    // The linked object is looked up in the same collection, so a link to an
                    // object outside LabelObjects is only traced and ignored.
                    LabelObject linkedObject = GetObjectByName(labelObject.LinkedObjectName, objects);
                    if (linkedObject != null)
                    {
                        try
                        {
                            labelObject.IsOutlined = linkedObject.IsOutlined;
                            // Shapes and images carry no text, so they are skipped for text
                            // copying, which would otherwise throw.
                            if (!(labelObject is ShapeObject) && !(labelObject is ImageObject))
                                labelObject.TextData = linkedObject.TextData;

                            if (labelObject is TextObject && linkedObject is TextObject)
                            {
                                // Layout properties are copied only when the source has text. An
                                // empty source leaves the target's rotation and alignment as they
                                // were, although its TextData has already been replaced.
                                if (linkedObject.TextData.Text.Length > 0 && linkedObject is TextObject)
                                {
                                    TextObject src = linkedObject as TextObject;
                                    TextObject to = (TextObject)labelObject;

                                    to.Verticalized = src.Verticalized;
                                    to.Rotation = src.Rotation;
                                    to.VerticalAlignment = src.VerticalAlignment;
                                    to.HorizontalAlignment = src.HorizontalAlignment;
                                    to.IsOutlined = src.IsOutlined;
                                }
                            }
                            else
                            {
                                if (labelObject is ShapeObject && linkedObject is ShapeObject)
                                {
                                    ((ShapeObject)labelObject).LineWidth = ((ShapeObject)linkedObject).LineWidth;
                                    ((ShapeObject)labelObject).FillColor = ((ShapeObject)linkedObject).FillColor;
                                    ((ShapeObject)labelObject).DashPenPattern = ((ShapeObject)linkedObject).DashPenPattern;
                                }
                                if (labelObject is ImageObject && linkedObject is ImageObject)
                                {
                                    ((ImageObject)labelObject).Image = ((ImageObject)linkedObject).Image;
                                }
                                if (labelObject is BarcodeObject && linkedObject is BarcodeObject)
                                {
                                    ((BarcodeObject)labelObject).BarcodeSize = ((BarcodeObject)linkedObject).BarcodeSize;
                                    ((BarcodeObject)labelObject).BarcodeAlignment = ((BarcodeObject)linkedObject).BarcodeAlignment;
                                    ((BarcodeObject)labelObject).BarcodeHRTPosition = ((BarcodeObject)linkedObject).BarcodeHRTPosition;
                                    ((BarcodeObject)labelObject).BarcodeType = ((BarcodeObject)linkedObject).BarcodeType;
                                    ((BarcodeObject)labelObject).Data = ((BarcodeObject)linkedObject).Data;
                                }

                                // Shared properties are copied only for non-text pairs; text
                                // targets take rotation from the TextObject branch above.
                                labelObject.Rotation = linkedObject.Rotation;
                                labelObject.BackgroundColor = linkedObject.BackgroundColor;
                                labelObject.ForegroundColor = linkedObject.ForegroundColor;
                            }
                        }
                        catch (NotSupportedException)
                        {
                        }

                    }
                    else
                    {
                        Trace.WriteLine(string.Format("LabelTemplate.SetLinkedObjectData(): LinkedWidgetName of '{0}' is set to '{1}' but '{1}' is not found on a label", labelObject.Name, labelObject.LinkedObjectName));
                    }
                }

            }
        }

        #region "Printing"

        /// <summary>
        /// Print this label to specified printer.
        /// </summary>
        public void Print(IDYMOPrinter printer, LabelPrintParams printParams)
        {
            // Only a Printer instance is accepted here; any other IDYMOPrinter becomes null and
            // fails as soon as it is used.
            Print(printer as Printer, printParams);
        }

        /// <summary>
        /// Print this label to specified printer.
        /// </summary>
        public void Print(Printer printer, LabelPrintParams printParams, bool endPrintJob = true)
        {
            // The print loop is built before the support check, so an exception from
            // CreatePrintLoop comes out before the UnsupportedPaper error. Neither of these is
            // wrapped as ExceptionDuringPrinting.
            var printLoop = CreatePrintLoop(printer, printParams);

            // Make sure the printer can print this label
            if (!printer.IsLabelTypeSupported(Info))
                throw new CalrorexRuntimeException(string.Format(Strings.Label_UnsupportedLabel, Info.Id, printer.Name)
                    , ExceptionId.UnsupportedPaper);

            try
            {
                printLoop.Print();
            }
            catch (Exception ex)
            {
                throw new CalrorexRuntimeException(string.Format(Strings.ExceptionDuringPrinting, ex.Message), ex, ExceptionId.ExceptionDuringPrinting);
            }
            finally
            {
                // The job is ended even after a failed print unless the caller keeps it open to
                // batch several labels into one job, in which case the caller must end it.
                if (endPrintJob)
                    DYMOPrinting.EndPrintJob();
            }
        }

        /// <summary>
        /// Abstract method to create a print loop appropriate for different kinds of labels.
        /// </summary>
        /// <param name="printer">The printer you wish to print to.</param>
        /// <param name="printParams">The parameters of the print job.</param>
        /// <returns>A PrintLoop object appropriate for this label's type.</returns>
        protected abstract LabelPrintLoop CreatePrintLoop(Printer printer, LabelPrintParams printParams);

        /// <summary>
        /// Applies given text record to matching widgets in the specified collection
        /// </summary>
        /// <param name="objects">LabelObjects to set text data to</param>
        /// <param name="textRecord">record to set to LabelObjects</param>
        protected static void SetupObjectsData(IEnumerable<LabelObject> objects, ITextRecord textRecord)
        {
            // A null record leaves every object's current data unchanged. Objects the record has
            // no entry for are also left alone.
            if (textRecord == null)
                return;

            foreach (var labelObject in objects)
            {
                IText text = textRecord[labelObject.Name];
                if (text != null)
                    labelObject.TextData = text;
            }
        }

        /// <summary>
        /// Gets render parameters used to generate a bitmap of the label.
        /// </summary>
        /// <param name="dc">drawing context</param>
        /// <param name="resolution">output resolution</param>
        /// <param name="driverName">name of the driver</param>
        /// <returns>render parameters</returns>
        protected abstract LabelRenderParams GetLabelRenderParamsForBmp(DrawingContext dc, Resolution resolution, string driverName);

        /// <summary>
        /// Gets the size of the label used to generate a bitmap of the label.
        /// </summary>
        /// <param name="labelRenderParams">render parameters</param>
        /// <param name="driverName">name of the driver</param>
        /// <returns>label size</returns>
        protected abstract Size GetLabelSizeForBmp(LabelRenderParams labelRenderParams, string driverName);

        /// <summary>
        /// Generates bitmap of specified label.
        /// </summary>
        /// <param name="resolution">Output resolution.</param>
        /// <returns>Bitmpa of the label.</returns>
        public RenderTargetBitmap GenerateLabelBitmap(Resolution resolution)
        {
            return GenerateLabelBitmap(resolution, null);
        }

        /// <summary>
        /// Generates bitmap of specified label.
        /// </summary>
        /// <param name="printer">Printer.</param>
        /// <returns>Bitmpa of the label.</returns>
        public RenderTargetBitmap GenerateLabelBitmap(Printer printer)
        {
            // Uses the printer's first reported resolution. When the printer reports none, this is
            // a default Resolution, and its zero X and Y give an empty bitmap or an error.
            var resolution = printer.Resolutions.FirstOrDefault();
            return GenerateLabelBitmap(resolution, printer.DriverName);
        }

        /// <summary>
        /// Generates bitmap of specified label.
        /// </summary>
        /// <param name="resolution">Output resolution.</param>
        /// <param name="driverName">name of the driver</param>
        /// <returns>Bitmpa of the label.</returns>
        protected RenderTargetBitmap GenerateLabelBitmap(Resolution resolution, string driverName)
        {
            var dv = new DrawingVisual();
            var labelSize = new Size(0, 0);
            RenderTargetBitmap bitmap = null;
            LabelRenderParams labelRenderParams = null;
            try
            {
                using (DrawingContext dc = dv.RenderOpen())
                {
                    labelRenderParams = GetLabelRenderParamsForBmp(dc, resolution, driverName);
                    labelSize = GetLabelSizeForBmp(labelRenderParams, driverName);

                    // Converts device-independent units (1/96 inch) to pixels. For example, a
                    // width of 288 at 300 dpi gives 288 × 300 / 96 = 900 pixels.
                    var pixelSize = new Size(labelSize.Width * resolution.X / 96d, labelSize.Height * resolution.Y / 96d);

                    var imageSize = new Size(Convert.ToInt32(pixelSize.Width), Convert.ToInt32(pixelSize.Height));

                    // Paints a white background first so areas with no objects are opaque white in
                    // the bitmap rather than transparent.
                    dc.DrawRectangle(Brushes.White, null, new Rect(new Point(0, 0), imageSize));

                    Render(labelRenderParams);
                }

                // Rendering must happen after the DrawingContext is disposed, because a
                // DrawingVisual's content is committed only when its context closes.
                bitmap = RenderBmp(dv, labelSize, resolution);
            }
            catch (Exception ex)
            {
                throw new Exception("There was a problem trying to create the label Tebmp", ex);
            }

            return bitmap;
        }

        private RenderTargetBitmap RenderBmp(DrawingVisual dv, Size labelSize, Resolution resolution)
        {
            var pixelSize = new Size(labelSize.Width * resolution.X / 96d, labelSize.Height * resolution.Y / 96d);

            var imageSize = new System.Drawing.Size(Convert.ToInt32(pixelSize.Width), Convert.ToInt32(pixelSize.Height));

            // The bitmap DPI is set to the output resolution, so the pixel size computed above
            // maps back to labelSize in WPF units.
            RenderTargetBitmap bmp = new RenderTargetBitmap(imageSize.Width, imageSize.Height, resolution.X, resolution.Y, PixelFormats.Default);
            
            bmp.Render(dv);
            return bmp;
        }

        #endregion

        #region "Load / save"

        /// <summary>
        /// Writes the label as XML
        /// </summary>
        /// <param name="writer">XML writer</param>
        public abstract void WriteXml(XmlWriter writer);

        /// <summary>
        /// Reads the label from XML
        /// </summary>
        /// <param name="reader">XML reader</param>
        public abstract void ReadXml(XmlReader reader);

        /// <summary>
        /// save label to the file
        /// </summary>
        /// <param name="fileName">path to the file</param>
        public void Save(string fileName)
        {
            try
            {
                var settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";

                // Serializes as the concrete type so the subtype's public members are written. Any
                // label that is not a DieCutLabel is cast to ContinuousLabel, so another subclass
                // would be passed as null.
                using (XmlWriter writer = XmlWriter.Create(fileName, settings))
                {
                    // if we are DieCutLabel than serialize as DieCutLabel so you can
                    // access the public members of that object
                    if (this is DieCutLabel)
                        Common.XMLSerializationHelpers.Serialize<DieCutLabel>(writer, this as DieCutLabel);
                    else
                        Common.XMLSerializationHelpers.Serialize<ContinuousLabel>(writer, this as ContinuousLabel);
                }
            }
            catch (Exception exc)
            {
                throw new CalrorexRuntimeException(Strings.UnableToSaveLabelTemplate, exc, ExceptionId.UnableToSaveLabelTemplate);
            }
        }

        /// <summary>
        /// Save label to file
        /// </summary>
        /// <param name="stream">output stream to save the label to</param>
        public void Save(Stream stream)
        {
            try
            {
                var settings = new XmlWriterSettings();
                settings.Indent = false;

                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    // if we are DieCutLabel than serialize as DieCutLabel so you can
                    // access the public members of that object
                    if (this is DieCutLabel)
                        Common.XMLSerializationHelpers.Serialize<DieCutLabel>(writer, this as DieCutLabel);
                    else
                        Common.XMLSerializationHelpers.Serialize<ContinuousLabel>(writer, this as ContinuousLabel);
                }
            }
            catch (Exception exc)
            {
                throw new CalrorexRuntimeException(Strings.UnableToSaveLabelTemplate, exc, ExceptionId.UnableToSaveLabelTemplate);
            }
        }

        /// <summary>
        /// Save the label as xml string
        /// </summary>
        /// <returns>xml</returns>
        public string Save()
        {
            try
            {
                // The XmlDocument built here is discarded; the returned string comes only from the
                // XmlSerializer output below.
                SaveToXml();

                StringBuilder result = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(result))
                {
                    // if we are DieCutLabel than serialize as DieCutLabel so you can
                    // access the public members of that object
                    if (this is DieCutLabel)
                        Common.XMLSerializationHelpers.Serialize<DieCutLabel>(writer, this as DieCutLabel);
                    else
                        Common.XMLSerializationHelpers.Serialize<ContinuousLabel>(writer, this as ContinuousLabel);
                }

                return result.ToString();
            }
            catch (Exception exc)
            {
                throw new CalrorexRuntimeException(Strings.UnableToSaveLabelTemplate, exc, ExceptionId.UnableToSaveLabelTemplate);
            }
        }

        /// <summary>
        /// Save the label
        /// </summary>
        private XmlDocument SaveToXml()
        {
            var doc = new XmlDocument();
            // The root is named after the concrete type, with a Version attribute and Units fixed
            // to twips, so lengths written by subclasses are read as twips.
            XmlElement root = doc.CreateElement(LabelSerializationFactory<Label>.GetTagName(GetType()), XmlNamespaceURI);
            root.SetAttribute(Attrs.Version, Version.ToString());
            root.SetAttribute(Attrs.Units, "twips");
            doc.AppendChild(root);
            var xmlComposer = new XmlComposer(XmlNamespaceURI, root, GetNumberFormatProviderForXmlSerialization());

            Save(xmlComposer);

            return doc;
        }

        /// <summary>
        /// Save the label
        /// </summary>
        /// <param name="xmlComposer">composer</param>
        protected virtual void Save(XmlComposer xmlComposer)
        {
            xmlComposer.Add(Tags.PaperOrientation, PaperOrientation.ToString());
        }

        /// <summary>
        /// Uses "." as the decimal separator and no group separator, so saved numbers do not depend
        /// on the current culture. For example, 1234.5 is written as "1234.5" and not "1 234,5".
        /// </summary>
        private static NumberFormatInfo GetNumberFormatProviderForXmlSerialization()
        {
            return new NumberFormatInfo
            {
                NumberDecimalSeparator = ".",
                NumberGroupSeparator = "",
            };
        }

        /// <summary>
        /// Load label from uri
        /// </summary>
        /// <param name="uri">file uri</param>
        /// <returns>label</returns>
        public static Label Load(string uri)
        {
            return Load(uri, null);
        }

        /// <summary>
        /// Load the label from supplied uri.
        /// </summary>
        /// <param name="uri">path</param>
        /// <param name="webProxy">webProxy</param>
        /// <returns>loaded label</returns>
        public static Label Load(string uri, IWebProxy webProxy)
        {
            Uri u = null;

            try
            {
                u = Tools.UriOrFile(uri);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Label.Load(): unable to parse uri: '{0}', load it as file: {1}", uri, ExceptionUtils.GetExceptionTraceInfo(ex));
            }

            try
            {
                // When Tools.UriOrFile fails, u stays null and the string is opened as a local
                // file path instead. A file loaded this way skips schema validation and the
                // version check, which the URL path performs.
                if (u != null)
                {
                    // Load it from URL
                    WebRequest request = WebRequest.CreateDefault(u);
                    if (webProxy != null)
                    {
                        // A proxy that cannot be set is only traced; the request goes on with its
                        // default proxy instead of failing the load.
                        try
                        {
                            request.Proxy = webProxy;
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceWarning("Label.Load(): unable to set request.Proxy for url '{0}': {1}", u, ExceptionUtils.GetExceptionTraceInfo(ex));
                        }
                    }

                    using (WebResponse response = request.GetResponse())
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            // Wrap response stream, because not all streams support Seek method, and
                            // stream is not guarantee to be in pos 0 at the beginning.
                            using (var memStream = new MemoryStream())
                            {
                                Stream seekStream;
                                // XmlDocument loading reads the stream to the end, and the
                                // serializer needs to read it again from the start. A non-seekable
                                // response is buffered into memStream so it can be rewound.
                                if (stream.CanSeek)
                                {
                                    // The stream supports Seek.
                                    seekStream = stream;
                                }
                                else
                                {
                                    // Copy all data from response stream, and convert it to seekable stream.
                                    stream.CopyTo(memStream);
                                    memStream.Position = 0;
                                    seekStream = memStream;
                                }

                                var doc = new XmlDocument();
                                doc.SafeLoad(seekStream);
                                // SafeLoad left the stream at its end; without this rewind the
                                // deserializer would see no data.
                                seekStream.Position = 0;
                                return Load(doc, seekStream);
                            }
                        }
                    }
                }
                else
                {
                    // Load it from file
                    using (var stream = new FileStream(uri, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return Load(stream, false);
                    }
                }
            }
            catch (Exception exc)
            {
                // Every failure on either path, including schema and version errors, is rewrapped
                // here, so callers only see UnableToLoadLabelTemplateFromUrl with the real cause
                // as the inner exception.
                throw new CalrorexRuntimeException(string.Format(Strings.UnableToLoadLabelTemplateFromUrl, uri), exc, ExceptionId.UnableToLoadLabelTemplate);
            }
        }

        /// <summary>
        /// Load label from stream
        /// </summary>
        /// <param name="stream">stream</param>
        /// <returns>loaded label</returns>
        public static Label Load(Stream stream)
        {
            try
            {
                // The starting position is saved rather than assumed to be 0, so a stream that
                // begins mid-way is rewound to the same place for the second attempt.
                var streamPosition = stream.Position;
                try
                {
                    return Common.XMLSerializationHelpers.Deserialize<ContinuousLabel>(stream);
                }
                catch (InvalidOperationException)
                {
                    stream.Position = streamPosition;
                    return Common.XMLSerializationHelpers.Deserialize<DieCutLabel>(stream);
                }
            }
            catch (Exception exc)
            {
                Trace.TraceError(ExceptionUtils.GetExceptionTraceInfo(exc));
                throw new CalrorexRuntimeException(Strings.UnableToLoadLabelTemplate, exc, ExceptionId.UnableToLoadLabelTemplate);
            }
        }

        /// <summary>
        /// Tries ContinuousLabel first and, when XmlSerializer rejects the root element with
        /// InvalidOperationException, rewinds to the saved position and tries DieCutLabel. The
        /// stream must therefore be seekable. A failure for any other reason does not fall through
        /// to DieCutLabel.
        /// </summary>
        private static Label Load(Stream stream, bool wrapException)
        {
            try
            {
                var streamPosition = stream.Position;
                try
                {
                    return Common.XMLSerializationHelpers.Deserialize<ContinuousLabel>(stream);
                }
                catch (InvalidOperationException)
                {
                    stream.Position = streamPosition;
                    return Common.XMLSerializationHelpers.Deserialize<DieCutLabel>(stream);
                }
          }
          catch (Exception exc)
          {
            // With wrapException false the original exception goes up unchanged, so the caller's
            // own handler wraps it exactly once.
            if (wrapException)
            {
              Trace.TraceError(ExceptionUtils.GetExceptionTraceInfo(exc));
              throw new CalrorexRuntimeException(Strings.UnableToLoadLabelTemplate, exc, ExceptionId.UnableToLoadLabelTemplate);
            }
            else
            {
              throw;
            }
          }
        }

        /// <summary>
        /// Load label from xml string
        /// </summary>
        /// <param name="xml">xml</param>
        /// <returns>loaded label</returns>
        public static Label LoadXml(string xml)
        {
            try
            {
                // PreserveWhitespace keeps the text exactly as given, because the document is
                // later saved and re-read, and whitespace inside text data would otherwise be
                // dropped.
                var doc = new XmlDocument { PreserveWhitespace = true };
                doc.SafeLoadXml(xml);
                return Load(doc, null);
            }
            catch (Exception exc)
            {
                Trace.TraceError(ExceptionUtils.GetExceptionTraceInfo(exc));
                throw new CalrorexRuntimeException(Strings.UnableToLoadLabelTemplate, exc, ExceptionId.UnableToLoadLabelTemplate);
            }
        }

        /// <summary>
        /// Validates the whole document against the embedded LabelFile.xsd before any type is
        /// chosen; the handler throws on the first error or warning, so a template that fails the
        /// schema is never deserialized. The version check comes after validation, so a newer file
        /// that also breaks the schema reports the schema error, not the version error.
        /// </summary>
        private static Label Load(XmlDocument doc, Stream responseStream)
        {
            var validationExplanation = XmlSchema.Read(Utils.GetResourceStream("Resources/LabelFile.xsd").Stream, null);
            doc.Schemas.Add(validationExplanation);

            // set a validation event used when loading a label
            doc.Validate((sender, e) =>
            {
                var message = string.Format("{0}, {1}: {2}", e.Exception.LineNumber, e.Exception.LinePosition, e.Message);
                Trace.TraceError(message);
                throw new CalrorexRuntimeException(message, e.Exception, ExceptionId.UnableToLoadLabelTemplate_XmlValidationFailed);
            });

            XmlElement root = doc.DocumentElement;

            // The root must carry a Version attribute; when it is absent, Attributes returns null
            // and this line throws, which the callers wrap as an unable-to-load error.
            VersionNumber version = new VersionNumber(root.Attributes[Attrs.Version].Value);
            if (version > Version)
            {
                throw new CalrorexRuntimeException(Strings.LabelCreatedByNewerVersion, ExceptionId.UnableToLoadLabelTemplate_NewerVersion);
            }

            // The URL path passes the original seekable stream, rewound to 0, so the serializer
            // reads the bytes as they arrived rather than a re-saved copy of the document.
            if (responseStream != null)
            {
                return Load(responseStream, false);
            }

            // Without a source stream, as from LoadXml, the validated document is written to
            // memory and read back; the position must be reset to 0 or the serializer would start
            // at the end.
            using (var stream = new MemoryStream())
            {
                doc.Save(stream);
                stream.Position = 0;
                return Load(stream, false);
            }
        }

        #endregion

        #region "Private Members"

        private static class Tags
        {
            internal const string PaperOrientation = "PaperOrientation";
        }

        private static class Attrs
        {
            internal const string Version = "Version";
            internal const string Units = "Units";
        }

        /// <summary>
        /// Update all counters.
        /// </summary>
        /// <param name="totalPrintCopies">total number of printed copies</param>
        public void UpdateCounters(int totalPrintCopies)
        {
            // Counters advance by the total copies printed, so this must run once per completed
            // print, not once per page.
            foreach (var counterObject in LabelObjects.OfType<CounterObject>())
            {
                counterObject.UpdateCurrentAfterPrinting(totalPrintCopies);
            }
        }

        /// <summary>
        /// With merge data, each record is printed Copies times. For example, 3 copies × 4 records
        /// advance the counters by 12.
        /// </summary>
        public void UpdateCounters(LabelPrintParams printParams)
        {
            int totalPrintCopies = printParams.Copies;

            //If from merge than the total print copies includes merge copies
            if (printParams.TextSet != null)
            {
                //if copies were greater then 1 than number of lines in copy
                totalPrintCopies = printParams.Copies * printParams.TextSet.Count();
            }

            UpdateCounters(totalPrintCopies);
        }

        /// <summary>
        /// No XML schema is provided for the label
        /// </summary>
        /// <returns>null</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        #endregion

    }
}
