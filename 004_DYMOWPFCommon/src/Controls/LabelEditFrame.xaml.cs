using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Commands;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using DYMO.WPFCommon.MVVM;
using Label = DYMO.CALROREX.Runtime.Label;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// The label editing surface: the frames of the current label's objects in editobjectFramlist,
    /// and EditorCanvas above them for in-place editors and selection areas. A loaded frame
    /// registers with LabelEditFrameMediator, and a click in it makes it the active one. Objects
    /// dragged from the ToolBox are dropped onto it.
    /// </summary>
    public partial class LabelEditFrame : UserControl, IUseDragData<LabelObject>, IDragPositionable
    {
        public static readonly Resolution DEFAULT_PRINTER_RESOLUTION = new Resolution(300, 300);

        public static readonly DependencyProperty ObjectSelectionControlShownProperty =
            DependencyProperty.Register("ObjectSelectionControlShown", typeof(bool), typeof(LabelEditFrame), new PropertyMetadata(true));

        public static readonly DependencyProperty SortedLabelObjectsProperty =
            DependencyProperty.Register("SortedLabelObjects", typeof(List<IObjectEditFrame<LabelObject>>), typeof(LabelEditFrame));

        private readonly UndoStack<Label> _undoStack = new UndoStack<Label>();
        private Point _dropPoint;
        private Point? _selectionStart;

        public LabelEditFrame()
        {
            InitializeComponent();
            CurrentSelectedText = new SelectedTextInfoCollection();
            CurrentSelectedObjects = new SelectedObjectInfoCollection();
            FormattingBarLocations = new Dictionary<Type, Point>();
            MeasureUnit = MeasureUnits.English;
            Increment = Constants.INCREMENT_ENGLISH_DIPS;
            AllowObjectManipulation = true;
            CurrentDataMaplist = new DataMappingListCollection();
            ToolboxDragDropProperties.SetAllowDrop(this, true);
            ToolboxDragDropProperties.SetDropHandler(this, this);
            SelectNextLabelObjectCommand = new DelegateCommand<LabelObject>(SelectLabelObject);
            SelectPreviousLabelObjectCommand = new DelegateCommand<LabelObject>(SelectLabelObject);
            editobjectFramlist.PropertyChanged += (s, e) => SortedLabelObjects = editobjectFramlist.SortedObjectEditFrameList;
            AddHandler(ObjectEditFrameBase.ObjectFrameChangedEvent, new ObjectEditEventHandler(OnObjectFrameChanged));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, (s, e) => PutBack(_undoStack.Undo()), (s, e) => e.CanExecute = _undoStack.CanUndo));
            CommandBindings.Add(new CommandBinding(AppCommands.OpenSerializationCommand,
                (s, e) => LabelEditFrameMediator.Instance.OpenSerializationWindowsFromFirstCell(CurrentDataColumnFieldName),
                (s, e) => e.CanExecute = LabelEditFrameMediator.Instance.IsSerializable()));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo, (s, e) => PutBack(_undoStack.Redo()), (s, e) => e.CanExecute = _undoStack.CanRedo));
            Loaded += (s, e) => LabelEditFrameMediator.Instance.AddLoadedLabelEditFrame(this);
            Unloaded += (s, e) => LabelEditFrameMediator.Instance.RemoveLoadedLabelEditFrame(this);
        }

        /// <summary>
        /// The label being edited; its frames and the arrange strategy share it through the frame
        /// list.
        /// </summary>
        public DYMO.CALROREX.Runtime.Label CurrentLabel
        {
            get { return editobjectFramlist.CurrentLabel; }
            set { editobjectFramlist.CurrentLabel = value; }
        }

        public bool IsDieCut { get; set; }

        public bool UseDynamicItemMargins { get; set; }

        public double CurrentPrinterLeader { get; set; }

        public double CurrentPrinterTrailer { get; set; }

        /// <summary>
        /// Foreground and background of the current label stock; new objects and the selection
        /// areas take their colors from it.
        /// </summary>
        public LabelColors LabelColors { get; set; }

        /// <summary>The printable area of the label, as the frame list keeps it.</summary>
        public Rect CurrentlabelBounds
        {
            get { return editobjectFramlist.CurrentlabelBounds; }
            set { editobjectFramlist.CurrentlabelBounds = value; }
        }

        /// <summary>True for the frame that was clicked last among the loaded ones.</summary>
        public bool IsActivatedLef { get; set; }

        public bool AllowObjectManipulation { get; set; }

        /// <summary>One format for all rows of the data (the consistent format check box).</summary>
        public bool ConsistentFormat { get; set; }

        public MeasureUnits MeasureUnit { get; set; }

        /// <summary>Step of the position and size fields, in DIPs.</summary>
        public double Increment { get; set; }

        /// <summary>The data row shown on the label, and the mappings of the label's objects.</summary>
        public DataRow CurrentDataRow { get; set; }

        public DataMappingListCollection CurrentDataMaplist { get; set; }

        /// <summary>The column of the data that belongs to the object last pointed at.</summary>
        public string CurrentDataColumnFieldName { get; private set; }

        /// <summary>Text recorded for copy and cut in the barcode and text editors.</summary>
        public SelectedTextInfoCollection CurrentSelectedText { get; private set; }

        /// <summary>The selected objects, for copy, cut and the object selection control.</summary>
        public SelectedObjectInfoCollection CurrentSelectedObjects { get; private set; }

        /// <summary>
        /// Saved place of the pinned formatting bar of each label object type; PositiveInfinity
        /// marks an unpinned bar.
        /// </summary>
        public Dictionary<Type, Point> FormattingBarLocations { get; private set; }

        /// <summary>The text formatting of the label's text (the default one until a text bar sets it).</summary>
        public FormattingBarControls.TextFormattingModel textFormattingModel
        {
            get { return LabelEditFrameMediator.Instance.DefaultTextFormattingModel; }
        }

        public ICommand SelectNextLabelObjectCommand { get; private set; }

        public ICommand SelectPreviousLabelObjectCommand { get; private set; }

        public List<IObjectEditFrame<LabelObject>> SortedLabelObjects
        {
            get { return (List<IObjectEditFrame<LabelObject>>)GetValue(SortedLabelObjectsProperty); }
            set { SetValue(SortedLabelObjectsProperty, value); }
        }

        /// <summary>Bounds of the objects just pasted: their frames become the selection.</summary>
        public Rect manipulatebounds
        {
            set
            {
                foreach (IObjectEditFrame<LabelObject> frame in editobjectFramlist.ObjectEditFramList)
                    frame.IsSelected = value.Contains(frame.ObjectBounds);
                AddSelectedObjectInList();
            }
        }

        public static bool GetObjectSelectionControlShown(LabelEditFrame frame)
        {
            return (bool)frame.GetValue(ObjectSelectionControlShownProperty);
        }

        public void SetCurrentDataColumnName(string name)
        {
            CurrentDataColumnFieldName = name;
        }

        /// <summary>
        /// Opens an undo step; nested calls (name tells who asks) join the step already open.
        /// </summary>
        public void UndoBeginInvoke(string name)
        {
            if (CurrentLabel != null)
                _undoStack.Begin(name, CurrentLabel.Clone());
        }

        public void UndoEndInvoke(string name)
        {
            if (CurrentLabel != null)
                _undoStack.End(name, CurrentLabel.Clone());
        }

        private void PutBack(Label label)
        {
            if (label != null)
                CurrentLabel = label.Clone();
        }

        /// <summary>A frame moved or resized: the object takes its new bounds as one undo step.</summary>
        private void OnObjectFrameChanged(object sender, ObjectEditEventArgs e)
        {
            IObjectEditFrame<LabelObject> frame = e.OriginalSource as IObjectEditFrame<LabelObject>;
            DieCutLabel label = CurrentLabel as DieCutLabel;
            if (frame == null || label == null)
                return;
            UndoBeginInvoke("LEF");
            label.Move(frame.LabelObject, e.Bounds);
            UndoEndInvoke("LEF");
        }

        /// <summary>Rebuilds CurrentSelectedObjects from the selected frames.</summary>
        public void AddSelectedObjectInList()
        {
            CurrentSelectedObjects.Clear();
            foreach (IObjectEditFrame<LabelObject> frame in editobjectFramlist.ObjectEditFramList.Where(f => f.IsSelected))
            {
                CurrentSelectedObjects.Add(new SelectedObjectInfo
                {
                    ObjType = frame.LabelObject,
                    ObjBound = frame.ObjectBounds,
                    ObjDataMapping = CurrentDataMaplist == null ? null : CurrentDataMaplist.FirstOrDefault(m => m.TargetFieldName == frame.LabelObject.Name)
                });
            }
        }

        /// <summary>The serialization editor's document is ready: the mediator picks its last range.</summary>
        public void Add_OverflowDocumentIsLoaded()
        {
            AddHandler(OverFlowMapEditBox.DocumentIsLoadedEvent, new RoutedEventHandler(OverflowDocumentIsLoaded));
        }

        private void OverflowDocumentIsLoaded(object sender, RoutedEventArgs e)
        {
            RemoveHandler(OverFlowMapEditBox.DocumentIsLoadedEvent, new RoutedEventHandler(OverflowDocumentIsLoaded));
            LabelEditFrameMediator.Instance.IsDocumentLoaded();
        }

        /// <summary>The selected images get the height that their picture's width to height gives.</summary>
        public void updateImageAspectRatio()
        {
            UndoBeginInvoke("LEF");
            foreach (IObjectEditFrame<LabelObject> frame in editobjectFramlist.ObjectEditFramList.Where(f => f.IsSelected && f.LabelObject is ImageObject))
            {
                BitmapSource image = ((ImageObject)frame.LabelObject).Image;
                if (image == null || image.PixelWidth == 0)
                    continue;
                Rect bounds = frame.ObjectBounds;
                frame.Relocate(new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Width * image.PixelHeight / image.PixelWidth));
            }
            UndoEndInvoke("LEF");
        }

        private void SelectLabelObject(LabelObject labelObject)
        {
            IObjectEditFrame<LabelObject> frame = editobjectFramlist.ObjectEditFramList.FirstOrDefault(f => f.LabelObject == labelObject);
            if (frame != null)
            {
                editobjectFramlist.SetSelectedObject(labelObject.Name, frame.ObjectBounds);
                AddSelectedObjectInList();
            }
        }

        public void UpdateDragPosition(UIElement target, Point p)
        {
            _dropPoint = p;
        }

        /// <summary>A toolbox object dropped on the label is added where it was dropped.</summary>
        public void UseDragData(UIElement target, IDragDropData<LabelObject> dragData)
        {
            if (CurrentLabel == null || dragData.Data == null)
                return;
            UndoBeginInvoke("LEF");
            LabelObjectHelpers.AddObjectsToLabel(dragData.Data, CurrentLabel, CurrentDataMaplist, CurrentlabelBounds, _dropPoint, true, IsDieCut);
            UndoEndInvoke("LEF");
        }

        /// <summary>A click makes this frame the active one of the loaded frames.</summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            IsActivatedLef = true;
            LabelEditFrameMediator.Instance.DeActivateOtherLEF(this);
        }

        /// <summary>A drag from outside the objects selects the objects it encloses.</summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (FrameOf(e.OriginalSource) != null)
                return;
            _selectionStart = PointToScreen(e.GetPosition(this));
            CaptureMouse();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_selectionStart == null)
                return;
            ReleaseMouseCapture();
            Rect bounds = new Rect(_selectionStart.Value, PointToScreen(e.GetPosition(this)));
            _selectionStart = null;
            LabelEditFrameMediator.Instance.HandleDragSelection(this, bounds);
        }

        /// <summary>A right click on an object opens the manipulation panel of the selection.</summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            IObjectEditFrame<LabelObject> frame = FrameOf(e.OriginalSource);
            if (frame == null)
                return;
            LabelEditFrameMediator.Instance.OpenManipulationControl(frame, editobjectFramlist);
            e.Handled = true;
        }

        private static IObjectEditFrame<LabelObject> FrameOf(object source)
        {
            DependencyObject element = source as DependencyObject;
            while (element != null && !(element is IObjectEditFrame<LabelObject>))
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return element as IObjectEditFrame<LabelObject>;
        }

        /// <summary>
        /// After a zoom change the layout is brought up to date first, so the current or selected
        /// frame is scrolled into view at its new place.
        /// </summary>
        public void BringSelectedObjectIntoView(FrameworkElement zoomTarget)
        {
            FrameworkElement frame = editobjectFramlist.ObjectEditFramList.FirstOrDefault(o => o.IsCurrent || o.IsSelected) as FrameworkElement;
            if (frame == null)
                return;
            zoomTarget.UpdateLayout();
            frame.BringIntoView();
        }
    }
}
