using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// A label whose layout manager type is T. It keeps border settings, paper info and layout
    /// bounds, and raises LabelChanged for its own changes and for those relayed from the layout
    /// manager. It copies itself with Clone and writes and reads itself as XML.
    /// </summary>
    public class DYMOLabel<T> : ILabel<T>, IDYMOCloneable, ISupportsBorder, IDYMOXMLSerializable, IComparable where T : ILayoutManager
    {
        /// <summary>
        /// Name of the top level node in the serialized XML.
        /// </summary>
        internal const string DYMO_LABEL = "DYMOLabel";
        /// <summary>
        /// Name of the child node that stores our version information.
        /// </summary>
        private const string VERSION = "Version";
        /// <summary>
        /// Name of the node that stores the DYMO Label description.
        /// </summary>
        private const string DESCRIPTION = "Description";
        /// <summary>
        /// Name of the node that stores out LengthBehavior
        /// </summary>
        private const string LENGTH_BEHAVIOR = "LengthBehavior";
        /// <summary>
        /// Name of the node that stores the label orientation.
        /// </summary>
        private const string ORIENTATION = "Orientation";
        /// <summary>
        /// Name of the node that stores the name of the label.
        /// </summary>
        private const string LABEL_NAME = "LabelName";
        /// <summary>
        /// Name of our INITIAL LENGTH node in the Labelcontainer tree.
        /// </summary>
        private const string INITIAL_LENGTH = "InitialLength";
        /// <summary>
        /// Name of our BorderStyle node in the Labelcontainer tree.
        /// </summary>
        private const string BORDER_STYLE = "BorderStyle";
        /// <summary>
        /// Name of our BorderColor node in the Labelcontainer tree.
        /// </summary>
        private const string BORDER_COLOR = "BorderColor";
        /// <summary>
        /// Name of our borderthickness node
        /// </summary>
        private const string BORDER_THICKNESS = "BorderThickness";
        /// <summary>
        /// Name of our ShowBorder node
        /// </summary>
        private const string SHOW_BORDER = "Show_Border";
        /// <summary>
        /// Name of our Layout bounds node
        /// </summary>
        private const string LAYOUTBOUNDS = "LayoutBounds";

        /// <summary>
        /// version of the file.
        /// </summary>
        public const int FILE_VERSION = 4;

        /// <summary>
        /// backing member variable for the LayoutManager property.
        /// </summary>
        private T _layoutManager;
        /// <summary>
        /// Assigning this field directly, as Clone does, skips the layout bounds rebuild and the
        /// change event that the Orientation setter performs.
        /// </summary>
        protected ELabelOrientation _orientation;
        private bool _showBorder;
        private float _borderThickness = 1;
        private EDashPattern _borderStyle;
        private IDYMOBrush _borderColor = Brushes.Black;
        private ILabelInfo<IPaperInfo> _labelInfo;
        protected DYMORect _layoutBounds;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DYMOLabel()
        {
        }

        /// <summary>
        /// Reads a complete label from the reader, with the same invariant-locale parsing as the
        /// XmlReader constructor.
        /// </summary>
        public static DYMOLabel<T> CreateFromReader(XmlReader reader)
        {
            return new DYMOLabel<T>(reader);
        }
        
        /// <summary>
        /// Constructor that accepts a string with the serialized XML representation of a DymoLabel object.
        /// </summary>
        /// <param name="reader">A XmlReader that reads the serialized Dymolabel object</param>
        public DYMOLabel(XmlReader reader)
        {
            // Numbers and enums are parsed here, so the invariant locale keeps a saved label
            // readable whatever the current culture is.
            using (new ScopeInvariantLocale())
            {
                FromXml(reader);
            }
        }

        /// <summary>
        /// Used by cloning.
        /// </summary>
        /// <param name="initialLength">The initial length of this label</param>
        /// <param name="layoutManager">An instance of the require ILayoutManager implementation, based upon hardware support or something else</param>
        /// <param name="labelInfo"> A label info containing paper info</param>
        private DYMOLabel(float initialLength, ILayoutManager layoutManager, ILabelInfo<IPaperInfo> labelInfo )
        {
            // InitialLength is kept only for variable-length layouts or continuous labels;
            // otherwise it stays 0. It must be set before InitializeLabel because layout bounds
            // for continuous paper are computed from it.
            if (layoutManager.LengthBehavior == ELabelLengthBehavior.VariableLength || labelInfo is IContinuousLabelInfo)
                this.InitialLength = initialLength;
            
            // This constructor leaves orientation at its default value; Clone copies the
            // orientation afterwards.
            InitializeLabel(layoutManager, labelInfo);
        }

        /// <summary>
        /// Constructor that accepts the initial length, layoutmanager and label info
        /// </summary>
        /// <param name="initialLength">The initial length of a continuous label</param>
        /// <param name="layoutManager">An instance of a hardware supported ILayoutManager implementation</param>
        /// <param name="labelInfo">Information about the label this label object represents</param>
        internal DYMOLabel(ILayoutManager layoutManager, ILabelInfo<IPaperInfo> labelInfo, float initialLength = 1.0f)
        {
            // InitialLength must be set before any layout bounds are created, because continuous
            // paper derives its bounds from it.
            if (layoutManager.LengthBehavior == ELabelLengthBehavior.VariableLength || labelInfo is IContinuousLabelInfo)
                this.InitialLength = initialLength;
            
            InitializeLabel(layoutManager, labelInfo);

            // If the paper's default orientation equals the current value, the setter does
            // nothing, and the bounds are then built lazily on first read of LayoutBounds.
            Orientation = this.LabelInfo.PaperInfo.DefaultOrientation;
        }

        /// <summary>
        /// LabelInfo is assigned first, so the LayoutManager setter below can already push the
        /// colour matrix to existing objects.
        /// </summary>
        private void InitializeLabel(ILayoutManager layoutManager, ILabelInfo<IPaperInfo> labelInfo)
        {
            LabelInfo = labelInfo;
            Description = $"DYMO Label"; //A nice default
            BorderColor = new DYMOSolidColorBrush(labelInfo.ForegroundColor);
            // This cast throws if the layout manager is not a T.
            LayoutManager = (T) layoutManager;
            T currentLayoutManager = LayoutManager;
            // The manager gets this label as its parent before events are hooked, so it can reach
            // the label from its own handlers.
            currentLayoutManager.Parent = (ILabel<ILayoutManager>) this;
            HookEvents();
        }

        /// <summary>
        /// Relays layout manager events as LabelChanged events. Calling it twice on the same
        /// manager would raise every event twice.
        /// </summary>
        private void HookEvents()
        {
            // Handles events from the layoutmanager
            LayoutManager.LabelObjects.CollectionChanged += (l, args) =>
            {
                switch (args.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        {
                            // Only the first added item is reported, even when one notification
                            // carries several items.
                            var labelObject = (ILabelObject) args.NewItems[0];
                            FireLabelChanged(ELabelChangeType.ObjectAdded, labelObject: labelObject);
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        {
                            // Only the first removed item is reported.
                            var labelObject = (ILabelObject) args.OldItems[0];
                            FireLabelChanged(ELabelChangeType.ObjectRemoved, labelObject: labelObject);
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    // Replace, Reset and Move are all reported as ObjectRemoved with no object
                    // attached.
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                        FireLabelChanged(ELabelChangeType.ObjectRemoved);
                        break;
                }
            };

            LayoutManager.LabelObjectContentChanged += (o, args ) =>
            {
                FireLabelChanged(ELabelChangeType.ObjectContentChanged, args, args.LabelObject);
            };

            LayoutManager.ObjectLayoutChanged += (o, args) =>
            {
                // First throws if no label object owns the changed layout.
                var labelObject = LayoutManager.LabelObjects.First(a => a.Layout == args.Layout);
                FireLabelChanged(ELabelChangeType.ObjectLayoutChanged, args, labelObject);
            };
            //  If nessecary, hook up our size change method  for ILayoutManagers that support resize request.
            var resizeManager = LayoutManager as ISupportsResizeRequest;
            if (resizeManager != null)
            {
                resizeManager.SizeChangeRequest += (o, args ) =>
                {
                    // Resize requests raised while the manager is being read from XML are ignored,
                    // so they cannot overwrite the serialized bounds.
                    if (!InDeserialize)
                    {
                        LayoutBounds = args.NewSize;
                    }
                };
            }
        }

        private float InitialLength { get; set; }

        /// <summary>
        /// Gets or sets a human readble description of the label.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets the LayoutManager instance.
        /// </summary>
        public T LayoutManager
        {
            get
            {
                return _layoutManager;
            }

            protected set
            {
                // Setting the manager reapplies the label's colour matrix to every colourizable
                // object it holds, once LabelInfo is known.
                _layoutManager = value; UpdateColorFilters();
            }
        }

        private ELabelLengthBehavior LengthBehavior => LayoutManager.LengthBehavior;

        /// <summary>
        /// Gets or sets the label orientation.
        /// </summary>
        public ELabelOrientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                //Don't do anything if the orientation hasn't changed
                if (!_orientation.Equals(value))
                {
                    _orientation = value;
                    // Bounds depend on orientation, so they are rebuilt before listeners are told
                    // of the change.
                    CreateLayoutBounds();
                    FireLabelChanged(ELabelChangeType.Orientation);
                }
            }
        }

        /// <summary>
        /// Gets or sets if the border should be shown..
        /// </summary>
        public bool ShowBorder
        {
            get { return _showBorder; }
            set
            {
                // Each border setter raises Border only when the value actually differs.
                if (value != _showBorder)
                {
                    _showBorder = value;
                    FireLabelChanged(ELabelChangeType.Border);
                }

            }
        }

        public float BorderThickness
        {
            get { return _borderThickness; }
            set
            {
                if (value != _borderThickness)
                {
                    _borderThickness = value;
                    FireLabelChanged(ELabelChangeType.Border);
                }
            }
        }

        public EDashPattern BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                if (value != _borderStyle)
                {
                    _borderStyle = value;
                    FireLabelChanged(ELabelChangeType.Border);
                }
            }
        }

        public IDYMOBrush BorderColor
        {
            get { return _borderColor; }
            set
            {
                // Brushes are compared with !=, so a different instance with the same colour still
                // counts as a change.
                if (value != _borderColor)
                {
                    _borderColor = value;
                    FireLabelChanged(ELabelChangeType.Border);
                }
            }
        }

        /// <summary>
        /// Gets the LabelInfo object needed to convert our label into BITMAPs for the printer.
        /// </summary>
        public ILabelInfo<IPaperInfo> LabelInfo {
            get { return _labelInfo; }
            set
            {
                // The first assignment is taken as given and only applies colour matrices. After
                // that, only paper with the same name is accepted; null or other paper throws.
                if (_labelInfo == null)
                {
                    _labelInfo = value;
                    UpdateColorFilters();
                }
                else if (value != null && _labelInfo.PaperInfo.Name.Equals(value.PaperInfo.Name))
                {
                    //Update ILabelObjects to support new foreground/background, if the ILabelObject supports the property and it's colors are derived from the label type 
                    UpdateColors(value);
                    //Update the border color to support the new foreground/background
                    //NOTE: The design spec doesn't dictate how the border color migrates, we take the color based on labelinfo colors and get it's closes RGB match in the new label info
                    var migratedColor = ColorUtility.MigrateColor(_labelInfo.BackgroundColor, _labelInfo.ForegroundColor, (BorderColor as DYMOSolidColorBrush).Color, value.BackgroundColor, value.ForegroundColor, false);
                    BorderColor = new DYMOSolidColorBrush(migratedColor);
                    _labelInfo = value;
                    FireLabelChanged(ELabelChangeType.Color);
                }
                else
                {
                    throw new ArgumentException("Incompatible or null labelinfo specified");
                }
            }
        }

        public IPaperInfo PaperInfo
        {
            get { return LabelInfo.PaperInfo; }
        }

        /// <summary>
        /// Update the colors on labelobjects to match a new label's info, keeping the previous colors if they exist in both labels.
        /// </summary>
        /// <param name="labelInfo">the new labelinfo</param>
        private void UpdateColors(ILabelInfo<IPaperInfo> labelInfo)
        {
            foreach( var labelObject in LayoutManager.LabelObjects)
            {
                // Each object's colours are mapped from the old label info to the new one before
                // the new colour matrix is applied.
                ColorUtility.MigrateLabelObject(labelObject, LabelInfo, labelInfo);
                //Update the color matrix
                if (labelObject is IColorizable)
                {
                    ((IColorizable)labelObject).ColorMatrix = labelInfo.ColorMatrix;
                }
            }
        }

        private void UpdateColorFilters()
        {
            //Update the color matrix
            if (LayoutManager != null && LabelInfo != null)
            {
                foreach (var labelObject in LayoutManager.LabelObjects)
                {
                    if (labelObject is IColorizable)
                    {
                        ((IColorizable)labelObject).ColorMatrix = LabelInfo.ColorMatrix;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the label size.
        /// </summary>
        public DYMOSize LabelSize
        {
            get
            {
                //The margins are based on the default orientation, so, if we are rotated, 
                //we have to switch them around
                if (Orientation == ELabelOrientation.Landscape)
                {
                    // Landscape adds leader and trailer to the width. For example, width 100 with
                    // leader 2 and trailer 3 gives 105; header and footer are added to the height.
                    return new DYMOSize(LayoutBounds.Size.Width + PaperInfo.Margins.Leader + PaperInfo.Margins.Trailer, LayoutBounds.Size.Height + PaperInfo.Margins.Header + PaperInfo.Margins.Footer);
                }
                else
                {
                    // When rotated, header and footer go on the width and leader and trailer on
                    // the height.
                    return new DYMOSize(LayoutBounds.Size.Width + PaperInfo.Margins.Header + PaperInfo.Margins.Footer, LayoutBounds.Size.Height + PaperInfo.Margins.Leader + PaperInfo.Margins.Trailer);
                }
            }
        }

        /// <summary>
        /// Gets or sets the rectangle that represents the maximum extents of the label.
        /// </summary>
        public DYMORect LayoutBounds
        {
            get
            {
                // Bounds are built lazily, so reading them first needs PaperInfo to be set.
                if (_layoutBounds == null)
                {
                    CreateLayoutBounds();
                }
                return _layoutBounds;
            }

            private set
            {
                // While reading XML, LabelInfo is not yet assigned, so the value is stored without
                // any paper checks.
                if (InDeserialize)
                {
                    _layoutBounds = value;
                    return;
                }

                //Can't be changed for diecut labels
                if (PaperInfo is IDieCutPaperInfo)
                {
                    // Die-cut bounds are fixed by paper and orientation. Setting an equal
                    // rectangle is accepted; any other value throws.
                    if (!((IDieCutPaperInfo) PaperInfo).LayoutBounds(Orientation).Equals(value))
                    {
                        throw new NotSupportedException("A label that has a diecut paper info cannot have its layout bounds changed");
                    }

                    _layoutBounds = ((IDieCutPaperInfo) PaperInfo).LayoutBounds(Orientation);
                }
                //Ignore any size requests for fixedlength continous labels
                else if (PaperInfo is IContinuousPaperInfo && !LayoutBounds.Equals(value))
                {
                    DYMORect LB = value;
                    // the software must ensure that all objects on a label are no longer than the initial length of the label.
                    if (LayoutManager.LengthBehavior == ELabelLengthBehavior.VariableLength)
                    {
                        if (Orientation == ELabelOrientation.Landscape)
                        {
                            //here we have to ensure that the resulting size + the margins is not less than our initial length
                            var margin = PaperInfo.Margins.Leader + PaperInfo.Margins.Trailer;
                            if (LB.Size.Width + margin < InitialLength)
                            {
                                LB = new DYMORect(LB.Location, new DYMOSize(InitialLength - margin, LB.Size.Height));
                            }

                        }
                        else
                        {
                            //here we have to ensure that the resulting size + the margins is not less than our initial length
                            var margin = PaperInfo.Margins.Leader + PaperInfo.Margins.Trailer;
                            if (LB.Size.Height + margin < InitialLength)
                            {
                                LB = new DYMORect(LB.Location, new DYMOSize(LB.Size.Width, InitialLength - margin));
                            }
                        }
                    }
                    // For fixed-length continuous labels, the requested value is stored unchanged.
                    _layoutBounds = LB;
                    FireLabelChanged(ELabelChangeType.Size);
                }
            }
        }

        /// <summary>
        /// Builds bounds from the paper type and current orientation. Any paper that is neither
        /// die-cut nor continuous throws.
        /// </summary>
        private void CreateLayoutBounds()
        {
            IDieCutPaperInfo dieCutInfo = PaperInfo as IDieCutPaperInfo;
            IContinuousPaperInfo continuousInfo = PaperInfo as IContinuousPaperInfo;

            if (dieCutInfo != null)
            {
                _layoutBounds = dieCutInfo.LayoutBounds(Orientation);
            }
            else if (continuousInfo != null)
            {
                // When we're deserializing, the size will be overwritten by the serialized value, so
                // there's no point in calling this sometimes expensive method.
                if (!InDeserialize)
                {
                    _layoutBounds = continuousInfo.LayoutBounds(this.InitialLength, Orientation);
                }
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Fired when anything in the label labelchanges. See: <see cref="LabelChangedEventArgs"/> for details.
        /// </summary>
        public event EventHandler<LabelChangedEventArgs> LabelChanged;

        /// <summary>
        /// Fires the label changed event if we are not cloning at the moment, not a protected property.
        /// </summary>
        protected void FireLabelChanged(ELabelChangeType change, BaseLabelChangedEventArgs innerEventArgs = null, ILabelObject labelObject = null)
        {
            // No events are raised while a clone is being filled in.
            if (IsCloning)
                return;

            if (LabelChanged != null)
            {
                LabelChanged(this, new LabelChangedEventArgs(change, innerEventArgs, labelObject));
            }
        }


        private bool IsCloning { get; set; }
        private bool InDeserialize { get; set; }

        /// <summary>
        /// Returns a copy of the label object.
        /// </summary>
        /// <returns>An identical label object.</returns>
        public object Clone()
        {
            // Create a new LayoutManager
            var lm = (ILayoutManager ) ((IDYMOCloneable)LayoutManager).Clone();
            // The clone starts from the private constructor, which hooks events to the cloned
            // manager and sets no orientation.
            var clone = new DYMOLabel<T>(InitialLength, lm, LabelInfo);
            clone.IsCloning = true;
            // The field is set directly so no bounds are recomputed; the copied bounds are
            // assigned below.
            clone._orientation = this.Orientation;
            clone.InitialLength = this.InitialLength;
            clone.Description = this.Description;
            clone.ShowBorder = this.ShowBorder;
            // The clone shares this brush instance; it is not copied.
            clone.BorderColor = this.BorderColor;
            clone.BorderStyle = this.BorderStyle;
            clone.BorderThickness = this.BorderThickness;
            // The bounds are cloned so that later changes to one label do not move the other.
            clone._layoutBounds = (DYMORect) LayoutBounds.Clone();
            clone.IsCloning = false;
            return clone;
        }

        /// <summary>
        /// Implementation of ICompare required to make an IDYMOXmlSerializable object sortable.
        /// </summary>
        /// <param name="obj">The object to compare</param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns true if two labels have equal contents.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var retVal = false;
            var dl = obj as ILabel<ILayoutManager>;

            if (dl != null)
            {

                if (Description.Equals(dl.Description) &&
                    LayoutBounds.Equals(dl.LayoutBounds) &&
                    LayoutManager.Equals(dl.LayoutManager) &&
                    Orientation.Equals(dl.Orientation) &&
                    LabelInfo.Equals(dl.LabelInfo) &&
                    LabelSize.Equals(dl.LabelSize) &&
                    ShowBorder.Equals(dl.ShowBorder) &&
                    BorderColor.Equals(dl.BorderColor) &&
                    BorderThickness.Equals(dl.BorderThickness) &&
                    BorderStyle.Equals(dl.BorderStyle))
                    retVal = true;
            }

            return retVal;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Save the contents of this object to the XmlWriter
        /// object.
        /// </summary>
        /// <param name="SaveTo">The <see cref="System.Xml.XmlWriter"/> to save the contents to.</param>
        /// <returns></returns>
        public bool Save(XmlWriter SaveTo)
        {
            GetType();
            SerializationHelper.Serialize(SaveTo, this);

            return true;
        }

        /// <summary>
        /// Method to save our label to a file specified by the pathname supplied
        /// </summary>
        /// <param name="SavePath">The path to save the file to.</param>
        /// <returns></returns>
        public bool Save(String SavePath)
        {
            try
            {
                // The file is written through Save(XmlWriter); the writer is disposed when the
                // using block ends.
                using (XmlWriter to = XmlWriter.Create(SavePath))
                {
                    return this.Save(to);
                }
            }
            catch (ArgumentNullException)
            {
                DYMOLog.Info("Attempt to Save DYMOLabel with null string for Savepath");
            }
            catch (ArgumentException)
            {
                DYMOLog.Info("Attempt to Save DYMOLabel with an invalid Savepath");
            }
            return false;
        }


        /// <summary>
        /// An XMLSerializable object must know how to write its data in serialized XML form.
        /// </summary>
        /// <param name="writer">An XmlTextWriter object - used to create serialized XML</param>
        public void Serialize(XmlWriter writer)
        {
            // DYMOLabel is the root node.
            writer.WriteStartElement(DYMO_LABEL);

            // Add any attributes that belong to label
            writer.WriteAttributeString(VERSION, DYMOLabel<T>.FILE_VERSION.ToString());

            // Add in our child nodes ( Desctiption).
            writer.WriteElementString(DESCRIPTION, Description);

            writer.WriteElementString(ORIENTATION, Orientation.ToString());

            // Only the label name is stored; loading looks the paper up by this name again.
            writer.WriteElementString(LABEL_NAME, LabelInfo.Name);

            // Save IntialLength ( even if it is not serialized but calculated
            writer.WriteElementString(INITIAL_LENGTH, XmlConvert.ToString(InitialLength));

            // BorderStyle
            writer.WriteElementString(BORDER_STYLE, BorderStyle.ToString());

            // Serialize our LayoutBounds
            LayoutBounds.Serialize(writer);

            // BorderColor
            writer.WriteStartElement(BORDER_COLOR);
            BorderColor.Serialize(writer);
            writer.WriteEndElement();

            // BorderThickness
            writer.WriteElementString(BORDER_THICKNESS, XmlConvert.ToString(BorderThickness));

            // ShowBorder
            writer.WriteElementString(SHOW_BORDER, ShowBorder.ToString());

            // Serialize the LayoutManager
            LayoutManager.Serialize(writer);

            // Close the DYMO_LABEL element.
            writer.WriteEndElement();
        }

        /// <summary>
        /// An XMLSerializable object must know how to read its data from the serialized XML.
        /// </summary>
        /// <param name="reader">An XmlTextReader object -- used to create serialized XML</param>
        public void Deserialize(XmlReader reader)
        {
            // Suppresses bounds rebuilds and resize requests until reading is finished.
            InDeserialize = true;

            // Move to the first element, which should be the DYMOLabel
            reader.MoveToContent();
            // Steps from the root element into its first child, Description.
            reader.Read();

            // Read the DYMOLabel description for this label.
            string desc = reader.ReadElementContentAsString();

            ELabelOrientation orient = (ELabelOrientation)Enum.Parse(typeof(ELabelOrientation), reader.ReadElementContentAsString());

            string LabelName = reader.ReadElementContentAsString();

            ILabelInfo<IPaperInfo> labelinfo = LabelInfoFactory.GetLabelInfoByName(LabelName);

            if (labelinfo == null)
            {
                // A name the factory does not know cannot be loaded.
                throw new DYMOSerializationException(String.Format("The labelname {0} is not available, it may be a custom label", LabelName));
            }

            // Read before the layout manager is set, since continuous bounds depend on it.
            InitialLength = reader.ReadElementContentAsFloat();

            // BorderStyle
            BorderStyle = (EDashPattern)Enum.Parse(typeof(EDashPattern), reader.ReadElementContentAsString());

            //Deserialize LayoutBounds
            DYMORect lb = new DYMORect();
            lb.Deserialize(reader);
            // Stored raw because InDeserialize is set and LabelInfo is still null.
            LayoutBounds = lb;

            // BorderColor
            reader.ReadStartElement(BORDER_COLOR);
            // The brush type is chosen from the name of the element inside BorderColor.
            BorderColor = BrushFactory.CreateFromRootName(reader.Name);
            BorderColor.Deserialize(reader);
            reader.ReadEndElement();

            // BorderThickness
            BorderThickness = reader.ReadElementContentAsFloat();

            // ShowBorder
            ShowBorder = Boolean.Parse(reader.ReadElementContentAsString());

            // Deserialize our layout manager
            ILayoutManager lm = LayoutManagerFactory.Create(reader.Name);
            lm.Deserialize(reader);
            // The manager is set while LabelInfo is still null, so the colour matrix is applied by
            // the LabelInfo assignment that follows.
            LayoutManager = (T)lm;

            // _labelInfo is null on a newly created label, so this is taken as a first assignment
            // with no colour migration and no event.
            LabelInfo = labelinfo;
            Description = desc;
            // This runs after LabelInfo is set because a changed orientation rebuilds die-cut
            // bounds from the paper. Continuous bounds are kept because InDeserialize is still
            // set.
            Orientation = orient;

            HookEvents();


            // The parent is set after the manager is fully read and hooked, matching the order
            // used in InitializeLabel.
            lm.Parent = this as ILabel<ILayoutManager>;
            InDeserialize = false;
        }

        private void FromXml(XmlReader reader)
        {
            Deserialize(reader);
        }

        #region ObsoleteFunctions
        private void OnLabelObjectsCollectionChanged(object l, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        var labelObject = (ILabelObject)args.NewItems[0];
                        FireLabelChanged(ELabelChangeType.ObjectAdded, labelObject: labelObject);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    {
                        var labelObject = (ILabelObject)args.OldItems[0];
                        FireLabelChanged(ELabelChangeType.ObjectRemoved, labelObject: labelObject);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    FireLabelChanged(ELabelChangeType.ObjectRemoved);
                    break;
            }
        }

        private void OnLabelObjectContentChanged(object o, LabelObjectContentChangedEventArgs args)
        {
            FireLabelChanged(ELabelChangeType.ObjectContentChanged, args, args.LabelObject);
        }

        private void OnObjectLayoutChanged(object o, ObjectLayoutChangedEventArgs args)
        {
            var labelObject = LayoutManager.LabelObjects.First(a => a.Layout == args.Layout);
            FireLabelChanged(ELabelChangeType.ObjectLayoutChanged, args, labelObject);
        }

        private void OnSizeChangeRequest(object o, LayoutManagerSizeChangeRequestArgs args)
        {
            if (!InDeserialize)
            {
                LayoutBounds = args.NewSize;
            }
        }
        #endregion
    }
}
