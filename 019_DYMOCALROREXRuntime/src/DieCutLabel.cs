/*
 * Models a die-cut label as a paper description (DieCutLabelInfo), an optional media type and an
 * ordered collection of ObjectInfo records, each pairing a label object with its bounds on the
 * label. The collection order is the Z-order: index 0 is drawn first and lies at the back, and the
 * last index is drawn last. Public edit methods change the collection, and the collection's change
 * events become label change notifications through the handlers wired by AddHandlers, but only
 * while FireAllChangeEvents is set; Render clears it for the duration of drawing. There are two
 * persistence paths: the XmlRetriever constructor with Save/XmlComposer, and the IXmlSerializable
 * ReadXml/WriteXml pair. Both convert bounds with Utils.ToTwips when writing and Utils.ToPixels
 * when reading. ObjectInfo forwards its object's property changes upward and recomputes the text
 * overflow flag when text, font size, rotation or verticalization change.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Label subclass whose objects carry explicit bounds; equality compares base state, label
    /// info, media type and the object records pairwise in Z-order.
    /// </summary>
    [SerializationName("DieCutLabel")]
    public class DieCutLabel : Label, System.IEquatable<DieCutLabel>
    {
        /// <summary>
        /// Not null after either non-default constructor, because Validate rejects null; the
        /// parameterless constructor leaves this and _objectInfos null until ReadXml assigns them.
        /// </summary>
        private DieCutLabelInfo _labelInfo;
        /// <summary>
        /// Order is Z-order: index 0 is the back, Count - 1 the front, and rendering and
        /// serialization walk it in this order.
        /// </summary>
        private DieCutObjectInfoCollection _objectInfos;
        /// <summary>
        /// Null means the media type is unknown; WriteXml then omits the MediaType attribute.
        /// </summary>
        private MediaType? _mediaType;

        #region Constructors

        /// <summary>
        /// Validates before building anything, so a null labelInfo throws before the collection
        /// exists; a null objects sequence gives an empty label.
        /// </summary>
        public DieCutLabel(PaperOrientation paperOrientation, DieCutLabelInfo labelInfo, System.Collections.Generic.IEnumerable<ObjectInfo> objects, MediaType? mediaType = null, bool isOutline = false)
            : base(paperOrientation, isOutline)
        {
            Validate(labelInfo);

            // initialize label object infos
            _objectInfos = new DieCutObjectInfoCollection();

            _labelInfo = labelInfo;
            _mediaType = mediaType;

            // add the label objects
            if (objects != null)
			{
                foreach (ObjectInfo info in objects)
                {
                    Add(info);
                }
			}

            // Handlers are attached only after the initial objects are added, so construction
            // raises no LabelObjectAdd notifications.
            AddHandlers();
        }

        public DieCutLabel(XmlRetriever retriever)
            : base(retriever)
        {
			MediaType tempMediaType;
			XmlAttribute mediaTypeAttr = retriever.Root.Attributes["MediaType"];
			// A missing attribute passes an empty string, which TryParse rejects, so _mediaType
			// stays null; an unparseable value is treated the same way.
			if (System.Enum.TryParse<MediaType>(mediaTypeAttr != null ? mediaTypeAttr.Value.ToString() : string.Empty, out tempMediaType))
			{
				_mediaType = tempMediaType;
			}

            // Label info is read from the same root element, and object records from its
            // ObjectInfo children, so the label info is validated before any object is loaded.
            DieCutLabelInfo labelInfo = new DieCutLabelInfo(retriever);
            Validate(labelInfo);

            _labelInfo = labelInfo;
            _objectInfos = LoadObjectInfos(retriever);

            AddHandlers();
        }

        /// <summary>
        /// Leaves every field null so XmlSerializer can create the instance and then call ReadXml;
        /// no handlers are attached on this path.
        /// </summary>
        public DieCutLabel() :
            base()
        {
        }
        #endregion

        #region private methods
        /// <summary>
        /// Called once by each non-default constructor; a second call would subscribe the handlers
        /// twice and double every notification.
        /// </summary>
        private void AddHandlers()
        {
            _objectInfos.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_objectInfos_CollectionChanged);
            _objectInfos.CollectionItemChanged += new DieCutObjectInfoCollection.InfoItemChangedHandler(_objectInfos_CollectionItemChanged);
        }
        /// <summary>
        /// The sender is the ObjectInfo whose label object changed, and the notification carries
        /// that object's name and the changed property name.
        /// </summary>
        private void _objectInfos_CollectionItemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (FireAllChangeEvents)
            {
                ObjectInfo changedItem = sender as ObjectInfo;

                OnLabelChanged(ELabelChangeType.LabelObjectChanged, changedItem.LabelObject.Name, e.PropertyName);
            }
        }
        /// <summary>
        /// Converts one collection change into one LabelChanged notification followed by one
        /// LabelLayoutChanged, both skipped while FireAllChangeEvents is false.
        /// </summary>
        private void _objectInfos_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (FireAllChangeEvents)
            {
                ELabelChangeType labelChangeType = ELabelChangeType.LabelObjectAdd;
                string objectName = "";
                string changeName = "";
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        labelChangeType = ELabelChangeType.LabelObjectAdd;
                        // Only the first item in NewItems or OldItems is reported, so a change
                        // covering several items names only one object.
                        objectName = ((ObjectInfo)e.NewItems[0]).LabelObject.Name;
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        labelChangeType = ELabelChangeType.LabelObjectRemove;
                        objectName = ((ObjectInfo)e.OldItems[0]).LabelObject.Name;
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                        labelChangeType = ELabelChangeType.LabelObjectReorder;
                        objectName = ((ObjectInfo)e.NewItems[0]).LabelObject.Name;
                        // The branches are checked in this order, so a move to index 0 reports
                        // SendToBack even though it is also a backward move; other moves report
                        // SendBack or SendFront by comparing the new and old indexes, for example
                        // 3 to 1 gives SendBack.
                        if (e.NewStartingIndex == _objectInfos.Count)
                        {
                            changeName = "SendToFront";
                        }
                        else if (e.NewStartingIndex == 0)
                        {
                            changeName = "SendToBack";
                        }
                        else if (e.NewStartingIndex < e.OldStartingIndex)
                        {
                            changeName = "SendBack";
                        }
                        else
                        {
                            changeName = "SendFront";
                        }

                        break;
                    // Move(LabelObject, Rect) produces this action by assigning a new ObjectInfo
                    // at the same index; the change name is "Bounds" only when the rectangles
                    // differ and is empty otherwise.
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        labelChangeType = ELabelChangeType.LabelObjectChanged;
                        objectName = ((ObjectInfo)e.NewItems[0]).LabelObject.Name;
                        try
                        {
                            System.Windows.Rect newBounds = ((ObjectInfo)e.NewItems[0]).Bounds;
                            System.Windows.Rect oldBounds = ((ObjectInfo)e.OldItems[0]).Bounds;
                            if (!newBounds.Equals(oldBounds)) changeName = "Bounds";
                        }
                        catch (System.NullReferenceException)
                        {
                        }
                        break;
                    // Clear raises Reset, which returns here without raising either notification.
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        return;
                }
                OnLabelChanged(labelChangeType, objectName, changeName);
                OnLabelLayoutChanged();
            }
        }


        #endregion
        #region Label implementation

        /// <summary>
        /// see <see cref="Label.LabelOffset"/>
        /// </summary>
        /// <remarks>Layout offset can only be custom for die cut labels</remarks>

        public override double LabelOffset
        {
            // For custom paper, the first draw command is taken as a RoundRectangleDrawCommand,
            // and the absolute value of its top Y, stored in twips, is converted to dips; for
            // example Y = -1440 twips gives 96 dips.
            get
            {
                if (LabelInfo.IsCustomPaper)
                {
                    // Offset = abs(Y) of the first rectangle.
                    var rrdc = LabelInfo.DrawCommands.First() as RoundRectangleDrawCommand;
                    return System.Math.Abs(LengthConverters.TwipsToDips(rrdc.Rect.Y));
                }
                // Paper that is not custom has no layout offset.
                return 0D;
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or set the label information
        /// </summary>
        /// <value>The label info.</value>
        public DieCutLabelInfo LabelInfo
        {
            get { return _labelInfo; }
            // A null value throws in Validate before the field changes; otherwise the new info is
            // stored and a Length dimension change is raised.
            set
            {
                Validate(value);
                _labelInfo = value;
                OnDimensionChanged(DimensionChangeType.Length);
            }
        }

        /// <summary>
        /// Gets the label object collection
        /// </summary>
        /// <value>The label object infos.</value>
        public System.Collections.Generic.IEnumerable<ObjectInfo> ObjectInfos
        {
            // Returns the live collection, so enumeration sees later edits and may fail if the
            // collection changes during a loop.
            get { return _objectInfos; }
        }

        /// <summary>
        /// Gets the  media type information
        /// </summary>
        /// <value>The MediaType.</value>
        public MediaType? MediaType
        {
          get { return _mediaType; }
          // Setting the media type raises no change notification.
          set { _mediaType = value; }
        }
        /// <summary>
        /// Gets the label object collection in Z-order (send to back to send to front order)  
        /// </summary>
        /// <value>The label object infos.</value>
        public System.Collections.Generic.IEnumerable<ObjectInfo> ObjectInfosZOrder
        {
            // Yields lazily in index order, back to front, and reads Count on each step, so it
            // reflects edits made between steps.
            get
            {
                for (int i = 0; i < _objectInfos.Count; i++)
                    yield return _objectInfos[i];
            }
        }

        #endregion
        #region Methods 
        /// <summary>
        /// Adds a label object to the label
        /// </summary>
        /// <param name="labelObject">The label object.</param>
        /// <param name="bounds">The bounds.</param>
        public void Add(LabelObject labelObject, System.Windows.Rect bounds)
        {
            // ObjectInfo's constructor throws ArgumentNullException when labelObject is null, so
            // nothing is added in that case.
            Add(new ObjectInfo(labelObject, bounds));
        }

        /// <summary>
        /// Adds a label object to the label
        /// </summary>
        /// <param name="info">Info object </param>
        public void Add(ObjectInfo info)
        {
          // Raises an Add collection change, which becomes a LabelObjectAdd notification naming
          // the object.
          _objectInfos.Add(info);
        }

        /// <summary>
        /// Adds a label object to the label, if the object fits the label.
        /// </summary>
        /// <param name="info">Info object </param>
        /// <returns>true if object fits the label, false otherwise</returns>
        public bool AddIfFits(ObjectInfo info)
        {
          // Compares the bounds, in the units returned by GetLabelShapeSize, against the shape
          // size with strict less-than on all four edges. For a 200x100 shape, bounds
          // (10,10,50,20) have right 60 and bottom 30, so they fit and are added, while bounds
          // whose right edge is exactly 200 are rejected.
          bool fits = false;

          // check if the ObjectInfo fits the label
          System.Windows.Size labelSize = LabelInfo.GetLabelShapeSize();
          if ((info.Bounds.Top < labelSize.Height) && (info.Bounds.Bottom < labelSize.Height))
          {
            if ((info.Bounds.Left < labelSize.Width) && (info.Bounds.Right < labelSize.Width))
            {
              fits = true;
              Add(info);
            }
          }
          return fits;
        }

        /// <summary>
        /// Inserts a label object into the label at the specified index
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="labelObject">The label object.</param>
        /// <param name="bounds">The bounds.</param>
        public void Insert(int index, LabelObject labelObject, System.Windows.Rect bounds)
        {
            // Places the object at that Z position, shifting later objects one step toward the
            // front, and raises an Add notification.
            _objectInfos.Insert(index, new ObjectInfo(labelObject, bounds));
        }

        /// <summary>
        /// Removes the specified label object from the label
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void Remove(LabelObject obj)
        {
            // An object that is not in the collection gives a negative index and is ignored
            // without an event.
            int index = _objectInfos.IndexOf(obj);
            if (index >= 0)
            {
                _objectInfos.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes the label object with the specified name
        /// </summary>
        /// <param name="objectName"></param>
        public void Remove(string objectName)
        {
            // Matching and removal by name are left to the collection's RemoveAll.
            this._objectInfos.RemoveAll(objectName);
        }

        /// <summary>
        /// Moves the label object to the specified bounds
        /// </summary>
        /// <param name="obj">Label object.</param>
        /// <param name="bounds">The bounds.</param>
        public void Move(LabelObject obj, System.Windows.Rect bounds)
        {
            // Replaces the record with a new ObjectInfo instead of calling SetNewBounds, so the
            // collection raises Replace and listeners receive LabelObjectChanged with "Bounds"
            // when the rectangle changed.
            int loc = _objectInfos.IndexOf(obj);
            if (loc >= 0)
            {
                // create new infoobject and replace the object at the specified index with this newly created object
                _objectInfos[loc] = new ObjectInfo(obj, bounds);
            }
        }

        /// <summary>
        /// Moves by raw indexes with no lookup; the handler reports it as a reorder.
        /// </summary>
        public void MoveObjectIndex(int oldIndex, int newIndex)
        {
            _objectInfos.Move(oldIndex, newIndex);          
        }

        /// <summary>
        /// Sends the specified label object to the back.
        /// </summary>
        /// <param name="obj">The label object.</param>
        public void SendToBack(LabelObject obj)
        {
            int loc = _objectInfos.IndexOf(obj);
            // Returns when the object is missing (-1) or already at the back (0), so no Move event
            // is raised in those cases.
            if (loc <= 0) return;
            _objectInfos.Move(loc, 0);
        }

        /// <summary>
        /// Sends the specified label object to the front
        /// </summary>
        /// <param name="obj">The label object.</param>
        public void SendToFront(LabelObject obj)
        {
            int loc = _objectInfos.IndexOf(obj);
            if (loc < 0) return;
            // Moves to the last index; for example, with four objects an object at index 1 moves
            // to index 3.
            _objectInfos.Move(loc, _objectInfos.Count - 1);
        }

        /// <summary>
        /// Sends the specified label object backward
        /// </summary>
        /// <param name="obj">The label object.</param>
        public void SendBackward(LabelObject obj)
        {
            int loc = _objectInfos.IndexOf(obj);
            // Steps one place toward the back, clamped at 0; an object at index 2 moves to 1, and
            // one at index 0 produces Move(0, 0).
            _objectInfos.Move(loc, System.Math.Max(loc - 1, 0));
        }

        /// <summary>
        /// Sends the specified label object forward
        /// </summary>
        /// <param name="obj">The label object.</param>
        public void SendForward(LabelObject obj)
        {
            int loc = _objectInfos.IndexOf(obj);
            int last = _objectInfos.Count - 1;
            // Steps one place toward the front, clamped at Count - 1; with four objects, index 3
            // stays at 3.
            _objectInfos.Move(loc, System.Math.Min(last, loc + 1));
        }

        /// <summary>
        /// Clears all label objects from the label
        /// </summary>
        public void Clear()
        {
            // Raises Reset, which the collection handler ignores, so clearing produces no label
            // notification.
            _objectInfos.Clear();
        }

        #endregion

        #region static private methods
        /// <summary>
        /// Scans only direct child elements named ObjectInfo, skipping the label info elements and
        /// non-element nodes, and keeps document order as Z-order; handlers are attached later by
        /// the constructor.
        /// </summary>
        static DieCutObjectInfoCollection LoadObjectInfos(XmlRetriever xmlRetriever)
        {
            DieCutObjectInfoCollection objectInfos = new DieCutObjectInfoCollection();

            foreach( XmlNode node in xmlRetriever.Root.ChildNodes )
            {
                var elem = node as XmlElement;   
                if (elem != null && elem.Name == Tags.ObjectInfo)
                {
                    objectInfos.Add( LoadObjectInfo( new XmlRetriever(elem, xmlRetriever) ) );
                }
            }
            return objectInfos;
        }
        static ObjectInfo LoadObjectInfo(XmlRetriever xmlRetriever)
        {
            // get the object bounds from the document, converting from inches to dips
            System.Windows.Rect bounds = Utils.ToPixels(xmlRetriever.AsRect(Tags.Bounds));

            // get the label object
            XmlElement objElement = XmlRetriever.FirstChildElement(xmlRetriever.Root);
            LabelObject obj = LoadObject(new XmlRetriever(objElement, xmlRetriever));
            
            // create the label object info
            return new ObjectInfo(obj, bounds);
        }

        private static LabelObject LoadObject(XmlRetriever xmlRetriever)
        {
            // The factory chooses the LabelObject type from the element name that SaveObjectInfo
            // wrote with GetTagName.
            return LabelSerializationFactory<LabelObject>.Create(xmlRetriever.Root.Name, xmlRetriever);
        }
        #endregion
        #region private methods
        /// <summary>
        /// The single rule for label info: it must not be null.
        /// </summary>
        private static void Validate(DieCutLabelInfo labelInfo)
        {
            if (labelInfo == null)
                throw new System.ArgumentNullException("labelInfo");
        }

        #endregion
        #region Label members

        public override LabelInfo Info
        {
            get { return _labelInfo; }
        }

        /// <summary>
        /// Deep-copies the label info and each object; Rect is a value type, so bounds are copied.
        /// FireAllChangeEvents is copied after construction, and the construction itself raises no
        /// Add notifications.
        /// </summary>
        public override Label Clone()
        {
            Label newLabel = new DieCutLabel(PaperOrientation, (DieCutLabelInfo)_labelInfo.Clone(), FP.Map(_objectInfos, oi => new ObjectInfo(oi.LabelObject.Clone() as LabelObject, oi.Bounds)), MediaType, IsOutlined);
          (newLabel as DieCutLabel).FireAllChangeEvents = FireAllChangeEvents;

           return newLabel;
        }

        /// <summary>
        /// Gets all LabelObjects.
        /// for standard (non-die cut) labels, all objects are unpositioned
        /// </summary>
        /// <returns>all label objects</returns>
        public override System.Collections.Generic.IEnumerable<LabelObject> LabelObjects
        {
            // Projects each record to its object in Z-order; the bounds are not included.
            get { return FP.Map(_objectInfos, oi => oi.LabelObject); }
        }

        /// <summary>
        /// Sets the flag on each object and then raises one ObjectOutline notification; any
        /// exception ends the loop and is swallowed, and no notification is raised for that call.
        /// </summary>
        public override void SetObjectOutlines(bool isOutlined)
        {
            try
            {
                foreach (LabelObject obj in LabelObjects)
                {
                    obj.IsOutlined = isOutlined;
                }
                OnLabelChanged(ELabelChangeType.ObjectOutline, "");
            }
            catch
            {
            }
        }
        #endregion
        #region test methods

        /// <summary>
        /// Gets the object info collection.  Used for testing purposes.
        /// </summary>
        /// <value>The object info collection.</value>
        [XmlIgnore]
        public DieCutObjectInfoCollection ObjectInfoCollection
        {
            get
            {
                // Exposes the live collection, so callers can edit it directly and still trigger
                // the label's handlers.
                return _objectInfos;
            }
        }


        /// <summary>
        /// returns an objectinfo for a label object with the specified name
        /// </summary>
        /// <param name="objectName">name of the object</param>
        /// <returns></returns>
        public ObjectInfo FindObjectByName(string objectName)
        {
            ObjectInfo objInfo = null;
            // Looks up the index by name through the collection's string IndexOf overload and
            // returns the record at that index.
            objInfo = ObjectInfoCollection[ObjectInfoCollection.IndexOf(objectName)];
            return objInfo;
        }

        public System.Collections.Generic.IEnumerable<ObjectInfo> FindObjectsLinkedTo(string objectName)
        {
            // Uses ordinal string equality, so a null objectName matches objects whose
            // LinkedObjectName is null.
            return _objectInfos.Where(oi => oi.LabelObject.LinkedObjectName == objectName);
        }

        /// <summary>
        /// returns a list of linked label objects
        /// </summary>
        /// <param></param>
        /// <returns></returns>
        [XmlIgnore]
        public System.Collections.Generic.IEnumerable<ObjectInfo> LinkedObjects
        {
            get
            {
                // An object counts as linked when LinkedObjectName is neither null nor empty.
                return _objectInfos.Where(oi => !string.IsNullOrEmpty(oi.LabelObject.LinkedObjectName));
            }
        }

        /// <summary>
        /// A label of any other type compares as not equal; otherwise the comparison is left to the
        /// collection's Equals.
        /// </summary>
        public override bool CompareLabelObjects(Label other)
        {
            DieCutLabel dcl = other as DieCutLabel;
            if (dcl == null)
            {
                return false;
            }

            return this.ObjectInfoCollection.Equals(dcl.ObjectInfoCollection);
        }

        #endregion
        #region RenderCaps - Draw label 

        protected override LabelRenderParams GetLabelRenderParamsForBmp(System.Windows.Media.DrawingContext dc, Resolution resolution, string driverName)
        {
            // Bitmap rendering is marked as not printing, uses no printer data and always lays out
            // left to right.
            return new LabelRenderParams( dc, false, null, resolution, System.Windows.FlowDirection.LeftToRight );
        }

        /// <summary>
        /// Custom paper supplies its own size; otherwise the size comes from the virtual paper
        /// table keyed by driver and paper name, so a null driver name throws for non-custom paper.
        /// In landscape the size is swapped, for example 300x150 becomes 150x300.
        /// </summary>
        protected override System.Windows.Size GetLabelSizeForBmp(LabelRenderParams labelRenderParams, string driverName)
        {
            System.Windows.Size labelSize = new System.Windows.Size();
            var dieCutInfo = Info as DieCutLabelInfo;
            if (dieCutInfo.IsCustomPaper)
            {
                labelSize = dieCutInfo.CustomPaperInfo.Size;
            }
            else if (driverName != null)
            {
                var paperInfo = VirtualPapers.Instance.DieCutPapers[driverName, dieCutInfo.PaperName];
                labelSize = paperInfo.Size;
            }
            else
            {
                throw new System.ArgumentException("DriverName needs to be valid for labels that do not contain CustomPaperInfo");
            }

            if (PaperOrientation == PaperOrientation.Landscape)
            {
                labelSize = new System.Windows.Size(labelSize.Height, labelSize.Width);
            }

            return labelSize;
        }
 
        protected override void DrawLabelShape(LabelRenderParams renderParams, System.Windows.Media.Color labelColor, System.Windows.Media.Color shadowColor, double shadowOffset)
        {
            // The print flag is set on the shared label info before the shape is built, so
            // GetLabelShape can draw differently for printing and for screen.
            _labelInfo.IsPrinting = renderParams.IsPrinting;
            System.Windows.Media.Drawing labelShape = _labelInfo.GetLabelShape(PaperOrientation, labelColor, shadowColor, shadowOffset);
            renderParams.RenderGraphics.DrawDrawing(labelShape);
        }

        protected override void DrawLabelOutline(LabelRenderParams renderParams, System.Windows.Media.Color foregroundColor)
        {
            // Draws only when IsOutlined is set, using custom paper info when present and the
            // named paper info otherwise.
            if (IsOutlined)
            {
                DieCutPaperInfo labelPaper;
                if (_labelInfo.IsCustomPaper)
                {
                    labelPaper = _labelInfo.CustomPaperInfo;
                }
                else
                {
                    labelPaper = _labelInfo.PaperInfo;
                }
                System.Windows.Media.Brush bg = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                System.Windows.Media.Brush fg = new System.Windows.Media.SolidColorBrush(foregroundColor);

                double outlineWidth = Utils.PointsToDip(1.0);
                System.Windows.Rect paperRect = labelPaper.GetPrintableArea(PaperOrientation);

                // Insets the rectangle by half the pen width on each side so the stroke stays
                // inside the printable area; with width 2 and area (0,0,200,100), the rectangle is
                // (1,1,198,98).
                System.Windows.Rect rect = new System.Windows.Rect(paperRect.X + outlineWidth / 2.0, paperRect.Y + outlineWidth / 2.0, paperRect.Size.Width - outlineWidth, paperRect.Size.Height - outlineWidth);
                renderParams.RenderGraphics.DrawRectangle(bg, new System.Windows.Media.Pen(fg, outlineWidth), rect);
            }
        }

        protected override void RenderLabel(LabelRenderParams renderParams)
        {
            // Draws in collection order, so objects at higher indexes paint over those below them.
            foreach (ObjectInfo objInfo in _objectInfos)
            {
                objInfo.LabelObject.Render(GetLabelObjectRenderParams(renderParams, objInfo.Bounds));
            }
        }

        protected override LabelPrintLoop CreatePrintLoop(Printer printer, LabelPrintParams printParams)
        {
            return new DieCutLabelPrintLoop(this, printer, printParams);
        }
        #endregion RenderCaps - Draw label
        #region Serialization
        /// <summary>
        /// Writes base attributes, then label info, then one ObjectInfo element per object;
        /// LoadObjectInfos reads only ObjectInfo children, so the label info elements do not
        /// interfere.
        /// </summary>
        protected override void Save(XmlComposer xmlComposer)
        {
            base.Save(xmlComposer);
            _labelInfo.Save(xmlComposer);

            SaveObjectInfos(xmlComposer);
        }

        public override void Visit(ILabelVisitor visitor)
        {
            // Double dispatch: the visitor receives this label as a DieCutLabel.
            visitor.VisitDieCutLabel(this);
        }

        /// <summary>
        /// Save each object part of the label as an "ObjectInfo" node, then label object, then bounds in inches as attribute
        /// </summary>
        /// <param name="xmlComposer">composer associated with the label's &lt;DieCutLabel&gt; tag</param>
        private void SaveObjectInfos(XmlComposer xmlComposer)
        {
            // every object is part of a record
            foreach (ObjectInfo objInfo in _objectInfos)
            {
                // Each object gets its own ObjectInfo element, written in Z-order, so loading
                // restores the same stacking.
                System.Xml.XmlElement infoRecordElem = xmlComposer.Add(Tags.ObjectInfo);
                SaveObjectInfo(objInfo, new XmlComposer(infoRecordElem, xmlComposer));
            }
        }

        private static void SaveObjectInfo(ObjectInfo info, XmlComposer xmlComposer)
        {
            // the actual object is serialized under its type name
            System.Xml.XmlElement objElem = xmlComposer.Add(LabelSerializationFactory<LabelObject>.GetTagName(info.LabelObject.GetType()));
            info.LabelObject.Serialize(new XmlComposer(objElem, xmlComposer));
            // since labelobject does NOT know about its position, XML layout leaves the bounds up to DieCutLabel
            xmlComposer.Add(Tags.Bounds, Utils.ToTwips(info.Bounds));
        }
        #endregion Serialization
        #region IEquatable, ObjectInfo
        /// <summary>
        /// Pairs one label object with its bounds and re-raises the object's property changes with
        /// itself as the sender, which lets the label's item-change handler cast the sender to
        /// ObjectInfo.
        /// </summary>
        public class ObjectInfo : System.IEquatable<ObjectInfo>, System.Xml.Serialization.IXmlSerializable, INotifyPropertyChanged
        {
            LabelObject _labelObject;
            System.Windows.Rect _bounds;

        #region Properties

            public LabelObject LabelObject
            {
                get { return _labelObject; }
                // Removing before adding keeps a single subscription on the object even if the
                // same object is assigned twice.
                private set
                {
                    _labelObject = value;
                    _labelObject.PropertyChanged -= Object_PropertyChanged;
                    _labelObject.PropertyChanged += Object_PropertyChanged;

                }
            }

            public System.Windows.Rect Bounds
            {
                get { return _bounds; }
            }

            #endregion

            #region Constructors
            public ObjectInfo(LabelObject labelObject, System.Windows.Rect bounds)
            {
                // Checked before the setter runs, because the setter dereferences the object to
                // subscribe.
                if (labelObject == null) throw new System.ArgumentNullException("labelObject");
                LabelObject = labelObject;
                _bounds = bounds;
            }

            

             /// <summary>
             /// First forwards the change to listeners, then recomputes overflow for TextObjects
             /// when the property affects how the text is laid out.
             /// </summary>
             void Object_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // propagate upward
                if (PropertyChanged!=null) 
                  PropertyChanged(this, new PropertyChangedEventArgs(e.PropertyName));
                if (e.PropertyName == "StyledText" || e.PropertyName == "FontSizeInPoints" || e.PropertyName == "Rotation" || e.PropertyName == "Verticalized")
                {
                    //check overflow
                    if (this.LabelObject is TextObject)
                    {
                        TextObject textObject = this.LabelObject as TextObject;
                        // Overflow is cleared first, so an empty text or a fit mode other than
                        // None with a large enough font ends up not overflowing.
                        textObject.SetIsOverFlow(false);

                        // With no fitting, the natural text size is compared with the bounds, both
                        // rounded to 2 decimals. At 0 or 180 degrees, bounds 100x20 and text
                        // 120x18 overflow because 100 < 120. At 90 or 270 degrees the text's width
                        // and height are swapped, so width 100 is compared with 18 and height 20
                        // with 120, which still overflows.
                        if (textObject.FitMode == TextFitMode.None)
                        {
                            DymoTextBlock txtBlock = textObject.DymoTextBlock as DymoTextBlock;
                            System.Windows.FlowDirection flow = System.Windows.FlowDirection.LeftToRight;
                            System.Windows.Media.FormattedText formattedTxt = txtBlock.GetFormattedText(flow, ' ');
                            if (formattedTxt != null && formattedTxt.Text.Length > 0)
                            {
                                System.Windows.Size textSize = txtBlock.GetNaturalSize(formattedTxt);
                                if (textObject.Rotation == WidgetRotation.Rotation0 || textObject.Rotation == WidgetRotation.Rotation180)
                                    textObject.IsOverFlow = textSize.Width > 0 && textSize.Height > 0 
                                    && (System.Math.Round(this.Bounds.Width, 2) < System.Math.Round(textSize.Width, 2) || System.Math.Round(this.Bounds.Height, 2) < System.Math.Round(textSize.Height, 2));
                                else
                                    textObject.IsOverFlow = textSize.Width > 0 && textSize.Height > 0
                                        && (System.Math.Round(this.Bounds.Width, 2) < System.Math.Round(textSize.Height, 2) || System.Math.Round(this.Bounds.Height, 2) < System.Math.Round(textSize.Width, 2));
                            }
                        }
                        else if (textObject.FontSizeInPoints < DYMO.Common.MinFontSize.minRobotoFontSize)
                        {
                            textObject.FitMode = TextFitMode.None;
                            textObject.FontSizeInPoints = DYMO.Common.MinFontSize.minRobotoFontSize;
                            textObject.IsOverFlow = true;
                        }
                    }
                }
            }
            #endregion

            /// <summary>
            /// only for serialization
            /// </summary>
            private ObjectInfo()
            {
            }
            #region IEquatable
            /// <summary>
            /// Equal when both records have the same bounds and their objects are equal by the
            /// objects' own Equals.
            /// </summary>
            public bool Equals(ObjectInfo other)
            {
                if (ReferenceEquals(this, other)) return true;
                if (other == null) return false;
                return _bounds == other._bounds && _labelObject.Equals(other._labelObject);
            }

            #endregion
            /// <summary>
            /// Changes the bounds in place without raising any event, unlike DieCutLabel.Move,
            /// which replaces the record.
            /// </summary>
            public void SetNewBounds(System.Windows.Rect newBounds)
            {
                _bounds = newBounds;
            }

            #region IXmlSerializable members

            public XmlSchema GetSchema()
            {
                return null;
            }

            /// <summary>
            /// Expects an ObjectInfo element holding one object element chosen by name, followed by
            /// a Bounds element with twip attributes; any other object element name throws
            /// NotImplementedException.
            /// </summary>
            public void ReadXml(XmlReader reader)
            {
                reader.ReadStartElement("ObjectInfo");
                string readObject = string.Empty;
                if (reader.Name.Equals("TextObject"))
                {
                    var textSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TextObject));
                    LabelObject = textSerializer.Deserialize(reader) as TextObject;
                    readObject = "TextObject";
                }
                else if (reader.Name.Equals("AddressObject"))
                {
                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(AddressObject));
                    LabelObject = serializer.Deserialize(reader) as AddressObject;
                }
                else if (reader.Name.Equals("CounterObject"))
                {
                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(CounterObject));
                    LabelObject = serializer.Deserialize(reader) as CounterObject;
                }
                else if (reader.Name.Equals("DateTimeObject"))
                {
                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(DateTimeObject));
                    LabelObject = serializer.Deserialize(reader) as DateTimeObject;
                }
                else if (reader.Name.Equals("CircularTextObject"))
                {
                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(CircularTextObject));
                    LabelObject = serializer.Deserialize(reader) as CircularTextObject;
                }
                else if (reader.Name.Equals("ImageObject"))
                {
                    var imageSerializer = new System.Xml.Serialization.XmlSerializer(typeof(ImageObject));
                    LabelObject = imageSerializer.Deserialize(reader) as ImageObject;
                }
                else if (reader.Name.Equals("BarcodeObject"))
                {
                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(BarcodeObject));
                    LabelObject = serializer.Deserialize(reader) as BarcodeObject;
                }
                else if (reader.Name.Equals("ShapeObject"))
                {
                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ShapeObject));
                    LabelObject = serializer.Deserialize(reader) as ShapeObject;
                }
                else
                {
                    throw new System.NotImplementedException("ObjectInfo.ReadXML is missing some logic");
                }

                // After the object is deserialized the reader is on the Bounds element, and its
                // attributes use the same number format that WriteXml writes with.
                double X = double.Parse(reader.GetAttribute("X"), Common.XmlSerializer.XmlNumberFormatInfo);
                double Y = double.Parse(reader.GetAttribute("Y"), Common.XmlSerializer.XmlNumberFormatInfo);
                double width = double.Parse(reader.GetAttribute("Width"), Common.XmlSerializer.XmlNumberFormatInfo);
                double height = double.Parse(reader.GetAttribute("Height"), Common.XmlSerializer.XmlNumberFormatInfo);

                _bounds = new System.Windows.Rect(X, Y, width, height);
                // The twip values read here are converted to dips, the unit bounds are held in.
                _bounds = Utils.ToPixels(_bounds);

                if (readObject == "TextObject")
                {
                    // Overflow is not stored in the XML, so it is recomputed by simulating a
                    // StyledText change once the bounds are known.
                    Object_PropertyChanged(null, new PropertyChangedEventArgs("StyledText"));
                }

                // Steps past the Bounds element so that ReadEndElement can consume the closing
                // ObjectInfo tag.
                reader.Read();

                reader.ReadEndElement();
            }

            public void WriteXml(XmlWriter writer)
            {

                // Writes the object before Bounds, the order ReadXml expects; an object that
                // matches none of these types writes only Bounds.
                if (LabelObject is TextObject) 
                {
                  XMLSerializationHelpers.Serialize<TextObject>(writer, LabelObject as TextObject);
                }
                else if (LabelObject is AddressObject)
                {
                  XMLSerializationHelpers.Serialize<AddressObject>(writer, LabelObject as AddressObject);
                }
                else if (LabelObject is CounterObject)
                {
                  XMLSerializationHelpers.Serialize<CounterObject>(writer, LabelObject as CounterObject);
                }
                else if (LabelObject is DateTimeObject)
                {
                  XMLSerializationHelpers.Serialize<DateTimeObject>(writer, LabelObject as DateTimeObject);
                }
                else if (LabelObject is CircularTextObject)
                {
                  XMLSerializationHelpers.Serialize<CircularTextObject>(writer, LabelObject as CircularTextObject);
                }
                else if (LabelObject is ImageObject)
                {
                  XMLSerializationHelpers.Serialize<ImageObject>(writer, LabelObject as ImageObject);
                }
                else if (LabelObject is BarcodeObject)
                {
                  XMLSerializationHelpers.Serialize<BarcodeObject>(writer, LabelObject as BarcodeObject);
                }
                else if (LabelObject is ShapeObject)
                {
                  XMLSerializationHelpers.Serialize<ShapeObject>(writer, LabelObject as ShapeObject);
                }

                // Bounds are held in dips and written in twips, and ReadXml converts them back
                // with Utils.ToPixels.
                System.Windows.Rect twipsBounds = Utils.ToTwips(Bounds);
                writer.WriteStartElement("Bounds");
                writer.WriteAttributeString("X", twipsBounds.X.ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("Y", twipsBounds.Y.ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("Width", twipsBounds.Width.ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("Height", twipsBounds.Height.ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));
                writer.WriteEndElement();
            }

            #endregion
            #region INotifyPropertyChanged Members
             public event PropertyChangedEventHandler PropertyChanged;

             /// <summary>
             /// Copies the delegate to a local so an unsubscribe between the check and the call
             /// cannot make it null.
             /// </summary>
             public void OnPropertyChanged(string info)
             {
                 var handler = PropertyChanged;
                 if (handler != null)
                     handler(this, new PropertyChangedEventArgs(info));
             }
            #endregion
        }
        #endregion  // IEquatable, ObjectInfo
        #region Tag Constants

        /// <summary>
        /// Element names shared by the XmlComposer save and the XmlRetriever load paths.
        /// </summary>
        static class Tags
        {
            internal const string ObjectInfo = "ObjectInfo";
            internal const string Bounds = "Bounds";
            internal const string MediaType = "MediaType";
        }
        #endregion

        public bool Equals(DieCutLabel other)
        {
            // Checks base state, label info, media type and count before comparing records
            // pairwise, so the same objects in a different Z-order are not equal.
            if (!EqualsBase(other)) return false;
            if (!_labelInfo.Equals(other._labelInfo)) return false;
            if (_mediaType != other._mediaType) return false;
            if (_objectInfos.Count != other._objectInfos.Count) return false;
            for (int i = 0; i < _objectInfos.Count; i++)
            {
                if (!_objectInfos[i].Equals(other._objectInfos[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Notifications are suppressed while drawing, and the finally block turns them back on
        /// even if drawing throws; it always sets the flag to true rather than restoring its
        /// earlier value.
        /// </summary>
        public override void Render(LabelRenderParams renderParams)
        {
            try
            {
                FireAllChangeEvents = false;
                base.Render(renderParams);
            }
            finally
            {
                FireAllChangeEvents = true;
            }
        }

        /// <summary>
        /// Writes, in this order, the Version and Units attributes, the optional MediaType
        /// attribute, the elements PaperOrientation, Id and IsOutlined, then PaperName or
        /// CustomPaper, then DrawCommands and the ObjectInfo records. ReadXml reads these
        /// positionally, so the order must stay the same.
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            DieCutLabelInfo dieCutLabelInfo = Info as DieCutLabelInfo;

            writer.WriteAttributeString("Version", Version.ToString());
            writer.WriteAttributeString("Units", "twips");
            //write mediatype
            if (MediaType != null)
            {
              writer.WriteAttributeString("MediaType", MediaType.ToString());
            }
            writer.WriteElementString("PaperOrientation", PaperOrientation.ToString());
            writer.WriteElementString("Id", dieCutLabelInfo.Id);
            // Lowercased because ReadElementContentAsBoolean accepts xs:boolean values such as
            // "true" and "false" but not "True".
            writer.WriteElementString("IsOutlined", IsOutlined.ToString().ToLower());

            // An empty paper name marks custom paper, which is serialized in full from
            // CustomPaperInfo.
            if (!string.IsNullOrEmpty(dieCutLabelInfo.PaperName))
            {
                writer.WriteElementString("PaperName", dieCutLabelInfo.PaperName);
            }
            else
            {
                CustomPaper papInfo = new CustomPaper(dieCutLabelInfo.CustomPaperInfo);

                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(CustomPaper));
                serializer.Serialize(writer, papInfo);
            }
            writer.WriteStartElement("DrawCommands");
            foreach (IDrawCommand dc in dieCutLabelInfo.DrawCommands)
            {
                // Each draw command is serialized under its runtime type, which gives the element
                // names that ReadXml switches on.
                var serializer = new System.Xml.Serialization.XmlSerializer(dc.GetType());
                serializer.Serialize(writer, dc);
            }
            writer.WriteEndElement();
            foreach (ObjectInfo info in ObjectInfos)
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ObjectInfo));
                serializer.Serialize(writer, info); 
            }

        }

        /// <summary>
        /// Reads the elements in the fixed order WriteXml produces, mostly by position rather than
        /// by name. Normalization is turned off on XmlTextReader so whitespace in content and
        /// attribute values is kept as written.
        /// </summary>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            if (reader is XmlTextReader)
                ((XmlTextReader)reader).Normalization = false;
            MediaType tempMediaType;
            // The attribute must be read while the reader is still on the root element, before
            // ReadStartElement moves past it.
            if (System.Enum.TryParse<MediaType>(reader.GetAttribute("MediaType") ?? string.Empty, out tempMediaType))
            {
              _mediaType = tempMediaType;
            }

            reader.ReadStartElement();
            // PaperOrientation and Id are read by position, so these two elements must come first
            // and in this order.
            PaperOrientation = (PaperOrientation)System.Enum.Parse(typeof(PaperOrientation), reader.ReadElementContentAsString());

            string id = reader.ReadElementContentAsString();

            // IsOutlined and the following three elements are optional; Foreground, Background and
            // Platform are skipped only when they appear in that order.
            if (reader.Name.Equals("IsOutlined"))
                IsOutlined = reader.ReadElementContentAsBoolean();

            if (reader.Name.Equals("Foreground"))  // SDV-211650-Remove Foreground property from label info and remove printer data from dieCut and custom xml
                reader.Skip();
            if (reader.Name.Equals("Background"))  // SDV-211650-Remove Background property from label info and remove printer data from dieCut and custom xml
                reader.Skip();
            if (reader.Name.Equals("Platform"))    // SDV-211650-Remove Platform property from label info and remove printer data from standard custom xml
                reader.Skip();

            string paperName = null;
            DieCutPaperInfo paperInfo = null;
            // When neither element is present, both values stay null and the custom-paper
            // constructor receives null paper info.
            if (reader.Name.Equals("PaperName"))
            {
                paperName = reader.ReadElementContentAsString();
            }
            else if (reader.Name.Equals("CustomPaper"))
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(CustomPaper));
                paperInfo = serializer.Deserialize(reader) as DieCutPaperInfo;
            }



            System.Collections.Generic.List<IDrawCommand> drawCommands = new System.Collections.Generic.List<IDrawCommand>();

            // get the DrawCommands
            System.Xml.XmlReader subTree = reader.ReadSubtree();
            subTree.ReadStartElement("DrawCommands");
            while (subTree.NodeType == System.Xml.XmlNodeType.Element)
            {
                // Create the appropriate serializer based on the type of the subnode
                System.Xml.Serialization.XmlSerializer serializer = null;
                if (subTree.Name.Equals("RoundRectangle"))
                {
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(RoundRectangleDrawCommand));
                }
                else if (subTree.Name.Equals("Rectangle"))
                {
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(RectangleDrawCommand));
                }
                else if (subTree.Name.Equals("CutoutShape"))
                {
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(CutoutShapeDrawCommand));
                }
                else if (subTree.Name.Equals("FoldLine"))
                {
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(FoldLineDrawCommand));
                }
                else if (subTree.Name.Equals("Path"))
                {
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(PathDrawCommand));
                }
                IDrawCommand dc = (IDrawCommand)serializer.Deserialize(subTree);
                drawCommands.Add(dc);
                subTree.Read();
            }
            // Moves the outer reader past DrawCommands, so it rests on the first ObjectInfo record
            // or on the closing label tag.
            reader.Read();
            // A paper name takes precedence; otherwise the deserialized custom paper info is used.
            if (paperName != null)
            {
                _labelInfo = new DieCutLabelInfo(id, paperName, drawCommands);
            }
            else
            {
                _labelInfo = new DieCutLabelInfo(id, paperInfo, drawCommands);
            }
            // A fresh collection with no handlers attached, so a label read this way raises no
            // collection change notifications.
            _objectInfos = new DieCutObjectInfoCollection();
            // Reads ObjectInfo records until a non-element node, keeping document order as
            // Z-order.
            while (reader.NodeType == System.Xml.XmlNodeType.Element)
            {

                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ObjectInfo));
                ObjectInfo info = serializer.Deserialize(reader) as ObjectInfo;
                _objectInfos.Add(info);
            }

            // Consumes the closing tag of the label element.
            reader.ReadEndElement();
        }
    }
}
