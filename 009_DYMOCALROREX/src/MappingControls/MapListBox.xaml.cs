using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.MappingControls
{
	public partial class MapListBox : UserControl
	{

		#region private members

		private ElementsCollection _itemsColl;
		private TextStyle _textStyle;
		private String _targetControlName;

		private MapEditBox _targetCtrl;

        // Drag Drop
        private DragStatus _dragStatus;
        private StaticElement _dragableElement;
        private UIElement _visualElement;
        StaticBlockAdorner _dragAdorner = null;

        private enum DragStatus
        {
            None = 0,
            Down = 1,
            Dragging = 2,
            Drop = 3
        }
		#endregion

		#region public methods
		/// <summary>
		/// c'tor
		/// </summary>
		public MapListBox()
		{
			this.InitializeComponent();
			_itemsColl = new ElementsCollection();
			PART_ListCtrl.DataContext = _itemsColl;
        }

        #endregion

        #region private properties

        public int SelectedIndex
        {
            get { return this.PART_ListCtrl.SelectedIndex; }
            set { SelectItem(value); }
        }

        public String TargetControlName
        {
            get { return _targetControlName; }
            set { _targetControlName = value; }
        }

        private MapEditBox TargetControl
        {
            get
            {
                // Resolved once and cached; the name is looked up in the parent Grid's name scope,
                // so this control must sit directly in a Grid that holds the named MapEditBox.
                if (_targetCtrl == null && !String.IsNullOrEmpty(_targetControlName))
                {
                    // This control is embedded into grid (MapBuilder has grid as root)
                    Grid g = this.Parent as Grid;
                    // found the name in grid
                    object ctrl = g.FindName(_targetControlName);
                    if (ctrl != null && ctrl is MapEditBox)
                    {
                        _targetCtrl = ctrl as MapEditBox;
                    }
                }
                return _targetCtrl;
            }
        }

        public List<StaticElement> SelectedElements
        {
            get 
            { 
				// returns the selected items as StaticElements
				List<StaticElement> selectedList = new List<StaticElement>();
				System.Collections.IList li = this.PART_ListCtrl.SelectedItems;
				// The cast throws if the list holds anything other than StaticElement, although
				// the collection is filled through IMapElement.
				foreach (StaticElement element in li)
				{
					selectedList.Add(element);
				}
				return selectedList; 
			}
        }

        TextStyle DefaultTextStyle
        {
            get
            {
                // Created lazily and shared: every element added by field name gets the same
                // TextStyle instance, 11pt Arial in black.
                if (_textStyle == null)
                {
                    FontInfo fi = new FontInfo("Arial", 11, FontInfo.Style.None, false);
                    _textStyle = new TextStyle(fi, System.Windows.Media.Colors.Black);
                }
                return _textStyle;
            }
        }

        #endregion

        #region content management [new]
        /// <summary>
        /// adds a static element to the list (new)
        /// </summary>
        /// <param name="element"></param>
        public void AddStaticElement(StaticElement element)
        {
            _itemsColl.AddStatic(element);
        }

        /// <summary>
        /// add static element to the list
        /// </summary>
        /// <param name="fieldname"></param>
        /// <param name="content"></param>
        /// <param name="newLine"></param>
		public void AddStaticElement(string fieldname, string content, bool newLine)
		{
            StaticElement st = new StaticElement();
			st.FieldName = fieldname;
            st.Data = content;
            st.TextStyle = DefaultTextStyle;
            _itemsColl.AddStatic(st);
		}

		/// <summary>
		/// update static element's content
		/// </summary>
		/// <param name="fieldName">id</param>
		/// <param name="content">content to be updated</param>
		public void UpdateStaticElement(string fieldName, string content)
		{
			IMapElement el = _itemsColl.Find(delegate(IMapElement elm)
			{
				// Only static elements are matched; if more than one has the same field name, only
				// the first found is updated, and an unknown name is silently ignored.
				return elm.ElementType == MapElementType.StaticElement && ((StaticElement)elm).FieldName == fieldName;
			});
			if (el != null)
			{
				((StaticElement)el).UpdateContent(content);
			}
		}
		#endregion
		
		/// <summary>
		/// Remove all elements
		/// </summary>
		public void ClearContent()
		{
			_itemsColl.ClearCollection();
		}
		#region public properties
		public ElementsCollection Elements
		{
			get
			{
				return _itemsColl;
			}
		}
		#endregion

		/// <summary>
		/// ListBox keyboard event handler UP/DOWN
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PART_ListCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Up/Down move a single selection and are marked handled, so the list's own arrow
			// handling never runs; Shift+arrow range extension is lost even though SelectionMode
			// is Extended.
			if (e.Key == Key.Down || e.Key == Key.Up)
			{
				switch (e.Key)
				{
					case Key.Down:
						SelectItem(PART_ListCtrl.SelectedIndex + 1);
						break;
					case Key.Up:
						SelectItem(PART_ListCtrl.SelectedIndex - 1);
						break;
				}
				e.Handled = true;
			}
		}

		private void SelectItem(object listitem)
		{
			var collectionView = CollectionViewSource.GetDefaultView(this.PART_ListCtrl.DataContext) as CollectionView;
			this.PART_ListCtrl.SelectedItem = listitem;
			if (collectionView != null)
				collectionView.MoveCurrentTo(listitem);
			this.PART_ListCtrl.Focus();
		}

		private void SelectItem(int index)
		{
			// Out-of-range indices are ignored: Up on the first item, Down on the last, or either
			// key on an empty list leaves the selection unchanged.
			if (index >= PART_ListCtrl.Items.Count || index < 0)
				return;
			var collectionView = CollectionViewSource.GetDefaultView(this.PART_ListCtrl.DataContext) as CollectionView;
			PART_ListCtrl.SelectedIndex = index;
			if (collectionView != null)
				collectionView.MoveCurrentTo(PART_ListCtrl.SelectedItem);
			PART_ListCtrl.ScrollIntoView(PART_ListCtrl.SelectedItem);
			this.PART_ListCtrl.Focus();
		}

		/// <summary>
		/// Start dragging
        /// 
        /// Listen to DragStarted event on the Thumb element
        /// Select the item on which the drag is being initiated.
        /// Gets the visual parent of thumb and then gets the control that has to 
        /// be dragged and then set the properties to indicate drag has started. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
		{
			object listItem = GetListItem(e.OriginalSource as UIElement);
			SelectItem(listItem);

			Thumb curThumb = sender as Thumb;
			if (curThumb == null)
				return;
		
			UIElement parent = VisualTreeHelper.GetParent(curThumb) as UIElement;
			if (parent != null)
			{
				// Child 0 of the item template's Grid is the Border holding the content, so the
				// adorner copies the item's visuals rather than the transparent Thumb above it.
				_visualElement = VisualTreeHelper.GetChild(parent, 0) as UIElement;
				if (_visualElement != null)
				{
					_dragableElement = listItem as StaticElement;
					_dragStatus = DragStatus.Down;
				}
			}
		}

		private object GetListItem(UIElement element)
		{
			// Walks up the visual tree from the hit element until an item container is found;
			// stops at this control so nothing outside the list is matched.
			while (element != null)
			{
				if(element == this)
					return null;//went up too far
				object item = 
					PART_ListCtrl.ItemContainerGenerator.ItemFromContainer(element);
				// ItemFromContainer returns UnsetValue for elements that are not item containers,
				// so the walk goes on to the parent.
				if(!ReferenceEquals(item, DependencyProperty.UnsetValue))
					return item;

				element = VisualTreeHelper.GetParent(element) as UIElement;
			}
			return null;
		}

		/// <summary>
		/// Drag to a new position
		/// 
		/// when the conditions are met (IsDragging), dragging is initialized
		/// When drag has been initialized, listen to DragDelta event 
		/// and then calculate new position of the adorner.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// Down only switches to Dragging once the offset exceeds the system drag distance, so
			// small jitters on a click never create an adorner.
			if (_dragStatus == DragStatus.Down)
			{
				if (this.IsDragging(e.HorizontalChange, e.VerticalChange))
				{
					DragStarted();
					// The first delta past the threshold only creates the adorner; positioning
					// starts with the next delta.
					return;
				}
			}
			else if (_dragStatus == DragStatus.Dragging)
			{
				// DragDelta reports the offset from where the drag began, not from the previous
				// event, so it is used as an absolute adorner position.
				DragMoved(new Point(e.HorizontalChange, e.VerticalChange));
			}
		}

		/// <summary>
		/// Drag completed.
		/// 
		/// Listen to the DragCompleted event, remove the Adorner and drop the 
		/// element into the target.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			// Runs before the drop so a leftover capture cannot keep routing mouse input to the
			// thumb; the drop itself reads the live mouse position, not the thumb's capture.
			Mouse.Capture(null);

			//Remove adorner if there is one
			if (_dragAdorner != null)
			{
				// The finally block clears the adorner reference even if removing it fails, so the
				// next drag starts without a stale adorner.
				try
				{
					AdornerLayer layer = AdornerLayer.GetAdornerLayer(PART_ListCtrl);
					layer.Remove(_dragAdorner);
				}
				finally
				{
					_dragAdorner = null;
				}
			}
			// The drop is attempted even when the drag never passed the Down threshold, so a plain
			// click that releases over the edit box still inserts a copy of the selected element.
			DropIntoTarget(new Point(e.HorizontalChange, e.VerticalChange));
			_dragStatus = DragStatus.None;
		}

		/// <summary>
		/// Confirm dragging or not
		/// 
		/// Checks whether the drag offset exceeds the minimum horizontal 
		/// or the minimum vertical drag distance.
		/// For practical purposes we haven't considered the left mouse button click or not.
		/// </summary>
		/// <param name="xOff"></param>
		/// <param name="yOff"></param>
		/// <returns></returns>
		private bool IsDragging(double xOff, double yOff)
		{
			if (Math.Abs(xOff) > SystemParameters.MinimumHorizontalDragDistance)
				return true;
			if (Math.Abs(yOff) > SystemParameters.MinimumVerticalDragDistance)
				return true;
			return false;
		}

		/// <summary>
		/// Initialize drag.
		/// 
		/// Create a new instance of the adorner, add it to the adorner layer 
		/// of PART_ListCtrl and change the drag status to Dragging. 
		/// </summary>
		private void DragStarted()
		{
			if (_visualElement != null)
			{
				//Add Adorner
				this._dragAdorner = new StaticBlockAdorner(_visualElement);
				AdornerLayer layer = AdornerLayer.GetAdornerLayer(PART_ListCtrl);
				layer.Add(_dragAdorner);
				_dragStatus = DragStatus.Dragging;
			}
		}

		/// <summary>
		/// Calculates the position of the adorner
		/// </summary>
		/// <param name="newPos">The new position</param>
		private void DragMoved(Point newPos)
		{
			if (_dragAdorner != null)
			{
				_dragAdorner.Position = newPos;
			}
		}

		/// <summary>
		/// Dropping a copy of the dragged element into the target control 
		/// at the current mouse position.
		/// </summary>
		/// <param name="dropPos"></param>
		private void DropIntoTarget(Point dropPos)
		{
			if (HitTargetPanel(dropPos) && TargetControl != null)
			{
				// Inserts a clone, so the list keeps its own instance and each drop adds a
				// separate element; dropping the same field twice yields two independent copies.
				StaticElement clone = (_dragableElement as ICloneable).Clone() as StaticElement;
				// The insert point is taken from the mouse relative to the edit box; dropPos holds
				// the thumb's offset from the drag start, which is in list coordinates and does
				// not match the edit box.
				TargetControl.InsertStaticElement(clone, Mouse.GetPosition(TargetControl));
			}
		}

		/// <summary>
		/// Non elegant hit testing - hit tests the target control at the 
		/// current mouse position.
		/// </summary>
		/// <param name="dropPos"></param>
		/// <returns></returns>
		private bool HitTargetPanel(Point dropPos)
		{
			if (TargetControl != null)
			{
				// Hit testing uses the mouse position in the target's own coordinates; any visual
				// hit inside the target counts as a drop, whatever child element it lands on.
				Point TargetPos = Mouse.GetPosition(TargetControl);
				HitTestResult result = VisualTreeHelper.HitTest(TargetControl, TargetPos);
				if (result != null)
				{
					return true;
				}
				return false;
			}
			return false;
		}

	} // class


    public static class MapPanelHelper
    {
        public static System.Windows.Point GetStaticPosition(StaticElement visual)
        {
            Vector v = VisualTreeHelper.GetOffset(visual);
            return new Point(v.X, v.Y);
        }
        public static System.Windows.Point GetStaticCenter(StaticElement visual)
        {
            Vector v = VisualTreeHelper.GetOffset(visual);
            // Center is the visual's offset within its parent plus half its rendered size, e.g.
            // offset (10,20) with size 40x10 gives (30,25).
            double newX = v.X + visual.ActualWidth / 2;
            double newY = v.Y + visual.ActualHeight / 2;
            return new Point(newX,newY);
        }

        /// <summary>
        /// get the horizontal or vertical distance;
        /// for nonaligned points the straight-line distance
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static double DISTANCE(Point pt1, Point pt2)
        {
            if (pt1.X == pt2.X)
            {
                return Math.Abs(pt1.Y - pt2.Y);
            }
            else if (pt1.Y == pt2.Y)
            {
                return Math.Abs(pt1.X - pt2.X);
            }
            double dy = Math.Abs(pt1.Y - pt2.Y), 
                   dx = Math.Abs(pt1.X - pt2.X);

            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
} // namespace
