/*
 * Coordinates editing across the label edit frames in the main window. A single shared instance
 * tracks the registered frames and picks the active one. It owns the floating formatting bars on a
 * canvas in the main window, plus two popups: one for object manipulation and one holding a "show
 * formatting bar" button. Opening a bar for a selected object reuses or creates the bar for that
 * object's type and places it above the object, clamped to the canvas width. A pinned bar keeps
 * its position in the active frame's FormattingBarLocations dictionary, where an X of positive
 * infinity means unpinned. Closing runs each bar through CloseWindow to detach its handlers and
 * removes the unpinned ones. Copy, cut and paste go to the selected text or barcode frame, and the
 * data serialization control is opened and closed with a temporary read-only editor and highlight
 * overlay on the editor canvas.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.ImageLibrary;
using DYMO.WPFCommon.AttachedProperties;
using DYMO.WPFCommon.Commands;
using DYMO.WPFCommon.Controls.BarcodeStrategies;
using DYMO.WPFCommon.Controls.DataSerializationControls;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using DYMO.WPFCommon.Controls.FormattingBarControls.Views;
using DYMO.WPFCommon.DataSerialization;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.HelperClasses.ClipboardHelpers;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using DYMO.WPFCommon.ValueConverters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FontInfo = DYMO.CALROREX.Runtime.FontInfo;
using Point = System.Windows.Point;
using Thickness = System.Windows.Thickness;

namespace DYMO.WPFCommon.Controls
{
    public class LabelEditFrameMediator
    {
        /// <summary>
        /// Name of the pin ToggleButton looked up inside each formatting bar; its checked state is
        /// mirrored into FormattingBarLocations by tb_Checked and tb_Unchecked.
        /// </summary>
        private const string PIN_BUTTON = "pinButton";
        /// <summary>
        /// Heights used by getHeigthtofWindow to lift a new bar above its object. A text object
        /// whose board origin maps to canvas Y 300 gets its bar top at 300 - (10 + 109) = 181.
        /// </summary>
        private const double textformat_Height = 109;
        private const double shapefromat_Height = 100;
        private const double imageformat_Height = 65;
        private const double barcodeformat_Height = 110;
        private const double PDFbarcodeformat_Height = 150;
        private const double QRbarcodeformat_Height = 190;
        /// <summary>
        /// Names given to the temporary serialization editor and highlight overlay that
        /// OpenSerializationWindows adds to the editor canvas.
        /// </summary>
        private const string serializationTextEditorName = "SerializationTextEditor";
        private const string serializationTextSelectionName = "SerializationTextSelection";
        
        /// <summary>
        /// Written only by SetIsOpened: true after a text frame's bar opens, false after any bar
        /// closes or a non-text bar opens.
        /// </summary>
        internal bool textformat_IsOpened = false;
        #region Private Fields
        /// <summary>
        /// Refreshed from the visual parent of the active frame each time the LabelEditFrame getter
        /// runs. While it is null, CurrentZoom falls back to 1 and HandleDragSelection does
        /// nothing.
        /// </summary>
        private CanvasNavigationBar _canvasNavigationBar;
        private InverseZoomConverter _zoomConverter = new InverseZoomConverter();
        /// <summary>
        /// Font loaded from the font library assembly's resources; DefaultTextFormattingModel
        /// builds its font info from it.
        /// </summary>
        public FontFamily _dymoFont = new FontFamily(new Uri("pack://application:,,,/DYMO.FontLibrary;Component/"), "./#Dymo Swiss");
        /// <summary>
        /// Both helpers are created up front; CurrentClipboardHelper returns one or the other
        /// depending on the current label's type.
        /// </summary>
        private readonly DieCutClipboardHelper _dieCutClipboardHelper = new DieCutClipboardHelper();
        private readonly ContinuousClipboardHelper _contClipboardHelper = new ContinuousClipboardHelper();
        /// <summary>
        /// Canvas named "formattingCanvas" in the main window, looked up on the first frame
        /// registration. It hosts the formatting bars, a ToolBox and the object selection tool, and
        /// the close loops skip the last two.
        /// </summary>
        private Canvas _formattingCanvas;
        /// <summary>
        /// Gate checked first by OpenFormattingBarWindow; it stays false until AllowFormattingBars
        /// or OpenFirstObjecttoEdit is called.
        /// </summary>
        private bool _canOpen = false;
        /// <summary>
        /// Both popups use StaysOpen = true, so only the handlers in this class close them: window
        /// deactivation, clicks outside, button click or explicit close calls.
        /// </summary>
        internal Popup _objectManipulationPopup;
        internal Popup _showFormattingBarPopup;
        /// <summary>
        /// Found once during construction by searching the main window content; later code reads
        /// its Visibility to tell whether serialization is in progress.
        /// </summary>
        internal SerializationControl dataserializationControl;
        private static LabelEditFrameMediator _instance;
        /// <summary>
        /// Frames registered through AddLoadedLabelEditFrame. The LabelEditFrame getter chooses the
        /// active one from this list, so its order matters for the fallbacks.
        /// </summary>
        private List<LabelEditFrame> LoadedLabelEditFrame;
        /// <summary>
        /// Built lazily by DefaultTextFormattingModel; setting the property to null makes the next
        /// read rebuild the defaults.
        /// </summary>
        private TextFormattingModel _defaultTextFormattingModel;
        internal bool ismouseenteredInFormatting;
        /// <summary>
        /// Set once through SetObjectSelectionTool; DeActivateOtherLEF retargets it to whichever
        /// frame becomes active.
        /// </summary>
        private ObjectSelectionControl _osTool;
        #endregion

        #region constructor
        /// <summary>
        /// Private so that only Instance creates it. Without Application.Current, none of the
        /// popups, window hooks or the frame list are created.
        /// </summary>
        private LabelEditFrameMediator()
        {
            if (Application.Current != null)
            {
                InitializeManipulationPopup();
                InitializeShowFormattingBarPopup();

                // Both popups are closed when the main window loses activation or a mouse press
                // lands outside them; these hooks need the popups to exist, so they are built
                // first.
                Application.Current.MainWindow.Deactivated += MainWindow_Deactivated;
                Application.Current.MainWindow.PreviewMouseDown += MainWindow_PreviewMouseDown;

                // The lookup result may be null if no SerializationControl is in the window
                // content at this moment; the list is created afterwards only in this branch.
                dataserializationControl = VisualTreeHelpers.FindVisualChild(Application.Current.MainWindow.Content as DependencyObject, typeof(SerializationControl)) as SerializationControl;
                LoadedLabelEditFrame = new List<LabelEditFrame>();
                
            }
        }
        #endregion

        #region Properties
        public CanvasNavigationBar CurrentCanvasNavigationBar
        {
            get { return _canvasNavigationBar; }
        }

        /// <summary>
        /// Lazily creates the shared instance on first read. Every member reaches the active frame
        /// and the formatting canvas through it.
        /// </summary>
        public static LabelEditFrameMediator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LabelEditFrameMediator();
                }
                return _instance;
            }
        }

        public Canvas FormattingCanvas
        {
            get { return _formattingCanvas; }
        }

        /// <summary>
        /// True from the gate check in OpenFormattingBarWindow until that method reaches its normal
        /// return.
        /// </summary>
        public bool IsOpening { get; private set; }

        /// <summary>
        /// Zoom factor of the cached navigation bar, or 1 (no scaling) before any frame has
        /// resolved a bar.
        /// </summary>
        public double CurrentZoom
        {
            get
            {
                if (_canvasNavigationBar != null)
                {
                    return _canvasNavigationBar.CurrentZoom;
                }
                return 1;
            }
        }

        /// <summary>
        /// One-shot request: the next SetCanvasNavigation_FormattingCanvas call reopens pinned bars
        /// and clears this flag.
        /// </summary>
        public bool OpenPinnedBarsOnSet { get; set; }

        internal int LoadedLabelEditFrameCount
        {
            get { return LoadedLabelEditFrame.Count; }
        }

        /// <summary>
        /// Resolves the active frame and, as a side effect, refreshes the cached navigation bar, so
        /// reading it keeps CurrentZoom in step with that frame. Returns null when no frame is
        /// registered.
        /// </summary>
        public LabelEditFrame LabelEditFrame
        {
            get
            {
                LabelEditFrame activeFrame = null;
                if (LoadedLabelEditFrame.Count > 0)
                {
                    // Preference order: a frame flagged IsActivatedLef, then the first frame with
                    // a non-empty Name, then the first frame. With unnamed A and B named "main"
                    // and neither flagged, B is returned.
                    activeFrame = LoadedLabelEditFrame.Where(l => l.IsActivatedLef).FirstOrDefault();
                    if (activeFrame == null)
                    {
                        activeFrame = LoadedLabelEditFrame.Where(lef => !string.IsNullOrEmpty(lef.Name)).FirstOrDefault();
                    }
                    if (activeFrame == null)
                    {
                        activeFrame = LoadedLabelEditFrame.FirstOrDefault();
                    }
                    // A frame not hosted inside a CanvasNavigationBar leaves the previously cached
                    // bar in place.
                    CanvasNavigationBar navigationBar = VisualTreeHelpers.FindVisualParent<CanvasNavigationBar>(activeFrame);
                    if (navigationBar != null)
                    {
                        _canvasNavigationBar = navigationBar;
                    }
                }
                return activeFrame;
            }
        }

        /// <summary>
        /// Defaults are shrink-to-fit, centered both ways, unrotated, 100 percent colour and no
        /// bold, italic or underline, using the font defined above.
        /// </summary>
        public TextFormattingModel DefaultTextFormattingModel
        {
            get
            {
                if (_defaultTextFormattingModel == null)
                {
                    _defaultTextFormattingModel = new TextFormattingModel()
                    {
                        fitMode = TextFitMode.ShrinkToFit,
                        FPercentageColor = 100,
                        FontRotation = WidgetRotation.Rotation0,
                        IsBold = false,
                        Underlined = false,
                        IsItalic = false,
                        HAlignment = DYMO.CALROREX.Runtime.TextAlignment.Center,
                        VAlignment = TextVerticalAlignment.Middle
                    };
                    double fontSize = 14.666666666666666;
                    // The font info is attached for the ShrinkToFit mode, matching the fitMode set
                    // just above.
                    _defaultTextFormattingModel.SetFontInfo(TextFitMode.ShrinkToFit, new FontInfo(_dymoFont, fontSize, FontInfo.Style.None));
                }
                return _defaultTextFormattingModel;
            }
            set
            {
                _defaultTextFormattingModel = value;
            }
        }

        internal ObjectSelectionControl osTool
        {
            get { return _osTool; }
            set { _osTool = value; }
        }
        #endregion

        #region Label edit frame registration
        /// <summary>
        /// Runs on every frame registration. It resolves the formatting canvas once, then makes
        /// sure a single selection tool on that canvas points at the active frame, then serves any
        /// pending pinned-bar request.
        /// </summary>
        private void SetCanvasNavigation_FormattingCanvas()
        {
            // The SizeChanged subscription sits inside the null check so the handler is attached
            // only once, however many frames register.
            if (_formattingCanvas == null)
            {
                _formattingCanvas = VisualTreeHelpers.FindVisualChild<Canvas>(Application.Current.MainWindow, "formattingCanvas");
                _formattingCanvas.SizeChanged += _formattingCanvas_SizeChanged;
            }
            // The selection tool is only touched when GetObjectSelectionControlShown reports true
            // for the active frame.
            if (LabelEditFrame.GetObjectSelectionControlShown(this.LabelEditFrame))
            {
                ObjectSelectionControl selectionTool = null;
                // Looking the tool up by the name "objSelectionTool" reuses the existing instance
                // instead of stacking a new one on each registration.
                if (_formattingCanvas.Children.OfType<ObjectSelectionControl>().Where(c => c.Name == "objSelectionTool").Count() <= 0)
                {
                    selectionTool = new ObjectSelectionControl();
                    selectionTool.Name = "objSelectionTool";
                    _formattingCanvas.Children.Add(selectionTool);
                }
                else
                {
                    selectionTool = _formattingCanvas.Children.OfType<ObjectSelectionControl>().Where(c => c.Name == "objSelectionTool").FirstOrDefault();
                }
                selectionTool.LabelEditFrame = this.LabelEditFrame;
            }
            // Pinned bars are reopened here, after the canvas is known, because ShowInitialWindow
            // adds them to that canvas.
            if (OpenPinnedBarsOnSet)
            {
                OpenPinnedBars();
                OpenPinnedBarsOnSet = false;
            }
        }

        /// <summary>
        /// Registers a frame and refreshes the canvas wiring for the active frame.
        /// </summary>
        internal void AddLoadedLabelEditFrame(LabelEditFrame _lef)
        {
            // Removing first keeps a reloaded frame from appearing twice in the list.
            RemoveLoadedLabelEditFrame(_lef);
            // Only the first frame registered into an empty list becomes active automatically;
            // later ones wait for the active flag to be set elsewhere.
            if (LoadedLabelEditFrame.Count == 0)
            {
                _lef.IsActivatedLef = true;
            }
            LoadedLabelEditFrame.Add(_lef);
            SetCanvasNavigation_FormattingCanvas();
        }

        /// <summary>
        /// Checks for any frame with the same Name, then removes the given instance itself.
        /// </summary>
        internal void RemoveLoadedLabelEditFrame(LabelEditFrame _lef)
        {
            if (LoadedLabelEditFrame.Where(lef => lef.Name == _lef.Name).Count() > 0)
            {
                LoadedLabelEditFrame.Remove(_lef);
            }
        }

        /// <summary>
        /// Frames are compared by Name. Every frame with a different name loses its active flag and
        /// has its object frame list cleared; the given frame's own flag is not changed here.
        /// </summary>
        internal void DeActivateOtherLEF(LabelEditFrame _lef)
        {
            foreach (LabelEditFrame lef in LoadedLabelEditFrame.Where(l => l.Name != _lef.Name))
            {
                if (lef.editobjectFramlist != null)
                {
                    lef.editobjectFramlist.ClearAll();
                }
                lef.IsActivatedLef = false;
            }
            // The selection tool follows the frame being kept active, keyed by frame name.
            if (osTool != null && osTool.LabelEditFrame.Name != _lef.Name)
            {
                osTool.LabelEditFrame = _lef;
            }
        }

        /// <summary>
        /// The first tool offered is kept; later calls are ignored while one is set.
        /// </summary>
        internal void SetObjectSelectionTool(ObjectSelectionControl osc)
        {
            if (osTool == null)
            {
                osTool = osc;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Anchors the bar at the top-left of the frame's ActiveBoard, translated into main-window
        /// coordinates.
        /// </summary>
        public UIElement OpenFormattingBarWindow(IObjectEditFrame<LabelObject> frame)
        {            
            Point location = frame.ActiveBoard.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
            return OpenFormattingBarWindow(frame, location);
        }

        /// <summary>
        /// Shows the formatting bar for the frame's object type at a location given in main-window
        /// coordinates, and returns the bar, or null when bars are not allowed yet or the selection
        /// mixes types.
        /// </summary>
        public UIElement OpenFormattingBarWindow(IObjectEditFrame<LabelObject> frame, Point location)
        {
            // Stays closed until AllowFormattingBars or OpenFirstObjecttoEdit has run.
            if (!_canOpen) return null;
            IsOpening = true;
            // If any selected object differs in type from this frame's object, no bar opens. For
            // example, with a text and an image selected, neither bar appears.
            if (Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => o.IsSelected && o.LabelObject.GetType() != frame.LabelObject.GetType()).Count() > 0)
            {
                return null;
            }
            // Opening a text bar while the serialization control is visible first closes
            // serialization without restoring any mapping.
            if (frame.LabelObject.GetType() == typeof(TextObject) && dataserializationControl.Visibility == Visibility.Visible)
            {
                CloseSerializationData(frame.LabelObject.Name, false);
            }
            UIElement formattingBar = GetFormattingBarFromType(frame.LabelObject.GetType());
            // Removing before adding leaves exactly one subscription per frame, however often its
            // bar is reopened.
            frame.OnObjectFrameIsSelectedChanged -= frame_OnObjectFrameIsSelectedChanged;
            frame.OnObjectFrameIsSelectedChanged += frame_OnObjectFrameIsSelectedChanged;
            frame.Unloaded -= frame_Unloaded;
            frame.Unloaded += frame_Unloaded;
            // Opening a bar also marks the frame current and selected, which the GetcurrentFrame
            // lookups rely on.
            if (!frame.IsCurrent)
                frame.IsCurrent = true;
            if (!frame.IsSelected)
                frame.IsSelected = true;

            if (_formattingCanvas != null)
            {
                // Converts the anchor from main-window coordinates into formatting-canvas
                // coordinates before the offsets are applied.
                location = Application.Current.MainWindow.TranslatePoint(location, _formattingCanvas);
            }
            Point showFormatLocation = new Point(location.X, location.Y - (10 + getHeigthtofWindow(frame.LabelObject.GetType())));
            if (frame is BarcodeObjectEditFrame)
            {
                // The larger QR and PDF417 offsets apply only when every selected object is a
                // barcode of the same barcode type as this one. A QR object at Y 400 then gets its
                // bar at Y 200 instead of 400 - 120.
                if(Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => o.IsSelected && !(o.LabelObject is BarcodeObject)).Count() <=0)
                if (Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => o.IsSelected && (((BarcodeObject)o.LabelObject).BarcodeType != ((BarcodeObject)frame.LabelObject).BarcodeType)).Count() <=0)
                { 
                if (((BarcodeObject)frame.LabelObject).BarcodeType == BarcodeType.QRCode)
                {
                    showFormatLocation = new Point(location.X, location.Y - (200));
                }
                if (((BarcodeObject)frame.LabelObject).BarcodeType == BarcodeType.Pdf417)
                    {
                        showFormatLocation = new Point(location.X, location.Y - (160));
                    }
              }
            }
            // A bar of this type is already on the canvas: its content is refreshed for this frame
            // and it is marked open.
            if (formattingBar != null)
            {
                frame.RefreshFormattingControl(formattingBar as Control);
                SetIsOpened(frame, true);
                // A pinned bar stays where the user left it and focus goes back to the current
                // object; only an unpinned bar is moved to the new spot.
                if (IsPopupPinned(formattingBar))
                {
                    formattingBar.SetValue(MiscProperties.AlternateBoolProperty, true);
                    SetFocusToCurrentObjectEditFrame();
                }
                else
                {
                    // Left is clamped so the bar's nominal width fits inside the canvas; top is
                    // kept at 0 or below the canvas top. Both are truncated to whole units.
                    double newX = GetCompatibleXLocation(showFormatLocation.X, formattingBar);
                    Canvas.SetLeft(formattingBar, (int)newX);
                    Canvas.SetTop(formattingBar, (int)Math.Max(showFormatLocation.Y, 0));
                }
            }
            else
            {
                // No bar yet: the frame supplies a new one, and its Loaded handler wires up the
                // pin button and drag thumb after the template exists.
                formattingBar = frame.GetFormattingControl();
                (formattingBar as Control).Loaded += content_Loaded;
                formattingBar.SetValue(MiscProperties.AlternateBoolProperty, true);

                Point showFormattingbarLocation = showFormatLocation;
                // A saved finite location for this object type (a pinned bar) overrides the
                // computed spot above the object.
                if(LabelEditFrame.FormattingBarLocations != null && LabelEditFrame.FormattingBarLocations.ContainsKey(frame.LabelObject.GetType()))
                {
                    if(!double.IsInfinity(LabelEditFrame.FormattingBarLocations[frame.LabelObject.GetType()].X))
                    {
                        showFormattingbarLocation = LabelEditFrame.FormattingBarLocations[frame.LabelObject.GetType()];
                    }
                }
                
                double newX = GetCompatibleXLocation(showFormattingbarLocation.X, formattingBar);
                Canvas.SetLeft(formattingBar, (int)newX);
                Canvas.SetTop(formattingBar, (int)Math.Max(showFormattingbarLocation.Y, 0));
                // The bar is positioned before it is added, so it first appears at its final
                // place.
                _formattingCanvas.Children.Add(formattingBar);
                SetIsOpened(frame, true);
            }
            IsOpening = false;
            return formattingBar;
        }

        /// <summary>
        /// Pulls X left when the bar would overflow the canvas's right edge. For example, a canvas
        /// 800 wide and a text bar of width 410 at x 500 give 390; a negative x is returned
        /// unchanged.
        /// </summary>
        private double GetCompatibleXLocation(double x, UIElement formattingBar)
        {
            double barWidth = GetFormattingBarWidth(formattingBar);
            if ((x + barWidth) > _formattingCanvas.ActualWidth)
            {
                return _formattingCanvas.ActualWidth - barWidth;
            }
            return x;
        }

        /// <summary>
        /// Fixed nominal widths per bar type, used instead of measured sizes; shape bars and any
        /// other element fall into the 210 case.
        /// </summary>
        private double GetFormattingBarWidth(UIElement formattingBar)
        {
            double width = 0;
            if (formattingBar is BarcodeFormattingBar)
            {
                width = 300;
            }
            else if (formattingBar is TextFormattingBar)
            {
                width = 410;
            }
            else if (formattingBar is ImageFormattingBar)
            {
                width = 180;
            }
            else
            {
                width = 210;
            }
            return width;
        }

        /// <summary>
        /// Moves keyboard focus into the bar that matches the type of the first selected object.
        /// </summary>
        internal void FocusCurrentFormattingBar()
        {
            IObjectEditFrame<LabelObject> frame = Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.
                Where(o => o.IsSelected ).FirstOrDefault();
            if (null != frame)
            {
                UIElement formattingBar = GetFormattingBarFromType((frame.LabelObject).GetType());
                setFocusToFormattingWindow(formattingBar);
            }
        }

        /// <summary>
        /// Clears the text editor of every text frame in the active frame; the list is copied first
        /// so clearing can change the underlying collection without breaking the loop.
        /// </summary>
        public void CloseAllOverflows()
        {
            try
            {
                // A missing active frame or frame list raises NullReferenceException, which the
                // catch below turns into a no-op.
                foreach (IObjectEditFrame<LabelObject> frame in LabelEditFrame.editobjectFramlist.ObjectEditFramList.ToList())
                {
                    if (frame is TextObjectEditFrame)
                    {
                        frame.ClearTextEditor();
                    }
                }
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Keyboard shortcuts for a formatting window: Delete removes the selected objects, Ctrl or
        /// Shift with V refocuses the current object, and Left Alt focuses the first object and
        /// then runs AltCommand if it can execute.
        /// </summary>
        private void Newwindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // True when Ctrl or Shift (or both) is held, whatever other modifiers are down.
            bool IsCtrlorShiftPress = (Keyboard.Modifiers &
             (ModifierKeys.Control | ModifierKeys.Shift)) != ModifierKeys.None;
            if (e.Key == Key.Delete)
            {
                Instance.LabelEditFrame.editobjectFramlist.DeleteSelected();
            }
            if (IsCtrlorShiftPress && e.Key == Key.V)
            {
                SetFocusToCurrentObjectEditFrame();
            }
            // With Alt held, WPF reports Key.System and puts the real key in SystemKey; the second
            // test also catches any event whose SystemKey is Left Alt.
            if ((e.Key == Key.System && e.SystemKey == Key.LeftAlt) || e.SystemKey == Key.LeftAlt)
            {
                IObjectEditFrame<LabelObject> frame = Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.FirstOrDefault();
                if (frame != null)
                    frame.SetFocus();
                if (AppCommands.AltCommand.CanExecute(null, this as IInputElement))
                {
                    AppCommands.AltCommand.Execute(null, this as IInputElement);
                }
            }
        }

        /// <summary>
        /// Text, image and shape types have their own heights; every other type, including
        /// BarcodeObject, gets the barcode height.
        /// </summary>
        private double getHeigthtofWindow(Type labelObjectType)
        {
            if (labelObjectType == typeof(TextObject))
                return textformat_Height;
            if (labelObjectType == typeof(ImageObject))
                return imageformat_Height;
            if (labelObjectType == typeof(ShapeObject))
                return shapefromat_Height;

            return barcodeformat_Height;
        }

        /// <summary>
        /// A bar counts as open only when it is on the canvas and Visible, so a pinned bar hidden
        /// by HidePinnedBars counts as closed.
        /// </summary>
        private bool GetIsOpened(UIElement formattingBar)
        {
            return _formattingCanvas.Children.Contains(formattingBar) && formattingBar.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// The flag is reset first, so closing any bar or opening a non-text bar leaves it false; a
        /// null frame also leaves it false.
        /// </summary>
        private void SetIsOpened(IObjectEditFrame<LabelObject> frame, bool setValue)
        {
            textformat_IsOpened = false;
            if(frame is TextObjectEditFrame)
            {
                textformat_IsOpened = setValue;
            }
        }

        /// <summary>
        /// Focuses the object frame marked IsCurrent; does nothing when there is no active frame or
        /// it has no objects.
        /// </summary>
        private void SetFocusToCurrentObjectEditFrame()
        {
            if(Instance.LabelEditFrame == null || Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Count <= 0)
                return;
            IObjectEditFrame<LabelObject> frame = Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => o.IsCurrent).FirstOrDefault();
            if (null != frame)
            {
                frame.SetFocus();
            }
        }
        
        /// <summary>
        /// Focuses the first object frame whose label object has the given name; an unknown name
        /// does nothing.
        /// </summary>
        public void SetObjectFocus(string objectName)
        {
            if (Instance.LabelEditFrame == null || Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Count <= 0)
                return;
            IObjectEditFrame<LabelObject> frame = Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => o.LabelObject.Name == objectName).FirstOrDefault();
            if (null != frame)
            {
                frame.SetFocus();
            }
        }

        /// <summary>
        /// Closes unpinned formatting bars, then opens the manipulation popup at the mouse for the
        /// given frame list, set up with the active frame's unit, increment and label origin.
        /// </summary>
        public void OpenManipulationControl(IObjectEditFrame<LabelObject> currentFrame, EditObjectFrameList frameList)
        {
            CloseFormattingBarWindow();
            var manipControl = new ObjectManipulationControl(frameList);
            manipControl.MeasureUnit = LabelEditFrame.MeasureUnit;
            manipControl.Increment = LabelEditFrame.Increment;
            // In portrait the origin is the label bounds' top-left; otherwise its Y is taken from
            // CurrentPrinterLeader instead of the bounds.
            if(LabelEditFrame.CurrentLabel.PaperOrientation == PaperOrientation.Portrait)
            {
                manipControl.LabelObjectOrigin = new Point(LabelEditFrame.CurrentlabelBounds.X, LabelEditFrame.CurrentlabelBounds.Y);
            }
            else
            {
                manipControl.LabelObjectOrigin = new Point(LabelEditFrame.CurrentlabelBounds.X, LabelEditFrame.CurrentPrinterLeader);
            }
            
            _objectManipulationPopup.Child = manipControl;
            _objectManipulationPopup.PlacementTarget = currentFrame as UIElement;
            _objectManipulationPopup.Placement = PlacementMode.Mouse;
            // A frame that was not already selected becomes the only selected and current frame;
            // an already selected frame keeps the existing multi-selection.
            if (currentFrame != null)
            {
                currentFrame.IsCurrent = true;
                if (!currentFrame.IsSelected)
                {
                    UnselectAllExcept(currentFrame, frameList.ObjectEditFramList.ToList());
                    currentFrame.IsSelected = true;
                }
            }
            _objectManipulationPopup.IsOpen = true;
            // When every selected object shares one type, the "show formatting bar" popup also
            // opens next to the mouse; a mixed selection gets no button, matching the mixed-type
            // refusal in OpenFormattingBarWindow.
            List<IObjectEditFrame<LabelObject>> objs = frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().Where(ioef => ioef.IsSelected).ToList();
            if (objs != null && objs.Count > 0)
            {
                IObjectEditFrame<LabelObject> firstobj = objs.First();
                if (objs.Where(o => o.LabelObject.GetType() != firstobj.LabelObject.GetType()).Count() <= 0)
                {
                    _showFormattingBarPopup.PlacementTarget = currentFrame as UIElement;
                    _showFormattingBarPopup.Placement = PlacementMode.RelativePoint;
                    _showFormattingBarPopup.HorizontalOffset = Mouse.GetPosition(currentFrame as IInputElement).X;
                    // The button appears 25 units above the mouse position, relative to the
                    // current frame; Tag keeps that frame.
                    _showFormattingBarPopup.VerticalOffset = Mouse.GetPosition(currentFrame as IInputElement).Y - 25;
                    _showFormattingBarPopup.Tag = currentFrame;
                    _showFormattingBarPopup.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Selects exactly the objects lying wholly inside a rubber-band rectangle given in screen
        /// coordinates, then refreshes the frame's list of selected objects.
        /// </summary>
        public void HandleDragSelection(LabelEditFrame frame, Rect bounds)
        {
            if(_canvasNavigationBar == null)
            {
                return;
            }
            // Only the rectangle's origin is converted to navigation-bar coordinates; its width
            // and height are used as given.
            Point startPoint = _canvasNavigationBar.PointFromScreen(new Point(bounds.X, bounds.Y));
            bounds = new Rect(startPoint.X, startPoint.Y, bounds.Width, bounds.Height);
            double zoomValue = _canvasNavigationBar.CurrentZoom;
                
            if(frame.editobjectFramlist == null)
            {
                return;
            }
            foreach (var fe in frame.editobjectFramlist.ObjectEditFramList.ToList())
            {
                // Each object's on-screen box is its top-left translated into navigation-bar space
                // plus its size scaled by zoom. At zoom 2, a 40 x 10 object covers 80 x 20.
                Point pt = (fe as Control).TranslatePoint(new Point(), _canvasNavigationBar);
                var rect = new Rect(
                    pt.X,
                    pt.Y,
                    fe.ObjectBounds.Width * zoomValue,
                    fe.ObjectBounds.Height * zoomValue);
                // Only full containment selects; a partly covered object is deselected. Focus
                // moves only to objects whose state actually changed.
                bool newVal = bounds.Contains(rect);
                if (fe.IsSelected != newVal)
                {
                    fe.IsSelected = newVal;
                    ((Control)fe).Focus();
                }
            }
            // Runs after all IsSelected changes so the frame's selected list reflects the final
            // drag result.
            frame.AddSelectedObjectInList();
        }

        /// <summary>
        /// Removes every formatting bar that CloseWindow agrees to close; with ignorePin true,
        /// pinned bars go as well. The ToolBox and selection tool are never touched, and null
        /// references in the chain are swallowed.
        /// </summary>
        public void CloseFormattingBarWindow(bool ignorePin = false)
        {
            try
            {
                if(_formattingCanvas != null)
                {
                    List<UIElement> formattingBarsCollection = new List<UIElement>();
                    // Bars are collected first and removed in a second loop, because removing from
                    // Children while enumerating it would break the enumeration.
                    foreach (UIElement formattingBar in _formattingCanvas.Children)
                    {
                        if (!(formattingBar is ToolBox) && !(formattingBar is ObjectSelectionControl) && CloseWindow(formattingBar, ignorePin))
                        {
                            // Closing the barcode bar also empties the active frame's
                            // CurrentSelectedText buffer.
                            if(formattingBar is BarcodeFormattingBar &&  this.LabelEditFrame != null)
                            {
                                this.LabelEditFrame.CurrentSelectedText.Clear();
                            }
                            formattingBarsCollection.Add(formattingBar);
                        }
                    }
                    // Second pass: the bars chosen above are removed from the canvas.
                    foreach (UIElement formattingBar in formattingBarsCollection)
                    {
                        _formattingCanvas.Children.Remove(formattingBar);
                    }
                }
                
                
        }
        catch (NullReferenceException)
        {
        }
        }
        /// <summary>
        /// Guard against re-entry: calls made while a bar is being torn down return false and leave
        /// their bar alone.
        /// </summary>
        bool startClosing = false;
        /// <summary>
        /// Returns true when the caller should remove the bar, meaning it is unpinned or ignorePin
        /// is set. A null bar also returns true with no teardown. Otherwise it detaches the
        /// handlers added by content_Loaded and cleans the matching frame.
        /// </summary>
        private bool CloseWindow(UIElement formattingBar, bool _ignorePin = false)
        {
            if (startClosing)
                return false;
            if ((!_ignorePin && IsPopupPinned(formattingBar)))
            {
                return false;
            }
            if (formattingBar != null)
            {
                startClosing = true;
                // The frame is the selected object of the bar's type; it may be null, in which
                // case only the handler detaching runs.
                IObjectEditFrame<LabelObject> objEditFrame = GetcurrentFrame(GetTypeFromFormattingBar(formattingBar));
                SetIsOpened(objEditFrame, false);
                if (formattingBar is BarcodeFormattingBar || formattingBar is TextFormattingBar)
                {
                    if (objEditFrame != null)
                    {
                        objEditFrame.CleanUpFormattingControl(formattingBar as Control);
                    }
                }
                // The pin's Tag and both handlers are cleared so a removed bar no longer writes
                // locations into FormattingBarLocations.
                ToggleButton pinButton = VisualTreeHelpers.FindVisualChild<ToggleButton>(formattingBar, PIN_BUTTON);
                if (pinButton != null)
                {
                    pinButton.Tag = null;
                    pinButton.Checked -= tb_Checked;
                    pinButton.Unchecked -= tb_Unchecked;
                }
                (formattingBar as Control).Loaded -= content_Loaded;
                Thumb dragThumb = VisualTreeHelpers.FindVisualChild<Thumb>(formattingBar, "DragThumb");
                if (dragThumb != null)
                {
                    dragThumb.DragDelta -= thumb_DragDelta;
                }
                // The text editor is cleared last, after the formatting content has been cleaned
                // up through the same frame.
                if(objEditFrame != null && formattingBar is TextFormattingBar)
                {
                    objEditFrame.ClearTextEditor();
                }
                // The guard is reset only at the end of the non-null path, so nested calls stay
                // blocked for the whole teardown.
                startClosing = false;
            }

            // A pinned bar returns false above and is kept by every caller.
            return true;
        }

        /// <summary>
        /// Closing the manipulation popup always takes the button popup with it; the second check
        /// also closes the button popup when it is open alone.
        /// </summary>
        public void CloseObjectManipulationControl()
        {
            if (_objectManipulationPopup.IsOpen)
            {
                _objectManipulationPopup.IsOpen = false;
                _showFormattingBarPopup.IsOpen = false;
            }
            if (_showFormattingBarPopup.IsOpen)
            {
                _showFormattingBarPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Finds the selected frame whose label object is exactly objtype. Text and barcode frames
        /// need only be selected, other types must also be current. Returns null with no active
        /// frame or no objects.
        /// </summary>
        public IObjectEditFrame<LabelObject> GetcurrentFrame(Type objtype)
        {
            if (Instance.LabelEditFrame != null && Instance.LabelEditFrame.editobjectFramlist != null && Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList!= null && Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Count > 0)
            {
                // GetType equality is exact, so a subclass of the requested type does not match.
                if (objtype == typeof(TextObject))
                    return Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => o.IsSelected && o.LabelObject.GetType() == objtype).FirstOrDefault();
                else if (objtype == typeof(BarcodeObject))
                    return Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => o.IsSelected && o.LabelObject.GetType() == objtype).FirstOrDefault();
                else
                    return Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => o.IsSelected && o.IsCurrent && o.LabelObject.GetType() == objtype).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Reopens or reveals a bar for every type whose saved X is finite in the active frame's
        /// locations; unpinned entries stored as infinity are skipped.
        /// </summary>
        public void OpenPinnedBars()
        {
            if (Instance.LabelEditFrame != null && Instance.LabelEditFrame.FormattingBarLocations != null && Instance.LabelEditFrame.FormattingBarLocations.Count > 0)
            {
                foreach (var type in Instance.LabelEditFrame.FormattingBarLocations.Keys)
                {
                    if (Instance.LabelEditFrame.FormattingBarLocations.ContainsKey(type))
                    {
                        Point loc = Instance.LabelEditFrame.FormattingBarLocations[type];
                        
                        // IsInfinity rejects both infinities here, while IsPopupPinned only
                        // compares with positive infinity.
                        if (!Double.IsInfinity(loc.X))
                        {
                            ShowInitialWindow(type, loc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If a bar of this type already exists it is made Visible again (undoing HidePinnedBars)
        /// and left where it is; otherwise a new bar with a fresh default model is placed at the
        /// saved location.
        /// </summary>
        private void ShowInitialWindow(Type type, Point location)
        {
            UIElement formattingBar = GetFormattingBarFromType(type);
            if (formattingBar != null)
            {
                formattingBar.Visibility = Visibility.Visible;
                return;
            }
            // Loaded wires the pin and drag handlers; the pin is checked there because the
            // location is finite.
            formattingBar = GetInitialContent(type);
            (formattingBar as Control).Loaded += content_Loaded;
            formattingBar.SetValue(MiscProperties.AlternateBoolProperty, false);
            Canvas.SetLeft(formattingBar, location.X);
            Canvas.SetTop(formattingBar, location.Y);
            _formattingCanvas.Children.Add(formattingBar);
        }

        /// <summary>
        /// Only lifts the gate; no bar is opened.
        /// </summary>
        public void AllowFormattingBars()
        {
            _canOpen = true;
        }

        /// <summary>
        /// Lifts the gate, restores pinned bars, then gives focus to the first object.
        /// </summary>
        public void OpenFirstObjecttoEdit()
        {
            _canOpen = true;
            if (this.LabelEditFrame == null)
                return;
            OpenPinnedBars();
            if (this.LabelEditFrame != null && this.LabelEditFrame.editobjectFramlist != null && this.LabelEditFrame.LabelColors != null)
            {
                // With a single object, or with ConsistentFormat (and label colours set), the
                // object list picks the first object itself; otherwise the first object frame just
                // gets focus.
                if (this.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Count == 1 || this.LabelEditFrame.ConsistentFormat)
                {
                    this.LabelEditFrame.editobjectFramlist.SetFirstobjectWhenloaded();
                    return;
                }
            }
            // Fallback when there is more than one object and the format is not consistent; an
            // empty list leaves focus alone.
            if (this.LabelEditFrame.editobjectFramlist != null && this.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Count > 0)
                this.LabelEditFrame.editobjectFramlist.ObjectEditFramList[0].SetFocus();
        }

        /// <summary>
        /// After an object frame is deleted, the bar for its type has its content cleaned up. It is
        /// removed unless pinned; a pinned bar stays on the canvas.
        /// </summary>
        public void ObjectFrameDeleted(IObjectEditFrame<LabelObject> frame)
        {
            if (frame == null)
                return;
            UIElement formattingbar = GetFormattingBarFromType((frame.LabelObject).GetType());
            if (formattingbar == null)
                return;
            
            formattingbar.SetValue(MiscProperties.AlternateBoolProperty, false);
            frame.CleanUpFormattingControl(formattingbar as Control);
            // CloseWindow returns true for unpinned bars (or when the bar is null), and then
            // CloseFormattingBar removes the bar while ignoring the pin.
            if(CloseWindow(formattingbar))
            {
                CloseFormattingBar((frame.LabelObject).GetType(), true);
            }
        }
        /// <summary>
        /// Flips the pin state of each open bar: unpinned bars become pinned at their current spot
        /// and pinned bars become unpinned. Each flip fires tb_Checked or tb_Unchecked.
        /// </summary>
        public void PinAllOpenFormattingBars()
        {
            List<UIElement> formatBarList = new List<UIElement>();
            formatBarList.Add(GetFormattingBarFromType(typeof(TextObject)));
            formatBarList.Add(GetFormattingBarFromType(typeof(BarcodeObject)));
            formatBarList.Add(GetFormattingBarFromType(typeof(ShapeObject)));
            formatBarList.Add(GetFormattingBarFromType(typeof(ImageObject)));
            foreach(var formattingBar in formatBarList)
            {
                if (formattingBar != null)
                {
                    ToggleButton pinButton = VisualTreeHelpers.FindVisualChild<ToggleButton>(formattingBar, PIN_BUTTON);
                    // Toggling rather than setting means that calling this twice restores the
                    // original pin states, apart from bars closed by tb_Unchecked.
                    pinButton.IsChecked = !pinButton.IsChecked;
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A bar counts as pinned when the active frame's FormattingBarLocations has an entry for
        /// its object type whose X is not positive infinity. No active frame, no dictionary or no
        /// entry means not pinned.
        /// </summary>
        private bool IsPopupPinned(UIElement formattingBar)
        {
            if (Instance.LabelEditFrame != null && Instance.LabelEditFrame.FormattingBarLocations != null && Instance.LabelEditFrame.FormattingBarLocations.ContainsKey(GetTypeFromFormattingBar(formattingBar)))
            {
                // Unpinning stores positive infinity (see tb_Unchecked), so any other X, including
                // a saved 0, counts as pinned.
                if(Instance.LabelEditFrame.FormattingBarLocations[GetTypeFromFormattingBar(formattingBar)].X != Double.PositiveInfinity)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps label object types to their bar types; any other type gives null.
        /// </summary>
        internal Type GetControlTypeForObjectType(Type objectType)
        {
            if (objectType == typeof(TextObject))
            {
                return typeof(TextFormattingBar);
            }
            else if (objectType == typeof(BarcodeObject))
            {
                return typeof(BarcodeFormattingBar);
            }
            else if (objectType == typeof(ImageObject))
            {
                return typeof(ImageFormattingBar);
            }
            else if (objectType == typeof(ShapeObject))
            {
                return typeof(ShapeFormattingBar);
            }
            return null;
        }

        /// <summary>
        /// Finds the bar on the canvas for an object type by mapping each child back through
        /// GetTypeFromFormattingBar; returns null when the canvas is not yet known or no bar
        /// matches.
        /// </summary>
        internal UIElement GetFormattingBarFromType(Type objectType)
        {
            Type type = GetControlTypeForObjectType(objectType);
            if (_formattingCanvas != null)
            {
                return
                    (from UIElement element in _formattingCanvas.Children
                     where GetTypeFromFormattingBar(element) == objectType
                     select element).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Inverse of GetControlTypeForObjectType; children that are not formatting bars, such as
        /// the ToolBox, map to null.
        /// </summary>
        internal Type GetTypeFromFormattingBar(UIElement element)
        {
            if(element is TextFormattingBar)
            {
                return typeof(TextObject);
            }
            else if (element is BarcodeFormattingBar)
            {

                return typeof(BarcodeObject);
            }
            else if (element is ShapeFormattingBar)
            {
                return typeof(ShapeObject);
            }
            else if (element is ImageFormattingBar)
            {
                return typeof(ImageObject);
            }
            return null;
        }
        #endregion

        #region private functions
        /// <summary>
        /// Builds the popup holding a single button with an icon and localized caption; its click
        /// opens the formatting bar for the topmost selected object.
        /// </summary>
        private void InitializeShowFormattingBarPopup()
        {
            _showFormattingBarPopup = new Popup();
            // AllowsTransparency lets the rounded border corners show without a rectangular
            // backdrop.
            _showFormattingBarPopup.StaysOpen = true;
            _showFormattingBarPopup.AllowsTransparency = true;
            Border brd = new Border() { CornerRadius = new CornerRadius(3), BorderThickness = new Thickness(1), BorderBrush = Brushes.Black };
            brd.Background = Application.Current.Resources["ContrastWhiteBrush"] as Brush;
            StackPanel stklayout = new StackPanel() { Margin = new Thickness(3), Background = Brushes.Transparent, Orientation = Orientation.Horizontal };
            Image tip = new Image() { Margin = new Thickness(0, 0, 5, 0), Stretch = Stretch.None };
            BitmapImage myBitmapImage = new BitmapImage();
            myBitmapImage.BeginInit();
             myBitmapImage.UriSource = new Uri("pack://application:,,,/DYMO.WPFCommon;component/Resources/Images/ShowFormatBar.png");
            myBitmapImage.EndInit();
            tip.Source = myBitmapImage;
            stklayout.Children.Add(tip);
            TextBlock text = new TextBlock() { Margin = new Thickness(0, 0, 3, 0) };
            text.Text = LocalizationResources.Controls.ShowFormattingBar;
            stklayout.Children.Add(text);
            
            Button btn = new Button();
            btn.Content = stklayout;
            btn.Style = Application.Current.Resources["DymoActiveButtonStyle"] as Style;
            brd.Child = btn;
            _showFormattingBarPopup.Child = brd;
            btn.Click += button_Click;
        }

        /// <summary>
        /// Creates the empty manipulation popup; OpenManipulationControl fills its Child each time
        /// it opens.
        /// </summary>
        private void InitializeManipulationPopup()
        {
            _objectManipulationPopup = new Popup();
           _objectManipulationPopup.StaysOpen = true;
            // The popup element itself does not take keyboard focus.
            _objectManipulationPopup.Focusable = false;
            _objectManipulationPopup.AllowsTransparency = true;
        }

        /// <summary>
        /// Clears current and selected on every frame in the list except the given one, compared by
        /// reference.
        /// </summary>
        private void UnselectAllExcept(IObjectEditFrame<LabelObject> frame, IEnumerable<IObjectEditFrame<LabelObject>> frameList)
        {
            foreach (IObjectEditFrame<LabelObject> fra in frameList)
            {
                if (fra != frame)
                {
                    fra.IsCurrent = false;
                    fra.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Creates an empty bar with a fresh model for ShowInitialWindow; an unrecognised type
        /// gives null.
        /// </summary>
        private Control GetInitialContent(Type type)
        {
            Control ctrl = null;
            if (type == typeof(TextObject))
            {
                ctrl = new TextFormattingBar();
            }
            else if (type == typeof(BarcodeObject))
            {
                ctrl = new BarcodeFormattingBar() { BarcodeModel = new BarcodeFormattingModel() };
            }
            else if (type == typeof(ImageObject))
            {
                ctrl = new ImageFormattingBar() { DataContext = new ImageFormattingModel() };
            }
            else if (type == typeof(ShapeObject))
            {
                ctrl = new ShapeFormattingBar() { DataContext = new ShapeFormattingModel() };
            }
            return ctrl;
        }

        /// <summary>
        /// True only when the active frame's layout transform is a RotateTransform of exactly 180
        /// degrees.
        /// </summary>
        private bool IsLabelEditFrameRotated()
        {
            var rtTransform = LabelEditFrame.LayoutTransform == null ? null : LabelEditFrame.LayoutTransform as RotateTransform;
            if (rtTransform == null)
                return false;
            return rtTransform.Angle == 180;
        }
        
        /// <summary>
        /// Focuses the bar and then moves focus to the next element from it, so focus lands on a
        /// control inside the bar.
        /// </summary>
        private void setFocusToFormattingWindow(UIElement formattingBar)
        {
            formattingBar.Focus();
            formattingBar.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Drags a window by its body with the left button; sender must be a Window for the cast to
        /// work.
        /// </summary>
        private void formatwindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;
            Window win = sender as Window;
            win.Cursor = Cursors.SizeAll;
            win.DragMove();
        }


        /// <summary>
        /// When the canvas resizes, each pinned bar that now sticks out past the right or bottom
        /// edge is pulled back inside, and its new position is saved. Unpinned bars are left as
        /// they are.
        /// </summary>
        private void _formattingCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            foreach (FrameworkElement formattingBar in _formattingCanvas.Children)
            {
                ToggleButton pinButton = VisualTreeHelpers.FindVisualChild<ToggleButton>(formattingBar, PIN_BUTTON);
                if (pinButton != null && pinButton.IsChecked == true)
                {
                    bool changed = false;
                    // Example: the canvas shrinks to 700 wide and a pinned bar at left 500 with
                    // width 300 moves to left 400.
                    if (Canvas.GetLeft(formattingBar) + formattingBar.ActualWidth > _formattingCanvas.ActualWidth)
                    {
                        Canvas.SetLeft(formattingBar, _formattingCanvas.ActualWidth - formattingBar.ActualWidth);
                        changed = true;
                    }
                    if (Canvas.GetTop(formattingBar) + formattingBar.ActualHeight > _formattingCanvas.ActualHeight)
                    {
                        Canvas.SetTop(formattingBar, _formattingCanvas.ActualHeight - formattingBar.ActualHeight);
                        changed = true;
                    }
                    // The location is written only when it actually moved, so pinned bars that
                    // still fit keep their saved position unchanged.
                    if (changed)
                    {
                        Type type = GetTypeFromFormattingBar(formattingBar);
                        Point loc = new Point(Canvas.GetLeft(formattingBar), Canvas.GetTop(formattingBar));
                        LabelEditFrame.FormattingBarLocations[type] = loc;
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per bar after its template is loaded, then unsubscribes itself. It restores
        /// the pin state, links the pin button and drag thumb to the bar, and saves the bar's
        /// position after a drag while pinned.
        /// </summary>
        private void content_Loaded(object sender, RoutedEventArgs e)
        {
            Control formatControl = sender as Control;
            ToggleButton pinButton = VisualTreeHelpers.FindVisualChild<ToggleButton>(formatControl, PIN_BUTTON);
            // The pin is checked before its Checked handler is attached, so restoring it does not
            // fire tb_Checked or overwrite the saved location.
            if (LabelEditFrame.FormattingBarLocations != null && LabelEditFrame.FormattingBarLocations.ContainsKey(GetTypeFromFormattingBar(formatControl)))
            {
                if (LabelEditFrame.FormattingBarLocations[GetTypeFromFormattingBar(formatControl)].X != Double.PositiveInfinity)
                {
                    if(pinButton != null)
                        pinButton.IsChecked = true;
                }
            }
            // Tag lets the shared handlers find the bar that owns the pin button.
            if (pinButton != null)
            {
                pinButton.Tag = formatControl;
                pinButton.Checked += tb_Checked;
                pinButton.Unchecked += tb_Unchecked;
            }
            Thumb thumb = VisualTreeHelpers.FindVisualChild<Thumb>(formatControl, "DragThumb");
            if (thumb != null)
            {
                thumb.Tag = formatControl;
                thumb.DragDelta += thumb_DragDelta;
            }
            // A left press anywhere on the bar is raised again on the drag thumb, when one exists.
            formatControl.MouseLeftButtonDown += (s, args) => { 
                if(thumb != null)
                    thumb.RaiseEvent(args);
                return;
            };
            // After the mouse is released, a pinned bar's current position is stored, so dragging
            // a pinned bar moves its saved location too.
            formatControl.PreviewMouseLeftButtonUp += (s, args) => {
                if (IsPopupPinned(formatControl))
                {
                    Type type = GetTypeFromFormattingBar(formatControl);
                    Point loc = new Point(Canvas.GetLeft(formatControl), Canvas.GetTop(formatControl));
                    LabelEditFrame.FormattingBarLocations[type] = loc;
                }
                return;
            };
            // Unsubscribing keeps a later Loaded of the same bar from attaching a second set of
            // handlers.
            formatControl.Loaded -= content_Loaded; 
        }

        /// <summary>
        /// Moves a bar by the thumb's drag delta while keeping it within the main window's size.
        /// For example, left 10 dragged by -25 gives -15, which is clamped to 0.
        /// </summary>
        private void thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Control formattingBar = (sender as Thumb).Tag as Control;

            double left = Canvas.GetLeft(formattingBar);
            double top = Canvas.GetTop(formattingBar);
            double deltaX = left + e.HorizontalChange;
            double deltaY = top + e.VerticalChange;
            if (deltaX < 0)
            {
                deltaX = 0;
            }
            // The right-edge clamp runs after the zero clamp, so a bar wider than the window ends
            // at a negative X. With a window 1000 wide and a bar 300 wide, 750 becomes 700.
            if((deltaX + formattingBar.ActualWidth) > Application.Current.MainWindow.ActualWidth)
            {
                deltaX = Application.Current.MainWindow.ActualWidth - formattingBar.ActualWidth;
            }
            if (deltaY < 0)
            {
                deltaY = 0;
            }
            if ((deltaY + formattingBar.ActualHeight) > Application.Current.MainWindow.ActualHeight)
            {
                deltaY = Application.Current.MainWindow.ActualHeight - formattingBar.ActualHeight;
            }

            Canvas.SetLeft(formattingBar, deltaX);
            Canvas.SetTop(formattingBar, deltaY);

        }

        /// <summary>
        /// Pinning stores the bar's current canvas position under its object type in the active
        /// frame's FormattingBarLocations.
        /// </summary>
        private void tb_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton tb = sender as ToggleButton;
            Control formattingBar = tb.Tag as Control;
            Type type = GetTypeFromFormattingBar(formattingBar);
            Point loc = new Point(Canvas.GetLeft(formattingBar), Canvas.GetTop(formattingBar));
            LabelEditFrame.FormattingBarLocations[type] = loc;
        }

        /// <summary>
        /// Unpinning stores positive infinity as the location and closes the bar when no selected
        /// object of that type remains.
        /// </summary>
        private void tb_Unchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton tb = sender as ToggleButton;
            Control formattingBar = tb.Tag as Control;
            Type type = GetTypeFromFormattingBar(formattingBar);
            // The infinity marker is what IsPopupPinned, content_Loaded and OpenPinnedBars treat
            // as unpinned.
            LabelEditFrame.FormattingBarLocations[type] = new Point(Double.PositiveInfinity, Double.PositiveInfinity);
            var toBeRemoved = LabelEditFrame.editobjectFramlist.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().Where(labelObject => (labelObject.LabelObject.GetType() == type && labelObject.IsSelected)).ToList();
            // CloseFormattingBar uses its default ignorePin of true here, so the bar is removed.
            if (toBeRemoved.Count == 0)
                CloseFormattingBar(type);
        }

        /// <summary>
        /// When a frame is deselected and a bar of its type is open, the bar's content is detached
        /// from that frame and, unless pinned, unpinned bars are closed. The selected list is
        /// refreshed in every case.
        /// </summary>
        private void frame_OnObjectFrameIsSelectedChanged(object sender, ObjectFrameIsSelectedChangedArgs r)
        {
            IObjectEditFrame<LabelObject> frame = sender as IObjectEditFrame<LabelObject>;
            if (frame.LabelObject == null)
                return;
            UIElement formattingBar = GetFormattingBarFromType(frame.LabelObject.GetType());
           if(formattingBar != null && !frame.IsSelected)
           {
                if (frame.LabelObject is BarcodeObject  || frame.LabelObject is TextObject)
                {
                    frame.CleanUpFormattingControl(formattingBar as Control);
                }
                // CloseFormattingBarWindow closes every unpinned bar, not only the one for this
                // frame's type.
                if (!IsPopupPinned(formattingBar))
                {
                    CloseFormattingBarWindow();
                }
                formattingBar.SetValue(MiscProperties.AlternateBoolProperty, false);
           }
            // Runs on selection as well as deselection.
            LabelEditFrame.AddSelectedObjectInList();
        }

       

        /// <summary>
        /// When an object frame unloads, both subscriptions added in OpenFormattingBarWindow are
        /// removed. If an unpinned text bar is open, unpinned bars are closed.
        /// </summary>
        private void frame_Unloaded(object sender, RoutedEventArgs e)
        {
            IObjectEditFrame<LabelObject> frame = sender as IObjectEditFrame<LabelObject>;
            frame.OnObjectFrameIsSelectedChanged -= frame_OnObjectFrameIsSelectedChanged;
            frame.Unloaded -= frame_Unloaded;
            // Only the text bar's state decides whether the close runs.
            if (GetFormattingBarFromType(typeof(TextObject)) != null && !IsPopupPinned(GetFormattingBarFromType(typeof(TextObject))))
                CloseFormattingBarWindow();
        }

        /// <summary>
        /// Acts only when keyboard focus leaves to nothing. It closes all bars, pinned included,
        /// hides both popups, and clears the selected and current flags across the active frame's
        /// objects.
        /// </summary>
        private void Window_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != null)
                return;
            CloseFormattingBarWindow(true);
            _objectManipulationPopup.IsOpen = false;
            _showFormattingBarPopup.IsOpen = false;
            this.LabelEditFrame.editobjectFramlist.RemoveIsSelectedfromObjectList("");
            this.LabelEditFrame.editobjectFramlist.RemoveIsCurrentfromObjectList("");
        }

        /// <summary>
        /// Preview runs before child elements handle the press, so a click elsewhere closes the
        /// popups while the click itself still reaches its target.
        /// </summary>
        private void MainWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!_showFormattingBarPopup.IsMouseOver && !_objectManipulationPopup.IsMouseOver)
            {
                _objectManipulationPopup.IsOpen = false;
                _showFormattingBarPopup.IsOpen = false;
            }
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Opens the bar for the selected object with the smallest ObjectBounds.Y, then hides both
        /// popups. Selected objects at Y 40 and Y 12 open the bar for the one at 12.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            IEnumerable<IObjectEditFrame<LabelObject>> selObjects = Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().Where(lo => (lo.IsSelected));
          
            // Ties in Y keep whichever frame comes first in the list.
            IObjectEditFrame<LabelObject> firstobj = (from o in selObjects orderby o.ObjectBounds.Y select o).FirstOrDefault();
            if (firstobj != null)
                OpenFormattingBarWindow(firstobj);

            _objectManipulationPopup.IsOpen = false;
            _showFormattingBarPopup.IsOpen = false;
        }

        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            _objectManipulationPopup.IsOpen = false;
            _showFormattingBarPopup.IsOpen = false;
        }
        #endregion

        #region Clipboad functions

        /// <summary>
        /// Copy goes to the selected text frame first, then to the selected barcode frame;
        /// otherwise the standard Copy command runs on the main window.
        /// </summary>
        internal void Copyhandler()
        {
            IObjectEditFrame<LabelObject> frame = GetcurrentFrame(typeof(TextObject));
            if (frame != null && frame is TextObjectEditFrame)
            {
                ((TextObjectEditFrame)frame).CopyHandler();
            }
            else
            {
                // Reached only when no text frame is selected.
                IObjectEditFrame<LabelObject> barcodeframe = GetcurrentFrame(typeof(BarcodeObject));
                if (barcodeframe != null && barcodeframe is BarcodeObjectEditFrame)
                {
                    ((BarcodeObjectEditFrame)barcodeframe).CopyCutHandler(false);
                }
                else if (ApplicationCommands.Copy.CanExecute(null, Application.Current.MainWindow))
                {
                    ApplicationCommands.Copy.Execute(null, Application.Current.MainWindow);
                }
            }
        }

        /// <summary>
        /// Paste is routed only to a selected text frame; otherwise nothing happens.
        /// </summary>
        internal void Pastehandler(LabelContentDataList clipboardContentData)
        {
            IObjectEditFrame<LabelObject> frame = GetcurrentFrame(typeof(TextObject));
            if (frame != null && frame is TextObjectEditFrame)
            {
                ((TextObjectEditFrame)frame).PasteHandler(clipboardContentData);
            }
        }

        /// <summary>
        /// Same routing as Copyhandler, with the barcode handler called in cut mode.
        /// </summary>
        internal void Cuthandler()
        {
            IObjectEditFrame<LabelObject> frame = GetcurrentFrame(typeof(TextObject));
            if (frame != null && frame is TextObjectEditFrame)
            {
                ((TextObjectEditFrame)frame).CutHandler();
            }
            else
            {
                IObjectEditFrame<LabelObject> barcodeframe = GetcurrentFrame(typeof(BarcodeObject));
                if (barcodeframe != null && barcodeframe is BarcodeObjectEditFrame)
                {
                    ((BarcodeObjectEditFrame)barcodeframe).CopyCutHandler(true);
                }
                else if (ApplicationCommands.Cut.CanExecute(null, Application.Current.MainWindow))
                {
                    ApplicationCommands.Cut.Execute(null, Application.Current.MainWindow);
                }
            }
        }

        /// <summary>
        /// Returns the die-cut helper for a DieCutLabel, the continuous helper for any other label,
        /// and null when the active frame has no current label.
        /// </summary>
        public ClipboardHelper CurrentClipboardHelper
        {
            get
            {
                if(LabelEditFrame.CurrentLabel == null)
                {
                    return null;
                }
                if (LabelEditFrame.CurrentLabel is DieCutLabel)
                    return _dieCutClipboardHelper;
                else
                    return _contClipboardHelper;
            }
        }

        /// <summary>
        /// Puts the copied barcode text into the active frame's CurrentSelectedText as its only
        /// entry, then runs Copy on the given box. mpBox must be a MapEditBox for the cast.
        /// </summary>
        internal void BarcodeCopyHandler(string strCopyText, object mpBox)
        {
            LabelEditFrame _lef = LabelEditFrame;
            if (_lef != null && _lef.editobjectFramlist != null)
            {
                if (_lef.CurrentSelectedText != null)
                {
                    _lef.CurrentSelectedText.Clear();
                }
                // The buffer gets its new entry before the Copy command executes.
                _lef.CurrentSelectedText.Add(new SelectedTextInfo() { ObjContent = strCopyText });
            }
            if (ApplicationCommands.Copy.CanExecute(null, (MapEditBox)mpBox))
            {
                ApplicationCommands.Copy.Execute(null, (MapEditBox)mpBox);
            }
        }
        /// <summary>
        /// Puts the cut text into the buffer and runs Cut, but only with an active frame and object
        /// list. Afterwards any selection still left in a MapEditBox is emptied.
        /// </summary>
        internal void BarcodeCutHandler(string strCutText, object mpBox)
        {
            LabelEditFrame _lef = LabelEditFrame;
            if (_lef != null && _lef.editobjectFramlist != null)
            {
                if (_lef.CurrentSelectedText != null)
                {
                    _lef.CurrentSelectedText.Clear();
                }
                _lef.CurrentSelectedText.Add(new SelectedTextInfo() { ObjContent = strCutText});
                if (ApplicationCommands.Cut.CanExecute(null, (MapEditBox)mpBox))
                {
                    ApplicationCommands.Cut.Execute(null, (MapEditBox)mpBox);
                }
                
            }
            // Setting TextSelection.Text to an empty string deletes the selected content from the
            // box.
            if(mpBox is MapEditBox)
            {
                TextSelection selection = ((MapEditBox)mpBox).Selection;
                selection.Text = "";
            }
        }
        #endregion
        /// <summary>
        /// Validation is turned off only under ConsistentFormat when the first object is a text
        /// frame whose text uses ShrinkToFit; every other case returns true.
        /// </summary>
        public bool IsValidationOn()
        {
            bool isValidOn = true;
            if(LabelEditFrame != null && LabelEditFrame.ConsistentFormat)
            {
                IObjectEditFrame<LabelObject> objEditFrame = LabelEditFrame.editobjectFramlist.ObjectEditFramList[0];
                if(objEditFrame !=null && objEditFrame is TextObjectEditFrame && ((TextObjectEditFrame)objEditFrame).LabelObject is TextObject)
                {
                    TextObject txtobject = (TextObject)((TextObjectEditFrame)objEditFrame).LabelObject;
                    if (txtobject.FitMode == TextFitMode.ShrinkToFit)
                        isValidOn = false;
                }
            }
            return isValidOn;
        }
        /// <summary>
        /// Checks whether strValue would overflow text objects on a clone of the current label, so
        /// the real label is untouched. Returns false on any overflow tested, true otherwise, and
        /// true with no active frame.
        /// </summary>
        public bool ValidationHandler(string strValue)
        {
            bool isValidOn = true;
            if(LabelEditFrame != null)
            {
                if (LabelEditFrame.ConsistentFormat)
                {
                    // With ConsistentFormat only the first text object is tested; the loop breaks
                    // after it whatever the result.
                    DYMO.CALROREX.Runtime.Label lbl = (DYMO.CALROREX.Runtime.Label)LabelEditFrame.CurrentLabel.Clone();
                    foreach (LabelObject lbldata in lbl.LabelObjects)
                    {
                        if (lbldata is TextObject)
                        {
                            StyledText txtStyled = ((TextObject)lbldata).StyledText;
                            TextStyle txtstyle = ((TextObject)lbldata).DefaultTextStyle;
                            // The candidate text takes the style of the object's first styled run,
                            // or the default style when there are no runs.
                            if(txtStyled !=null && txtStyled.Count() > 0)
                            {
                                var firstElement = txtStyled.First();
                                txtstyle = firstElement.Attributes;
                            }
                            ((TextObject)lbldata).FitMode = TextFitMode.None;
                            ((TextObject)lbldata).StyledText = new StyledText(strValue, txtstyle);
                            // FitMode None is set first so overflow is reported instead of the
                            // text being shrunk to fit.
                            if(((TextObject)lbldata).IsOverFlow)
                                isValidOn = false;
                            break;
                        }
                    }
                }
                else
                {
                    // Without ConsistentFormat every text object is tested until one overflows.
                    DYMO.CALROREX.Runtime.Label lbl = (DYMO.CALROREX.Runtime.Label)LabelEditFrame.CurrentLabel.Clone();
                    foreach (LabelObject lbldata in lbl.LabelObjects)
                    {
                        if (lbldata is TextObject)
                        {
                            StyledText txtStyled = ((TextObject)lbldata).StyledText;
                            TextStyle txtstyle = ((TextObject)lbldata).DefaultTextStyle;
                            if (txtStyled != null && txtStyled.Count() > 0)
                            {
                                var firstElement = txtStyled.First();
                                txtstyle = firstElement.Attributes;
                            }
                            ((TextObject)lbldata).FitMode = TextFitMode.None;
                            ((TextObject)lbldata).StyledText = new StyledText(strValue, txtstyle);
                            if (((TextObject)lbldata).IsOverFlow)
                            {
                                isValidOn = false;
                                break;
                            }
                        }
                    }
                }
            }
            return isValidOn;
        }
        /// <summary>
        /// Prepares and opens the serialization control for a text or barcode object. The target is
        /// the selected one, else the first such object. A selection range is derived so the
        /// control starts from the last meaningful character or the user's selection.
        /// </summary>
        public void OpenSerializationWindowsFromFirstCell(string defaultColumneName)
        {
            IObjectEditFrame<LabelObject> objEditFrame = Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => (o.LabelObject is TextObject || o.LabelObject is BarcodeObject) && o.IsSelected).FirstOrDefault();
            OverFlowMapEditBox mpEdit = TextObjectEditFrame._overflowEditorBox;
            // The fallback object skips the empty-text checks below, which apply only when a
            // selected object was found.
            if (objEditFrame == null || objEditFrame.LabelObject == null)
            {
                objEditFrame = Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => (o.LabelObject is TextObject || o.LabelObject is BarcodeObject)).FirstOrDefault();
                if (objEditFrame == null || objEditFrame.LabelObject == null)
                    return;
            }
            else
            {
                // A selected text object with empty text and no overflow editor, or a selected
                // barcode with empty text, opens nothing.
                if (mpEdit == null && objEditFrame is TextObjectEditFrame && ((TextObjectEditFrame)objEditFrame).LabelObject.TextData.Text.Length <= 0)
                    return;
                if (objEditFrame is BarcodeObjectEditFrame && ((BarcodeObjectEditFrame)objEditFrame).LabelObject.TextData.Text.Length <= 0)
                    return;
            }
            LabelEditFrame _lef = LabelEditFrame;
            // Serialization needs a current data row.
            if (_lef.CurrentDataRow == null)
                return;
                
            
            TextRange selection = null;
            // An existing mapping for this object name is cloned so the control can restore it
            // later.
            DataMapping mapping = Instance.LabelEditFrame.CurrentDataMaplist.Where(m => (m.TargetFieldName == objEditFrame.LabelObject.Name)).FirstOrDefault();
            DataMappingList origmapping = null;
            if(mapping != null)
            {
                origmapping = ((DataMapping)mapping.Clone()).Items;
            }
            if (objEditFrame is TextObjectEditFrame)
            {
                // When the overflow editor has content, its edited mapping replaces the stored
                // one; the range is then chosen only if that mapping has text items.
                if (mpEdit != null)
                {
                    TextRange txtContent = new TextRange(mpEdit.Document.ContentStart, mpEdit.Document.ContentEnd);
                    if(txtContent.Text.Length > 0)
                    {
                        origmapping = mpEdit.EditedDataMappingList.Clone() as DataMappingList;
                        if (origmapping.TextItems.Count > 0)
                        {
                            // With no user selection, the last character is used only when the
                            // mapping has no field items. With a selection, the range is trimmed
                            // by getFilteredTextRange.
                            if (mpEdit.Selection.Text.Length <= 0)
                            {
                                if (origmapping.FieldItems.Count <= 0)
                                    selection = getLastTextRange(mpEdit.Document.ContentStart, mpEdit.Document.ContentEnd);
                            }
                            else
                            {

                                selection = getFilteredTextRange(mpEdit.Selection.Start, mpEdit.Selection.End);

                            }
                        }
                    }
                }
            }
            else if (objEditFrame is BarcodeObjectEditFrame)
            {
                // A fresh FlowDocument starts with no blocks, so a paragraph is added to hold the
                // barcode text as a styled run.
                FlowDocument paragraph = new FlowDocument();
                if (paragraph.Blocks.Count <= 0)
                {
                    paragraph.Blocks.Add(new Paragraph());
                }
                Paragraph lastBlock = paragraph.Blocks.Last() as Paragraph;
                // The barcode text is styled with a clone of the active frame's text formatting
                // style before the last range is taken from it.
                TextStyle commonStyle = _lef.textFormattingModel.textStyle.Clone() as TextStyle;
                Run txtRun = new Run(((BarcodeObject)((BarcodeObjectEditFrame)objEditFrame).LabelObject).TextData.Text);
                TextEditorHelper.AddRunToParagraph(lastBlock, txtRun, commonStyle, true);
                
                selection = getLastTextRange(paragraph.ContentStart, paragraph.ContentEnd);
            }

            OpenSerializationWindows(origmapping, objEditFrame.LabelObject.Name,objEditFrame.ObjectBounds, selection, defaultColumneName, objEditFrame.LabelObject.GetType());
        }
        /// <summary>
        /// Opens serialization for one object. It starts an undo group that CloseSerializationData
        /// ends, hides its bar and the popups, builds the hidden editor and overlay, then
        /// positions, shows and focuses the serialization control.
        /// </summary>
        internal void OpenSerializationWindows(DataMappingList dataMappingList, string objectname, Rect objectbound, TextRange selection, string _defaultColumneName, Type lblobjType)
        {
            IObjectEditFrame<LabelObject> objEditFrame = Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => o.LabelObject.Name == objectname).FirstOrDefault();
            // The "LEF" undo group stays open until CloseSerializationData collapses the control
            // and calls UndoEndInvoke.
            this.LabelEditFrame.UndoBeginInvoke("LEF");
            // Closes the bar of this object type even if pinned, since no pin flag is passed.
            CloseFormattingBar(lblobjType);
            CloseObjectManipulationControl();
            // For text, when the incoming list has no field items, clones of the current mapping's
            // field items are appended, so existing field links are kept.
            if (lblobjType == typeof(TextObject))
            {
                ((TextObjectEditFrame)objEditFrame).ClearOverFlowMap(true);
                DataMapping currentMapping = this.LabelEditFrame.CurrentDataMaplist.Where(m => (m.TargetFieldName == objEditFrame.LabelObject.Name)).FirstOrDefault();
                if (currentMapping != null && currentMapping.Items != null && currentMapping.Items.Count > 0 && currentMapping.Items.FieldItems != null)
                {
                    DataMappingList orgdataMappingList = currentMapping.Items.FieldItems.Clone() as DataMappingList;
                        // Appending only when the list has no field items keeps fields from being
                        // added twice.
                        if (dataMappingList.FieldItems.Count <= 0)
                        {
                            foreach (DataMappingItem mapItem in currentMapping.Items.FieldItems)
                            {
                                dataMappingList.Add(mapItem.Clone() as DataMappingFieldItem);
                            }
                        }
                }
            }
            // A clone is kept as originMapping, apart from the list handed to the editor.
            dataserializationControl.originMapping = dataMappingList.Clone() as DataMappingList;
            DataRow currRow = this.LabelEditFrame.CurrentDataRow;
            bool IsVertical = false;
            OverFlowMapEditBox mpEdit = null;
            TextStyle txtstyle = DefaultTextFormattingModel.textStyle;

            if ((lblobjType == typeof(TextObject)))
            {
                if (((TextObjectEditFrame)objEditFrame).FormattingModel != null)
                {
                    if (((TextObjectEditFrame)objEditFrame).FormattingModel.IsVertical != null)
                    {
                        IsVertical = ((TextObjectEditFrame)objEditFrame).FormattingModel.IsVertical.Value;
                    }
                }
                var txtObj = ((TextObjectEditFrame)objEditFrame).LabelObject;
                // The style comes from a clone of the first styled run's attributes when present,
                // otherwise from the frame's formatting model; non-text objects keep the default
                // model's style.
                if (txtObj.StyledText.Elements.Count() > 0)
                {
                    var firstElement = txtObj.StyledText.FirstOrDefault();
                    TextStyle txtStyle = firstElement.Attributes;
                    if (txtStyle != null)
                    {
                        txtstyle = txtStyle.Clone() as TextStyle;
                    }
                    else
                    {
                        txtstyle = ((TextObjectEditFrame)objEditFrame).FormattingModel.textStyle;
                    }
                }
                else
                {
                    txtstyle = ((TextObjectEditFrame)objEditFrame).FormattingModel.textStyle;
                }
                // The editor gets its own clone of the mapping list, so edits in it do not change
                // dataMappingList.
                mpEdit = CreateOverFlowEditorForSerialization(dataMappingList.Clone() as DataMappingList, (TextObjectEditFrame)objEditFrame);
                // With no precomputed selection, the editor is asked to raise its document-loaded
                // notification and the frame is registered for it.
                if (selection == null)
                {
                    mpEdit.RaiseDocumentLoaded = true;
                    this.LabelEditFrame.Add_OverflowDocumentIsLoaded();
                }
            }
            // The overlay covers the object's bounds on the editor canvas so selected segments can
            // be highlighted there.
            addselection(objEditFrame.ObjectBounds, this.LabelEditFrame.LabelColors.BackgroundColor);
            Point txtFormat_Location = objEditFrame.ActiveBoard.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
            // The control opens 30 units right of and 290 above the board origin, but never above
            // this_minY. A board origin at (100, 400) gives (130, 110).
            Point showDsLocation = new Point(txtFormat_Location.X + 30, Math.Max(dataserializationControl.this_minY, txtFormat_Location.Y - 290));
            SerializationSegments serializedSegment = new SerializationSegments(selection, LabelEditFrame.CurrentDataMaplist, objEditFrame.LabelObject.Name, currRow, IsVertical, _defaultColumneName,txtstyle);
            serializedSegment.serializingOverflowMapEditBox = mpEdit;
            dataserializationControl.SerializingSegments = serializedSegment;
            dataserializationControl.SetValue(Canvas.LeftProperty, showDsLocation.X);
            dataserializationControl.SetValue(Canvas.TopProperty, showDsLocation.Y);
            // Z-order on the editor canvas: editor at max-5, overlay at max-4, and the control
            // above both at max-2.
            dataserializationControl.SetValue(System.Windows.Controls.Panel.ZIndexProperty, Int32.MaxValue - 2);
            dataserializationControl.Visibility = Visibility.Visible;
            // Object handles are hidden while serializing; CloseSerializationData shows them
            // again.
            objEditFrame.UpdateHandles(false);
            dataserializationControl.Focus();
        }

        /// <summary>
        /// Builds a hidden, read-only editor over a clone of the text object, carrying only this
        /// object's mappings for the current data row, and adds it to the active frame's editor
        /// canvas.
        /// </summary>
        internal  OverFlowMapEditBox CreateOverFlowEditorForSerialization(DataMappingList dataMappingList, TextObjectEditFrame txtobjectFrame)
        {
            LabelEditFrame _lef = LabelEditFrame;
            // Reduces the mapping list to the entries for this object name against the current
            // data row.
            DataMappingListCollection oneTextMappings = DataMappingHelper.getOneTextMapping(dataMappingList, txtobjectFrame.LabelObject.Name, _lef.CurrentDataRow);
            TextFormattingModel txtmodel = txtobjectFrame.FormattingModel == null ? this.DefaultTextFormattingModel : txtobjectFrame.FormattingModel;
            System.Windows.Media.Color backgroundColor = txtmodel.fColor.Value;
            TextObject txtobject = txtobjectFrame.LabelObject.Clone() as TextObject;
            OverFlowMapEditBox mpEdit = new OverFlowMapEditBox(txtobject, txtmodel.textStyle, backgroundColor, txtobjectFrame.ObjectBounds, new Point(Double.NaN, Double.NaN), new Point(Double.NaN, Double.NaN), false, false, false);
            mpEdit.Name = serializationTextEditorName;
            mpEdit.OverFlowDataRow = _lef.CurrentDataRow;
            mpEdit.CurrentDataMaplist = oneTextMappings;
            mpEdit.ConsistentFormat = _lef.ConsistentFormat;
            mpEdit.textFormattingModel = txtmodel;
            mpEdit.BorderThickness = new Thickness(0);
            // The formatting model's colour goes to the constructor, but the visible background is
            // set to the label's background colour.
            mpEdit.Background = new SolidColorBrush(_lef.LabelColors.BackgroundColor);
            mpEdit.IsReadOnly = true;
            // Kept below the overlay (max-4) and the serialization control (max-2).
            System.Windows.Controls.Panel.SetZIndex(mpEdit, Int32.MaxValue - 5);
            if(Instance.LabelEditFrame.EditorCanvas.Children.Contains(mpEdit))
            {
                _lef.EditorCanvas.Children.Remove(mpEdit);
            }
            Instance.LabelEditFrame.EditorCanvas.Children.Add(mpEdit);
            // Added collapsed; CloseSerializationData later finds every such editor on the canvas
            // and removes it.
            mpEdit.Visibility = Visibility.Collapsed;
            return mpEdit;
        }

        /// <summary>
        /// Adds the highlight overlay sized and placed to the object's bounds, fully transparent,
        /// above the serialization editor.
        /// </summary>
        private void addselection(Rect bounds, Color backgroundColor)
        {
            LabelEditFrame _lef = LabelEditFrame;
            SerializingTextOverFlow seletedArea = new SerializingTextOverFlow();
            seletedArea.Name = serializationTextSelectionName;
            seletedArea.Width = bounds.Width;
            seletedArea.Height = bounds.Height;
            // Curtain colour and opacity 0 are set here; the overlay's SelectionList and
            // SelectedRect are supplied later by displayHighlight and HighlightSelectedSegment.
            seletedArea.bdCurtain.Background = new SolidColorBrush(Colors.Green);
            seletedArea.Opacity = 0;
            Canvas.SetLeft(seletedArea, bounds.Left);
            Canvas.SetTop(seletedArea, bounds.Top);
            // Sits just above the editor (max-5) and below the control (max-2).
            Panel.SetZIndex(seletedArea, Int32.MaxValue - 4);
            if(Instance.LabelEditFrame.EditorCanvas.Children.Contains(seletedArea))
            {
                _lef.EditorCanvas.Children.Remove(seletedArea);
            }
            Instance.LabelEditFrame.EditorCanvas.Children.Add(seletedArea);
        }

        /// <summary>
        /// Passes rectangles to the first overlay on the editor canvas; an empty list sets
        /// SelectionList to null.
        /// </summary>
        internal void displayHighlight(List<Rect> _selectionList)
        {
            SerializingTextOverFlow seletedArea = VisualTreeHelpers.FindVisualChild<SerializingTextOverFlow>(LabelEditFrame.EditorCanvas);
            if (seletedArea!=null)
            {
                if(_selectionList.Count > 0)
                    seletedArea.SelectionList = _selectionList;
                else
                {
                    seletedArea.SelectionList = null;
                }
            }
        }

        /// <summary>
        /// Marks one rectangle as the selected segment on the overlay, if one exists.
        /// </summary>
        internal void HighlightSelectedSegment(Rect rect)
        {
            SerializingTextOverFlow seletedArea = VisualTreeHelpers.FindVisualChild<SerializingTextOverFlow>(LabelEditFrame.EditorCanvas);
            if (seletedArea != null)
            {
                seletedArea.SelectedRect = rect;                
            }
        }

        /// <summary>
        /// Runs only while the serialization control is visible and the editor on the canvas has
        /// text; it hands the last-character range and the full content to the control's segment
        /// handler.
        /// </summary>
        internal void IsDocumentLoaded()
        {
            if (dataserializationControl == null || dataserializationControl.Visibility != Visibility.Visible)
                return;
            OverFlowMapEditBox mpEdit = VisualTreeHelpers.FindVisualChild<OverFlowMapEditBox>(LabelEditFrame.EditorCanvas);
            if (mpEdit == null || new TextRange(mpEdit.Document.ContentStart, mpEdit.Document.ContentEnd).Text.Length <= 0)
                return;
            TextRange lastTextRange = null;
            // origtxtrange and lastTextRange hold the same range.
            TextRange origtxtrange = lastTextRange = getLastTextRange(mpEdit.Document.ContentStart, mpEdit.Document.ContentEnd);
            TextRange txtContent = new TextRange(mpEdit.Document.ContentStart, mpEdit.Document.ContentEnd);
            dataserializationControl.SerializingSegments.HandleSelection(lastTextRange, txtContent);
        }
        /// <summary>
        /// Decides whether the serialization command applies: there must be a data row and exactly
        /// one text or barcode object that is selected or current, and its content or mapping must
        /// offer something to serialize.
        /// </summary>
        public bool IsSerializable()
        {
            if (LabelEditFrame == null || LabelEditFrame.EditorCanvas == null)
                return false;
            if (LabelEditFrame.CurrentDataRow == null)
                return false;
            // Two or more qualifying objects return false, just like none.
            if (LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => ((o.LabelObject is TextObject || o.LabelObject is BarcodeObject) && (o.IsSelected || o.IsCurrent))).Count() != 1)
                return false;
            IObjectEditFrame<LabelObject> objEditFrame = LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => ((o.LabelObject is TextObject || o.LabelObject is BarcodeObject) && (o.IsSelected || o.IsCurrent))).FirstOrDefault();
            DataMapping mapping = null;
            if (objEditFrame != null)
            {
                mapping = LabelEditFrame.CurrentDataMaplist.Where(m => (m.TargetFieldName == objEditFrame.LabelObject.Name)).FirstOrDefault();
            }
            OverFlowMapEditBox mpEdit = TextObjectEditFrame._overflowEditorBox;
            if (objEditFrame == null || objEditFrame.LabelObject == null)
                return false;
            if (mpEdit == null && objEditFrame is TextObjectEditFrame && ((TextObjectEditFrame)objEditFrame).LabelObject.TextData.Text.Length <= 0)
                return false;
            if (objEditFrame is BarcodeObjectEditFrame)
            {
                BarcodeObject barcodeObject = ((BarcodeObjectEditFrame)objEditFrame).LabelObject as BarcodeObject;
                // A QR code returns false as soon as the email, phone, SMS or web-page strategy
                // reports its text as valid data; other barcodes only need non-empty text.
                if (barcodeObject.BarcodeType == BarcodeType.QRCode)
                {
                    string barcodeText = barcodeObject.TextData.Text ;
                    bool res  = true;
                    QRCodeEmailStrategy emailstrategy = new QRCodeEmailStrategy();
                    QRCodePhoneStrategy phonestrategy = new QRCodePhoneStrategy();
                    QRCodeSMSStrategy smsstrategy = new QRCodeSMSStrategy();
                    QRCodeWebPageStrategy webstrategy = new QRCodeWebPageStrategy();
                    // res is the negated result, so a true result from any strategy ends the check
                    // with false.
                    res = !emailstrategy.IsValidData(barcodeText, mapping);
                    if (res == false)
                        return res;
                    res = !phonestrategy.IsValidData(barcodeText, mapping);
                    if (res == false)
                        return res;
                    res = !smsstrategy.IsValidData(barcodeText, mapping);
                    if (res == false)
                        return res;
                    res = !webstrategy.IsValidData(barcodeText, mapping);
                    if (res == false)
                        return res;
                }
                else
                {
                    // Non-QR barcodes with empty text cannot be serialized.
                    if (barcodeObject.TextData.Text.Length <= 0)
                        return false;
                }
            }
            
            // With no stored mapping, only an overflow editor that already has edited mapping
            // items qualifies.
            if (mapping == null)
            {
                if (mpEdit == null || (mpEdit.EditedDataMappingList == null || mpEdit.EditedDataMappingList.Count <= 0))
                    return false;
            }
            else
            {
                if(mpEdit!= null)
                {
                   
                    TextRange txtContent = new TextRange(mpEdit.Document.ContentStart, mpEdit.Document.ContentEnd);
                    // Line breaks are removed and the text trimmed before testing, so content of
                    // only blank paragraphs counts as empty.
                    string txtString = txtContent.Text.Replace("\r", "").Replace("\n", "").Trim();
                    if(txtString.Length <=0)
                    {
                        if (mpEdit.EditedDataMappingList.FieldItems.Count > 0)
                        {
                            DataMappingFieldItem fieldItem = mpEdit.EditedDataMappingList.FieldItems.FirstOrDefault() as DataMappingFieldItem;
                            if (fieldItem == null)
                                return false;

                            // Empty editor text still qualifies when its first field item names a
                            // column in the current row whose value prints as non-empty.
                            if (this.LabelEditFrame.CurrentDataRow.Table.Columns.Contains(fieldItem.FieldName) && this.LabelEditFrame.CurrentDataRow[fieldItem.FieldName] != null && this.LabelEditFrame.CurrentDataRow[fieldItem.FieldName].ToString().Length > 0)
                            {

                            }
                            else
                                return false;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        // Non-empty editor text decides the result directly through
                        // Tools.IsContainsAlphaOrNumeric.
                        return Tools.IsContainsAlphaOrNumeric(txtString) ;
                    }
                    
                }
                else
                {
                    
                    // With a current data column field name set, the first selected or current
                    // object of any type is re-picked before the text test.
                    if (!String.IsNullOrEmpty(LabelEditFrame.CurrentDataColumnFieldName))
                    {
                        objEditFrame = Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => (o.IsSelected || o.IsCurrent)).FirstOrDefault();
                        if (objEditFrame == null)
                        {
                            return false;
                        }
                    }
                    // The object's own text must be non-empty and pass
                    // Tools.IsContainsAlphaOrNumeric.
                    if (objEditFrame.LabelObject.TextData.Text.Length <= 0 || !Tools.IsContainsAlphaOrNumeric(objEditFrame.LabelObject.TextData.Text))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Walks back from the end one insertion position at a time, skipping line breaks and
        /// single characters that pass neither Tools.IsContainsOnlyNumber nor Tools.IsLatinAlpha,
        /// and stops at the last character that does. Content "ab." yields a range over "b".
        /// Returns null when there is no position before the end.
        /// </summary>
        TextRange getLastTextRange(TextPointer contentStart, TextPointer contentEnd)
        {
            TextRange txtSelection = null;
            TextPointer txt1 = contentEnd;
            // txt1 is the end of the window and txt2 its start, one position further back.
            TextPointer txt2 = txt1.GetNextInsertionPosition(LogicalDirection.Backward);
            if (txt1 != null && txt2 != null)
            {
                for (; txt2 != null && txt2.CompareTo(contentStart) >= 0; txt2 = txt2.GetNextInsertionPosition(LogicalDirection.Backward))
                {
                    TextRange txt1txt2 = new TextRange(txt2, txt1);
                    // A paragraph boundary reads as "\r\n" in TextRange text, so the window's end
                    // steps back over both characters before the scan continues.
                    if (txt1txt2.Text.Contains("\n"))
                    {
                        txt1 = txt1.GetNextInsertionPosition(LogicalDirection.Backward);
                        txt1txt2 = new TextRange(txt2, txt1);
                        if (txt1txt2.Text.Contains("\r"))
                        {
                            txt1 = txt1.GetNextInsertionPosition(LogicalDirection.Backward);
                            txt1txt2 = new TextRange(txt2, txt1);
                        }
                        txt2 = txt1.GetNextInsertionPosition(LogicalDirection.Backward);
                        if (txt2 != null)
                            txt1txt2 = new TextRange(txt2, txt1);
                    }
                    // A single character that fails both checks moves the end back one position,
                    // so trailing punctuation and spaces are dropped.
                    if (txt1txt2.Text.Length == 1)
                    {
                        if (Tools.IsContainsOnlyNumber(txt1txt2.Text) || Tools.IsLatinAlpha(txt1txt2.Text))
                            break;
                        else
                            txt1 = txt1.GetNextInsertionPosition(LogicalDirection.Backward);
                    }
                    // Stops at the start of the content; the range then spans whatever window
                    // remains.
                    if (txt2 == null || txt2.GetNextInsertionPosition(LogicalDirection.Backward) == null) { break; }
                }
                if (txt2 != null)
                {
                    txtSelection = new TextRange(txt2, txt1);
                }
            }
            return txtSelection;
        }
        /// <summary>
        /// Trims a selection from its end, one insertion position at a time, until the remaining
        /// text passes Tools.IsLatinAlpha or Tools.IsContainsOnlyNumber or is down to one
        /// character. The start stays fixed.
        /// </summary>
        TextRange getFilteredTextRange(TextPointer contentStart, TextPointer contentEnd)
        {
            TextRange txtSelection = null;
            TextPointer txt1 = contentEnd;
            TextPointer txt2 = contentStart;
            if (txt1 != null && txt2 != null)
            {
                while (txt2 != null && txt2.CompareTo(contentStart) >= 0)
                {
                    TextRange txt1txt2 = new TextRange(txt2, txt1);
                    // Example: the selection "12, " fails, then "12," fails, then "12" passes the
                    // number check and is returned.
                    if (Tools.IsLatinAlpha(txt1txt2.Text) || Tools.IsContainsOnlyNumber(txt1txt2.Text))
                    {
                        break;
                    }
                    else
                    {
                        txt1 = txt1.GetNextInsertionPosition(LogicalDirection.Backward);
                    }

                    // The length test uses the text before the end moved, so a one-character
                    // window ends the loop after a single trim.
                    if (txt1txt2.Text.Length == 1 || txt1 == null || txt1.GetNextInsertionPosition(LogicalDirection.Backward) == null) { break; }
                }
                if (txt2 != null)
                {
                    txtSelection = new TextRange(txt2, txt1);
                }
            }
            return txtSelection;
        }
        /// <summary>
        /// Ends serialization: raises ClosedSerializationCommand, then removes the temporary
        /// editors and overlays, restores the original mapping when asked, collapses the control,
        /// ends the undo group and shows the object's handles again.
        /// </summary>
        internal void CloseSerializationData(string objectname, bool IsClosed, DataMappingList OriginalMappingList = null)
        {
            // The command is raised even when the control is not visible.
            if (AppCommands.ClosedSerializationCommand.CanExecute(null, this as IInputElement))
            {
                AppCommands.ClosedSerializationCommand.Execute(null, this as IInputElement);
            }

            if (dataserializationControl != null && dataserializationControl.Visibility == Visibility.Visible)
            {
                // Every overflow editor on the editor canvas is cleared without triggering updates
                // and removed.
                List<OverFlowMapEditBox> mpCollection = VisualTreeHelpers.GetVisualChildCollection<OverFlowMapEditBox>(LabelEditFrame.EditorCanvas);
                for (int i = 0; i < mpCollection.Count; i++)
                {
                    OverFlowMapEditBox mpEdit = mpCollection[i];
                    mpEdit.ClearDocumentWithoutUpdate();
                    System.Windows.Controls.Panel.SetZIndex(mpEdit, 0);
                    mpEdit.Visibility = Visibility.Collapsed;
                    LabelEditFrame.EditorCanvas.Children.Remove(mpEdit);
                    mpEdit = null;

                }
                List<SerializingTextOverFlow> txtOverFlowCollection = VisualTreeHelpers.GetVisualChildCollection<SerializingTextOverFlow>(LabelEditFrame.EditorCanvas);
                for (int i = 0; i < txtOverFlowCollection.Count; i++)
                {
                    SerializingTextOverFlow seletedArea = txtOverFlowCollection[i];
                    LabelEditFrame.EditorCanvas.Children.Remove(seletedArea);
                    seletedArea.Visibility = Visibility.Collapsed;
                    seletedArea.Width = 0;
                    seletedArea.Height = 0;
                    System.Windows.Controls.Panel.SetZIndex(seletedArea, 0);
                    seletedArea = null;
                }

                // OriginalMappingList is applied only when supplied and a mapping exists for this
                // object name.
                if (OriginalMappingList != null)
                {
                    DataMapping currentMapping = Instance.LabelEditFrame.CurrentDataMaplist.
                        Where(m => m.TargetFieldName == objectname).FirstOrDefault();
                    if (currentMapping != null)
                    {
                        // The original items replace the current ones when closing outright, when
                        // the mapping has no field items, or when it has text items; a mapping
                        // with only field items is otherwise kept.
                        if (IsClosed || currentMapping.Items.FieldItems.Count <= 0 ||
                            currentMapping.Items.TextItems.Count > 0)
                        {
                            if (currentMapping.Items.Count > 0)
                            {
                                currentMapping.Items.Clear();
                            }
                            foreach (DataMappingItem mapItem in OriginalMappingList)
                            {
                                currentMapping.Items.Add(mapItem);
                            }
                        }
                    }
                }
                IObjectEditFrame<LabelObject> frame = Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(o => o.LabelObject.Name == objectname).FirstOrDefault(); 
                // The undo group is ended only when the control actually goes from visible to
                // collapsed, pairing with UndoBeginInvoke in OpenSerializationWindows.
                if (dataserializationControl.Visibility != Visibility.Collapsed)
                {
                    dataserializationControl.Visibility = Visibility.Collapsed;
                    this.LabelEditFrame.UndoEndInvoke("LEF");
                }
                // Handles hidden by OpenSerializationWindows are shown again.
                frame.UpdateHandles(true);
            }
        }
        /// <summary>
        /// Removes the bar for an object type. With the default ignorePin of true it is always
        /// removed; with false, a pinned bar stays and only has its AlternateBool value cleared.
        /// </summary>
        internal void CloseFormattingBar(Type type, bool ignorePin = true)
        {
            UIElement formattingBar = GetFormattingBarFromType(type);
            if (formattingBar != null && _formattingCanvas.Children.Contains(formattingBar))
            {
                // No CloseWindow teardown runs on this path, so the bar's pin and drag handlers
                // stay attached.
                if (ignorePin)
                {
                    _formattingCanvas.Children.Remove(formattingBar);
                    return;
                }
                // Reached only when a caller passes ignorePin false.
                if (IsPopupPinned(formattingBar))
                {
                        formattingBar.SetValue(MiscProperties.AlternateBoolProperty, false);
                }
                else
                {
                    _formattingCanvas.Children.Remove(formattingBar);
                }
            }
        }
        /// <summary>
        /// Removes unpinned bars and hides pinned ones so ShowInitialWindow can make them visible
        /// again, then closes any open serialization without restoring mappings.
        /// </summary>
        public void HidePinnedBars()
        {
            if (_formattingCanvas != null)
            {
                List<UIElement> formattingBarsCollection = new List<UIElement>();
                
                // Bars are gathered first and removed afterwards, as in CloseFormattingBarWindow.
                foreach (UIElement formattingBar in _formattingCanvas.Children)
                {
                    if (!(formattingBar is ToolBox) && !(formattingBar is ObjectSelectionControl) && CloseWindow(formattingBar))
                    {
                        formattingBarsCollection.Add(formattingBar);
                    }
                    else if (!(formattingBar is ToolBox) && !(formattingBar is ObjectSelectionControl) && IsPopupPinned(formattingBar))
                    {
                        // Hidden rather than Collapsed, so the bar keeps its layout space on the
                        // canvas.
                        formattingBar.Visibility = Visibility.Hidden;
                    }
                }
                foreach(UIElement formattingBar in formattingBarsCollection)
                {
                    _formattingCanvas.Children.Remove(formattingBar);
                }
            }
            
            // Closes serialization for the object it was opened for.
            if (dataserializationControl != null && dataserializationControl.Visibility == Visibility.Visible)
            {
                CloseSerializationData(dataserializationControl.SerializingSegments.objectName, false);
            }
        }

        /// <summary>
        /// Rebuilds every data mapping of the active frame with the given text style and always
        /// returns true. Field items are restyled and re-added, text items are recreated with the
        /// new style, and newline items are kept unless ignorelinebreaker is set. Other item kinds
        /// are dropped.
        /// </summary>
        public bool UpdateMapping(TextFormattingModel txtFModel,bool ignorelinebreaker = false)
        {
            // Works from a clone taken before the live list is cleared, so clearing does not
            // disturb the loop.
            DataMappingListCollection origMapList = Instance.LabelEditFrame.CurrentDataMaplist.Clone() as DataMappingListCollection;
            // IsBeginInvok stays set for the whole clear-and-refill and is reset after the last
            // mapping is added.
            Instance.LabelEditFrame.CurrentDataMaplist.IsBeginInvok = true;
            Instance.LabelEditFrame.CurrentDataMaplist.CleartemsFromPublic();
            // reset the new fonts in our master list
            int counter = 0;
            foreach (var mapping in origMapList)
            {
                DataMappingList mappings = new DataMappingList();
                foreach (var item in mapping.Items)
                {
                    // Field items are restyled in place and added to the new list.
                    if (item is DataMappingFieldItem)
                    {
                        ((DataMappingFieldItem)item).FieldStyle = txtFModel.textStyle;
                        mappings.Add(item);
                    }
                    // Text items keep their text but are rebuilt as new items whose styled text
                    // uses the new style.
                    if (item is DataMappingTextItem)
                    {
                        StyledText txtStyled = new StyledText(((DataMappingTextItem)item).Text.Text, txtFModel.textStyle);
                        DataMappingTextItem txtItem = new DataMappingTextItem(new TextData(txtStyled));
                        mappings.Add(txtItem);
                    }
                    // With ignorelinebreaker true, line breaks disappear from the rebuilt mapping.
                    if(!ignorelinebreaker && item is DataMappingNewLineItem)
                    {
                        mappings.Add(item);
                    }
                }
                Instance.LabelEditFrame.CurrentDataMaplist.Add(new DataMapping(mapping.TargetFieldName, mappings));
                counter++;
            }
            // Reset only after the last mapping is added back.
            Instance.LabelEditFrame.CurrentDataMaplist.IsBeginInvok = false;
            return true;
        }
    }
}
