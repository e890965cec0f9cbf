using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.AttachedProperties;
using Thickness = System.Windows.Thickness;

namespace DYMO.WPFCommon.Controls
{
  #region ObjectEditFrame

  public abstract class ObjectEditFrame<T> : ObjectEditFrameBase, IObjectEditFrame<T>
    where T : LabelObject
  {
    #region Private Static Fields

    //Minimum size for an object
    private const double MIN_OBJECT_SIZE = 2;

    //Location of the control template resource dictionary
    private const string Template_URL = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/ObjectEditFrameTemplate.xaml";

    #endregion

    #region private Fields

    private bool mousebuttonIsClicked = false;

    #endregion

    #region abstract methods

    //Returns a control that contains the formatting controls for this object
    public abstract Control GetFormattingControl();

    //Inits the formatting controls from the current label object
    public abstract void RefreshFormattingControl(Control content);

    #endregion

    #region DependencyPropeties

    #region AllowObjectManipulationProperty

    /// <summary>
    /// Identifies the <see cref="AllowObjectManipulationProperty" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty AllowObjectManipulationProperty =
        DependencyProperty.Register("AllowObjectManipulation", typeof(Boolean), typeof(ObjectEditFrame<T>));

    /// <summary>
    /// Gets or sets a Boolean value indicating if the Editor Frame allows manipulation
    /// </summary>
    public Boolean AllowObjectManipulation
    {
      get { return (Boolean)GetValue(AllowObjectManipulationProperty); }
      set { SetValue(AllowObjectManipulationProperty, value); }
    }

    #endregion

    #region LabelBoundsProperty

    /// <summary>
    /// Identifies the <see cref="LabelBoundsProperty" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty LabelBoundsProperty =
        DependencyProperty.Register("LabelBounds", typeof(Rect), typeof(ObjectEditFrame<T>),
            new FrameworkPropertyMetadata(Rect.Empty));

    /// <summary>
    /// use to bind to the LabelBounds property of the LabelEditFrame
    /// </summary>
    public Rect LabelBounds
    {
      get { return (Rect)GetValue(LabelBoundsProperty); }
      set { SetValue(LabelBoundsProperty, value); }
    }

    #endregion

    #endregion

    #region Template parts

    // ControlTemplate for the ObjectEditFrame control
    private static ControlTemplate _oefTemplate = null;


    protected Thumb _thumbTop, _thumbBottom, _thumbLeft, _thumbRight;
    private Thumb _topSize, _bottomSize, _leftSize, _rightSize;
    internal Thumb _topLeftSize, _topRightSize, _bottomLeftSize, _bottomRightSize;

    /// <summary>
    /// The rectangle that is used for row opening editing.
    /// </summary>
    protected Rectangle OpenTextEditorSpot;

    /// <summary>
    /// Gets or sets the target rectangle when to show whether an object can be accepted at the current
    /// drop position.
    /// </summary>
    /// <value>The target rectangle.</value>
    public Rectangle ActiveBoard { get; set; }
    public Thumb InnerActiveThumb { get; set; }

    protected Rectangle ShadowVisualContainer;

    protected Rectangle WatermarkTextRectangle;

    protected bool _setMinimumSize = false;

    //Label object displayed in and locates .
    private T _labelObject;
    public T LabelObject
    {
      get { return _labelObject; }
      set
      {
        _labelObject = value;
        UpdateDropProperties();
        UpdateAspectRatio();
      }
    }

    /// <summary>
    /// Gets or sets bounds of the label object.
    /// </summary>
    /// <value>The bounds of the label object.</value>
    private Rect _objectBounds;
    public Rect ObjectBounds
    {
      get { return _objectBounds; }
      set
      {
        _objectBounds = value;
        UpdateSizeAndLocation();
        UpdateMinimumSize();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is current.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is current; otherwise, <c>false</c>.
    /// </value>
    /// 
    private Boolean _isCurrent;
    public Boolean IsCurrent
    {
      get { return _isCurrent; }
      set
      {
        // The setter returns early when the value is unchanged, so frame-list indexing and border
        // updates run only on a real change.
        if (_isCurrent == value)
          return;
        _isCurrent = value;
        EditObjectFrameList frameList = GetFrameList();
        if (value)
        {
          // Without manipulation, "current" only shows the hover border. With manipulation, the
          // frame list tracks which object is current by its Name.
          if (AllowObjectManipulation == false)
          {
            ChangeActiveBD(true);
            ChangeInnerActiveBD(EditObjectFrameList.ActiveInnerBDValue);
          }
          else
          {
            if (frameList != null)
            {
              // InnerActiveThumb is read without a null check whenever ActiveBoard exists. Both
              // come from the same template.
              frameList.SetIndex(LabelObject.Name);
              if (ActiveBoard != null)
                InnerActiveThumb.Background = new SolidColorBrush(Colors.Transparent);
            }
          }
        }
        else if (frameList != null)
        {
          if (AllowObjectManipulation)
          {
            frameList.resetCurrentObjectsIndex(LabelObject.Name);
            if (ActiveBoard != null)
              InnerActiveThumb.Visibility = Visibility.Visible;
          }
          else
          {
            ChangeActiveBD(false);
            ChangeInnerActiveBD(EditObjectFrameList.DeactiveInnerBDValue);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is selected.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
    /// </value>
    /// 
    private Boolean _isSelected;
    public Boolean IsSelected
    {
      get { return _isSelected; }
      set
      {
        // The selection-changed event is raised only on a real change.
        if (_isSelected == value)
          return;
        _isSelected = value;
        UpdateHandles(value);
        RaiseEvent(new ObjectFrameIsSelectedChangedArgs(OnObjectFrameIsSelectedChangedEvent, this, LabelObject, _isSelected));
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is aspect ratio.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is aspect ratio; otherwise, <c>false</c>.
    /// </value>
    /// 
    public Boolean IsAspecRatio { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is horizon line.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is horizon line; otherwise, <c>false</c>.
    /// </value>
    /// 
    public Boolean IsHorizonLine { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is vertical line.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is vertical line; otherwise, <c>false</c>.
    /// </value>
    /// 
    public Boolean IsVerticalLine { get; set; }

    /// <summary>
    /// Gets or sets the index of z.
    /// </summary>
    /// <value>
    /// The index of z.
    /// </value>
    /// 
    private int _zIndex;
    public int zIndex
    {
      get
      {
        return _zIndex;
      }
      set
      {
        _zIndex = value;
        SetValue(Panel.ZIndexProperty, _zIndex);
      }
    }

    #endregion

    #region Caching Data Members

    // This cache stores the bounds of the control when a drag operation starts.
    // It is read in the DragCompleted methods when the operation is completed
    // and the ObjectFrameChanged event is raised.
    private Rect _startBounds = Rect.Empty;

    #endregion

    #region Constructors

    //Default constructor
    public ObjectEditFrame()
      : base()
    {
      // Load the ControlTemplate if we haven't already done so
      if (_oefTemplate == null)
        _oefTemplate = new ResourceDictionary()
        { Source = new Uri(Template_URL, UriKind.Absolute) }["ObjectEditThumbs"] as ControlTemplate;
      Template = _oefTemplate;
    }

    //Constructs an ObjectEditFrame for the given label object using the specified bounds 
    public ObjectEditFrame(T lblObj, Rect bounds)
      : this(lblObj, bounds, false)
    {
      // This constructor runs the three-argument one first, so both setters run twice. The
      // minimum-size flag is set only after ObjectBounds, so UpdateMinimumSize sees the default
      // false.
      LabelObject = lblObj;
      ObjectBounds = bounds;
    }

    //Constructs an ObjectEditFrame for the given label object using the specified bounds 
    public ObjectEditFrame(T lblObj, Rect bounds, Boolean setMinimumSize)
      : this()
    {
      LabelObject = lblObj;
      ObjectBounds = bounds;
      _setMinimumSize = setMinimumSize;
    }

    #endregion

    #region Overrides

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // The thumbs are looked up only when manipulation is allowed when the template is applied.
      // They stay null otherwise, and UpdateVisibility skips nulls.
      if (AllowObjectManipulation)
      {
        _thumbTop = Template.FindName("PART_Top", this) as Thumb;
        _thumbBottom = Template.FindName("PART_Bottom", this) as Thumb;
        _thumbLeft = Template.FindName("PART_Left", this) as Thumb;
        _thumbRight = Template.FindName("PART_Right", this) as Thumb;

        _topSize = Template.FindName("PART_TopSize", this) as Thumb;
        _bottomSize = Template.FindName("PART_BottomSize", this) as Thumb;
        _leftSize = Template.FindName("PART_LeftSize", this) as Thumb;
        _rightSize = Template.FindName("PART_RightSize", this) as Thumb;

        _topLeftSize = Template.FindName("PART_TopLeftSize", this) as Thumb;
        _topRightSize = Template.FindName("PART_TopRightSize", this) as Thumb;
        _bottomLeftSize = Template.FindName("PART_BottomLeftSize", this) as Thumb;
        _bottomRightSize = Template.FindName("PART_BottomRightSize", this) as Thumb;
        UpdateHandles(IsSelected || IsCurrent);
      }

      WatermarkTextRectangle = Template.FindName("Part_Watermark", this) as Rectangle;
      ShadowVisualContainer = Template.FindName("Part_ShadowVisual", this) as Rectangle;

      ActiveBoard = Template.FindName("ActiveBD", this) as Rectangle;
      InnerActiveThumb = Template.FindName("InnerActiveThumb", this) as Thumb;
      OpenTextEditorSpot = Template.FindName("OpenTextEditorSpot", this) as Rectangle;

      // ActiveBoard is dereferenced without a null check, so a zero-width object needs a template
      // that contains "ActiveBD". The negative side margins give the border something to hit.
      if (ObjectBounds.Width == 0)
      {
        this.ActiveBoard.Margin = new Thickness(-5, 0, -5, 0);
        ChangeMarginInnerActiveBD(false);
      }
      if (AllowObjectManipulation == true)
      {
        ChangeMarginInnerActiveBD(false);
      }
      // Removing the focus visual style (The grey line around the border)
      FocusVisualStyle = null;
      AddHandlers();
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      base.OnLostKeyboardFocus(e);
      if (GetFrameList() == null)
        return;
      // Moving focus to the overflow box leaves the frame's look as it is.
      if (e.NewFocus != null && e.NewFocus.GetType() == typeof(OverFlowMapEditBox))
        return; //oveflow box does not need repositioning
      // A focus loss to anything except a Rectangle, or to the navigation bar while the pointer is
      // off the label editor, resets this frame's handles. Otherwise a current frame takes focus
      // back so the thumbs keep getting keyboard input.
      if (e.NewFocus == null ||
          (e.NewFocus.GetType() != typeof(Rectangle) && e.NewFocus.GetType() != typeof(CanvasNavigationBar)) || // Not navigation bar or rectangle
          (e.NewFocus.GetType() == typeof(CanvasNavigationBar) && !LabelEditFrameMediator.Instance.LabelEditFrame.IsMouseOver)) // Navigation bar not mouse over
      {
        // Set all objectframe look on focus lost
        SetHandlesOnLostFocus();
      }
      else
      {
        // This object frame is current
        if (IsCurrent)
        {
          //object frame is current but does not have focus (because something else has focus which is not in the frame list
          //so we need to trick focus onto the object frame by calling focus
          // So that thumbs react on focus in from keyboard
          Focus();
        }
      }
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      Point position = e.GetPosition(this);
      // The base handler runs only when the pointer has left past the label's right edge. The
      // current state is still cleared on every leave, within a frame list.
      if (LabelBounds.Width < position.X) // Because routed event is unable to catch window edge and label boundary is limited
        base.OnMouseLeave(e);
      if (GetFrameList() == null)
        return;
      IsCurrent = false;
      if (AllowObjectManipulation == true)
      {
        UpdateHandles(IsSelected);
      }
      else
      {
        ChangeActiveBD(false);
      }
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      if (IsSelected)
        IsCurrent = true;
      // In non-manipulation mode, hover makes this frame current and reports its column name to
      // the label editor.
      if (LabelObject != null && AllowObjectManipulation == false)
      {
        LabelEditFrame frame = VisualTreeHelpers.FindVisualParent<LabelEditFrame>(this);
        if (frame != null)
          frame.SetCurrentDataColumnName(LabelObject.Name);
        IsCurrent = true;
      }
    }

    //Handle mouse down to select the Frame
    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
      base.OnPreviewMouseDown(e);
      this.IsCurrent = true;
      mousebuttonIsClicked = true;
      if (AllowObjectManipulation)
      {
        // Either Ctrl or Shift counts as the multi-select modifier. It toggles the selection. A
        // plain click selects only when the frame is not selected yet, so a drag on an already
        // selected group keeps the group.
        bool ctrlkeyPressed = (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0 ? false : true;
        if (ctrlkeyPressed)
        {
          if (IsSelected)
            this.IsSelected = false;
          else
            this.IsSelected = true;
          RunSelectionEvent(true);
        }
        else
        {
          if (!IsSelected)
          {
            this.IsSelected = true;
            RunSelectionEvent(false);
          }
        }
      }
    }

    #endregion

    #region Methods

    // 
    //Allow to update the content when DropProperties are updated
    //
    protected virtual void UpdateAspectRatio()
    {
      this.IsAspecRatio = false;
    }

    protected virtual void UpdateDropProperties()
    {
      this.SetValue(DragDropDataProperties<string>.AllowDropProperty, false);
    }

    public virtual void UpdateWatermark(bool ShowShadow = true)
    {
      if (WatermarkTextRectangle == null)
        return;
      // A clone is drawn so that clearing the overflow and outline flags for the shadow does not
      // change the real object.
      LabelObject labelObject = LabelObject.Clone() as LabelObject;
      if (labelObject is TextObject)
      {
        ((TextObject)labelObject).IsOverFlow = false;
        ((TextObject)labelObject).IsOutlined = false;
      }
      // The number 96 is passed as the DPI value for the shadow brush.
      ShadowVisualContainer.Fill = ObjectEditFrameHelper.GetVisualBrushByObject(labelObject, ObjectBounds, 96, this.FlowDirection);
      UpdateWatermarkVisibility(false);
    }

    public virtual void SetMappings(DataMappingListCollection currentMappings) { }

    public virtual void CleanUpFormattingControl(Control control) { }

    //Handle single clicks inside the object frame .
    //Inside object frame, there can be some observable shadow forms 
    //so we need to create a listener for single click event
    //point parameter indicates where the dialog should be displayed 
    public virtual void HandleFrameClick(Point clickpoint)
    {
      Point frameTopLeft = this.TranslatePoint(new Point(0, 0), System.Windows.Application.Current.MainWindow);

      //Calculate the editing spot
      double targetWidth = ObjectBounds.Width * LabelEditFrameMediator.Instance.CurrentZoom;

      // The click X is clamped at 0, scaled by the zoom and limited to the zoomed width, so the
      // bar stays above the frame. With zoom 2, width 50 and a click at 80, the offset is 100.
      double xPos = Math.Max(0, clickpoint.X) * LabelEditFrameMediator.Instance.CurrentZoom;
      Point TargetSpot = new Point(frameTopLeft.X + ((xPos >= targetWidth) ? targetWidth : xPos), frameTopLeft.Y);

      if (!(double.IsNaN(TargetSpot.X) || double.IsNaN(TargetSpot.Y)))
      {
        // A NaN point, or the exact origin, opens nothing. The origin also results when the frame
        // cannot be translated to the main window.
        if (!(TargetSpot.X == 0 && TargetSpot.Y == 0))
        {
          LabelEditFrameMediator.Instance.OpenFormattingBarWindow((IObjectEditFrame<LabelObject>)this, TargetSpot);
          SetFocus();
        }
      }
    }

    public virtual void OnObjectAdd(bool openEditor = false)
    {
      LabelEditFrame labelEditFrame = LabelEditFrameMediator.Instance.LabelEditFrame;
      Point targetSpot = labelEditFrame.TranslatePoint(new Point(0, 0), System.Windows.Application.Current.MainWindow);

      double x = this.ObjectBounds.X, y = this.ObjectBounds.Y;

      CanvasNavigationBar navigationBar = VisualTreeHelpers.FindVisualParent<CanvasNavigationBar>(labelEditFrame);
      if (navigationBar != null)
      {
        // Object bounds are in unzoomed label units, so they are scaled by the navigation bar's
        // zoom before being added to the frame's screen origin.
        x = this.ObjectBounds.X * navigationBar.CurrentZoom;
        y = this.ObjectBounds.Y * navigationBar.CurrentZoom;
      }

      Point formatTarget = new Point(targetSpot.X + x, targetSpot.Y + y);
      LabelEditFrameMediator.Instance.OpenFormattingBarWindow((IObjectEditFrame<LabelObject>)this, formatTarget);
      //focus the object:
      if (!this.IsFocused)
        SetFocus();
    }

    public virtual void ClearTextEditor() { }

    //Changes the location of the control without undo/redo information
    public void Relocate(Rect newRect)
    {
      ObjectBounds = newRect;
      // No start snapshot exists, so the change rect is all zeros and only the new bounds are
      // reported.
      RaiseEvent(new ObjectEditEventArgs(ObjectFrameChangedEvent, this, ObjectBounds, new Rect(0, 0, 0, 0)));
    }

    public void RunSelectionEvent(bool ismultiSelection)
    {
      RaiseEvent(new ObjectSelectionChangedEventArgs(OnObjectFrameSelectionChangedEvent, this, ismultiSelection));
      RaiseEvent(new ObjectManipulateEventArgs(OnObjectManipulateEvent, this, ObjectBounds, false, ObjectBounds, false));
      // This throws when the frame is not inside an EditObjectFrameList.
      GetFrameList().ClearGuidelines();
    }

    /// <summary>
    /// Shows or hides the watermark rectangle
    /// </summary>
    public void UpdateWatermarkVisibility(Boolean SetVisible)
    {
      if (SetVisible == true && LabelObject is TextObject &&
          WatermarkTextRectangle != null)
      {
        // An empty text object hides the shadow while the watermark shows.
        if (String.IsNullOrEmpty(LabelObject.TextData.Text))
        {
          ChangeShadowVisual(false);
        }
      }
      if (WatermarkTextRectangle != null)
      {
        WatermarkTextRectangle.Visibility = SetVisible ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    //
    //use to set the Label object
    //
    public virtual void SetLabelObject(LabelObject lblObj)
    {
      if (lblObj is T)
        LabelObject = (T)lblObj;
    }

    //
    //use to set Bindings
    //
    public void SetBoundsBinding(System.Windows.Data.Binding binding)
    {
      SetBinding(ObjectEditFrame<T>.LabelBoundsProperty, binding);
    }

    public void SetManipulationBinding(Binding binding)
    {
      SetBinding(AllowObjectManipulationProperty, binding);
    }

    //
    //Set focus to the object frame
    //
    public void SetFocus()
    {
      if (!this.IsFocused)
        Focus();
    }

    public virtual void BringIntoView(FrameworkElement zoomTarget)
    {
      Point targetLocation = this.TranslatePoint(new Point(0, 0), zoomTarget);
      // A 20-unit margin is added on every side, so the frame is not brought to the very edge of
      // the view.
      Rect bounds = new Rect(targetLocation.X - 20, targetLocation.Y - 20, ActualWidth + 40, ActualHeight + 40);
      base.BringIntoView(bounds);
    }

    //
    //Get the parent EditObjectList
    //
    private EditObjectFrameList GetFrameList()
    {
      return VisualTreeHelpers.FindVisualParent<EditObjectFrameList>(this);
    }

    //
    //Update the position of the object frame according to the object bounds you defined
    //
    protected virtual void UpdateSizeAndLocation()
    {
      Width = ObjectBounds.Width;
      Height = ObjectBounds.Height;
      Canvas.SetTop(this, ObjectBounds.Y);
      Canvas.SetLeft(this, ObjectBounds.X);
    }

    //
    //Add handlers
    //
    private void AddHandlers()
    {
      AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(OEF_DragStarted));
      AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(OEF_DragDelta));
      AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OEF_DragCompleted));
      if (InnerActiveThumb != null)
        InnerActiveThumb.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(InnerActiveThumb_PreviewMouseLeftButtonUp);
      if (AllowObjectManipulation)
        UpdateWatermark(true);
    }

    //
    //Change the visibility of Handle
    //
    public void UpdateHandles(bool isVisible)
    {
      if (AllowObjectManipulation == true)
      {
        UpdateMovementHandleVisibility(isVisible);
        UpdateResizeHandleVisibility(isVisible);
      }
    }

    //
    //Do not change the visibility if handle doesn't need to move...
    //
    private bool IsMovementThumb(Thumb thumb)
    {
      if (thumb == null)
        return false;

      return thumb == _thumbTop ||
             thumb == _thumbRight ||
             thumb == _thumbBottom ||
             thumb == _thumbLeft ||
             thumb == InnerActiveThumb;
    }

    //
    // Update visibility of movement handle
    //
    private void UpdateMovementHandleVisibility(bool isVisible)
    {
      UpdateVisibility(_thumbTop, isVisible);
      UpdateVisibility(_thumbBottom, isVisible);
      UpdateVisibility(_thumbLeft, isVisible);
      UpdateVisibility(_thumbRight, isVisible);
    }

    //
    // Update visibility of resize handle according to the Object's type
    // 
    private void UpdateResizeHandleVisibility(bool isVisible)
    {
      if (IsHorizonLine)
      {
        UpdateVisibility(_leftSize, isVisible);
        UpdateVisibility(_rightSize, isVisible);
        UpdateVisibility(_topSize, false);
        UpdateVisibility(_bottomSize, false);
        SetVisibleforLineObject();
      }
      else if (IsVerticalLine)
      {
        UpdateVisibility(_topSize, isVisible);
        UpdateVisibility(_bottomSize, isVisible);
        UpdateVisibility(_leftSize, false);
        UpdateVisibility(_rightSize, false);
        SetVisibleforLineObject();
      }
      else
      {
        UpdateVisibility(_topSize, isVisible);
        UpdateVisibility(_bottomSize, isVisible);
        UpdateVisibility(_leftSize, isVisible);
        UpdateVisibility(_rightSize, isVisible);

        UpdateVisibility(_topLeftSize, isVisible);
        UpdateVisibility(_topRightSize, isVisible);
        UpdateVisibility(_bottomLeftSize, isVisible);
        UpdateVisibility(_bottomRightSize, isVisible);
      }
    }

    //
    //Update Visibility for Line objects
    //
    private void SetVisibleforLineObject()
    {
      UpdateVisibility(_topLeftSize, false);
      UpdateVisibility(_topRightSize, false);
      UpdateVisibility(_bottomLeftSize, false);
      UpdateVisibility(_bottomRightSize, false);
    }

    //
    //Change visibility by input bool value isVisible
    //
    private void UpdateVisibility(UIElement element, bool isVisible)
    {
      if (element != null)
        element.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
    }

    //
    //Change the activeBD in InnerLayer Canvas
    //
    public void ChangeInnerActiveBD(double opacityValue)
    {
      // Frames built with the minimum-size flag never change the border opacity. ChangeActiveBD
      // has the same rule.
      if (this._setMinimumSize == true)
        return;
      // Applying the template fills in InnerActiveThumb if it has not been read yet.
      if (InnerActiveThumb == null)
        this.ApplyTemplate();

      InnerActiveThumb.Opacity = opacityValue;
    }

    private void ChangeMarginInnerActiveBD(bool setToZero)
    {
      if (setToZero)
      {
        InnerActiveThumb.Margin = new Thickness(0);
      }
      else
        InnerActiveThumb.Margin = new Thickness(-5, 0, -5, 0);
    }

    //
    //Change visibility of activeBD in the ActiveNear layer
    //
    public void ChangeActiveBD(Boolean isVisible)
    {
      if (ActiveBoard != null && this._setMinimumSize == false)
        ActiveBoard.Visibility = (isVisible == true && AllowObjectManipulation == false) ? Visibility.Visible : Visibility.Collapsed;
    }

    public void ChangeShadowVisual(bool isVisible)
    {
      if (ShadowVisualContainer != null)
        ShadowVisualContainer.Visibility = (isVisible) ? Visibility.Visible : Visibility.Collapsed;
    }

    //
    //calculate the new bound of objectframe and return it
    //
    private Rect GetNewObjectLocation(double deltaX, double deltaY, ref ObjectHorizonMovingDirection Horizonmovingdirection, ref ObjectVerticalMovingDirection Verticalmovingdirection)
    {
      // By default, the object doesn't move
      Rect newLocation = Rect.Empty;

      // Calculate the location based on the previous location, plus the delta
      double oldLeft = double.IsNaN(Canvas.GetLeft(this)) ? 0 : Canvas.GetLeft(this);
      double oldTop = double.IsNaN(Canvas.GetTop(this)) ? 0 : Canvas.GetTop(this);
      double newLeft = oldLeft + deltaX;
      double newTop = oldTop + deltaY;

      // Calculate the moving direction of the object
      if (deltaX != 0)
      {
        if (deltaX > 0)
          Horizonmovingdirection = ObjectHorizonMovingDirection.Right;
        else
          Horizonmovingdirection = ObjectHorizonMovingDirection.Left;
      }
      if (deltaY != 0)
      {
        if (deltaY < 0)
          Verticalmovingdirection = ObjectVerticalMovingDirection.Top;
        else
          Verticalmovingdirection = ObjectVerticalMovingDirection.Bottom;
      }

      // Check the newLeft and newRight to see if they are outside of the label bounds's
      //  - If they are, then lock it to the label bounds's edge
      double left = newLeft;
      double top = newTop;

      // The new position is clamped so the whole object stays inside LabelBounds. If the object is
      // wider than the label, the right-edge check wins. The direction outputs change only on a
      // non-zero delta.
      if (left <= LabelBounds.Left) left = LabelBounds.Left;
      if (top <= LabelBounds.Top) top = LabelBounds.Top;
      if (left + ObjectBounds.Width > LabelBounds.Right) left = LabelBounds.Right - ObjectBounds.Width;
      if (top + ObjectBounds.Height > LabelBounds.Bottom) top = LabelBounds.Bottom - ObjectBounds.Height;

      newLocation = new Rect(left, top, ObjectBounds.Width, ObjectBounds.Height);
      return newLocation;
    }

    //
    //Calculate the aspect ratio by using the handles' names
    //
    private Point GetPointfromAspectratioHanlder(String handlerName, Point p)
    {
      double deltaX = 0, deltaY = 0;
      // Any handle that is not a corner returns (0,0). The corner thumbs must have been resolved
      // from the template, or reading .Name throws.
      if (handlerName == _topLeftSize.Name || handlerName == _bottomRightSize.Name ||
          handlerName == _bottomLeftSize.Name || handlerName == _topRightSize.Name)
      {
        deltaX = deltaY = 0;
        // Corner handles turn the drag into one equal step on both axes, so width and height
        // change by the same amount. If both signs agree, the smaller magnitude wins: (-4,-6)
        // gives -4 and (3,7) gives 3. If the signs differ, the component that matches the corner's
        // diagonal is used.
        if (p.X != 0 && p.Y != 0)
        {
          if (p.X < 0 && p.Y < 0)
            deltaX = Math.Max(p.X, p.Y);
          else if (p.X > 0 && p.Y > 0)
            deltaX = Math.Min(p.X, p.Y);
          else if (p.X > p.Y)
            deltaX = Math.Min(p.X, -p.Y);
          else if (p.X < p.Y)
            deltaX = Math.Max(p.X, -p.Y);
        }
        else
        {
          // On a pure vertical drag the motion is moved to the X axis with its sign flipped. On a
          // pure horizontal drag deltaX takes the X motion. Only deltaX is set here, and the
          // corner mapping below then sets deltaY.
          if (p.X == 0)
            deltaX = -p.Y;
          if (p.Y == 0)
            deltaX = p.X;
        }
        //turn toward the different directions...
        if (handlerName == _topLeftSize.Name || handlerName == _bottomRightSize.Name)
          deltaY = deltaX;
        else if (handlerName == _bottomLeftSize.Name || handlerName == _topRightSize.Name)
          deltaY = -deltaX;
      }
      return new Point(deltaX, deltaY);
    }

    //
    // Resize the object
    //
    private Rect ResizeObject(String sender, Rect currentbounds, DragDeltaEventArgs e, ref ObjectHorizonMovingDirection hDirection, ref ObjectVerticalMovingDirection vDirection, bool AspectRatio)
    {
      hDirection = ObjectHorizonMovingDirection.None;
      vDirection = ObjectVerticalMovingDirection.None;
      double deltaX = e.HorizontalChange;
      double deltaY = e.VerticalChange;

      bool changeDelta = false;
      // Handles are matched by name, so the thumbs in the template must have distinct names.
      // Corner handles set both directions. Lines ignore the aspect ratio and lock the axis they
      // cannot resize on.
      if (AspectRatio == true && IsHorizonLine == false && IsVerticalLine == false)
      {
        if (sender == _leftSize.Name || sender == _topLeftSize.Name || sender == _bottomLeftSize.Name)
          hDirection = ObjectHorizonMovingDirection.Left;
        if (sender == _topSize.Name || sender == _topLeftSize.Name || sender == _topRightSize.Name)
          vDirection = ObjectVerticalMovingDirection.Top;
        if (sender == _rightSize.Name || sender == _topRightSize.Name || sender == _bottomRightSize.Name)
          hDirection = ObjectHorizonMovingDirection.Right;
        if (sender == _bottomSize.Name || sender == _bottomLeftSize.Name || sender == _bottomRightSize.Name)
          vDirection = ObjectVerticalMovingDirection.Bottom;

        if (sender == _topLeftSize.Name || sender == _bottomRightSize.Name ||
           sender == _bottomLeftSize.Name || sender == _topRightSize.Name)
        {
          Point p = GetPointfromAspectratioHanlder(sender, new Point(e.HorizontalChange, e.VerticalChange));
          deltaX = p.X;
          deltaY = p.Y;
          changeDelta = true;
        }
      }
      else
      {
        if (sender == _leftSize.Name || sender == _topLeftSize.Name || sender == _bottomLeftSize.Name)
          hDirection = ObjectHorizonMovingDirection.Left;
        if (sender == _topSize.Name || sender == _topLeftSize.Name || sender == _topRightSize.Name)
          vDirection = ObjectVerticalMovingDirection.Top;
        if (sender == _rightSize.Name || sender == _bottomRightSize.Name || sender == _topRightSize.Name)
          hDirection = ObjectHorizonMovingDirection.Right;
        if (sender == _bottomSize.Name || sender == _bottomRightSize.Name || sender == _bottomLeftSize.Name)
          vDirection = ObjectVerticalMovingDirection.Bottom;
        // A horizontal line cannot change height, and a vertical line cannot change width.
        if (IsHorizonLine == true)
        {
          vDirection = ObjectVerticalMovingDirection.None;
          deltaY = 0;
        }
        if (IsVerticalLine == true)
        {
          hDirection = ObjectHorizonMovingDirection.None;
          deltaX = 0;
        }
      }

      // Clamping to LabelBounds and to MIN_OBJECT_SIZE happens in the helper. changeDelta tells it
      // the deltas were already made equal for the aspect ratio.
      return ObjectEditFrameHelper.CheckLeftResize(deltaX, deltaY, currentbounds, LabelBounds, MIN_OBJECT_SIZE, hDirection, vDirection, changeDelta);
    }

    //
    //Multi items resize...
    //
    private Rect ResizeMultiItems_Drag(object sender, DragDeltaEventArgs e, Rect newBound)
    {
      // Grouped resizing runs only from the frame under the mouse (IsCurrent). The other frames
      // are excluded with IsCurrent == false, so their forwarded Resize calls return Rect.Empty
      // here and do not recurse.
      Rect changebounds = Rect.Empty;
      if (IsCurrent == false)
        return changebounds;
      int groupID = LabelObject.GroupID;
      List<IObjectEditFrame<LabelObject>> filteredList = new List<IObjectEditFrame<LabelObject>>();
      EditObjectFrameList editObjframeList = GetFrameList();
      if (editObjframeList != null)
      {
        // Count the number of objectEditFrame in LabelEditFrame
        int allselected = editObjframeList.ObjectEditFramList.Where(o => o.IsSelected == true && o.LabelObject.Name != LabelObject.Name && o.IsCurrent == false).Count();
        int groupid = editObjframeList.ObjectEditFramList.Where(o => o.LabelObject.GroupID == groupID && o.LabelObject.Name != LabelObject.Name && o.IsCurrent == false).Count();
        // Group membership comes before multi-selection. GroupID -1 means no group. An empty list
        // leaves changebounds as Rect.Empty.
        if (groupID != -1 && groupid > 0)
          filteredList = editObjframeList.ObjectEditFramList.Where(o => o.LabelObject.GroupID == groupID && o.LabelObject.Name != LabelObject.Name && o.IsCurrent == false).ToList();
        else if (allselected > 0)
          filteredList = editObjframeList.ObjectEditFramList.Where(o => o.IsSelected == true && o.LabelObject.Name != LabelObject.Name && o.IsCurrent == false).ToList();
        double rangeLeft = ObjectBounds.Left;
        double rangeRight = ObjectBounds.Right;
        double rangeTop = ObjectBounds.Top;
        double rangeBottom = ObjectBounds.Bottom;
        if (filteredList.Count > 0)
        {
          ObjectVerticalMovingDirection resizeV = ObjectVerticalMovingDirection.None;
          ObjectHorizonMovingDirection resizeH = ObjectHorizonMovingDirection.None;

          // If any member keeps its aspect ratio, the whole group resizes with the aspect ratio.
          bool isaspectratio = filteredList.Where(o => o.IsAspecRatio == true).Count() > 0 || IsAspecRatio == true;
          double left = filteredList.OrderBy(o => o.ObjectBounds.Left).FirstOrDefault().ObjectBounds.Left;
          rangeLeft = Math.Min(rangeLeft, left);
          double right = filteredList.OrderByDescending(o => o.ObjectBounds.Right).FirstOrDefault().ObjectBounds.Right;
          rangeRight = Math.Max(rangeRight, right);
          double top = filteredList.OrderBy(o => o.ObjectBounds.Top).FirstOrDefault().ObjectBounds.Top;
          rangeTop = Math.Min(rangeTop, top);
          double bottom = filteredList.OrderByDescending(o => o.ObjectBounds.Bottom).FirstOrDefault().ObjectBounds.Bottom;
          rangeBottom = Math.Max(rangeBottom, bottom);

          // The resize is worked out on the union of this frame and the peer frames, so the
          // label-bounds and minimum-size limits apply to the whole group.
          Rect newRangeRect = new Rect(new Point(rangeLeft, rangeTop), new Point(rangeRight, rangeBottom));
          changebounds = ResizeObject(((Thumb)sender).Name, newRangeRect, e, ref resizeH, ref resizeV, isaspectratio); //Use the differences and calculate the available area
          if (isaspectratio == true)
          {
            if (sender == _topLeftSize || sender == _bottomRightSize || sender == _bottomLeftSize || sender == _topRightSize)
            {
              double horzChange = 0, verChange = 0;
              Point p = GetPointfromAspectratioHanlder(((Thumb)sender).Name, new Point(e.HorizontalChange, e.VerticalChange));
              horzChange = p.X;
              verChange = p.Y;
              // The peer frames get the same aspect-corrected delta that this frame used, so they
              // all change size in step.
              e = new DragDeltaEventArgs(horzChange, verChange);
            }
          }

          // The delta is forwarded to the peer frames only if the union could actually change. If
          // it was clamped to a no-op, the peers are left alone.
          if (newRangeRect.X != changebounds.X || newRangeRect.Width != changebounds.Width || newRangeRect.Y != changebounds.Y || newRangeRect.Height != changebounds.Height)
          {
            foreach (IObjectEditFrame<LabelObject> frame in filteredList)
            {
              frame.ChangeShadowVisual(true);
              if (sender != null && sender is Thumb)
                frame.Resize(sender as Thumb, e);
            }
          }
        }
      }
      return changebounds;
    }

    //
    // Set the Object frame on lost focus
    //
    private void SetHandlesOnLostFocus()
    {
      LabelEditFrame frame = VisualTreeHelpers.FindVisualParent<LabelEditFrame>(this);
      if (frame != null)
      {
        IsCurrent = false;
      }
      UpdateHandles(IsSelected);
      ChangeInnerActiveBD(EditObjectFrameList.DeactiveInnerBDValue);
      ChangeActiveBD(false);
    }

    public void Resize(Thumb thumb, DragDeltaEventArgs e)
    {
      // Thumbs are matched by Name because the thumb passed in belongs to another frame's
      // template. This frame's resize handles must be non-null.
      if (thumb.Name == _leftSize.Name)
        Resize_DragDelta(_leftSize, e);
      else if (thumb.Name == _rightSize.Name)
        Resize_DragDelta(_rightSize, e);
      else if (thumb.Name == _topSize.Name)
        Resize_DragDelta(_topSize, e);
      else if (thumb.Name == _bottomSize.Name)
        Resize_DragDelta(_bottomSize, e);
      else if (thumb.Name == _topLeftSize.Name)
        Resize_DragDelta(_topLeftSize, e);
      else if (thumb.Name == _topRightSize.Name)
        Resize_DragDelta(_topRightSize, e);
      else if (thumb.Name == _bottomRightSize.Name)
        Resize_DragDelta(_bottomRightSize, e);
      else if (thumb.Name == _bottomLeftSize.Name)
        Resize_DragDelta(_bottomLeftSize, e);
    }

    //
    //Set the minimum size of the object...Minimum size depends on the TextFont's height, because it need to show texts
    //
    private void UpdateMinimumSize()
    {
      // The wide right margin is applied only for minimum-size frames of width 5 or less. It
      // stretches the borders across the label width so a narrow object can still be hit.
      if (!_setMinimumSize || ObjectBounds.Width > 5)
      {
        ChangeMarginBD(false);
      }
      else
      {
        ChangeMarginBD(true);
      }
    }

    internal void ChangeMarginBD(bool setValue)
    {
      if (setValue == true)
      {
        if (this.ActiveBoard != null)
          this.ActiveBoard.Margin = new Thickness(0, 0, -LabelBounds.Width, 0);
        if (this.InnerActiveThumb != null)
          this.InnerActiveThumb.Margin = new Thickness(0, 0, -LabelBounds.Width, 0);
      }
      else
      {
        if (this.ActiveBoard != null)
          this.ActiveBoard.Margin = new Thickness(0);
        if (this.InnerActiveThumb != null)
          this.InnerActiveThumb.Margin = new Thickness(0);
      }
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Handle the DragStarted event on the Thumb's by setting up some variables
    /// </summary>
    ///       

    private void OEF_DragStarted(object sender, DragStartedEventArgs e)
    {
      if (AllowObjectManipulation == false)
        return;
      ClearTextEditor();
      ChangeMarginInnerActiveBD(true);
      ChangeShadowVisual(true);
      // Any thumb that is not a movement thumb, including InnerActiveThumb, is treated as a
      // resize; InnerActiveThumb counts as a movement thumb here. Both Thumb events bubble to this
      // frame through AddHandler, so e.OriginalSource says which thumb was used.
      if (IsMovementThumb(e.OriginalSource as Thumb))
        Move_DragStarted(e.OriginalSource, e);
      else
        Resize_DragStarted(e.OriginalSource, e);
    }

    private bool isDragStarted = false;
    /// <summary>
    /// Handle the DragDelta event on the Thumb's by updating the size and position
    /// </summary>
    private void OEF_DragDelta(object sender, DragDeltaEventArgs e)
    {
      // isDragStarted makes the formatting bar close and the text editor clear once per drag, on
      // the first delta rather than on DragStarted. It is reset in DragCompleted.
      if (AllowObjectManipulation == false)
        return;
      if (isDragStarted == false)
      {
        LabelEditFrameMediator.Instance.CloseFormattingBarWindow(false);
        ClearTextEditor();
        isDragStarted = true;
      }
      if (IsMovementThumb(e.OriginalSource as Thumb))
        Move_DragDelta(e.OriginalSource, e, true);
      else
        Resize_DragDelta(e.OriginalSource, e);
    }

    /// <summary>
    /// Handle the DragCompleted event on the Thumb's by checking for standard movement and 
    /// raising the ObjectFrameChanged event for undo/redo
    /// </summary>
    private void OEF_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      if (AllowObjectManipulation == false)
        return;
      if (IsMovementThumb(e.OriginalSource as Thumb))
        Move_DragCompleted(e.OriginalSource, e);
      else
        Resize_DragCompleted(e.OriginalSource, e);
      ChangeMarginInnerActiveBD(false);
      isDragStarted = false;
    }

    private void Move_DragStarted(object sender, DragStartedEventArgs e)
    {
      bool ctrlkeyPressed = (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0 ? false : true;
      // The snapshot taken here is what DragCompleted compares against to build the undo delta.
      _startBounds = new Rect(ObjectBounds.X, ObjectBounds.Y, ObjectBounds.Width, ObjectBounds.Height);
      UpdateResizeHandleVisibility(false);
      ChangeInnerActiveBD(EditObjectFrameList.ActiveInnerBDValue);
      UpdateWatermark(true);
      RaiseEvent(new ObjectManipulateEventArgs(OnObjectManipulateEvent, this, ObjectBounds, false, Rect.Empty, true));
      // With Ctrl or Shift held, the event is left unhandled so it keeps bubbling for
      // multi-selection handling.
      if (ctrlkeyPressed)
      {
        e.Handled = false;
      }
      else
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// Moving
    /// </summary>
    public void Move_DragDelta(object sender, DragDeltaEventArgs e, bool raiseEvents)
    {
      EditObjectFrameList frameList = GetFrameList();
      if (frameList == null)
        return;
      IEnumerable<IObjectEditFrame<LabelObject>> SelectedLabelObjects = frameList.ObjectEditFramList.Where(o => o.IsSelected);
      // If nothing is selected, this frame selects itself so the drag moves at least this frame.
      // The Min/Max calls below would throw on an empty sequence.
      if (SelectedLabelObjects.Count() <= 0)
      {
        IsSelected = true;
        SelectedLabelObjects = frameList.ObjectEditFramList.Where(o => o.IsSelected || o.IsCurrent);
      }
      double horzChange = e.HorizontalChange;
      double verChange = e.VerticalChange;
      double lowestLeft = SelectedLabelObjects.Cast<IObjectEditFrame<LabelObject>>().Select(frame => frame.ObjectBounds.Left).Min();
      double lowestTop = SelectedLabelObjects.Cast<IObjectEditFrame<LabelObject>>().Select(frame => frame.ObjectBounds.Top).Min();
      double highestRight = SelectedLabelObjects.Cast<IObjectEditFrame<LabelObject>>().Select(frame => frame.ObjectBounds.Right).Max();
      double highestBottom = SelectedLabelObjects.Cast<IObjectEditFrame<LabelObject>>().Select(frame => frame.ObjectBounds.Bottom).Max();

      double tempLeft, tempRight, tempTop, tempBottom;
      #region calculate left&right
      // The shift is clamped against the union of all selected frames, not just this one, so the
      // group stops as one block when any member reaches a label edge. With lowestLeft 3,
      // LabelBounds.Left 0 and a delta of -5, the shift becomes -3.
      if (e.HorizontalChange < 0)
      {
        tempLeft = lowestLeft + e.HorizontalChange;
        horzChange = (tempLeft <= LabelBounds.Left) ? LabelBounds.Left - lowestLeft : e.HorizontalChange;
      }
      else
      {
        tempRight = highestRight + e.HorizontalChange;
        horzChange = (tempRight >= LabelBounds.Right) ? LabelBounds.Right - highestRight : e.HorizontalChange;
      };
      #endregion
      #region calculate top&bottom
      if (e.VerticalChange < 0)
      {
        tempTop = lowestTop + e.VerticalChange;
        verChange = (tempTop <= LabelBounds.Top) ? LabelBounds.Top - lowestTop : e.VerticalChange;
      }
      else
      {
        tempBottom = highestBottom + e.VerticalChange;
        verChange = (tempBottom >= LabelBounds.Bottom) ? LabelBounds.Bottom - highestBottom : e.VerticalChange;
      };
      #endregion

      // Every frame gets the same clamped shift, so the group keeps its relative spacing.
      foreach (IObjectEditFrame<LabelObject> frame in SelectedLabelObjects)
      {
        frame.ObjectBounds = new Rect(frame.ObjectBounds.Left + horzChange, frame.ObjectBounds.Top + verChange, frame.ObjectBounds.Width, frame.ObjectBounds.Height);
      }
      if (raiseEvents)
      {
        // The union rect is sent only when several frames move. For a single frame it is
        // Rect.Empty.
        Rect multiItemBound = SelectedLabelObjects.Count() > 1 ? new Rect(new Point(lowestLeft, lowestTop), new Point(highestRight, highestBottom)) : Rect.Empty;
        RaiseEvent(new ObjectManipulateEventArgs(OnObjectManipulateEvent, this, ObjectBounds, false, multiItemBound, false));
      }
      e.Handled = true;
    }

    private void Move_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      Rect changebounds = Rect.Empty;
      // An unchanged position raises no ObjectFrameChanged event, so a click on a move thumb adds
      // no undo entry; only the guidelines are cleared.
      if (_startBounds != Rect.Empty && !_startBounds.Equals(ObjectBounds))
      {
        // The change rect holds the offset from the drag start in X/Y and the size at the start.
        // Moving from (10,20) to (15,18) gives (5,-2,w,h).
        changebounds = new Rect(ObjectBounds.X - _startBounds.X, ObjectBounds.Y - _startBounds.Y, _startBounds.Width, _startBounds.Height);
        RaiseEvent(new ObjectManipulateEventArgs(OnObjectManipulateEvent, (IObjectEditFrame<LabelObject>)this, Rect.Empty, new Point(0, 0)) { IsResize = false });
        RaiseEvent(new ObjectEditEventArgs(ObjectFrameChangedEvent, this, ObjectBounds, changebounds));
      }
      else
      {
        EditObjectFrameList frameList = VisualTreeHelpers.FindVisualParent<EditObjectFrameList>(this);
        if (frameList != null)
          frameList.ClearGuidelines();
      }
      UpdateResizeHandleVisibility(IsSelected);
      ChangeInnerActiveBD(EditObjectFrameList.DeactiveInnerBDValue);
      ChangeShadowVisual(false);
      _startBounds = Rect.Empty;
    }

    private void Resize_DragStarted(object sender, DragStartedEventArgs e)
    {
      ClearTextEditor();
      bool ctrlkeyPressed = (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0 ? false : true;
      _startBounds = new Rect(ObjectBounds.X, ObjectBounds.Y, ObjectBounds.Width, ObjectBounds.Height);
      ChangeInnerActiveBD(EditObjectFrameList.ActiveInnerBDValue);
      ChangeShadowVisual(true);

      if (ctrlkeyPressed)
      {
        IsSelected = true;
        e.Handled = false;
      }
      else
      {
        e.Handled = true;
      }
      RaiseEvent(new ObjectManipulateEventArgs(OnObjectManipulateEvent, this, ObjectBounds, false, Rect.Empty, true));
    }

    private void Resize_DragDelta(object sender, DragDeltaEventArgs e)
    {
      LabelEditFrame frame = VisualTreeHelpers.FindVisualParent<LabelEditFrame>(this);
      if (frame == null)
        return;

      ObjectVerticalMovingDirection resizeV = ObjectVerticalMovingDirection.None;
      ObjectHorizonMovingDirection resizeH = ObjectHorizonMovingDirection.None;
      double horzChange = e.HorizontalChange;
      double verChange = e.VerticalChange;
      DragDeltaEventArgs neweve = new DragDeltaEventArgs(horzChange, verChange);

      // ResizeObject resets resizeH and resizeV to None before it sets them.
      Rect bounds = ResizeObject(((Thumb)sender).Name, ObjectBounds, neweve, ref resizeH, ref resizeV, IsAspecRatio); //Use the differences and calculate the available area
      Rect multibounds = Rect.Empty;
      // A group resize happens when this frame is current and is either selected or grouped
      // (GroupID != -1). Its own bounds are still set to the single-object result. The union
      // bounds replace it only in the event that is raised.
      if (IsCurrent == true && (IsSelected == true || LabelObject.GroupID != -1)) //Group handle
      {
        multibounds = ResizeMultiItems_Drag(sender, neweve, bounds);
        ObjectBounds = bounds;
        if (multibounds != Rect.Empty)
        {
          bounds = multibounds;
        }
      }
      else
        ObjectBounds = bounds;

      if (IsCurrent == true)
      {
        string handlername = ((Thumb)sender).Name;
        bool isAspectRatio = IsAspecRatio == true && (handlername == _topLeftSize.Name || handlername == _bottomRightSize.Name ||
          handlername == _bottomLeftSize.Name || handlername == _topRightSize.Name);
        // The aspect-ratio flag in the event is true only for a corner handle on an aspect-locked
        // object.
        RaiseEvent(new ObjectManipulateEventArgs(OnObjectManipulateEvent, this, bounds, true, multibounds, resizeV, resizeH, isAspectRatio, handlername));
        UpdateWatermark(true);
      }
    }

    private void Resize_DragCompleted(object sender, DragCompletedEventArgs e)
    {   
      if (_startBounds != Rect.Empty)
      {
        Rect changebounds = ObjectBounds;
        Rect delta = new Rect(changebounds.X - _startBounds.X, ObjectBounds.Y - _startBounds.Y, _startBounds.Width, _startBounds.Height);
        RaiseEvent(new ObjectEditEventArgs(ObjectFrameChangedEvent, this, ObjectBounds, delta));
      }
      ChangeInnerActiveBD(EditObjectFrameList.DeactiveInnerBDValue);
      ChangeShadowVisual(false);
      _startBounds = Rect.Empty;
    }

    private void InnerActiveThumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      //this event is also fired when the user clicked the inner active board and dragged the mouse
      //to copy a dataobject(from the datatree), in that event we only want to set the current object
      if (!mousebuttonIsClicked)
        return;
      bool ctrlkeyPressed = (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0 ? false : true;
      // The formatting bar opens only on a plain click: no Ctrl or Shift held and no drag in
      // progress.
      if (ctrlkeyPressed == false && isDragStarted == false)
      {
        //handle the form showing logic 
        //acquire the mouse position where the user clicked in the frame
        Point mousePosition = e.GetPosition(this);
        HandleFrameClick(mousePosition);
      }
      mousebuttonIsClicked = false;
    }
    #endregion

    #region Companion interface

    /// <summary>
    /// The interface event is routed to FrameworkElement.Unloaded.
    /// </summary>
    event RoutedEventHandler IObjectEditFrame<T>.Unloaded
    {
      add { this.Unloaded += value; }
      remove { this.Unloaded -= value; }
    }
    #endregion
  }

  #endregion //ObjectEditFrame

}
