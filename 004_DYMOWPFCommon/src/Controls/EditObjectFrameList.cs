using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.HelperClasses.ArrangeStrategies;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// The canvas holding the object edit frames of the label being edited. Moves and resizes
    /// raised by its frames are handed to a GuidelineManager for snapping and guide lines.
    /// </summary>
    public class EditObjectFrameList : Canvas, INotifyPropertyChanged
    {
        public const double ActiveInnerBDValue = 1;
        public const double DeactiveInnerBDValue = 0;

        private readonly GuidelineManager _guidelineManager;

        public EditObjectFrameList()
        {
            WarningLineBrush = Brushes.Red;
            HighlightBrush = SystemColors.HighlightBrush;
            ArrangeStrategy = new StandardArrangeStrategy();
            _guidelineManager = new GuidelineManager(this);
            AddHandler(ObjectEditFrameBase.OnObjectManipulateEvent,
                new RoutedEventHandler((s, e) => _guidelineManager.HandleObjectMove((ObjectManipulateEventArgs)e)));
        }

        private DYMO.CALROREX.Runtime.Label _currentLabel;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setting the label builds one frame per object of a die-cut label, in z-order; adding,
        /// removing or reordering the label's objects builds them again.
        /// </summary>
        public DYMO.CALROREX.Runtime.Label CurrentLabel
        {
            get { return _currentLabel; }
            set
            {
                if (_currentLabel != null)
                    _currentLabel.LabelChanged -= CurrentLabel_LabelChanged;
                _currentLabel = value;
                if (_currentLabel != null)
                    _currentLabel.LabelChanged += CurrentLabel_LabelChanged;
                BuildFrames();
            }
        }

        /// <summary>
        /// While true (a paste adds several objects), the frames of the objects named in
        /// lstObjName come back selected when the frames are built again.
        /// </summary>
        public bool isloadingLabel { get; set; }

        public List<string> lstObjName { get; set; }

        /// <summary>Name of the label object whose frame is current.</summary>
        public string CurrentObjectName { get; private set; }

        /// <summary>The frames ordered top to bottom, then left to right.</summary>
        public List<IObjectEditFrame<LabelObject>> SortedObjectEditFrameList
        {
            get { return ObjectEditFramList.OrderBy(f => f.ObjectBounds.Y).ThenBy(f => f.ObjectBounds.X).ToList(); }
        }

        public Rect CurrentlabelBounds { get; set; }

        public Brush WarningLineBrush { get; set; }

        public Brush HighlightBrush { get; set; }

        public IArrangeStrategy ArrangeStrategy { get; set; }

        public List<IObjectEditFrame<LabelObject>> ObjectEditFramList
        {
            get { return Children.OfType<IObjectEditFrame<LabelObject>>().ToList(); }
        }

        public void ClearGuidelines()
        {
            _guidelineManager.ClearGuidelines();
        }

        private void CurrentLabel_LabelChanged(object sender, LabelChangedEventArgs e)
        {
            if (e.ChangeType == ELabelChangeType.LabelObjectAdd || e.ChangeType == ELabelChangeType.LabelObjectRemove
                || e.ChangeType == ELabelChangeType.LabelObjectReorder)
                BuildFrames();
        }

        private void BuildFrames()
        {
            Children.Clear();
            CurrentObjectName = null;
            DieCutLabel label = _currentLabel as DieCutLabel;
            if (label != null)
            {
                foreach (DieCutLabel.ObjectInfo info in label.ObjectInfosZOrder)
                {
                    Control frame = CreateFrame(info.LabelObject, info.Bounds);
                    if (frame == null)
                        continue;
                    Children.Add(frame);
                    if (isloadingLabel && lstObjName != null && lstObjName.Contains(info.LabelObject.Name))
                        ((IObjectEditFrame<LabelObject>)frame).IsSelected = true;
                }
            }
            OnPropertyChanged("SortedObjectEditFrameList");
        }

        private static Control CreateFrame(LabelObject labelObject, Rect bounds)
        {
            if (labelObject is TextObject)
                return Joined(new TextObjectEditFrame((TextObject)labelObject, bounds));
            if (labelObject is BarcodeObject)
                return Joined(new BarcodeObjectEditFrame((BarcodeObject)labelObject, bounds));
            if (labelObject is ShapeObject)
                return Joined(new ShapeObjectEditFrame((ShapeObject)labelObject, bounds));
            if (labelObject is ImageObject)
                return Joined(new ImageObjectEditFrame((ImageObject)labelObject, bounds));
            return null;
        }

        /// <summary>
        /// A frame follows the label edit frame's AllowObjectManipulation and this list's label
        /// bounds.
        /// </summary>
        private static Control Joined<T>(ObjectEditFrame<T> frame) where T : LabelObject
        {
            frame.SetManipulationBinding(new Binding("AllowObjectManipulation") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(LabelEditFrame), 1) });
            frame.SetBoundsBinding(new Binding("CurrentlabelBounds") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(EditObjectFrameList), 1) });
            return frame;
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>Unselects every frame, none stays current.</summary>
        public void ClearAll()
        {
            RemoveIsSelectedfromObjectList("");
            RemoveIsCurrentfromObjectList("");
        }

        /// <summary>Removes the selected objects from the label; their frames go with them.</summary>
        public void DeleteSelected()
        {
            DieCutLabel label = _currentLabel as DieCutLabel;
            if (label == null)
                return;
            foreach (IObjectEditFrame<LabelObject> frame in ObjectEditFramList.Where(f => f.IsSelected))
                label.Remove(frame.LabelObject);
        }

        /// <summary>Unselects every frame but the one of the object named exceptName.</summary>
        public void RemoveIsSelectedfromObjectList(string exceptName)
        {
            foreach (IObjectEditFrame<LabelObject> frame in ObjectEditFramList.Where(f => f.LabelObject.Name != exceptName))
                frame.IsSelected = false;
        }

        /// <summary>Makes every frame but the one of the object named exceptName not current.</summary>
        public void RemoveIsCurrentfromObjectList(string exceptName)
        {
            foreach (IObjectEditFrame<LabelObject> frame in ObjectEditFramList.Where(f => f.LabelObject.Name != exceptName))
                frame.IsCurrent = false;
        }

        /// <summary>The first frame becomes the selected, current and focused one.</summary>
        public void SetFirstobjectWhenloaded()
        {
            IObjectEditFrame<LabelObject> frame = ObjectEditFramList.FirstOrDefault();
            if (frame != null)
                SetSelectedObject(frame.LabelObject.Name, frame.ObjectBounds);
        }

        /// <summary>Records the current object; only one frame is current at a time.</summary>
        public void SetIndex(string objectName)
        {
            CurrentObjectName = objectName;
            RemoveIsCurrentfromObjectList(objectName);
        }

        public void resetCurrentObjectsIndex(string objectName)
        {
            if (CurrentObjectName == objectName)
                CurrentObjectName = null;
        }

        /// <summary>
        /// The frame of the named object alone is selected and current, at the given bounds, and
        /// takes the focus.
        /// </summary>
        public void SetSelectedObject(string objectName, Rect bounds)
        {
            IObjectEditFrame<LabelObject> frame = ObjectEditFramList.FirstOrDefault(f => f.LabelObject.Name == objectName);
            if (frame == null)
                return;
            RemoveIsSelectedfromObjectList(objectName);
            frame.ObjectBounds = bounds;
            frame.IsSelected = true;
            frame.IsCurrent = true;
            frame.SetFocus();
        }
    }
}
