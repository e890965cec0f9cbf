using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Commands;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using DYMO.WPFCommon.Resources.LocalizationResources;
using Font = System.Drawing.Font;
using FontFamily = System.Windows.Media.FontFamily;
using MessageBox = System.Windows.MessageBox;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;
using TextAlignment = DYMO.CALROREX.Runtime.TextAlignment;
using ListBox = System.Windows.Controls.ListBox;
using ListBoxItem = System.Windows.Controls.ListBoxItem;
using DYMO.WPFCommon.MVVM;
using System.Windows.Controls.Primitives;
using Thickness = System.Windows.Thickness;

namespace DYMO.WPFCommon.Controls
{
    public class OverFlowMapEditBox : RTBwithVisibleCaret, IUseDragData<string>, IDragPositionable, IDisposable
    {
        #region Fields

        /// <summary>
        /// Set by the constructors. When true, the editor reports its size through the
        /// continuous-resize delegate instead of growing its own bounds, Return is not tracked as a
        /// line break, and auto-fitting leaves the width unbounded.
        /// </summary>
        private bool isContinuousLabel = false;
        /// <summary>
        /// When true and the frame's current label is a DieCutLabel, outline, fit mode and text
        /// block changes are also copied to the first object linked to the current text object by
        /// name.
        /// </summary>
        private bool isThereLinkedObject = false;

        /// <summary>
        /// Set in OnPreviewKeyDown when Return is pressed outside a continuous label, and by
        /// refreshFontFamily when lists or tables appear. While it is set, UpdateTextBlock returns
        /// right after regenerating the working list; CheckReturnKey then clears it and runs the
        /// full update.
        /// </summary>
        private bool returnKeyEntered = false;

        private bool CheckEnterKeyToSpace = false;
        // flag to indicate if the serialization is allowed in work environment
        private bool AllowDataSerialization = false;

        //To keep track of removable in line item in vertical mode
        private EditorStaticElement removedfieldItem;

        /// <summary>
        /// Backing delegate for OnSizeChanged. ChangeSize, SetToAutoFit and BacktoAutoFitPoint
        /// invoke it directly (not as a routed event) to tell the host that the editor grew or went
        /// back to its original bounds.
        /// </summary>
        private OverFlowSizeChangedHandler _overFlowSizeChanged;
        /// <summary>
        /// Backing delegate for ContinuousLabelResizeRequested. It is invoked as a plain delegate
        /// for continuous labels, with the routed event id OnContinuousReSizeEvent passed inside
        /// the event args, so the host can resize the label to the current text block.
        /// </summary>
        private ContinuousReSizeEventHandler _continuousReSize;

        /// <summary>
        /// Working copy of the mapping items for the current text object. UpdateTextBlock
        /// regenerates it from the document, and it reaches CurrentDataMaplist only as a clone,
        /// through UpdateDataMapping or ClearDocumentWithoutUpdate.
        /// </summary>
        public DataMappingList EditedDataMappingList;

        /// <summary>
        /// Re-entrancy guard. It is raised around each programmatic document change so that
        /// OnTextChanged, UpdateTextFormattingfromSelection and UpdateSelectionFromFormattingTool
        /// ignore the events those changes raise, and it is lowered again once the change is
        /// finished.
        /// </summary>
        private bool _skipTextChange;

        /// <summary>
        /// Brush for the constructor's font color. It colours new paragraphs, runs and field
        /// elements and selects the background tint. It is replaced when the formatting bar reports
        /// an FPercentageColor change.
        /// </summary>
        private SolidColorBrush foregroundColor;

        private TextObject CurrentTextObjectProperty;

        /// <summary>
        /// Last drag or drop position relative to this control, recorded by the PreviewDrop handler
        /// and by UpdateDragPosition.
        /// </summary>
        private Point _currentDropPoint;

        /// <summary>
        /// Pointer positions handed to the constructors; NaN stands for "no point". On Loaded,
        /// SetCaretByPoint uses them either to place the caret or to select between the press point
        /// and the current point. For continuous labels, SetAlignment rescales mousePt.X.
        /// </summary>
        private Point mousePt = new Point(double.NaN, double.NaN);
        private Point mouseDownPt = new Point(double.NaN, double.NaN);

        /// <summary>
        /// Text that followed the caret within its run at the moment Return was pressed. After the
        /// document is rebuilt, CheckReturnKey walks insertion positions until the run text matches
        /// this value again, so the caret returns to the same spot.
        /// </summary>
        private string TextInRunAfterReturnKey = string.Empty;

        /// <summary>
        /// Direction used for caret offsets and character rectangles: Forward for left-to-right
        /// flow, Backward otherwise. This makes "after the inserted text" follow the reading
        /// direction in both layouts.
        /// </summary>
        private LogicalDirection logicaldirect
        {
            get
            {
                if (this.FlowDirection == FlowDirection.LeftToRight)
                    return LogicalDirection.Forward;
                return LogicalDirection.Backward;
            }
        }

        #endregion

        public delegate void OverFlowSizeChangedHandler(object sender, OverFlowSizeChangedEventArgs e);

        #region Routed Events

        /// <summary>
        /// Plain CLR event over _overFlowSizeChanged, not a routed event. ChangeSize grows the
        /// editor only when at least one handler is attached; otherwise it snaps the editor back to
        /// originalBound.
        /// </summary>
        public event OverFlowSizeChangedHandler OnSizeChanged
        {
            add { _overFlowSizeChanged += value; }
            remove { _overFlowSizeChanged -= value; }
        }

        /// <summary>
        /// Also a plain delegate, raised for continuous labels after text or fit changes. It is
        /// separate from the routed OnContinuousReSize event below, which this class registers but
        /// does not raise itself.
        /// </summary>
        public event ContinuousReSizeEventHandler ContinuousLabelResizeRequested
        {
            add { _continuousReSize += value; }
            remove { _continuousReSize -= value; }
        }

        /// <summary>
        /// Routed, tunnelling wrapper over OnContinuousReSizeEvent. In this class the event id is
        /// used only to fill ContinuousReSizeEventArgs for the plain delegate.
        /// </summary>
        public event ContinuousReSizeEventHandler OnContinuousReSize
        {
            add { AddHandler(OnContinuousReSizeEvent, value); }
            remove { RemoveHandler(OnContinuousReSizeEvent, value); }
        }

        /// <summary>
        /// When true, the Loaded handler raises the bubbling DocumentIsLoaded event after the
        /// document has been built, sized and the caret placed, so handlers see an editor that is
        /// ready.
        /// </summary>
        internal bool RaiseDocumentLoaded = false;
        public static readonly RoutedEvent DocumentIsLoadedEvent = EventManager.RegisterRoutedEvent("DocumentIsLoaded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OverFlowMapEditBox));

        public static readonly RoutedEvent OnContinuousReSizeEvent = EventManager.RegisterRoutedEvent("OnContinuousReSize", RoutingStrategy.Tunnel, typeof(ContinuousReSizeEventHandler), typeof(OverFlowMapEditBox));

        #endregion

        #region Dependency properties

        /// <summary>
        /// Dependency property whose change callback resets the editor size. RotateOverFlowEditor
        /// reassigns it, with width and height swapped for ±90 degrees. The callback fires only
        /// when the new Rect differs from the old one.
        /// </summary>
        public static readonly DependencyProperty originalBoundProperty = DependencyProperty.Register("originalBound", typeof(Rect), typeof(OverFlowMapEditBox), new FrameworkPropertyMetadata(Rect.Empty, OnOriginalBoundsChanged));

        /// <summary>
        /// OriginalBounds of OverFlow Editor. This property is used to refrence the OverFlow Editor at a point.
        /// </summary>
        public Rect originalBound
        {
            get { return (Rect)GetValue(originalBoundProperty); }
            set
            {
                SetValue(originalBoundProperty, value);
            }
        }

        /// <summary>
        /// If the originalBounds change in any way, we just reset the OverFlow editor as originalBounds is more like the reference for the OverFlow editor.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void OnOriginalBoundsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Rect.Empty is the metadata default and stands for "no bounds yet", so no reset
            // happens. Any other value, including one of zero size, resizes the document, the
            // control and the content host to that rectangle.
            OverFlowMapEditBox ofMapEditBox = obj as OverFlowMapEditBox;

            if (ofMapEditBox.originalBound != Rect.Empty)
            {
                ofMapEditBox.ResetSizeOfOverFlowEditor();
            }
        }

        /// <summary>
        /// Row that supplies the current values of mapped fields; each field element shows
        /// OverFlowDataRow[fieldName]. While this is null, createDocument builds the document from
        /// plain text instead of from the mapping list.
        /// </summary>
        public static readonly DependencyProperty OverFlowDataRowProperty = DependencyProperty.Register("OverFlowDataRow", typeof(DataRow), typeof(OverFlowMapEditBox), new FrameworkPropertyMetadata(null));

        public DataRow OverFlowDataRow
        {
            set { SetValue(OverFlowDataRowProperty, value); }
            get { return (DataRow)GetValue(OverFlowDataRowProperty); }
        }

        public static readonly DependencyProperty ConsistentFormatProperty = DependencyProperty.Register("ConsistentFormat", typeof(bool), typeof(OverFlowMapEditBox), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// This props is set by the LabelEditFrame based on the ConsistentFormat checkBox.
        /// If its false the editor doesnt respect the text formatting done in current LabelTextbject and takes in default text formatting
        /// </summary>
        public bool ConsistentFormat
        {
            set { SetValue(ConsistentFormatProperty, value); }
            get { return (bool)GetValue(ConsistentFormatProperty); }
        }

        public static readonly DependencyProperty CurrentDataMaplistProperty = DependencyProperty.Register("CurrentDataMaplist", typeof(DataMappingListCollection), typeof(OverFlowMapEditBox), new FrameworkPropertyMetadata(null, OnDataMaplistChanged));

        /// <summary>
        /// CurrentDataMaplist which is a collection of datamapping lists.
        /// </summary>
        public DataMappingListCollection CurrentDataMaplist
        {
            set { SetValue(CurrentDataMaplistProperty, value); }
            get
            {
                return GetValue(CurrentDataMaplistProperty) as DataMappingListCollection;
            }
        }

        /// <summary>
        /// Assigning a new collection reloads the working list from the mapping whose
        /// TargetFieldName equals the current text object's name. Nothing happens when there is no
        /// text object yet or no such mapping, so CurrentTextObject should be set before
        /// CurrentDataMaplist.
        /// </summary>
        private static void OnDataMaplistChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            OverFlowMapEditBox ofMEdbtx = sender as OverFlowMapEditBox;
            if (ofMEdbtx.OverFlowDataMapItems != null)
            {
                ofMEdbtx.GenerateNewEditedDataMappingList(ofMEdbtx.OverFlowDataMapItems);
            }
        }

        /// <summary>
        /// Finds the DataMapping for the current text object by name and returns its Items
        /// directly, not a copy. Returns null when the text object or the collection is missing,
        /// when the collection is empty, or when no TargetFieldName matches. If names repeat, the
        /// first match is used.
        /// </summary>
        public DataMappingList OverFlowDataMapItems
        {
            get
            {
                if (CurrentTextObject == null)
                    return null;
                if (CurrentDataMaplist == null)
                    return null;
                if (CurrentDataMaplist.Count > 0)
                {
                    DataMapping datamapping = CurrentDataMaplist.Where(datamap => datamap.TargetFieldName == CurrentTextObject.Name).FirstOrDefault();

                    if (datamapping != null)
                    {
                        return datamapping.Items;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Must be assigned before the control loads. The Loaded handler builds nothing and
        /// subscribes to nothing while it is null, and FitMode, CurrentTextStyle and
        /// UpdateTextBlock read it directly.
        /// </summary>
        public static readonly DependencyProperty textFormattingModelProperty = DependencyProperty.Register("textFormattingModel", typeof(TextFormattingModel), typeof(OverFlowMapEditBox), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// textFormattingModel keeps track of the Font property changes by user.
        /// </summary>
        public TextFormattingModel textFormattingModel
        {
            get { return (TextFormattingModel)GetValue(textFormattingModelProperty); }
            set { SetValue(textFormattingModelProperty, value); }
        }

        /// <summary>
        /// Both FitMode and CurrentTextStyle are read from the formatting model on every access, so
        /// they follow the formatting bar rather than the text object.
        /// </summary>
        private TextFitMode FitMode
        {
            get { return textFormattingModel.fitMode; }
        }

        private TextStyle CurrentTextStyle
        {
            get { return textFormattingModel.textStyle; }
        }

        /// <summary>
        /// Alignment of the cloned block. Before a text object is assigned, it falls back to the
        /// shared default formatting model's alignment; the vertical counterpart below works the
        /// same way.
        /// </summary>
        private TextAlignment OverFlowHAlignment
        {
            get
            {
                if (OverFlowTextBlock == null)
                    return LabelEditFrameMediator.Instance.DefaultTextFormattingModel.HAlignment.Value;

                return OverFlowTextBlock.HorizontalAlignment;
            }
        }

        private TextVerticalAlignment OverFlowVAlignment
        {
            get
            {
                if (OverFlowTextBlock == null)
                    return LabelEditFrameMediator.Instance.DefaultTextFormattingModel.VAlignment.Value;

                return OverFlowTextBlock.VerticalAlignment;
            }
        }

        /// <summary>
        /// Private clone of the text object's block, made in the CurrentTextObject setter. All
        /// editing writes here first, and UpdateDataMappingandObject copies it back to the text
        /// object.
        /// </summary>
        private DymoTextBlock OverFlowTextBlock { get; set; }

        internal TextObject CurrentTextObject
        {
            get { return CurrentTextObjectProperty; }
            set
            {
                // Full font height is switched off on the incoming object before it is stored, and
                // SkipOverFlow mirrors isContinuousLabel. The chained constructors set
                // isContinuousLabel before this setter runs, so the mirrored value is already
                // final.
                if (value.UseFullFontHeight)
                    value.UseFullFontHeight = false;
                CurrentTextObjectProperty = value;
                CurrentTextObjectProperty.SkipOverFlow = isContinuousLabel;
                if (CurrentTextObjectProperty != null)
                {
                    // Cloned so that edits in the editor leave the label's own block unchanged
                    // until they are written back.
                    OverFlowTextBlock = ((ICloneable)CurrentTextObjectProperty.DymoTextBlock).Clone() as DymoTextBlock;
                }
            }
        }

        #endregion

        #region Contructors

        /// <summary>
        /// Builds a borderless editor with zero padding, anchored top-left, so document coordinates
        /// line up with the text object's bounds. The box's own undo is disabled; undo units are
        /// instead opened and closed through the label edit frame by InvokeBegin and InvokeEnd.
        /// </summary>
        public OverFlowMapEditBox()
        {
            Loaded += new RoutedEventHandler(OverFlowMapEditBox_Loaded);
            Unloaded += new RoutedEventHandler(OverFlowMapEditBox_Unloaded);

            BorderThickness = new Thickness(0);
            BorderBrush = new SolidColorBrush(Colors.Transparent);
            Margin = new Thickness(0, 0, 0, 0);
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Padding = new Thickness(0, 0, 0, 0);
            _skipTextChange = false;

            // needs current selection to be within paste area
            this.PreviewDrop += OverFlowMapEditBox_PreviewDrop;

            // Line height comes from each block's line height instead of the tallest inline, which
            // keeps lines holding embedded field elements at the same spacing as text lines.
            Document.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;

            this.IsUndoEnabled = false;
            returnKeyEntered = false;
            CheckEnterKeyToSpace = false;
            removedfieldItem = null;
        }

        /// <summary>
        /// Records the drop point before the base control handles the drop.
        /// </summary>
        void OverFlowMapEditBox_PreviewDrop(object sender, DragEventArgs e)
        {
            _currentDropPoint = e.GetPosition(this);
        }

        /// <summary>
        /// Assigning originalBound first triggers a size reset through its property callback.
        /// SetValues then applies font and colours, and the editor is placed at the top-left corner
        /// of the given bounds.
        /// </summary>
        public OverFlowMapEditBox(TextStyle CurrentoverFlowTextStyle, Color fontcolor, Rect boundsformultilable, Point _mousePt,
             bool _isContinuousLabel = false, bool _isThereLinkedObject = false)
            : this()
        {
            originalBound = boundsformultilable;
            SetValues(CurrentoverFlowTextStyle, fontcolor);
            positionOverFlowEditor(new Point(boundsformultilable.Left, boundsformultilable.Top));
            isContinuousLabel = _isContinuousLabel;
            isThereLinkedObject = _isThereLinkedObject;
            this.mousePt = _mousePt;
        }

        public OverFlowMapEditBox(TextObject _currenttxtObj, TextStyle CurrentoverFlowTextStyle, Color fontcolor, Rect boundsformultilable, Point _mousePt,
             bool _isContinuousLabel = false, bool _isThereLinkedObject = false)
            : this(CurrentoverFlowTextStyle, fontcolor, boundsformultilable, _mousePt, _isContinuousLabel, _isThereLinkedObject)
        {
            CurrentTextObject = _currenttxtObj;
        }

        public OverFlowMapEditBox(TextObject _currenttxtObj, TextStyle CurrentoverFlowTextStyle, Color fontcolor, Rect boundsformultilable, Point _mousePt, Point _mousedownPt,
            bool _IsDataSerialization,
            bool _isContinuousLabel = false, bool _isThereLinkedObject = false)
            : this(_currenttxtObj, CurrentoverFlowTextStyle, fontcolor, boundsformultilable, _mousePt, _isContinuousLabel, _isThereLinkedObject)
        {
            // A press point with NaN or infinite coordinates is replaced by the current point.
            // SetCaretByPoint then sees two equal points and only places the caret instead of
            // selecting.
            if (!double.IsNaN(_mousedownPt.X) && !double.IsInfinity(_mousedownPt.X)
                && !double.IsNaN(_mousedownPt.Y) && !double.IsInfinity(_mousedownPt.Y))
                mouseDownPt = _mousedownPt;
            else
                mouseDownPt = _mousePt;

            // Read later by SetContextMenu to decide whether to add the serialization menu item.
            AllowDataSerialization = _IsDataSerialization;
        }

        /// <summary>
        /// Applies the style's font to the document and the given colour as foreground. The
        /// background is tinted from the same colour with zero alpha, so it stays transparent until
        /// ChangeSize sets alpha 90 on overflow.
        /// </summary>
        public void SetValues(TextStyle CurrentoverFlowTextStyle, Color fontcolor)
        {
            SetFontToParentControl(CurrentoverFlowTextStyle);

            foregroundColor = new SolidColorBrush(fontcolor);
            Foreground = new SolidColorBrush(CurrentoverFlowTextStyle.TextColor);
            Foreground = new SolidColorBrush(fontcolor);

            SetBackgroundColor(fontcolor, 0);
        }

        /// <summary>
        /// The font family always comes from the shared mediator font rather than from the style.
        /// Weight, style, stretch and size come from the style's FontInfo, and a size of 0 is
        /// replaced by TextFormattingModel.defaultFontSize.
        /// </summary>
        private void SetFontToParentControl(TextStyle textStyle)
        {
            // set the font family names FontManager Cached Font Name 
            FontFamily = LabelEditFrameMediator.Instance._dymoFont;

            Document.FontFamily = LabelEditFrameMediator.Instance._dymoFont;

            Document.FontWeight = textStyle.FontInfo.FontWeight;
            Document.FontStyle = textStyle.FontInfo.FontStyle;
            Document.FontStretch = textStyle.FontInfo.FontStretch;
            Document.FontSize = textStyle.FontInfo.Size == double.NaN || textStyle.FontInfo.Size == 0 ? TextFormattingModel.defaultFontSize : textStyle.FontInfo.Size;
        }

        /// <summary>
        /// Compares the colour's #AARRGGBB string with four fixed values to pick a contrasting
        /// background, and uses white for any other colour. The alpha is then replaced by opacity:
        /// the default 0 gives a fully transparent brush and 90 a faint tint.
        /// </summary>
        private void SetBackgroundColor(Color fontcolor, byte opacity = 0)
        {
            Color bkgclr = Colors.White;
            switch (fontcolor.ToString())
            {
                case "#FFA71930"://red inBlack
                    bkgclr = Colors.Green;
                    break;
                case "#FFFFFFFF":// red in White
                    bkgclr = Colors.Black;
                    break;
                case "#FFFFB612": // blue in black
                    bkgclr = Colors.Blue;
                    break;
                case "#FF008542"://green in black
                    bkgclr = Colors.Red;
                    break;
            }
            bkgclr.A = opacity;
            BrushConverter brdConverter = new BrushConverter();

            Background = new SolidColorBrush(bkgclr);
        }

        /// <summary>
        /// ContentViewer is used to for the positioning of the Text n the OverFlow editor.
        /// </summary>
        ScrollViewer contentViewer
        {
            get
            {
                // Looks up the template's PART_ContentHost scroll viewer on every access. The
                // result is null until the template part exists, which is why each caller checks
                // it before use.
                return Template.FindName("PART_ContentHost", this) as ScrollViewer;
            }
        }

        #endregion

        #region Loaded Events Handler

        /// <summary>
        /// The order matters. The document is built first, then the model events are subscribed,
        /// then UpdateTextBlock measures and sizes it. The context menu is created next (it reads
        /// AllowDataSerialization), and the caret is placed last from the constructor's pointer
        /// positions, once text exists to hit-test against.
        /// </summary>
        void OverFlowMapEditBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (textFormattingModel == null)
                return;

            createDocument();

            textFormattingModel.OnTextFormatChanged += new TextFormattingModel.OnTextFormattingModelChangedHandler(OnTextFormattingValueChanged);

            // The auto-fit notification is subscribed only for per-object formatting
            // (ConsistentFormat false) or for continuous labels.
            if (!this.ConsistentFormat || isContinuousLabel)
                textFormattingModel.OnSetAutoFitFontSize += new TextFormattingModel.OnIsAutoFitChangedHandler(textFormattingModel_OnSetAutoFitFontSize);

            UpdateTextBlock();
            SetContextMenu();
            SetCaretByPoint(mousePt, mouseDownPt);

            if (RaiseDocumentLoaded)
            {
                RoutedEventArgs DocIsLoaded = new RoutedEventArgs(DocumentIsLoadedEvent, this);

                RaiseEvent(DocIsLoaded);
            }
        }

        /// <summary>
        /// Detaches the formatting model's handlers so that a model outliving the editor stops
        /// calling it. Removing the auto-fit handler when it was never added has no effect in C#.
        /// </summary>
        void OverFlowMapEditBox_Unloaded(object sender, RoutedEventArgs e)
        {
            Loaded -= new RoutedEventHandler(OverFlowMapEditBox_Loaded);

            if (textFormattingModel != null)
            {
                textFormattingModel.OnTextFormatChanged -= new TextFormattingModel.OnTextFormattingModelChangedHandler(OnTextFormattingValueChanged);
                textFormattingModel.OnSetAutoFitFontSize -= new TextFormattingModel.OnIsAutoFitChangedHandler(textFormattingModel_OnSetAutoFitFontSize);
            }
        }

        #endregion

        #region TextEditBox Events handler

        /// <summary>
        /// Applies a new auto-fit size. In per-object mode, only the editor whose object the model
        /// is showing reacts: the whole document gets the size, the fit mode is synced, field
        /// elements are restyled and the block is rebuilt. In consistent mode the size is not
        /// written to the document; only the fit mode is synced and the block rebuilt.
        /// </summary>
        void textFormattingModel_OnSetAutoFitFontSize(object sender, OnIsAutoFitChangedEvent e)
        {
            if (OverFlowTextBlock == null || !(sender is TextFormattingModel))
                return;

            TextFormattingModel tfModel = sender as TextFormattingModel;

            if (!ConsistentFormat)
            {
                if (tfModel.CurrentObject.Name != this.CurrentTextObject.Name)
                    return;

                // The guard stays up during the bulk property change so the TextChanged events it
                // raises don't run UpdateTextBlock on a half-updated document. The guard is
                // dropped before the explicit UpdateTextBlock call below.
                _skipTextChange = true;
                TextRange tr = new TextRange(Document.ContentStart, Document.ContentEnd);

                double value = e.newFontSize;

                SetSelectionProperty(tr, TextElement.FontSizeProperty, value);

                TextFitMode _textfitmode = textFormattingModel.fitMode;
                if (_textfitmode != OverFlowTextBlock.FitMode)
                    SetToAutoFit(_textfitmode);

                UpdateInLineStaticElement(textFormattingModel.textStyle, tr);


                _skipTextChange = false;
                UpdateTextBlock();
                this.Focus();
            }
            else
            {
                if (isContinuousLabel)
                    textFormattingModel.RaiseAutoLayoutChanged("fitMode");

                TextFitMode _textfitmode = textFormattingModel.fitMode;
                // Consistent mode only switches the block into AlwaysFit here; other fit-mode
                // changes arrive through the formatting bar path.
                if (_textfitmode == TextFitMode.AlwaysFit && _textfitmode != OverFlowTextBlock.FitMode)
                    SetToAutoFit(_textfitmode);

                UpdateTextBlock();

                // A continuous label in AlwaysFit asks the host to resize with an empty rectangle
                // and returns without taking focus.
                if (isContinuousLabel && _textfitmode == TextFitMode.AlwaysFit && _continuousReSize != null)
                {
                    _continuousReSize(this, new ContinuousReSizeEventArgs(OnContinuousReSizeEvent, this, Rect.Empty, null));
                    return;
                }
                this.Focus();
            }
        }

        /// <summary>
        /// Dispatcher for formatting-bar changes. It ignores the model when the model's current
        /// object has a different name. Rotation is copied first; then the property name selects
        /// symbol insertion, an undo checkpoint, the outline toggle, or the general path through
        /// UpdateSelectionFromFormattingTool.
        /// </summary>
        void OnTextFormattingValueChanged(object sender, OnTextFormattingModelChanged e)
        {
            if (OverFlowTextBlock == null || !(sender is TextFormattingModel))
                return;
            TextFormattingModel tfModel = sender as TextFormattingModel;
            if (tfModel.CurrentObject.Name != this.CurrentTextObject.Name)
                return;

            if (CurrentTextObject != null)
            {
                // The rotation is pushed to the text object whenever the model holds a value that
                // differs from the object's.
                if (textFormattingModel.FontRotation != null)
                    if (CurrentTextObject.Rotation != textFormattingModel.FontRotation || textFormattingModel.FontRotation == null)
                        CurrentTextObject.Rotation = (WidgetRotation)textFormattingModel.FontRotation;
            }

            // A symbol replaces the selection or is inserted at the caret by
            // GenerateDocumentFromText in symbol mode. In per-object mode it takes a clone of the
            // default model's style instead of the current style.
            if (e.propertyName == "symbolvalue" && textFormattingModel.symbolvalue != null)
            {
                _skipTextChange = true;
                TextStyle styleforSymbol = this.CurrentTextStyle;
                if (!ConsistentFormat)
                {
                    styleforSymbol = (LabelEditFrameMediator.Instance.DefaultTextFormattingModel.textStyle.Clone()) as TextStyle;
                }
                GenerateDocumentFromText(textFormattingModel.symbolvalue, styleforSymbol, true);
                _skipTextChange = false;
            }

            /* This event will be raised when there are changes in the Document 
             * when following changes happen in DataMapping List of the TextBlock.
             * Return key is fire seperetly to take care of the changes in Undostack.
             * The properties used for this are 
             * IsVerticalized chececkbox in formatting tool
             * Font size changed by user or by AutoFit in OverFlow editor
             * 
             * Issues : 1 => User selects within the OverFlow editor and clicks on verticalized checkbox so tage only the selected data is verticalized that distubs the order of data in document.
             *           Work around => When user checks the checkbox, All the text its selected , and the entire data is verticalized / changed to horizontal. (Bug 1329)
             * 
             * */
            if (e.propertyName == "UpdateUndoForOutLine")
            {
                // Whole document text, paragraphs joined by \r\n. Once line breaks are removed, an
                // empty editor has length 0 and the per-object checkpoint is skipped.
                TextRange tr = new TextRange(Document.ContentStart, Document.ContentEnd);

                // Handle * issue when overflow editor is empty
                if (!isContinuousLabel && !ConsistentFormat && tr.Text.Replace("\r\n", "").Length > 0)
                    handleUndoStack();

                // In consistent mode a checkpoint is made only when the number of working items
                // differs from the stored mapping's count. For example, 3 edited items against 2
                // stored items commits; 2 against 2 does not.
                int ov_Count = OverFlowDataMapItems == null ? 0 : OverFlowDataMapItems.Count;
                if (this.ConsistentFormat && this.EditedDataMappingList.Count != ov_Count)
                {
                    if (EditedDataMappingList.Count != ov_Count)
                        handleUndoStack();
                }
            }
            else if (e.propertyName == "IsObjectOutlined")
            {
                // Outline applies to the whole object rather than to the selection. It is set on
                // the text object and on the linked die-cut object when one exists, then committed
                // as an undo step of its own.
                if (ConsistentFormat)
                    textFormattingModel.RaiseAutoLayoutChanged(e.propertyName);

                CurrentTextObject.IsOutlined = textFormattingModel.IsObjectOutlined;
                if (isThereLinkedObject && LabelEditFrameMediator.Instance.LabelEditFrame.CurrentLabel is DieCutLabel)
                {
                    DieCutLabel dieCutLabel = LabelEditFrameMediator.Instance.LabelEditFrame.CurrentLabel as DieCutLabel;
                    DieCutLabel.ObjectInfo dieObject = dieCutLabel.FindObjectsLinkedTo(CurrentTextObject.Name).FirstOrDefault();
                    if (dieObject != null)
                        ((TextObject)dieObject.LabelObject).IsOutlined = textFormattingModel.IsObjectOutlined;
                }
                handleUndoStack();
            }
            else
            {
                // In consistent mode, every property except textFitMode (outside continuous
                // labels) is also propagated to all mappings by handle_ConsistenceUpdate. When
                // IsVertical was just turned on, new-line items are left out of every rebuilt
                // mapping.
                if (UpdateSelectionFromFormattingTool(e.propertyName))
                {
                    if (ConsistentFormat && !isContinuousLabel && e.propertyName != "textFitMode")
                    {
                        bool _IsChangedToVerticalized = false;
                        if (this.ConsistentFormat && e.propertyName == "IsVertical" && textFormattingModel.IsVertical != null)
                        {
                            _IsChangedToVerticalized = (bool)textFormattingModel.IsVertical;
                        }
                        handle_ConsistenceUpdate(_IsChangedToVerticalized);
                    }
                }
            }

            //set the focus for overflow box so that it show the formatting options or font settings are changed from FormattingBar.
            this.Focus();
        }

        #endregion

        #region Property Methods

        /// <summary>
        /// Document can be regenerated from the following sources
        /// 1. EditedDataMappingList 
        /// 2. RTBStyle Text Selection Change
        /// 3. string CurrentValue('0')
        /// </summary>
        void createDocument()
        {
            TextStyle effectiveTextStyle = this.CurrentTextStyle;

            // If the Editor is not coming first time, then it should be already existing in the contentview.
            ResetSizeOfOverFlowEditor();

            // When both a working list and a data row exist, the document is built from the list;
            // an empty list is first seeded with one text item holding the block's current styled
            // text, so existing text is kept. Otherwise the block's plain string is used.
            if (EditedDataMappingList != null && OverFlowDataRow != null)
            {
                if (EditedDataMappingList.Count <= 0)
                    EditedDataMappingList.Add(new DataMappingTextItem(new TextData(OverFlowTextBlock.StyledText)));

                this.GenerateDocumentFromDataMapping(effectiveTextStyle);
            }
            else
                this.GenerateDocumentFromText(OverFlowTextBlock.StyledText.String, effectiveTextStyle);
        }

        /// <summary>
        /// Tear-down path. The content is committed to the text object and the mapping while the
        /// document and working list still hold the edits. The blocks are then cleared under the
        /// guard so the empty document isn't read back, and ClearDocumentWithoutUpdate detaches the
        /// handlers. Returns true when it completes.
        /// </summary>
        internal bool ClearDocument()
        {
            UpdateDataMappingandObject();
            // Cleared so that ClearDocumentWithoutUpdate skips its own field restoration;
            // UpdateDataMapping above has already re-added the field when the list had none.
            removedfieldItem = null;
            _skipTextChange = true;
            Document.Blocks.Clear();
            _skipTextChange = false;
            ClearDocumentWithoutUpdate();
            return true;
        }

        /// <summary>
        /// Detaches the editor without copying the document back. If verticalization hid a field
        /// with an empty value and the working list has no field items left, that field is appended
        /// again and this object's mapping is replaced by a clone of the list, with IsBeginInvok
        /// raised around the remove-and-add pair.
        /// </summary>
        internal bool ClearDocumentWithoutUpdate()
        {
            if (removedfieldItem != null)
            {
                if (this.EditedDataMappingList.Where(m => (m is DataMappingFieldItem)).Count() <= 0)
                {
                    this.EditedDataMappingList.Add(new DataMappingFieldItem(removedfieldItem.FieldName, removedfieldItem.TextStyle));
                    removedfieldItem = null;

                    CurrentDataMaplist.IsBeginInvok = true;
                    DataMapping currentdatamapping = CurrentDataMaplist.Where(datamap => datamap.TargetFieldName == CurrentTextObject.Name).FirstOrDefault();

                    if (currentdatamapping != null)
                    {
                        CurrentDataMaplist.Remove(currentdatamapping);
                    }

                    if (CurrentDataMaplist != null)
                        CurrentDataMaplist.Add(new DataMapping(CurrentTextObject.Name, EditedDataMappingList.Clone() as DataMappingList));

                    CurrentDataMaplist.IsBeginInvok = false;
                }
            }

            // Removes the same two handlers that Loaded added, so no further model changes reach
            // this editor.
            if (textFormattingModel != null)
            {
                textFormattingModel.OnTextFormatChanged -= new TextFormattingModel.OnTextFormattingModelChangedHandler(OnTextFormattingValueChanged);
                textFormattingModel.OnSetAutoFitFontSize -= new TextFormattingModel.OnIsAutoFitChangedHandler(textFormattingModel_OnSetAutoFitFontSize);
            }

            return true;
        }

        /// <summary>
        /// Writes the editor state back. The clone is copied into the text object, and into the
        /// linked die-cut object when present, the overflow flag is synced from the model, and the
        /// working list replaces the stored mapping. The guard is held throughout so text changes
        /// raised during the write-back aren't read back into the block.
        /// </summary>
        void UpdateDataMappingandObject()
        {
            _skipTextChange = true;
            TextEditorHelper.UpdateTextBlock(CurrentTextObject, OverFlowTextBlock);

            if (textFormattingModel != null)
                if (CurrentTextObject.IsOverFlow != textFormattingModel.IsOverFlowed)
                    CurrentTextObject.IsOverFlow = textFormattingModel.IsOverFlowed;

            if (isThereLinkedObject && (LabelEditFrameMediator.Instance.LabelEditFrame.CurrentLabel is DieCutLabel))
            {
                DieCutLabel dieCutLabel = LabelEditFrameMediator.Instance.LabelEditFrame.CurrentLabel as DieCutLabel;
                DieCutLabel.ObjectInfo dieObject = dieCutLabel.FindObjectsLinkedTo(CurrentTextObject.Name).FirstOrDefault();
                if (dieObject != null)
                    TextEditorHelper.UpdateTextBlock((TextObject)dieObject.LabelObject, OverFlowTextBlock);
            }

            UpdateDataMapping();
            _skipTextChange = false;
        }

        /// <summary>
        /// Undo stack related function for handling the undo process (Undo /Redo when 'OverFlowEditBox' is open)
        /// </summary>
        void handleUndoStack()
        {
            // Commits first, then closes the open "From_Overflow" undo unit and starts the next
            // one, so the committed state becomes one undo step.
            UpdateDataMappingandObject();

            // Handling undo stack
            InvokeEnd();
            // In per-object, non-continuous mode, the text object's styled text is then set to a
            // single \r\n in the first element's style, with SkipOverFlow true during the
            // assignment. The element check avoids FirstOrDefault returning null on empty text.
            InvokeBegin();
            if (!isContinuousLabel && !ConsistentFormat)
            {
                CurrentTextObject.SkipOverFlow = true;
                if (CurrentTextObject.StyledText.Elements.Count() > 0)
                {
                    TextStyle lastStyleofElement = CurrentTextObject.StyledText.Elements.FirstOrDefault().Attributes;
                    CurrentTextObject.StyledText = new StyledText("\r\n", lastStyleofElement);
                }
                CurrentTextObject.SkipOverFlow = false;
            }
        }

        /// <summary>
        /// Moves the caret to DocumentEnd only when the document has at least one block; an empty
        /// document leaves the caret where it is.
        /// </summary>
        internal void SetCaretPositiontoEnd()
        {
            if (Document.Blocks.Count > 0 && Document.Blocks.LastBlock != null)
            {
                var CurrentCaretPosition = this.CaretPosition;
                this.CaretPosition = CurrentCaretPosition.DocumentEnd;
            }
        }

        /// <summary>
        /// If a valid press point differs from the current point in X or Y, the range between them
        /// is selected, anchored at the press point. If only the current point resolves, the caret
        /// goes there. For example, press (10,5) and current (40,5) select; equal points just place
        /// the caret. GetPositionFromPoint with snapping returns null when no position is found.
        /// </summary>
        internal void SetCaretByPoint(Point ptMouse, Point ptMouseDown)
        {
            if (!Double.IsNaN(ptMouseDown.X) && !Double.IsNaN(ptMouseDown.Y) && (Math.Abs(ptMouse.X - ptMouseDown.X) != 0.0 || Math.Abs(ptMouse.Y - ptMouseDown.Y) != 0.0))
            {
                TextPointer startPos = this.GetPositionFromPoint(ptMouse, true);
                TextPointer endPos = this.GetPositionFromPoint(ptMouseDown, true);

                if (startPos != null && endPos != null)
                {
                    this.Selection.Select(endPos, startPos);
                }
                else if (startPos != null)
                {
                    CaretPosition = startPos;
                }
            }
            else if (!Double.IsNaN(ptMouse.X) && !Double.IsNaN(ptMouse.Y))
            {
                TextPointer startPos = this.GetPositionFromPoint(ptMouse, true);
                if (startPos != null)
                    CaretPosition = startPos;
            }
        }

        /// <summary>
        /// Makes at most three attempts to get a pointer whose LogicalDirection matches the flow.
        /// Each attempt nudges x one unit toward the reading direction (20 to 21 for
        /// left-to-right), places the caret there, and re-reads both the pointer and x from the new
        /// caret rectangle. The caret moves as a side effect, and the direction can still differ
        /// afterwards, which callers check again.
        /// </summary>
        private void SetLogicaldirectedPointer(ref TextPointer tp, double pointerX, double pointerY = 1.0)
        {

            int counter = 0;
            while (tp.LogicalDirection != logicaldirect && counter < 3)
            {

                Point pt = new Point(pointerX, pointerY);
                if (logicaldirect == LogicalDirection.Forward)
                    pt = new Point(pt.X + 1, pt.Y);
                else
                    pt = new Point(pt.X - 1, pt.Y);

                SetCaretByPoint(pt, pt);
                tp = CaretPosition;
                pointerX = tp.GetCharacterRect(logicaldirect).X;
                counter++;

            }
        }

        /// <summary>
        /// Undo stack related function for handling the 'start' of undo action
        /// </summary>
        void InvokeBegin()
        {
            LabelEditFrame lef = LabelEditFrameMediator.Instance.LabelEditFrame;
            // Both undo helpers do nothing when no edit frame exists, so they are safe to call
            // before the frame is set.
            if (lef != null)
            {
                lef.UndoBeginInvoke("From_Overflow");
            }
        }

        /// <summary>
        /// Undo stack related function for handling the 'end' of undo action
        /// </summary>
        void InvokeEnd()
        {
            LabelEditFrame lef = LabelEditFrameMediator.Instance.LabelEditFrame;
            if (lef != null)
            {
                lef.UndoEndInvoke("From_Overflow");
            }
        }

        /// <summary>
        /// CurrentDataMapList represents the collection fo datamapping, It should not be modified 
        /// by EditedDataMapList and should beb updated only after confirming the current DataMapping
        /// </summary>
        internal void UpdateDataMapping()
        {
            // Returns without change when there is no working list, or when the stored mapping and
            // the working list are both empty. An empty working list does replace a non-empty
            // stored mapping.
            if (this.EditedDataMappingList == null)
                return;

            if (OverFlowDataMapItems == null || OverFlowDataMapItems.Count <= 0)
            {
                if (EditedDataMappingList.Count <= 0)
                    return;
            }

            // A field hidden by verticalization because its value was empty is put back first, but
            // only when the list holds no field item at all.
            if (removedfieldItem != null)
            {
                if (this.EditedDataMappingList.Where(m => (m is DataMappingFieldItem)).Count() <= 0)
                {
                    this.EditedDataMappingList.Add(new DataMappingFieldItem(removedfieldItem.FieldName, removedfieldItem.TextStyle));
                }
            }

            // The object's mapping is removed and a clone of the working list is added under the
            // same name. Later edits to the working list therefore don't leak into the stored
            // mapping. IsBeginInvok is raised around the pair.
            CurrentDataMaplist.IsBeginInvok = true;
            DataMapping currentdatamapping = CurrentDataMaplist.Where(datamap => datamap.TargetFieldName == CurrentTextObject.Name).FirstOrDefault();

            if (currentdatamapping != null)
            {
                CurrentDataMaplist.Remove(currentdatamapping);
            }

            if (CurrentDataMaplist != null)
                CurrentDataMaplist.Add(
                    new DataMapping(CurrentTextObject.Name, EditedDataMappingList.Clone() as DataMappingList));

            CurrentDataMaplist.IsBeginInvok = false;
        }

        /// <summary>
        /// EditedDataMappingList is the current DataMappingList which is changed by the user or application. 
        /// It holds all the changes until Label confirms the datamapping.
        /// </summary>
        /// <param name="ndataMappingList"></param>
        internal void GenerateNewEditedDataMappingList(DataMappingList ndataMappingList)
        {
            // Refills the same list instance in place (created on first use) with the given items;
            // the items are shared, not copied. Passing EditedDataMappingList itself would empty
            // it before copying, so callers pass a clone.
            if (EditedDataMappingList == null)
                EditedDataMappingList = new DataMappingList();

            EditedDataMappingList.Clear();

            foreach (var item in ndataMappingList)
            {
                EditedDataMappingList.Add(item);
            }

            // If the stored mapping still has a field item but the working list has none, the
            // first stored field is removed as well. IsBeginInvok is raised around this only when
            // the text is verticalized and a field was hidden.
            if (OverFlowDataMapItems != null)
            {
                if (CurrentTextObject.DymoTextBlock.Verticalized && removedfieldItem != null)
                    CurrentDataMaplist.IsBeginInvok = true;

                if (this.EditedDataMappingList.FieldItems.Count <= 0 && this.OverFlowDataMapItems.FieldItems.Count > 0)
                    this.OverFlowDataMapItems.RemoveFieldItem(this.OverFlowDataMapItems.FieldItems[0]);

                if (CurrentTextObject.DymoTextBlock.Verticalized && removedfieldItem != null)
                    CurrentDataMaplist.IsBeginInvok = false;
            }

        }

        /// <summary>
        /// Removes at most one pasted image per call: first a block-level image container,
        /// otherwise the first inline image in a top-level paragraph. Returns true when something
        /// was removed, which makes OnTextChanged skip its processing for that change.
        /// </summary>
        private bool checkImagePasted()
        {
            bool imagePasted = false;

            Block block = this.Document.Blocks.Where(b => (b is BlockUIContainer)).FirstOrDefault();
            if (block != null)
            {
                if (((BlockUIContainer)block).Child is System.Windows.Controls.Image)
                {
                    Document.Blocks.Remove(block);
                    imagePasted = true;
                }
            }

            if (!imagePasted)
            {
                foreach (Block blc in this.Document.Blocks)
                {
                    if (blc is Paragraph)
                    {
                        Paragraph para = (Paragraph)blc;
                        foreach (Inline inline in para.Inlines)
                        {
                            if (inline is System.Windows.Documents.InlineUIContainer)
                            {
                                System.Windows.Documents.InlineUIContainer ilUIContainer = (System.Windows.Documents.InlineUIContainer)inline;
                                if (ilUIContainer.Child is System.Windows.Controls.Image)
                                {
                                    para.Inlines.Remove(ilUIContainer);
                                    imagePasted = true;
                                    // Leaving the loop right after the removal also stops
                                    // enumeration of the Inlines collection that was just
                                    // modified, which foreach would not allow.
                                    break;
                                }
                            }
                        }

                        if (imagePasted)
                            break;
                    }
                }
            }

            return imagePasted;
        }

        #endregion

        #region Keyboard and  Mouse Events

        /// <summary>
        /// User edits enter here. Unless the change came from this class (guard set) or was an
        /// image being stripped, the family and colours are normalised, the document is read back
        /// into the block and sized, and a pending Return is resolved. base is called in every
        /// case, so TextChanged subscribers still run.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!_skipTextChange && !checkImagePasted())
            {
                if (textFormattingModel != null)
                {
                    // bug fix 1318 - Check is to make sure the TextChanged event is not called because of DataSeialization LoadText
                    refreshFontFamily();
                    UpdateTextBlock();
                    CheckReturnKey();
                }
            }
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Each selection move refreshes the formatting bar from the text under the selection and
        /// empties the frame's copied-selection buffer, which SetSelectedTextForCopy fills again on
        /// copy or cut.
        /// </summary>
        protected override void OnSelectionChanged(RoutedEventArgs e)
        {
            base.OnSelectionChanged(e);

            UpdateTextFormattingfromSelection();
            LabelEditFrame lef = LabelEditFrameMediator.Instance.LabelEditFrame;
            if (lef != null)
            {
                if (lef.CurrentSelectedText != null)
                    lef.CurrentSelectedText.Clear();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            bool ctrlPressed = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            bool shiftPressed = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            if (e.Key == Key.Tab)
            {
                LabelEditFrame lef = LabelEditFrameMediator.Instance.LabelEditFrame;
                if (lef != null && lef.editobjectFramlist != null)
                {
                    if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                        lef.editobjectFramlist.SetSelectedObject(CurrentTextObject.Name, originalBound);
                    else
                        lef.editobjectFramlist.SetSelectedObject(CurrentTextObject.Name, originalBound);
                }
            }
            if (e.Key == Key.Return)
            {
                // Continuous labels never set the flag, so Return there is handled as ordinary
                // input without caret restoration.
                returnKeyEntered = isContinuousLabel ? false : true;
                if (returnKeyEntered)
                {
                    TextInRunAfterReturnKey = this.CaretPosition.GetTextInRun(System.Windows.Documents.LogicalDirection.Forward);
                }
            }

            // Only these five Ctrl combinations are marked handled, so the base editor doesn't
            // apply bold, italic, underline, copy or cut a second time; every other key passes
            // through.
            if (ctrlPressed)
            {
                if (e.Key == Key.B || e.Key == Key.I || e.Key == Key.U || e.Key == Key.C || e.Key == Key.X)
                {
                    switch (e.Key)
                    {
                        case Key.B:
                            if (textFormattingModel.IsBold != null)
                            {
                                if ((bool)textFormattingModel.IsBold)
                                {
                                    textFormattingModel.IsBold = false;
                                }
                                else
                                {
                                    textFormattingModel.IsBold = true;
                                }
                            }
                            else
                            {
                                textFormattingModel.IsBold = true;
                            }
                            break;
                        case Key.I:
                            if (textFormattingModel.IsItalic != null)
                            {
                                if ((bool)textFormattingModel.IsItalic)
                                {
                                    textFormattingModel.IsItalic = false;
                                }
                                else
                                {
                                    textFormattingModel.IsItalic = true;
                                }
                            }
                            else
                            {
                                textFormattingModel.IsItalic = true;
                            }
                            break;
                        case Key.U:
                            if (textFormattingModel.Underlined != null)
                            {
                                if ((bool)textFormattingModel.Underlined)
                                {
                                    textFormattingModel.Underlined = false;
                                }
                                else
                                {
                                    textFormattingModel.Underlined = true;
                                }
                            }
                            else
                            {
                                textFormattingModel.Underlined = true;
                            }
                            break;
                        case Key.C:
                            SetSelectedTextForCopy();
                            if (ApplicationCommands.Copy.CanExecute(null, this))
                            {
                                ApplicationCommands.Copy.Execute(null, this);
                            }
                            break;

                        case Key.X:
                            SetSelectedTextForCopy();
                            if (ApplicationCommands.Cut.CanExecute(null, this))
                            {
                                ApplicationCommands.Cut.Execute(null, this);
                            }
                            TextSelection selection = this.Selection;
                            selection.Text = "";

                            break;
                    }
                    e.Handled = true;
                }
            }
        }

        protected override void OnPreviewDrop(DragEventArgs e)
        {
            base.OnPreviewDrop(e);
        }

        #endregion

        #region clipboardCommand

        /// <summary>
        /// SetContextMenu for RTB
        /// This is done to set binding CutCopyPaste Command.
        /// </summary>
        private void SetContextMenu()
        {
            // Built each time the control loads. Cut, Copy and Paste all bind to
            // CutCopyPasteCommand with the action name as parameter, and CutCopyPaste and
            // canCutCopyPasteExecute switch on those same strings. FindResource throws if
            // CCP_MenuItemStyle can't be found.
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            Style s = (Style)this.FindResource("CCP_MenuItemStyle");

            MenuItem itemCut = new MenuItem();
            itemCut.Header = "Cut";
            itemCut.Command = CutCopyPasteCommand;
            itemCut.CommandParameter = "Cut";
            itemCut.InputGestureText = "Ctrl+X";
            itemCut.Icon = new System.Windows.Controls.Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Resources/Images/GenericEditorActions/Cut.png", UriKind.Relative)) };
            itemCut.Style = s;
            contextMenu.Items.Add(itemCut);

            MenuItem itemcopy = new MenuItem();
            itemcopy.Header = "Copy";
            itemcopy.Command = CutCopyPasteCommand;
            itemcopy.CommandParameter = "Copy";
            itemcopy.InputGestureText = "Ctrl+C";
            itemcopy.Icon = new System.Windows.Controls.Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Resources/Images/GenericEditorActions/Copy.png", UriKind.Relative)) };
            itemcopy.Style = s;
            contextMenu.Items.Add(itemcopy);

            MenuItem itemPaste = new MenuItem();
            itemPaste.Header = "Paste";
            itemPaste.Command = CutCopyPasteCommand;
            itemPaste.CommandParameter = "Paste";
            itemPaste.InputGestureText = "Ctrl+V";
            itemPaste.Icon = new System.Windows.Controls.Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Resources/Images/GenericEditorActions/Paste.png", UriKind.Relative)) };
            itemPaste.Style = s;
            contextMenu.Items.Add(itemPaste);

            MenuItem itemserialiation;
            // The separator and the serialization entry are added only when the constructor
            // allowed data serialization.
            if (AllowDataSerialization)
            {
                contextMenu.Items.Add(new Separator());

                itemserialiation = new MenuItem();
                itemserialiation.Header = SerializationLoc.Title;
                itemserialiation.Command = SerializeCommand;
                itemserialiation.CommandParameter = SerializationLoc.Title;
                itemserialiation.InputGestureText = "";
                itemserialiation.Icon = new System.Windows.Controls.Image()
                    {
                        Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Resources/Images/GenericEditorActions/iconSerialize.png", UriKind.Relative)),
                        Stretch = System.Windows.Media.Stretch.None,
                        Width = 20
                    };
                itemserialiation.Style = s;
                contextMenu.Items.Add(itemserialiation);
            }


            contextMenu.PlacementTarget = this;
            contextMenu.Placement = PlacementMode.MousePoint;
            contextMenu.StaysOpen = true;
            this.ContextMenu = contextMenu;
        }

        DelegateCommand<object> _cutCopyPasteCommand;
        /// <summary>
        /// Created lazily once and shared by all three menu items.
        /// </summary>
        public ICommand CutCopyPasteCommand
        {
            get
            {
                if (_cutCopyPasteCommand == null)
                    _cutCopyPasteCommand = new DelegateCommand<object>(this.CutCopyPaste, this.canCutCopyPasteExecute);
                return _cutCopyPasteCommand;
            }
        }

        /// <summary>
        /// Any parameter other than "Cut" or "Copy" is treated as paste. Copy fills the frame
        /// buffer before running the standard Copy command. A null parameter never reaches this
        /// method, because the can-execute check returns false for it.
        /// </summary>
        private void CutCopyPaste(object obj)
        {
            if (obj.ToString() == "Cut")
            {
                this.SetSelectedTextForCut();
                return;
            }
            else if (obj.ToString() == "Copy")
            {
                this.SetSelectedTextForCopy();
                if (ApplicationCommands.Copy.CanExecute(null, this))
                {
                    ApplicationCommands.Copy.Execute(null, this);
                }
            }
            else
            {
                if (System.Windows.Input.ApplicationCommands.Paste.CanExecute(null, this))
                {
                    System.Windows.Input.ApplicationCommands.Paste.Execute(null, this);
                }
            }
        }

        /// <summary>
        /// Cut and Copy require a non-empty selection. Paste requires either the application's
        /// label content format or plain text on the clipboard. A null parameter disables the item.
        /// </summary>
        private bool canCutCopyPasteExecute(object obj)
        {
            bool _canExecute = false;
            if (obj != null)
            {
                LabelEditFrame lef = LabelEditFrameMediator.Instance.LabelEditFrame;
                if (obj.ToString() == "Cut")
                {
                    if (this.Selection != null && !this.Selection.IsEmpty)
                        _canExecute = true;
                    else
                        _canExecute = false;
                }
                else if (obj.ToString() == "Copy")
                {
                    if (this.Selection != null && !(this.Selection.IsEmpty))
                        _canExecute = true;
                    else
                        _canExecute = false;
                }
                else
                {
                    System.Windows.IDataObject iData = Clipboard.GetDataObject();
                    if (iData != null)
                    {
                        // Label content copied from this application is checked first; plain text
                        // is the fallback.
                        _canExecute = iData.GetDataPresent(LabelContentDataList.Format);
                        if (!_canExecute)
                            _canExecute = Clipboard.ContainsData(System.Windows.DataFormats.Text);
                    }
                    else
                    {
                        _canExecute = Clipboard.ContainsData(System.Windows.DataFormats.Text);
                    }
                }
            }

            return _canExecute;
        }

        DelegateCommand<object> _SerializeCommand;
        /// <summary>
        /// Forwards to the application-wide OpenSerializationCommand with this editor as target,
        /// and is enabled exactly when that command can execute.
        /// </summary>
        public ICommand SerializeCommand
        {
            get
            {
                if (_SerializeCommand == null)
                    _SerializeCommand = new DelegateCommand<object>(this.SerializeCommandExecute, this.CanSerializeCommandExecute);
                return _SerializeCommand;
            }
        }
        private void SerializeCommandExecute(object obj)
        {
            if (AppCommands.OpenSerializationCommand.CanExecute(null, this))
            {
                AppCommands.OpenSerializationCommand.Execute(null, this);
            }
        }
        private bool CanSerializeCommandExecute(object obj)
        {
            return AppCommands.OpenSerializationCommand.CanExecute(null, this);
        }

        /// <summary>
        /// Selected Text Sent to CCP Manager -- on CUT/COPY Command
        /// </summary>
        internal void SetSelectedTextForCopy()
        {
            // Rebuilds the frame's CurrentSelectedText from the selection, resolving field
            // elements through the working list. It is stamped with the object's alignments and
            // fit mode so that pasting into an empty editor can adopt them. Nothing happens when
            // the frame or its buffer is missing.
            LabelEditFrame lef = LabelEditFrameMediator.Instance.LabelEditFrame;
            if (lef != null)
            {
                TextRange tr = this.Selection;
                if (lef.CurrentSelectedText != null)
                {
                    lef.CurrentSelectedText.Clear();
                    TextEditorHelper.SetCurrentSelectedContent(tr.Start, tr.End, this.EditedDataMappingList, this.textFormattingModel.textStyle, lef.CurrentSelectedText, CurrentTextObject);
                    lef.CurrentSelectedText.HAlignment = CurrentTextObject.HorizontalAlignment;
                    lef.CurrentSelectedText.VAlignment = CurrentTextObject.VerticalAlignment;
                    lef.CurrentSelectedText.FitMode = CurrentTextObject.FitMode;
                }
            }
        }

        /// <summary>
        /// Selected from the Document... Bug 1244
        /// </summary>
        internal void SetSelectedTextForCut()
        {
            // The buffer is filled before Cut removes the text, so it still holds the selection.
            SetSelectedTextForCopy();
            if (ApplicationCommands.Cut.CanExecute(null, this))
            {
                ApplicationCommands.Cut.Execute(null, this);
            }

            TextSelection selection = this.Selection;
            selection.Text = "";
        }

        /// <summary>
        /// OnPaste of the OverFlow editor
        /// </summary>
        /// <param name="clipboardContentData"></param>
        internal void UpdateTextObjectWithCopiedData(LabelContentDataList clipboardContentData)
        {
            // The whole paste forms one undo unit, from InvokeBegin here to InvokeEnd at the end.
            // An empty editor first takes the copied alignments and is re-laid out with them.
            InvokeBegin();
            if (this.OverFlowTextBlock.StyledText.String == "")
            {
                this.OverFlowTextBlock.HorizontalAlignment = clipboardContentData.HAlignment;
                this.OverFlowTextBlock.VerticalAlignment = clipboardContentData.VAlignment;

                UpdateTextBlock();
            }
            // A caret outside any paragraph, verticalized or not, causes the document to be
            // rebuilt from the working list, and the last block then receives the pasted content.
            Paragraph currentParagraph = this.CaretPosition.Paragraph;
            if (CurrentTextObject.Verticalized && currentParagraph == null)
            {
                this.GenerateDocumentFromDataMapping(textFormattingModel.textStyle);
                currentParagraph = this.Document.Blocks.LastBlock as Paragraph;
            }
            else if (currentParagraph == null)
            {
                this.GenerateDocumentFromDataMapping(textFormattingModel.textStyle);
                currentParagraph = this.Document.Blocks.LastBlock as Paragraph;
            }

            TextSelection selection = this.Selection;
            selection.Text = ""; //delete selected text if any 

            TextPointer startpos = this.CaretPosition;

            // Any selection has been deleted. The caret is then turned toward the reading
            // direction so that inserted text lands after it.
            Rect caretRect = startpos.GetCharacterRect(logicaldirect);
            if (startpos.LogicalDirection != logicaldirect)
            {
                SetLogicaldirectedPointer(ref startpos, caretRect.X, 1);
            }

            // If the pointer still faces the other way after the retries in left-to-right flow,
            // the paste falls back to the document end.
            if (startpos.LogicalDirection != logicaldirect && logicaldirect == LogicalDirection.Forward)
            {
                SetCaretPositiontoEnd();
            }


            for (int i = 0; i < clipboardContentData.Count; ++i)
            {
                LabelContentData cntData = clipboardContentData[i];
                if (cntData != null)
                {
                    // In consistent mode every pasted piece takes the model's style; otherwise
                    // each piece keeps its own style.
                    TextStyle textstyleForElement = null;
                    if (ConsistentFormat)
                        textstyleForElement = textFormattingModel.textStyle;

                    if (cntData.StyleText != null)
                        this.addStyledText(cntData.StyleText, currentParagraph, clipboardContentData, textstyleForElement);
                    else if (cntData.Mapping != null)
                        this.addMappingElement(cntData.Mapping, currentParagraph, textstyleForElement);
                }
            }

            UpdateTextBlock();
            InvokeEnd();
        }

        /// <summary>
        /// Copy Fontstyle from values and assign it to the Selection
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="info"></param>
        /// <param name="txtColor"></param>
        public void ApplyStyleToSelection(TextRange selection, FontInfo info, Color txtColor)
        {
            //Set the Selection font style.
            if (info.IsItalic)
                SetSelectionProperty(selection, TextElement.FontStyleProperty, FontStyles.Italic);
            else
                SetSelectionProperty(selection, TextElement.FontStyleProperty, FontStyles.Normal);

            // Bold, italic and underline are written explicitly either way, Normal or null when
            // the flag is off, so the range never inherits them from surrounding text.
            if (info.IsBold)
                SetSelectionProperty(selection, TextElement.FontWeightProperty, FontWeights.Bold);
            else
                SetSelectionProperty(selection, TextElement.FontWeightProperty, FontWeights.Normal);

            // Set Underlined as text decoration for the selection
            TextDecorationCollection tc = new TextDecorationCollection();

            bool _underline = false;
            if (info.IsUnderline)
            {
                _underline = true;
            }
            if (_underline)
                SetSelectionProperty(selection, Inline.TextDecorationsProperty, TextDecorations.Underline);
            else
            {
                // A null decoration collection removes underline from the range.
                TextDecorationCollection newtc = null;
                SetSelectionProperty(selection, Inline.TextDecorationsProperty, newtc);
            }

            //Set the Color of te text.
            SetSelectionProperty(selection, TextElement.ForegroundProperty, new SolidColorBrush(txtColor));
        }
        /// <summary>
        /// Inserts only the first element of the pasted styled text. Elements containing the
        /// formatting bar's new-line marker become \r\n, and those containing its empty marker
        /// become a single space. Null-reference and argument-null failures are swallowed, so a
        /// failed paste leaves the document as far as it got.
        /// </summary>
        private void addStyledText(StyledText lblContentStyledText, Paragraph pr, LabelContentDataList clipboardContentData, TextStyle defaulttextStyle = null)
        {
            StyledText stextData = lblContentStyledText;
            if (stextData != null && stextData.Elements.Count() > 0)
            {
                AttributedStringElement<TextStyle> element = stextData.First();
                TextStyle textStyle = element.Attributes;

                if (defaulttextStyle != null)
                    textStyle = defaulttextStyle.Clone() as TextStyle;

                // The style is rebuilt from its FontInfo with the editor's foreground colour, so
                // pasted colours are dropped.
                textStyle = new TextStyle(textStyle.FontInfo, this.foregroundColor.Color);
                try
                {
                    if (pr.Inlines.FirstInline == null)
                    {
                        TextPointer position = this.Selection.Start;
                        Run txtRun = null;
                        string _sourceString = string.Empty;
                        if (element.String.Contains(TextFormattingBar.NewLineText))
                            _sourceString = "\r\n";
                        else if (element.String.Contains(TextFormattingBar.EmptyTextString))
                            _sourceString = " ";
                        else
                            _sourceString = element.String;

                        // Pasting into an empty editor also adopts the copied fit mode.
                        if (this.OverFlowTextBlock.StyledText.String == "")
                            OverFlowTextBlock.FitMode = clipboardContentData.FitMode;

                        txtRun = new Run(_sourceString, position);
                        txtRun.Foreground = new SolidColorBrush(textStyle.TextColor);
                        TextEditorHelper.AddRunToParagraph(pr, txtRun, textStyle, true);

                        if (this.CaretPosition.Paragraph.Inlines.FirstInline == null && this.CaretPosition.Paragraph.Inlines.LastInline == null)
                        {
                            this.CaretPosition.Paragraph.Inlines.Add(pr.Inlines.FirstInline);
                        }

                        TextPointer caretPositionPointer = this.CaretPosition;

                        if (caretPositionPointer != null)
                        {
                            // The caret advances by the inserted length in the reading direction;
                            // when that offset would run past the content, the caret stays where
                            // it is.
                            var pointer = caretPositionPointer.GetPositionAtOffset(_sourceString.Length, logicaldirect);

                            if (pointer != null)
                                this.CaretPosition = pointer;
                            else
                                this.CaretPosition = caretPositionPointer;
                        }
                    }
                    else
                    {
                        string _sourceString = string.Empty;
                        if (element.String.Contains(TextFormattingBar.NewLineText))
                            _sourceString = "\r\n";
                        else if (element.String.Contains(TextFormattingBar.EmptyTextString))
                            _sourceString = " ";
                        else
                            _sourceString = element.String;


                        // InsertTextInRun raises TextChanged. The guard keeps UpdateTextBlock from
                        // running before the new text has been styled below.
                        this._skipTextChange = true;
                        CaretPosition.InsertTextInRun(_sourceString);
                        this._skipTextChange = false;


                        if (!element.String.Contains(TextFormattingBar.NewLineText))
                        {
                            // Steps back by the inserted length to find where the new text starts.
                            // For "abc" the pointer moves 3 symbols back, FindWordFromPosition
                            // locates the word, and 3 symbols from its start are styled.
                            // Verticalized text is not styled here.
                            TextPointer pointerForAppliedStyle = CaretPosition.GetPositionAtOffset(_sourceString.Length * -1);
                            if (pointerForAppliedStyle != null && !CurrentTextObject.Verticalized)
                            {
                                // Bug 1432 - Apply the styleInfo to the content after its inserted in the control .
                                TextPointer wordStartPointer = TextEditorHelper.FindWordFromPosition(pointerForAppliedStyle, _sourceString);
                                if (wordStartPointer != null)
                                {
                                    TextPointer ptwordEnd = wordStartPointer.GetPositionAtOffset(_sourceString.Length, logicaldirect);

                                    if (ptwordEnd != null)
                                    {
                                        TextRange textRangetoapplystyle = new TextRange(wordStartPointer, ptwordEnd);
                                        this.ApplyStyleToSelection(textRangetoapplystyle, textStyle.FontInfo, textStyle.TextColor);
                                    }
                                }


                            }
                            CaretPosition = CaretPosition.GetInsertionPosition(logicaldirect);
                        }
                    }
                }
                catch (System.NullReferenceException)
                {
                }
                catch (System.ArgumentNullException)
                {
                }
            }
        }

        /// <summary>
        /// Pasted field references become EditorStaticElement inlines showing the row's current
        /// value; the field name must be a column of OverFlowDataRow, or the indexer throws. In
        /// consistent mode the model's style replaces the field's own style.
        /// </summary>
        private void addMappingElement(DataMappingFieldItem dMapFItem, Paragraph pr, TextStyle defaulttextStyle = null)
        {

            string val = OverFlowDataRow[dMapFItem.FieldName].ToString();
            string fieldName = dMapFItem.FieldName;

            EditorStaticElement elem = new EditorStaticElement(val, fieldName, this.Background, this.foregroundColor);

            elem.FieldName = fieldName;
            elem.Data = val;

            TextStyle textStyle = dMapFItem.FieldStyle.Clone() as TextStyle;
            if (defaulttextStyle != null)
                textStyle = defaulttextStyle.Clone() as TextStyle;

            elem.TextStyle = new TextStyle(textStyle.FontInfo, this.foregroundColor.Color);
            // Verticalized text gets each field in a new paragraph at the end of the document;
            // otherwise the field is appended to pr.
            if (CurrentTextObject.Verticalized)
            {
                InlineUIContainer uic = new InlineUIContainer(elem);
                Paragraph prtemp = TextEditorHelper.NewParagraph(elem.TextStyle, this.OverFlowHAlignment, this.FlowDirection, this.ConsistentFormat);
                prtemp.Inlines.Add(uic);
                this.Document.Blocks.Add(prtemp);
            }
            else
            {
                InlineUIContainer uic = new InlineUIContainer(elem);
                pr.Inlines.Add(uic);
            }

            CaretPosition = CaretPosition.GetInsertionPosition(logicaldirect);
        }

        #endregion

        #region TextfitMode

        /// <summary>
        /// Update the TextObject with OverFlowtextBlock properties like 
        /// Verticalized, Equally, styledtext, text alignment.
        /// Note that OverFlowTextBlock is clone of the textObject.
        /// </summary>
        protected void UpdateTextBlock(bool IsVerticalized = false)
        {
            // Core read-back, run under the guard: reset to originalBound, re-tint, align, read
            // the document into the block and working list, re-verticalize, then either auto-fit
            // the font or grow the editor, regenerate the working list, lay out, and sync any
            // linked object.
            _skipTextChange = true;

            // Update the OverFlowTextBlock with all the changes in the current editor document i.e Styledtext, datamapitems, textmode equally/autofit
            ResetSizeOfOverFlowEditor();

            SetBackgroundColor(this.foregroundColor.Color, 0);

            Document.TextAlignment = TextEditorHelper.getAlignmentFromRunTimeAlignment(OverFlowHAlignment);
            // The selection text and the model's colours are handed to the reader in per-object
            // mode; consistent mode passes null instead.
            SelectionTextInfo currentselectionInfo = new SelectionTextInfo
            {
                selectionString = this.Selection.Text,
                BackgroundColor = this.textFormattingModel.BackgroundColor,
                ForegroundColor = this.textFormattingModel.ForegroundColor
            };

            if (this.ConsistentFormat)
                currentselectionInfo = null;

            TextRange allContent = new TextRange(Document.ContentStart, Document.ContentEnd);
            bool underlined = textFormattingModel.Underlined ?? false;
            // While the block is still empty, the model's underline, bold and italic are applied
            // to the whole empty document. IsBold and IsItalic are cast from nullable here, so
            // they must have values.
            if (OverFlowTextBlock.StyledText.String.Length <= 0)
            {
                if (underlined)
                {
                    if (this.ConsistentFormat)
                    {
                        // An empty consistent-mode paragraph has no runs to decorate, so the
                        // underline also goes onto the paragraph's own decorations when that
                        // collection exists.
                        if (allContent.Text.Replace(" \r\n", "").Length <= 0 || allContent.Text.Replace("\r\n", "").Length <= 0)
                        {
                            if (allContent.Start.Paragraph.TextDecorations != null)
                            {
                                allContent.Start.Paragraph.TextDecorations.Add(TextDecorations.Underline);
                            }
                        }
                    }
                    SetSelectionProperty(allContent, Inline.TextDecorationsProperty, System.Windows.TextDecorations.Underline);
                }
                if ((bool)textFormattingModel.IsBold)
                    SetSelectionProperty(allContent, TextElement.FontWeightProperty, FontWeights.Bold);
                else
                    SetSelectionProperty(allContent, TextElement.FontWeightProperty, FontWeights.Normal);
                if ((bool)textFormattingModel.IsItalic)
                    SetSelectionProperty(allContent, TextElement.FontStyleProperty, FontStyles.Italic);
                else
                    SetSelectionProperty(allContent, TextElement.FontStyleProperty, FontStyles.Normal);
            }

            // Reads the document into the clone's styled text and returns the matching mapping
            // list, used at the end to regenerate the working list.
            currenDataMapStyledText lol = ApplyStyledTextToOverflowTextBlock(currentselectionInfo, IsVerticalized);
            
            // A verticalized block is rebuilt in vertical form from the mapping list just
            // produced.
            if (OverFlowTextBlock.Verticalized)
                VerticalizeDocument(lol.datamapitems, IsVerticalized);

            // Change  requested for Bug 2695
             FormattedText formattedtext = OverFlowTextBlock.GetFormattedText(this.FlowDirection, '|');

             // Starts at the default size and is overwritten by CheckIsMinimumFont.
             double nFSize = TextFormattingModel.defaultFontSize;
             // AlwaysFit keeps the editor at its bounds and changes the font size. Every other
             // mode keeps the font and lets ChangeSize grow the editor instead.
             if (OverFlowTextBlock.FitMode == TextFitMode.AlwaysFit)
             {
                 if (isContinuousLabel)
                 {
                     // Bug 2716 - removed the EditedDataMapping verification in UpdateInLineStaticElement , so had to set skip overflow to avoid continuous tag increase alone
                     CurrentTextObjectProperty.SkipOverFlow = true;
                 
                 }
                 if (formattedtext != null)
                 {
                     // When the fitted size reaches the model's minimum, the model switches to its
                     // minimum font and the method returns early, skipping layout and working-list
                     // regeneration.
                     if (CheckIsMinimumFont(formattedtext, out nFSize))
                     {
                         _skipTextChange = false;
                         textFormattingModel.SetMinimumFont();
                         return;
                     }

                     // The whole document takes the size CheckIsMinimumFont stored in
                     // ObjectFontSize, field elements are resized to match, and the block is read
                     // again so its styled text carries the new size.
                     TextRange replacedcontent = new TextRange(Document.ContentStart, Document.ContentEnd);
                     SetSelectionProperty(replacedcontent, TextElement.FontSizeProperty, textFormattingModel.ObjectFontSize);
                     
                     //Update the inlineUIelements
                     if (lol.datamapitems.FieldItems.Count > 0)
                         this.UpdateInLineStaticElementFontSize(textFormattingModel.ObjectFontSize, replacedcontent, true);

                         lol = ApplyStyledTextToOverflowTextBlock(currentselectionInfo, false);
                         if (isContinuousLabel)
                         {
                             if (_continuousReSize != null)
                             {
                                 _continuousReSize(this, new ContinuousReSizeEventArgs(OnContinuousReSizeEvent, this, originalBound, OverFlowTextBlock));
                             }
                             CheckRotation(CurrentTextObject.Rotation, originalBound);
                         }

                         // After Return, the working list is regenerated and the method returns
                         // before layout; CheckReturnKey clears the flag and then calls
                         // UpdateTextBlock again.
                         if (returnKeyEntered)
                         {
                             this.GenerateNewEditedDataMappingList(lol.datamapitems);
                             return;
                         }
                 }
                 else if (isContinuousLabel)
                 {
                     if (_continuousReSize != null)
                     {
                         _continuousReSize(this, new ContinuousReSizeEventArgs(OnContinuousReSizeEvent, this, originalBound, OverFlowTextBlock));
                     }
                     CheckRotation(CurrentTextObject.Rotation, originalBound);
                 }
             }
             else
             {
                 // Continuous labels are resized by the host, and SkipOverFlow, which the
                 // AlwaysFit path sets, is restored here.
                 if (isContinuousLabel)
                 {
                     if (_continuousReSize != null)
                     {
                         _continuousReSize(this, new ContinuousReSizeEventArgs(OnContinuousReSizeEvent, this, originalBound, OverFlowTextBlock));
                     }
                     CheckRotation(CurrentTextObject.Rotation, originalBound);
                     CurrentTextObjectProperty.SkipOverFlow = false;
                 }

                 double leading;
                 double trailing;
                 double overhangAfter;
                 double height;
                 // The natural, unscaled size of the formatted text and its overhangs lets
                 // ChangeSize decide whether the editor must grow beyond originalBound.
                 Size newSize = OverFlowTextBlock.GetNaturalSize(
                      formattedtext,
                      out leading,
                      out trailing, out overhangAfter, out height);
                 ChangeSize(newSize, overhangAfter, trailing);
             }

              // The working list follows the document as it was just read back.
              GenerateNewEditedDataMappingList(lol.datamapitems);

            SetAlignment();
            // For a consistent-format object with a die-cut link, the fit mode is copied to the
            // linked object and everything is committed.
            if (isThereLinkedObject && ConsistentFormat)
            {
                if (LabelEditFrameMediator.Instance.LabelEditFrame != null && (LabelEditFrameMediator.Instance.LabelEditFrame.CurrentLabel is DieCutLabel))
                {
                    DieCutLabel dieCutLabel = LabelEditFrameMediator.Instance.LabelEditFrame.CurrentLabel as DieCutLabel;
                    DieCutLabel.ObjectInfo dieObject = dieCutLabel.FindObjectsLinkedTo(CurrentTextObject.Name).FirstOrDefault();
                    if (dieObject != null)
                        ((TextBasedObject)dieObject.LabelObject).FitMode = CurrentTextObject.FitMode;
                }
                UpdateDataMappingandObject();
                // The commit drops the guard, so it is raised again for the rest of this method.
                if (!_skipTextChange) _skipTextChange = true;
            }
            // In AlwaysFit the document's and the last paragraph's font size are set to the
            // model's size, so text typed at the end uses the fitted size.
            if (OverFlowTextBlock.FitMode == TextFitMode.AlwaysFit && textFormattingModel != null)
            {
                Document.FontSize = textFormattingModel.fontInfor.Size;

                Block lastparagraph = Document.Blocks.LastBlock;
                if (lastparagraph is Paragraph)
                    ((Paragraph)lastparagraph).FontSize = textFormattingModel.fontInfor.Size;
            }

            _skipTextChange = false;
        }

        /// <summary>
        /// Converts the document into styled text plus a mapping list using the current style,
        /// alignment and fit mode. A verticalized block stores the text without its trailing line
        /// break in VerticalizedStyledText, and its list is converted from a clone; otherwise
        /// StyledText is replaced.
        /// </summary>
        private currenDataMapStyledText ApplyStyledTextToOverflowTextBlock(SelectionTextInfo _selectionInfo, bool isVerticalized = false)
        {
            currenDataMapStyledText result = TextEditorHelper.GetDataMapStyledText(this.Document.Blocks, CurrentTextStyle, TextEditorHelper.getAlignmentFromRunTimeAlignment(OverFlowHAlignment), OverFlowTextBlock.FitMode, ConsistentFormat, _selectionInfo);
            if (OverFlowTextBlock.Verticalized)
            {
                result.datamapitems = TextEditorHelper.ChangeToVerticalToHorizon(result.datamapitems.Clone() as DataMappingList, CurrentTextStyle.TextColor, isVerticalized);
                OverFlowTextBlock.VerticalizedStyledText = TextEditorHelper.StyledTextStripTrailLineBreak(result.styledText, isVerticalized);
            }
            else
            {
                OverFlowTextBlock.StyledText = result.styledText;
            }

            return result;
        }

        private bool CheckIsMinimumFont(FormattedText text, out double nFSize)
        {
            bool isMinFontReached = false;

            // The area is the larger of the control's size and originalBound, placed at the
            // control's canvas position. Width 100 against an original width of 120 gives 120.
            // Continuous labels use NaN width, so only the height constrains the fit.
            Rect boundsforPosition = new Rect(Canvas.GetLeft(this), Canvas.GetTop(this), Math.Max(Width, originalBound.Width), Math.Max(Height, originalBound.Height));
            if (isContinuousLabel)
                boundsforPosition = new Rect(boundsforPosition.X, boundsforPosition.Y, double.NaN, boundsforPosition.Height);

            // Empty text keeps the starting size: the default size for an empty block, otherwise
            // the block's own font size.
            double fsize = string.IsNullOrEmpty(OverFlowTextBlock.StyledText.String) ? TextFormattingModel.defaultFontSize : OverFlowTextBlock.StyledText.FontInfo.Size;
            nFSize = fsize;

            if (!String.IsNullOrEmpty(text.Text))
                nFSize = OverFlowTextBlock.CheckAutoFitFontSize(text, fsize, boundsforPosition);

            // Only finite results are stored in the model; NaN or infinity leaves ObjectFontSize
            // unchanged.
            if (!Double.IsInfinity(nFSize) && !Double.IsNaN(nFSize))
                textFormattingModel.ObjectFontSize = nFSize;

            // True when the fitted size is at or below the model's minimum; otherwise the overflow
            // flag is cleared.
            if (nFSize <= textFormattingModel.minFontSize)
            {
                isMinFontReached = true;
            }

            else
                textFormattingModel.IsOverFlowed = false;

            return isMinFontReached;
        }

        /// <summary>
        /// Chooses between growing and snapping back. The wanted size is the natural size plus the
        /// border, never smaller than originalBound. Nothing happens without a content host or in
        /// AlwaysFit, and without a size-changed handler the editor snaps back to its original
        /// position.
        /// </summary>
        private void ChangeSize(Size newSize, double overhangTrailing, double overhangLeading)
        {
            textFormattingModel.IsOverFlowed = false;
            CurrentTextObject.IsOverFlow = false;

            double _currentAngle = this.RenderTransform is RotateTransform ? ((RotateTransform)this.RenderTransform).Angle : 0;

            // For example, originalBound 100x40 with a natural size of 130x20 and no border gives
            // 130x40, which is wider than the original, so the editor grows.
            var extendedSize = new Size(
                Math.Max(newSize.Width + BorderThickness.Left + BorderThickness.Right, originalBound.Width),
                Math.Max(newSize.Height + BorderThickness.Top + BorderThickness.Bottom, originalBound.Height));

            Point changedPoint;

            if (contentViewer != null && OverFlowTextBlock.FitMode != TextFitMode.AlwaysFit)
            {
                // Update the editor with new size only if the requested size is greater than existing size.
                if (_overFlowSizeChanged != null)
                {
                    // The comparison is rounded to four decimals, so 100.00001 against 100 counts
                    // as equal and does not trigger growth.
                    if (Math.Round(extendedSize.Width, 4) > Math.Round(originalBound.Width, 4)
                    || Math.Round(extendedSize.Height, 4) > Math.Round(originalBound.Height, 4))
                    {
                        changedPoint = GetPositionbyRotation(originalBound, extendedSize, (int)_currentAngle);

                        textFormattingModel.IsOverFlowed = true;
                        CurrentTextObject.IsOverFlow = true;

                        movePositionBySize(changedPoint, originalBound);

                        if (isContinuousLabel && ((int)_currentAngle == 0 || (int)_currentAngle == 180))
                        {
                            _overFlowSizeChanged(this, new OverFlowSizeChangedEventArgs((int)_currentAngle, true, true));
                        }
                        else
                            _overFlowSizeChanged(this, new OverFlowSizeChangedEventArgs(new Rect(changedPoint.X, changedPoint.Y, this.Width, this.Height), (int)_currentAngle, false, false));

                        SetBackgroundColor(this.foregroundColor.Color, 90);
                    }
                    else
                    {
                        // Bug 2710
                        if ((int)_currentAngle == 0)
                        {
                            // At 0 degrees the original canvas position is restored directly;
                            // rotated non-continuous editors are re-rotated instead.
                            SetValue(Canvas.LeftProperty, originalBound.X);
                            SetValue(Canvas.TopProperty, originalBound.Y);
                        }
                        else if (!isContinuousLabel)
                        {
                            CheckRotation((WidgetRotation)textFormattingModel.FontRotation, originalBound);
                        }
                        _overFlowSizeChanged(this, new OverFlowSizeChangedEventArgs((int)_currentAngle, true, true));
                        // In this branch extendedSize equals originalBound to four decimals, so
                        // the width returns to the original width.
                        this.Width = extendedSize.Width;
                    }
                }
                else
                    BacktoAutoFitPoint((int)_currentAngle);
            }
        }

        /// <summary>
        /// Lays out the document to match how the text block renders. It computes the fit scale and
        /// alignment offset for the natural text size, sets the page size in unscaled units, pads
        /// the top for vertical alignment, and scales the content host with a clip and overhang
        /// offsets.
        /// </summary>
        private void SetAlignment()
        {
            Rect bounds = new Rect(
                     0, 0,
                     Math.Max(Width + BorderThickness.Left + BorderThickness.Right, originalBound.Width),
                     Math.Max(Height + BorderThickness.Top + BorderThickness.Bottom, originalBound.Height)
                     );

            double leading;
            double trailing;
            double overhangAfter;
            double height;
            FormattedText formattedText = OverFlowTextBlock.GetFormattedText(this.FlowDirection, '|');
            Size naturalSize =
                   OverFlowTextBlock.GetNaturalSize(
                       formattedText,
                       out leading,
                       out trailing,
                       out overhangAfter,
                       out height);

            Rect desiredBounds = new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);

            double _currentAngle = this.RenderTransform is RotateTransform ? ((RotateTransform)this.RenderTransform).Angle : 0;
            if (isContinuousLabel)
            {
                if ((int)_currentAngle == 0 || (int)_currentAngle == 180)
                    desiredBounds = new Rect(bounds.X, bounds.Y, double.NaN, bounds.Height);
            }

            // Continuous labels at 0 or 180 degrees get an unbounded width here, so only the
            // height limits the fit scale.
            ScaleTransform textFitTransform = OverFlowTextBlock.GetTextFitTransform(naturalSize, desiredBounds);

            TranslateTransform textAlignTransform =
                OverFlowTextBlock.GetTextAlignTransform(formattedText, naturalSize, bounds, textFitTransform, true);

            // Only negative overhangs produce an offset; positive ones are clamped to 0.
            double hOffset = Math.Min(0, overhangAfter);
            double vOffset = Math.Min(0, trailing);

            // The page width is the available width in unscaled units. For example, bounds 200 at
            // scale 0.5 give 400, which is wider than a natural 300, so the page is 400 and the
            // horizontal offset is dropped; otherwise the page is the natural width plus the
            // overhang.
            if (bounds.Width / Math.Round(textFitTransform.ScaleX, 2) > naturalSize.Width)
            {
                Document.PageWidth = bounds.Width / Math.Round(textFitTransform.ScaleX, 2);
                hOffset = 0;
            }
            else
            {
                Document.PageWidth = naturalSize.Width + Math.Max(0, Math.Abs(overhangAfter));
            }

            // The page height is likewise the bounds height divided by the rounded scale, but
            // never less than the natural height.
            Document.PageHeight = Math.Max(bounds.Height / Math.Round(textFitTransform.ScaleY, 2), naturalSize.Height);

            
            if (contentViewer != null)
            {
                contentViewer.Width = Document.PageWidth;
                contentViewer.Height = (Document.PageHeight - leading - height);
            }


            // Left drops the horizontal offset, Right drops the trailing one, and Center halves
            // both (dropping the trailing one in AlwaysFit). Any other value leaves the offsets
            // and the document alignment unchanged.
            switch (OverFlowTextBlock.HorizontalAlignment)
            {
                case TextAlignment.Left:
                    Document.TextAlignment = System.Windows.TextAlignment.Left;
                    hOffset = 0;
                    break;

                case TextAlignment.Right:
                    Document.TextAlignment = System.Windows.TextAlignment.Right;
                    vOffset = 0;
                    break;

                case TextAlignment.Center:
                    Document.TextAlignment = System.Windows.TextAlignment.Center;
                    if (OverFlowTextBlock.FitMode == TextFitMode.AlwaysFit)
                        vOffset = 0;
                    else
                        vOffset = vOffset / 2;
                    hOffset = hOffset / 2;
                    break;
            }

            // An empty document has zero natural height, so vertical alignment is measured against
            // one default-size line. With a line spacing of 1.2 and scale 1, Middle moves up by
            // 0.6 of the default size and Bottom by 1.2 of it.
            if (naturalSize.Height == 0)
            {
                double clientCenter = TextFormattingModel.defaultFontSize * Document.FontFamily.LineSpacing * textFitTransform.ScaleY;
                switch (OverFlowTextBlock.VerticalAlignment)
                {
                    case TextVerticalAlignment.Middle:
                        textAlignTransform.Y = textAlignTransform.Y - (clientCenter / 2);
                        break;
                    case TextVerticalAlignment.Bottom:
                        textAlignTransform.Y = textAlignTransform.Y - clientCenter;
                        break;
                }
            }
            // Only a downward alignment offset becomes top padding; negative values are clamped to
            // 0.
            Document.PagePadding = new Thickness(0, Math.Max(0, textAlignTransform.Y), 0, 0);

            // When the fit scale is NaN or infinite the host is left unscaled and unclipped.
            if (contentViewer != null && !(Double.IsInfinity(textFitTransform.ScaleX)) && !(Double.IsNaN(textFitTransform.ScaleX)))
            {
                contentViewer.Margin = new Thickness(0);
                double _topMargin = leading * textFitTransform.ScaleY;
                double _leftMargin = -hOffset * textFitTransform.ScaleX;
                contentViewer.Margin = new Thickness(-vOffset * textFitTransform.ScaleX, _topMargin, 0, 0);
                contentViewer.Clip = new RectangleGeometry(new Rect(hOffset, -leading, contentViewer.Width, contentViewer.Height - leading));

                contentViewer.RenderTransform = new MatrixTransform(1, 0, 0, 1, _leftMargin, 0);

                // The scale is rounded to two decimals, the same rounding used for the page size
                // above, so page size times scale reproduces the bounds.
                contentViewer.LayoutTransform =
                  new MatrixTransform(Math.Round(textFitTransform.ScaleX, 2), 0, 0, Math.Round(textFitTransform.ScaleY, 2), 0, 0);

                //Reposition the mouse point according to the scale which will be used in setting caret by point in OverFlowEditor
                if (isContinuousLabel && _continuousReSize != null)
                {
                    // For continuous labels the stored pointer X is converted into the scaled
                    // content's coordinates for later caret placement.
                    mousePt = new Point(mousePt.X / Math.Round(textFitTransform.ScaleX, 2), mousePt.Y);
                }

            }
        }

        /// <summary>
        /// Sets the page, the control and the content host to exactly originalBound's size, with
        /// zero padding and margin. Both Page and MaxPage sizes are set, so the document cannot lay
        /// out larger. Callers reset before measuring so growth from earlier passes doesn't
        /// accumulate.
        /// </summary>
        internal void ResetSizeOfOverFlowEditor()
        {
            Document.PagePadding = new Thickness(0);

            double width, height;

            width = this.originalBound.Width;
            height = this.originalBound.Height;

            Document.PageWidth = width;
            Document.MaxPageWidth = width;
            Width = width;
            Document.PageHeight = height;
            Document.MaxPageHeight = height;
            Height = height;
            if (contentViewer != null)
            {
                Document.PagePadding = new Thickness(0);
                contentViewer.Width = width;
                contentViewer.Height = height;
                contentViewer.Margin = new Thickness(0);
            }
        }

        #endregion

        #region Textfiles change methods

        /// <summary>
        /// Return key in OverFlow editor leads to additon of new line in textbox,
        /// CheckReturnKey method checks for the new line and adds it them the datamapping and adds to the 
        /// document. Mainly it fixes the undo stack related issue when the return key is fired at the end of textbox(after the last line).
        /// </summary>
        private void CheckReturnKey()
        {
            // Returns unless Return was pressed. UpdateTextBlock has just regenerated the working
            // list, so the document is rebuilt from it, and the caret is then moved to where the
            // text that followed it at the keypress begins.
            if (!returnKeyEntered && textFormattingModel != null)
                // only if its Return key
                return;

            GenerateDocumentFromDataMapping(this.CurrentTextStyle);
            TextPointer textpointer = this.CaretPosition;

            if (textpointer == null)
                return;

            string contentinrun = textpointer.GetTextInRun(LogicalDirection.Forward);
            LogicalDirection ldirection = LogicalDirection.Backward;
            // If the caret's run contains the saved text plus more, the target lies ahead and the
            // walk goes forward; otherwise it goes backward. For example, with "cd" saved and
            // "xcd" in the current run, the walk goes forward.
            if (contentinrun.Contains(TextInRunAfterReturnKey) && contentinrun.Length > TextInRunAfterReturnKey.Length)
                ldirection = LogicalDirection.Forward;

            // The caret is searched for only in left-to-right flow; the walk stops at the document
            // edge, where the next insertion position is null.
            if (logicaldirect == System.Windows.Documents.LogicalDirection.Forward)
            {

                while (contentinrun != TextInRunAfterReturnKey)
                {
                    textpointer = textpointer.GetNextInsertionPosition(ldirection);
                    if (textpointer == null)
                        break;

                    contentinrun = textpointer.GetTextInRun(LogicalDirection.Forward);
                }
                if (textpointer != null)
                    CaretPosition = textpointer;
            }

            // Flag and saved text are cleared before the final update, so UpdateTextBlock runs its
            // full path this time.
            if (returnKeyEntered)
            {
                TextInRunAfterReturnKey = string.Empty;
                returnKeyEntered = false;
            }

            UpdateTextBlock();
        }

        /// <summary>
        /// Re-applies the model's font family and colours to every paragraph, including paragraphs
        /// inside lists and table cells. Lists or tables also set returnKeyEntered, so
        /// CheckReturnKey rebuilds the document from the working list after this change.
        /// </summary>
        private void refreshFontFamily()
        {
            // Bug 1318  - To avoid Styledtext change while Dataserialization input is loaded to editor
            _skipTextChange = true;

            if (Document.Blocks.Where(b => b is System.Windows.Documents.List).Count() > 0 ||
                Document.Blocks.Where(b => b is System.Windows.Documents.Table).Count() > 0)
                returnKeyEntered = true;

            // Iterates over a snapshot of the blocks, so the loop isn't enumerating a collection
            // that changes underneath it.
            foreach (Block bloc in Document.Blocks.ToList())
            {
                if (bloc is Paragraph)
                    TextEditorHelper.updateParagraph((bloc as Paragraph).Inlines, this.textFormattingModel.fontInfor.FontFamily, this.textFormattingModel.ForegroundColor, this.textFormattingModel.BackgroundColor);
                else if (bloc is System.Windows.Documents.List)
                {
                    System.Windows.Documents.List lst = (bloc as System.Windows.Documents.List);
                    foreach (var lstItem in lst.ListItems)
                    {
                        foreach (var lstItembloc in lstItem.Blocks)
                        {
                            TextEditorHelper.updateParagraph((lstItembloc as Paragraph).Inlines, this.textFormattingModel.fontInfor.FontFamily, this.textFormattingModel.ForegroundColor, this.textFormattingModel.BackgroundColor);
                        }
                    }
                }
                else if (bloc is System.Windows.Documents.Table)
                {
                    System.Windows.Documents.Table tbl = (bloc as System.Windows.Documents.Table);
                    for (int i = 0; i < tbl.RowGroups.Count; i++)
                    {
                        foreach (System.Windows.Documents.TableRow tblrow in tbl.RowGroups[i].Rows)
                        {
                            foreach (var tblcell in tblrow.Cells)
                            {
                                foreach (var tblcellbloc in tblcell.Blocks)
                                {
                                    TextEditorHelper.updateParagraph((tblcellbloc as Paragraph).Inlines, this.textFormattingModel.fontInfor.FontFamily, this.textFormattingModel.ForegroundColor, this.textFormattingModel.BackgroundColor);
                                }
                            }
                        }
                    }
                }
            }
            _skipTextChange = false;
        }

        #endregion

        #region Textfile change Methods

        /// <summary>
        /// Entry point for other classes of the assembly to rebuild the document from the working
        /// list.
        /// </summary>
        internal void regenerateDocumentFormDataMapping(TextStyle textStyle)
        {
            GenerateDocumentFromDataMapping(textStyle);
        }

        /// <summary>
        /// Symbol mode replaces the selection with the string, or inserts it at the caret and reads
        /// the result back; failures in that insertion are swallowed. Normal mode makes sure a
        /// styled last paragraph exists and appends one run. That run's text comes from the block's
        /// first styled element when a block exists, and from strValue only when none does.
        /// </summary>
        internal void GenerateDocumentFromText(string strValue, TextStyle textStyle, bool isSymbol = false)
        {
            if (isSymbol == true)
            {
                if (this.Selection.Text.Length > 0)
                {
                    this.Selection.Text = (strValue);
                }
                else if (this.CaretPosition.IsAtLineStartPosition || this.CaretPosition.IsAtInsertionPosition)
                {
                    try
                    {
                        TextPointer position = this.CaretPosition;
                        TextPointer docEnd = this.CaretPosition.DocumentEnd;

                        Rect rect = position.GetCharacterRect(logicaldirect);

                        // The caret is turned toward the reading direction before inserting,
                        // except for verticalized text.
                        if (position.LogicalDirection != logicaldirect && !OverFlowTextBlock.Verticalized)
                        {
                            SetLogicaldirectedPointer(ref position, rect.X, rect.Y);
                        }

                        _skipTextChange = true;

                        // InsertTextInRun needs an insertion position, so the pointer is
                        // normalised first; the guard keeps the insertion from triggering the
                        // text-changed path.
                        position.GetInsertionPosition(logicaldirect).InsertTextInRun(strValue);

                        _skipTextChange = false;

                        UpdateTextBlock();

                        if (position.LogicalDirection != logicaldirect && logicaldirect == LogicalDirection.Forward)
                            SetCaretPositiontoEnd();
                    }
                    catch (System.Exception)
                    { }
                }
            }
            else
            {
                TextPointer invokePointer = this.CaretPosition;

                _skipTextChange = true;
                // An empty document gets a fresh paragraph; otherwise the existing last paragraph
                // is restyled.
                if (this.Document.Blocks.Count <= 0)
                {
                    Paragraph para = TextEditorHelper.NewParagraph(textStyle, this.OverFlowHAlignment, this.FlowDirection, false);
                    para.Foreground = foregroundColor;
                    this.Document.Blocks.Add(para);
                }
                else
                {
                    var lastBlock = this.Document.Blocks.Last() as Paragraph;
                    TextEditorHelper.ApplyTextStyleToParagraph(lastBlock, textStyle, this.OverFlowHAlignment, this.FlowDirection, ConsistentFormat);
                        lastBlock.Foreground = foregroundColor;
                }

                // Now check if the text contains any style info if it has update the paragraphs
                StyledText textWithStyle;
                // The block's styled text takes precedence over strValue; only its first element
                // becomes the run.
                if (OverFlowTextBlock != null)
                    textWithStyle = this.OverFlowTextBlock.StyledText;
                else
                    textWithStyle = new StyledText(strValue, CurrentTextStyle);

                if (textWithStyle.Elements.Count() > 0)
                {
                    var lastBlock = this.Document.Blocks.Last() as Paragraph;
                    var filteredStyledText = textWithStyle.First();
                    var internalstyle = filteredStyledText.Attributes;

                    Run oTextRun = new Run(filteredStyledText.String);
                    oTextRun.Foreground = foregroundColor;
                    TextEditorHelper.AddRunToParagraph(lastBlock, oTextRun, internalstyle, true);
                }
            }

            _skipTextChange = false;
        }

        /// <summary>
        /// Rebuilds the whole document from EditedDataMappingList, under the guard. One starting
        /// paragraph is created. Field items become EditorStaticElement inlines showing the row's
        /// value, text items become runs in their own styles, and each new-line item opens a
        /// paragraph. The text object's rotation is then re-applied to the editor.
        /// </summary>
        internal void GenerateDocumentFromDataMapping(TextStyle textStyle)
        {
            string strValue = string.Empty;
            _skipTextChange = true;

            Document.PagePadding = new Thickness(0);

            //Reset the margin and alignment
            foreach (Block block in Document.Blocks)
            {
                block.Margin = new Thickness(0);
                block.ClearValue(Block.TextAlignmentProperty);
            }


            if (Document == null)
                Document = new FlowDocument();
            Document.Blocks.Clear();

            Document.FlowDirection = this.FlowDirection;
            Document.TextAlignment = TextEditorHelper.getAlignmentFromRunTimeAlignment(OverFlowHAlignment);

            // In consistent mode the document's base font is set from the passed style before
            // rebuilding.
            if (ConsistentFormat)
                SetFontToParentControl(textStyle);

            if (Document.Blocks.Count <= 0)
            {
                Paragraph para = TextEditorHelper.NewParagraph(textStyle, this.OverFlowHAlignment, this.FlowDirection, this.ConsistentFormat);
                para.Foreground = foregroundColor;
                this.Document.Blocks.Add(para);
            }
            // Holds the style of the most recent field or text element, so that a new-line item
            // opens its paragraph in that style. For example, bold "A" followed by a new line
            // gives a bold new paragraph.
            TextStyle lastMappingStyle = textStyle.Clone() as TextStyle;
            foreach (DataMappingItem mapItem in EditedDataMappingList)
            {
                //create the paragraphs and add InlineUIContainers
                if (mapItem is DataMappingFieldItem && !String.IsNullOrEmpty(((DataMappingFieldItem)mapItem).FieldName) && OverFlowDataRow != null)
                {
                    // A field missing from the row makes the indexer throw; the catch skips only
                    // that item, so the rest of the document still builds.
                    try
                    {

                        strValue = OverFlowDataRow[((DataMappingFieldItem)mapItem).FieldName].ToString();
                        var elem = new EditorStaticElement(strValue, ((DataMappingFieldItem)mapItem).FieldName, this.Background, this.foregroundColor);
                        elem.TextStyle = ((DataMappingFieldItem)mapItem).FieldStyle;
                        lastMappingStyle = elem.TextStyle.Clone() as TextStyle;
                        elem.FieldName = ((DataMappingFieldItem)mapItem).FieldName;

                        InlineUIContainer uic = new InlineUIContainer(elem);
                        // The container's font follows the passed style, while the element keeps
                        // the field's own style.
                        uic.FontSize = textStyle.FontInfo.Size;
                        uic.FontFamily = textStyle.FontInfo.FontFamily;
                        uic.FontStyle = textStyle.FontInfo.FontStyle;
                        uic.FontWeight = textStyle.FontInfo.IsBold ? FontWeights.Bold : FontWeights.Normal;
                        uic.BaselineAlignment = BaselineAlignment.Baseline;
                        uic.Foreground = new SolidColorBrush(textStyle.TextColor);

                        // Add the uic to the last paragraph .
                        Paragraph lastparagraph = this.Document.Blocks.Last() as Paragraph;
                        lastparagraph.Inlines.Add(uic);
                    }
                    catch (Exception)
                    {
                    }
                }

                //Add the Runs to the last paragraph
                if (mapItem is DataMappingTextItem)
                {
                    var theTextObject = ((DataMappingTextItem)mapItem).Text;
                    var lblContentStyledText = theTextObject.StyledText;
                    if (lblContentStyledText != null && lblContentStyledText.Elements.Count() > 0)
                    {
                        foreach (var mappingelement in lblContentStyledText.Elements)
                        {
                            var attribute = mappingelement.Attributes;

                            lastMappingStyle = attribute.Clone() as TextStyle;

                            Paragraph lastparagraph = this.Document.Blocks.Last() as Paragraph;
                            lastparagraph.TextAlignment = TextEditorHelper.getAlignmentFromRunTimeAlignment(OverFlowHAlignment);
                            Run oTextRun = new Run(mappingelement.String);

                            #region DefaultBehaviour

                            oTextRun.Foreground = new SolidColorBrush(attribute.TextColor);
                            TextEditorHelper.AddRunToParagraph(lastparagraph, oTextRun, attribute, true);
                            #endregion
                        }
                    }
                }

                // Each new-line item appends an empty paragraph, and later items go into that
                // paragraph because they always target the last block.
                if (mapItem is DataMappingNewLineItem)
                {
                    Paragraph newParagraph = TextEditorHelper.NewParagraph(lastMappingStyle, this.OverFlowHAlignment, this.FlowDirection, false);
                    newParagraph.Foreground = foregroundColor;
                    this.Document.Blocks.Add(newParagraph);
                }
            }

            _skipTextChange = false;
            // Rotation is re-applied after rebuilding, using the text object's rotation and
            // originalBound.
            CheckRotation(CurrentTextObject.Rotation, originalBound);
        }


        /// <summary>
        /// A point with both coordinates NaN is used for an empty document: the field goes into a
        /// new paragraph styled with the current style. Otherwise the position lookup runs and the
        /// other overload inserts the field at the caret.
        /// </summary>
        private void Create_InlineElement(EditorStaticElement elem, Point p)
        {
            if (System.Double.IsNaN(p.X) && System.Double.IsNaN(p.Y))
            {
                InlineUIContainer uic = new InlineUIContainer(elem);
                if (Document.Blocks.Count <= 0)
                {
                    Paragraph prtemp = TextEditorHelper.NewParagraph(CurrentTextStyle, this.OverFlowHAlignment, this.FlowDirection, false);
                    prtemp.Inlines.Add(uic);
                    prtemp.Foreground = foregroundColor;
                    this.Document.Blocks.Add(prtemp);
                }

                uic.FontSize = elem.TextStyle.FontInfo.Size;
                uic.FontFamily = elem.TextStyle.FontInfo.FontFamily;
                uic.FontStyle = elem.TextStyle.FontInfo.FontStyle;
                uic.FontWeight = elem.TextStyle.FontInfo.IsBold ? FontWeights.Bold : FontWeights.Normal;
                uic.BaselineAlignment = BaselineAlignment.Baseline;
            }
            else
            {
                GetPositionFromPoint(p, true);
                Create_InlineElement(elem);
            }
        }

        /// <summary>
        /// Inserts the field at the caret after turning the caret toward the reading direction. Its
        /// container's font is copied from the element's style, and baseline alignment keeps it
        /// level with surrounding text.
        /// </summary>
        private void Create_InlineElement(EditorStaticElement elem)
        {
            TextPointer position = CaretPosition;
            if (position.LogicalDirection != logicaldirect)
            {
                double pointerX = position.GetCharacterRect(logicaldirect).X;
                SetLogicaldirectedPointer(ref position, pointerX);
            }

            Paragraph _pr = position.Paragraph;
            try
            {

                InlineUIContainer uic = new InlineUIContainer(elem, position);
                uic.FontSize = elem.TextStyle.FontInfo.Size;
                uic.FontFamily = elem.TextStyle.FontInfo.FontFamily;
                uic.FontStyle = elem.TextStyle.FontInfo.FontStyle;
                uic.FontWeight = elem.TextStyle.FontInfo.IsBold ? FontWeights.Bold : FontWeights.Normal;
                uic.BaselineAlignment = BaselineAlignment.Baseline;
            }
            catch
            {
                InlineUIContainer uic = new InlineUIContainer(elem);
            }
        }

        #endregion

        #region TextEditorRegion

        /// <summary>
        /// Pushes the style under the selection into the model, which is the reverse of the
        /// formatting bar. Nothing is pushed in consistent mode, while the guard is set, without a
        /// model, or for an empty block. The guard is raised while pushing so the model's change
        /// events aren't applied back.
        /// </summary>
        private void UpdateTextFormattingfromSelection()
        {
            if (_skipTextChange)
                return;

            if (textFormattingModel == null)
                return;

            if (OverFlowTextBlock.StyledText.Elements.Count() == 0)
                return;

            TextRange selection = this.Selection;

            //Bug Fix - 1262
            if (this.ConsistentFormat)
                selection = new TextRange(Document.ContentStart, Document.ContentEnd);

            if (selection == null)
                return;

            _skipTextChange = true;

            // With a non-empty selection the styled text under it is read; with only a caret, the
            // element holding the caret supplies the style.
            if (!this.ConsistentFormat)
            {
                StyledText selectedText = TextEditorHelper.GetStyledTextFromPoint(selection.Start, selection.End, EditedDataMappingList, textFormattingModel.textStyle).StyledText;
                if (!String.IsNullOrEmpty(selectedText.String))
                {
                    FontInfo.Style fontstyle = TextEditorHelper.returnStyleFromStyledText(selectedText);
                    object tempfsize = selection.GetPropertyValue(TextElement.FontSizeProperty);
                    double fsize = 0;
                    // For a selection with mixed sizes, GetPropertyValue returns
                    // DependencyProperty.UnsetValue, which doesn't parse, so the model is left
                    // unchanged.
                    if (Double.TryParse(tempfsize.ToString(), out fsize))
                    {
                        textFormattingModel.SetFontInfo(
                        OverFlowTextBlock.FitMode,
                        new FontInfo(selectedText.FontInfo.FontFamily.Source, fsize, fontstyle));
                    }
                    else
                    {
                        this._skipTextChange = false;
                        return;
                    }
                }
                else
                {

                    DependencyObject fstyle = selection.Start.Parent;
                    LogicalDirection direct = CaretPosition.LogicalDirection;

                    // At the very start of a run with the caret facing forward, the properties
                    // come from the inline before the caret instead.
                    if (direct == LogicalDirection.Forward && selection.Start.Parent is System.Windows.Documents.Run && (selection.Start.Parent as Run).PreviousInline != null && selection.Start.GetTextInRun(LogicalDirection.Backward).Length <= 0)
                    {
                        System.Windows.Documents.Inline previousInline = (selection.Start.Parent as Run).PreviousInline;
                        fstyle = previousInline;
                    }


                    System.Windows.FontStyle fontstyleelement = (System.Windows.FontStyle)fstyle.GetValue(System.Windows.Documents.TextElement.FontStyleProperty);
                    SolidColorBrush txtingColor = (SolidColorBrush)fstyle.GetValue(System.Windows.Documents.TextElement.ForegroundProperty);

                    FontFamily tempfontfamily = fstyle.GetValue(System.Windows.Documents.TextElement.FontFamilyProperty) as FontFamily;

                    double tempfsize = (double)fstyle.GetValue(System.Windows.Documents.TextElement.FontSizeProperty);

                    // For text elements the style flags come from ToTextStyle. For any other
                    // parent, such as the document itself, they are assembled from decorations,
                    // font style and weight, and the size is passed through DipToPoints.
                    if (fstyle is TextElement)
                    {
                        TextStyle currentstyle = this.CurrentTextStyle.Clone() as TextStyle;

                        if (fstyle != null && fstyle is Paragraph)
                        {
                            if (fstyle is Paragraph && (fstyle as Paragraph).Inlines != null && (fstyle as Paragraph).Inlines.Count > 0)
                                currentstyle = TextEditorHelper.ToTextStyle(fstyle as TextElement, ConsistentFormat, CurrentTextStyle, OverFlowTextBlock.FitMode);
                        }
                        else if (fstyle is Run)
                        {
                            currentstyle = TextEditorHelper.ToTextStyle(fstyle as TextElement, ConsistentFormat, CurrentTextStyle, OverFlowTextBlock.FitMode);
                        }
                        //Bug Fix - 1230
                        textFormattingModel.SetFontInfo(
                            OverFlowTextBlock.FitMode,
                            new FontInfo(tempfontfamily, (double)tempfsize, currentstyle.FontInfo.CompositStyle));
                    }
                    else
                    {
                        TextEditorHelper.ToTextStyle(fstyle as TextElement, ConsistentFormat, CurrentTextStyle, OverFlowTextBlock.FitMode);

                        FontInfo.Style fontInfoStyle = 0;

                        TextDecorationCollection decoration = (TextDecorationCollection)fstyle.GetValue(System.Windows.Documents.Inline.TextDecorationsProperty);
                        if (decoration != null && decoration.IndexOf(TextDecorations.Underline[0]) >= 0)
                        {
                            fontInfoStyle |= FontInfo.Style.Underline;
                        }
                        if (fontstyleelement.Equals(System.Windows.FontStyles.Italic) || fontstyleelement.Equals(System.Windows.FontStyles.Oblique))
                        {

                            fontInfoStyle |= FontInfo.Style.Italic;
                        }
                        System.Windows.FontWeight fWeight = (System.Windows.FontWeight)fstyle.GetValue(System.Windows.Documents.TextElement.FontWeightProperty);
                        if (fWeight.Equals(System.Windows.FontWeights.Bold))
                        {
                            fontInfoStyle |= FontInfo.Style.Bold;
                        }



                        object tfsize = fstyle.GetValue(System.Windows.Documents.TextElement.FontSizeProperty);
                        textFormattingModel.SetFontInfo(
                            OverFlowTextBlock.FitMode,
                            new FontInfo(tempfontfamily.Source, CALROREX.Runtime.Utils.DipToPoints((double)tfsize), fontInfoStyle));

                    }

                    // The text colour is pushed only when the model's colour is unset or differs
                    // from it.
                    System.Nullable<Color> _fcolor = textFormattingModel.fColor;
                    Color _txtColor = txtingColor.Color;
                    if (_fcolor == null || (System.Windows.Media.Color)_fcolor != txtingColor.Color)
                        textFormattingModel.fColor = txtingColor.Color;
                }

                // The model's vertical flag is synced from the block when it is unset or differs.
                bool oldverticalizedval = (textFormattingModel.IsVertical == null) ? false : (bool)textFormattingModel.IsVertical;
                if (textFormattingModel.IsVertical == null || OverFlowTextBlock.Verticalized != oldverticalizedval)
                    textFormattingModel.IsVertical = this.OverFlowTextBlock.Verticalized;
            }
            this._skipTextChange = false;

            Rect bounds = new Rect();
            if (selection.Text.Length > 0)
            {
                var ptStart = selection.Start.GetCharacterRect(logicaldirect);
                var ptEnd = selection.End.GetCharacterRect(logicaldirect);
                if (ptStart != Rect.Empty && !Double.IsInfinity(ptEnd.X))
                {
                    bounds = new Rect(
                   ptStart.X,
                   ptStart.Y,
                   Math.Max(0, (ptEnd.X - ptStart.X)),
                   ptStart.Height);
                }
            }
        }

        /// <summary>
        /// Sets style and vertical flag on each field element whose start lies inside tr, in
        /// top-level paragraphs only. Unless SkipCheckDataMapping is true, nothing happens when the
        /// working list has no field items.
        /// </summary>
        private void UpdateInLineStaticElement(TextStyle txtStyle, TextRange tr, bool SkipCheckDataMapping = false)
        {
            if ((!(SkipCheckDataMapping)) && EditedDataMappingList == null)
                return;

            if ((!(SkipCheckDataMapping)) && EditedDataMappingList.Count <= 0)
                return;

            if (!SkipCheckDataMapping)
                if (EditedDataMappingList.Where(mapitem => (mapitem is DataMappingFieldItem)).Count() <= 0)
                    return;

            foreach (Block block in Document.Blocks)
            {
                if (!(block is Paragraph))
                    continue;
                InlineCollection ilcollection = ((block as Paragraph).Inlines);
                {
                    foreach (Inline inline in ilcollection)
                    {
                        if (tr.Contains(inline.ElementStart))
                        {
                            if (inline is InlineUIContainer)
                            {
                                EditorStaticElement edStaticElement = ((InlineUIContainer)inline).Child as EditorStaticElement;
                                if (edStaticElement != null)
                                {
                                    edStaticElement.TextStyle = txtStyle;
                                    edStaticElement.IsVerticalText = OverFlowTextBlock.Verticalized;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same traversal as UpdateInLineStaticElement but changes only the size, and also
        /// returns for a null range.
        /// </summary>
        private void UpdateInLineStaticElementFontSize(double fSize, TextRange tr, bool SkipCheckDataMapping = false)
        {
            if ((!(SkipCheckDataMapping)) && EditedDataMappingList == null)
                return;

            if ((!(SkipCheckDataMapping)) && EditedDataMappingList.Count <= 0)
                return;

            if (!SkipCheckDataMapping)
                if (EditedDataMappingList.Where(mapitem => (mapitem is DataMappingFieldItem)).Count() <= 0)
                    return;

            //Updating the fontsize after clearing the document seems to break
            if (tr == null)
                return;

            foreach (Block block in Document.Blocks)
            {
                if (!(block is Paragraph))
                    continue;
                InlineCollection ilcollection = ((block as Paragraph).Inlines);
                {
                    foreach (Inline inline in ilcollection)
                    {
                        if (tr.Contains(inline.ElementStart) && inline is InlineUIContainer)
                        {
                            EditorStaticElement edStaticElement = ((InlineUIContainer)inline).Child as EditorStaticElement;
                            if (edStaticElement != null)
                            {
                                // Each element gets a new TextStyle with its own name, style
                                // flags, colour and hue scale and the new size.
                                TextStyle _tempsStyle = edStaticElement.TextStyle.Clone() as TextStyle;
                                edStaticElement.TextStyle = new TextStyle(new FontInfo(_tempsStyle.FontInfo.Name, fSize, _tempsStyle.FontInfo.CompositStyle), _tempsStyle.TextColor, _tempsStyle.HueScale);
                                edStaticElement.IsVerticalText = OverFlowTextBlock.Verticalized;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region internal methods to support Layout  Formatting and SizeChanges
        /// <summary>
        /// A Texteditor's Style cannot be changed when it is overriden by the parent style.
        /// HandleUpdateSelectionFromFormattingTool - takes care of this by changing the DefaultTextStyle of the currentobjecttext style
        /// when the Document is empty(as in this case TextEditor has not inherited any TextStyle from its parent TextObject)
        /// and order the whole document to change.
        /// </summary>
        internal bool UpdateSelectionFromFormattingTool(string propName)
        {
            // Applies one formatting-bar change, named by propName, to the selection, or to the
            // whole document in consistent mode. Returns false without change while the guard is
            // set or without a model; otherwise true.
            if (_skipTextChange)
                return false;

            bool changetoVerticalized = false;
            TextRange selection = this.Selection;

            // A selection that ends right before a paragraph break is extended over the break, so
            // the break itself is included in the formatted range.
            if (!string.IsNullOrEmpty(selection.Text) && selection.End.GetNextInsertionPosition(this.logicaldirect) != null)
            {
                TextRange trEnd = new TextRange(selection.End, selection.End.GetNextInsertionPosition(LogicalDirection.Forward));
                if (trEnd.Text.Contains("\r\n"))
                    selection = new TextRange(selection.Start, selection.End.GetNextInsertionPosition(this.logicaldirect));
            }

            TextRange tralldata = new TextRange(Document.ContentStart, Document.ContentEnd);
            // Per-object mode commits an undo step first whenever the document has text other than
            // line breaks, except for fit-mode changes, so the state before the change can be
            // restored.
            if (!isContinuousLabel && !ConsistentFormat)
            {
                if (tralldata.Text.Replace(" \r\n", "").Length > 0 || tralldata.Text.Replace("\r\n", "").Length > 0)
                {
                    if (propName != "fitMode")
                        handleUndoStack();
                }
            }

            // Consistent mode also commits first when the working list's count differs from the
            // stored mapping's.
            int ov_Count = OverFlowDataMapItems == null ? 0 : this.OverFlowDataMapItems.Count;
            if (this.ConsistentFormat && this.EditedDataMappingList.Count != ov_Count)
            {
                handleUndoStack();
            }


            if (ConsistentFormat)
                textFormattingModel.RaiseAutoLayoutChanged(propName);

            if (textFormattingModel == null)
                return false;



            // The guard covers the property changes below and is dropped before the final
            // UpdateTextBlock.
            _skipTextChange = true;

            // Consistent mode formats the whole document whenever it has text.
            if (ConsistentFormat && tralldata.Text.Length > 0)
                selection = tralldata;


            if (propName == "IsBold")
            {
                if (textFormattingModel.IsBold != null)
                {
                    if ((bool)textFormattingModel.IsBold)
                    {
                        SetSelectionProperty(selection, TextElement.FontWeightProperty, System.Windows.FontWeights.Bold);
                    }
                    else
                    {
                        SetSelectionProperty(selection, TextElement.FontWeightProperty, System.Windows.FontWeights.Normal);
                    }
                }
            }

            if (propName == "IsItalic")
            {
                if (textFormattingModel.IsItalic != null)
                {
                    if ((bool)textFormattingModel.IsItalic)
                    {
                        SetSelectionProperty(selection, TextElement.FontStyleProperty, System.Windows.FontStyles.Italic);
                    }
                    else
                    {
                        SetSelectionProperty(selection, TextElement.FontStyleProperty, System.Windows.FontStyles.Normal);
                    }
                }
            }

            if (propName == "Underlined")
            {
                if (textFormattingModel.Underlined != null)
                {
                    if ((bool)textFormattingModel.Underlined)
                    {
                        //Check for a empty statement.
                        if (ConsistentFormat && tralldata.Text.Replace(" \r\n", "").Length <= 0)
                        {
                            // An empty consistent-mode document has no runs, so the underline also
                            // goes onto the first paragraph's decorations.
                            if (selection.Start.Paragraph.TextDecorations != null)
                            {
                                selection.Start.Paragraph.TextDecorations.Add(TextDecorations.Underline);
                            }
                        }
                        SetSelectionProperty(selection, Inline.TextDecorationsProperty, System.Windows.TextDecorations.Underline);
                    }
                    else
                    {
                        // Removing underline clears it from the paragraph as well as from the
                        // range.
                        TextDecorationCollection tc = null;
                        selection.Start.Paragraph.TextDecorations = tc;
                        SetSelectionProperty(selection, Inline.TextDecorationsProperty, tc);
                    }

                }
            }

            if (textFormattingModel.fColor != null)
            {
                // A colour change also replaces foregroundColor, which later paragraphs and fields
                // use. With an empty selection, the whole document is recoloured.
                if (propName == "FPercentageColor")
                {
                    foregroundColor = new SolidColorBrush((System.Windows.Media.Color)textFormattingModel.fColor);
                    if (selection.IsEmpty)
                        SetSelectionProperty(tralldata, TextElement.ForegroundProperty, foregroundColor);
                    else
                        SetSelectionProperty(selection, TextElement.ForegroundProperty, foregroundColor);
                }
            }

            // Alignment changes go only to the clone; the next UpdateTextBlock lays them out.
            if (propName == "HAlignment")
            {
                if (textFormattingModel.HAlignment != null)
                {
                    OverFlowTextBlock.HorizontalAlignment = (TextAlignment)textFormattingModel.HAlignment;
                }
            }

            if (propName == "VAlignment")
            {
                if (textFormattingModel.VAlignment != null)
                {
                    OverFlowTextBlock.VerticalAlignment = (TextVerticalAlignment)textFormattingModel.VAlignment;

                }
            }

            /* **************************
                FontRotation cannot be changed for TextEditor alone as its impact is laso seen/handled by its parents i.e Textobject and the overflow editor
                */

            double currentAngle = this.RenderTransform is RotateTransform ? ((RotateTransform)this.RenderTransform).Angle : 0;


            // A fit-mode change switches the clone first, so the checks below see the new mode.
            if (OverFlowTextBlock.FitMode != textFormattingModel.fitMode)
                SetToAutoFit(textFormattingModel.fitMode);


            // UIFontsize control's changedhandler is not fired when the user is changing font size, 
            // push the font size to the EditorSelection and the Element
            if (OverFlowTextBlock.FitMode != TextFitMode.AlwaysFit)
            {
                // The font size is pushed only outside AlwaysFit; in AlwaysFit the size comes from
                // the fitting.
                if (propName == "UIFontSize")
                    SetSelectionProperty(selection, TextElement.FontSizeProperty, textFormattingModel.ObjectFontSize);

                if (textFormattingModel.FontRotation != null)
                {
                    // This case is valid only when FontRotation gets a notification even tho the value is not changed.
                    // handle this case by rotatoverflow editor to its orginals
                    if (currentAngle == 90 || currentAngle == 270 || currentAngle == -90)
                    {
                        if (!ConsistentFormat)
                            CheckRotation((WidgetRotation)textFormattingModel.FontRotation, originalBound);
                    }
                }
            }

            // Non-continuous editors are re-rotated only when the model's angle differs from the
            // current transform angle.
            if (textFormattingModel.FontRotation != null)
            {
                if (TextEditorHelper.getAngleFromWidge((WidgetRotation)textFormattingModel.FontRotation) != (int)currentAngle && !isContinuousLabel)
                {
                    CheckRotation((WidgetRotation)textFormattingModel.FontRotation, originalBound);
                }
            }

            // Runs on an explicit IsVertical change, or whenever the block's flag differs from the
            // model's. Turning verticalization off first rebuilds the working list from a clone
            // and the document in horizontal form.
            if (propName == "IsVertical" || OverFlowTextBlock.Verticalized != textFormattingModel.IsVertical)
            {
                //Bug 2643 - for undo redo issues
                if (textFormattingModel.IsVertical != null && (bool)textFormattingModel.IsVertical == false)
                {
                    // Textformatting bar generates the EditedDataMapping based on current font size when fit mode is autofit , but need to reinit for verticalize
                    this.GenerateNewEditedDataMappingList(EditedDataMappingList.Clone() as DataMappingList);
                    this.GenerateDocumentFromDataMapping(textFormattingModel.textStyle);

                }

                // Both the clone and the text object take the new flag, and changetoVerticalized
                // records that the text was just turned vertical.
                if (textFormattingModel.IsVertical != null)
                {
                    OverFlowTextBlock.Verticalized = (bool)textFormattingModel.IsVertical;
                    CurrentTextObject.Verticalized = (bool)textFormattingModel.IsVertical;
                    changetoVerticalized = OverFlowTextBlock.Verticalized;
                    if (textFormattingModel.FontRotation != null)
                    {
                        if (OverFlowTextBlock.FitMode != TextFitMode.AlwaysFit)
                        {
                            CheckRotation((WidgetRotation)textFormattingModel.FontRotation, originalBound);
                        }
                    }
                }
            }



            _skipTextChange = false;
            // Field elements in the range take the model's style before the block is read back.
            UpdateInLineStaticElement(textFormattingModel.textStyle, selection, false);

            UpdateTextBlock(changetoVerticalized);

            // Bug 1286 - undo issues (this fix_hack to make sure the changes are added atleast for Text change)
            if (!ConsistentFormat)
            {
                // A second commit records the change itself, for per-object edits with text and
                // for continuous labels.
                if (tralldata.Text.Replace(" \r\n", "").Length > 0)
                    handleUndoStack();
            }
            else if (isContinuousLabel && tralldata.Text.Replace(" \r\n", "").Length > 0)
                handleUndoStack();

            return true;
        }

        /// <summary>
        /// ApplyPropertyValue splits runs at the range ends, so only text inside the range changes.
        /// </summary>
        private static void SetSelectionProperty<T>(TextRange selection, DependencyProperty property, T value)
        {
            selection.ApplyPropertyValue(property, value);
        }

        /// <summary>
        /// Switches the clone to the new fit mode only when it differs. Full font height is turned
        /// off, the editor is re-rotated for non-continuous labels, overflow flags are cleared, and
        /// the host is told to return to the original size.
        /// </summary>
        private void SetToAutoFit(TextFitMode textfitmode)
        {
            double _currentAngle = this.RenderTransform is RotateTransform ? ((RotateTransform)this.RenderTransform).Angle : 0;

            // The angle sent to the host is the one read before CheckRotation runs.
            if (textfitmode != OverFlowTextBlock.FitMode)
            {
                CurrentTextObject.UseFullFontHeight = false;
                if (textFormattingModel.FontRotation != null && !isContinuousLabel)
                    CheckRotation((WidgetRotation)textFormattingModel.FontRotation, originalBound);
                OverFlowTextBlock.FitMode = textfitmode;



                CurrentTextObject.IsOverFlow = false;
                textFormattingModel.IsOverFlowed = false;

                if (_overFlowSizeChanged != null && !isContinuousLabel)
                    _overFlowSizeChanged(this, new OverFlowSizeChangedEventArgs((int)_currentAngle, true, false));
            }
        }

        #endregion

        #region Text verticalization Helper

        /// <summary>
        /// Rebuilds the document for vertical text. Fields with a value go into the last paragraph,
        /// each text item's runs (trailing break stripped) go into the last paragraph and start a
        /// new paragraph for the next item, and new-line items open a paragraph.
        /// </summary>
        private void VerticalizeDocument(DataMappingList dataMappingList, bool JustChangedToVerticalized = false)
        {
            _skipTextChange = true;

            TextSelection currentsel = this.Selection;
            // The caret is kept as a symbol offset from the document end; a caret 5 symbols before
            // the end gives -5, which is re-applied to the new end in the finally block.
            int caretoffsettoEnd = Document.ContentEnd.GetOffsetToPosition(currentsel.End);
            Document.Blocks.Clear();

            if (Document.Blocks.Count <= 0)
            {
                Paragraph para = TextEditorHelper.NewParagraph(CurrentTextStyle, this.OverFlowHAlignment, this.FlowDirection, ConsistentFormat);
                para.Foreground = foregroundColor;
                this.Document.Blocks.Add(para);
            }

            bool addblockfortext = false;
            try
            {
                foreach (DataMappingItem mapItem in dataMappingList)
                {
                    if (addblockfortext)
                    {

                        Paragraph para = TextEditorHelper.NewParagraph(CurrentTextStyle, this.OverFlowHAlignment, this.FlowDirection, false);
                        this.Document.Blocks.Add(para);
                    }

                    //create the paragraphs and add InlineUIContainers
                    if (mapItem is DataMappingFieldItem && !String.IsNullOrEmpty(((DataMappingFieldItem)mapItem).FieldName) && OverFlowDataRow != null)
                    {
                        string val = OverFlowDataRow[((DataMappingFieldItem)mapItem).FieldName].ToString();
                        var elem = new EditorStaticElement(val, ((DataMappingFieldItem)mapItem).FieldName, this.Background, this.foregroundColor);
                        elem.IsVerticalText = true;
                        elem.TextStyle = ((DataMappingFieldItem)mapItem).FieldStyle;

                        // A field with an empty value is not shown but kept in removedfieldItem,
                        // so UpdateDataMapping and ClearDocumentWithoutUpdate can restore it.
                        if (val.Length > 0)
                        {
                            if (elem != null)
                            {
                                InlineUIContainer uic = new InlineUIContainer(elem);

                                Paragraph lastparagraph = Document.Blocks.LastBlock as Paragraph;
                                lastparagraph.Inlines.Add(uic);
                            }
                        }
                        else
                        {
                            removedfieldItem = elem;
                        }
                    }

                    //Add the Runs to the last paragraph
                    if (mapItem is DataMappingTextItem)
                    {
                        var internalstyledText = TextEditorHelper.StyledTextStripTrailLineBreak(((DataMappingTextItem)mapItem).Text.StyledText.Clone() as StyledText, false);
                        foreach (var mappingelement in internalstyledText.Elements)
                        {
                            var attribute = mappingelement.Attributes;
                            Paragraph lastparagraph = Document.Blocks.LastBlock as Paragraph;
                            Run oTextRun = new Run(mappingelement.String);
                            oTextRun.Foreground = new SolidColorBrush(attribute.TextColor);
                            TextEditorHelper.AddRunToParagraph(lastparagraph, oTextRun, attribute, true);

                            Document.Blocks.Add(lastparagraph);
                        }

                        // After a text item, the next item starts in a new paragraph.
                        addblockfortext = true;
                    }
                    else if (mapItem is DataMappingNewLineItem)
                    {
                        Paragraph newParagraph = TextEditorHelper.NewParagraph(CurrentTextStyle, this.OverFlowHAlignment, this.FlowDirection, false);
                        newParagraph.Foreground = foregroundColor;
                        this.Document.Blocks.Add(newParagraph);
                    }
                }
            }
            finally
            {
                // The selection is moved only when a position exists at the saved offset.
                TextPointer startpointer = Document.ContentEnd.GetPositionAtOffset(caretoffsettoEnd--);

                while (startpointer == null && caretoffsettoEnd > 0)
                    startpointer = Document.ContentEnd.GetPositionAtOffset(caretoffsettoEnd--);

                if (startpointer != null)
                    Selection.Select(startpointer, startpointer);
            }

            if (CheckEnterKeyToSpace)
            {
                CheckEnterKeyToSpace = false;
            }
        }

        #endregion

        #region Rotate OverFlowEditor

        /// <summary>
        /// Removes any current rotation, then applies the angle for wRotate. A non-continuous
        /// editor at ±90 has its bounds swapped back before the reset to 0; continuous editors are
        /// always reset to 0.
        /// </summary>
        internal void CheckRotation(WidgetRotation wRotate, Rect bounds)
        {
            Rect tempBounds = new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);

            if (this.RenderTransform is RotateTransform)
            {
                if (!isContinuousLabel)
                {
                    if (((RotateTransform)this.RenderTransform).Angle == 90
                        || ((RotateTransform)this.RenderTransform).Angle == -90)
                    {
                        tempBounds = new Rect(bounds.X, bounds.Y, bounds.Height, bounds.Width);
                        this.RotateOverFlowEditor(0, tempBounds);
                    }
                }
                else
                {
                    this.RotateOverFlowEditor(0, tempBounds);
                }
            }

            // For example, a 90-degree editor with bounds 40x100 is reset with 100x40, and
            // rotating to 90 again makes originalBound 40x100.
            this.RotateOverFlowEditor(TextEditorHelper.getAngleFromWidge(wRotate), tempBounds);
        }

        /// <summary>
        /// Rotates about the centre of the bounds, then repositions. Assigning originalBound
        /// already resets the size through its callback when the value changes; the explicit reset
        /// below also covers an unchanged value.
        /// </summary>
        internal void RotateOverFlowEditor(int p, Rect bounds)
        {
            double x = bounds.Width / 2;
            double y = bounds.Height / 2;
            double diffxy = x - y;
            double diffyx = y - x;
            RotateTransform rotateTransform1 = new RotateTransform(p, x, y);
            if (p == 90 || p == -90)
                originalBound = new Rect(bounds.X, bounds.Y, bounds.Height, bounds.Width);
            else
                originalBound = new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);

            // Doesnt likes the scaling with Rotation
            ResetSizeOfOverFlowEditor();
            this.RenderTransform = rotateTransform1;

            Point newbounds = new Point(bounds.Left, bounds.Top);

            double startX = bounds.X; double startY = bounds.Y;

            // For example, bounds 100x40 at (10,10) rotated 90 give centre (50,20), diffxy 30 and
            // diffyx -30, so the editor is placed at (40,40). At 0 and 180 degrees, and for angles
            // not listed, it stays at the top-left of the bounds.
            switch (p)
            {
                case 0:
                    newbounds = new Point(bounds.Left, bounds.Top);
                    break;
                case 90:
                    newbounds = new Point(bounds.Left + (diffxy), bounds.Top - (diffyx));
                    break;
                case 180:

                    newbounds = new Point(bounds.Left, bounds.Top);
                    break;
                case -90:

                    newbounds = new Point(bounds.Left - (diffxy), bounds.Top + diffyx);
                    break;
            }
            positionOverFlowEditor(newbounds);
        }

        /// <summary>
        /// Sets Canvas attached properties, so it only positions the editor inside a Canvas.
        /// </summary>
        internal void positionOverFlowEditor(Point point)
        {
            this.SetValue(Canvas.LeftProperty, point.X);
            this.SetValue(Canvas.TopProperty, point.Y);
        }

        /// <summary>
        /// Restores originalBound's size and position, notifies the host except for continuous
        /// labels, and clears the overflow flags.
        /// </summary>
        void BacktoAutoFitPoint(int angle, bool usingoriginalbound = true)
        {
            double xVal = originalBound.X, yVal = originalBound.Y;

            if (!usingoriginalbound)
            {
                xVal = (double)this.GetValue(Canvas.LeftProperty);
                yVal = (double)this.GetValue(Canvas.TopProperty);
            }

            movePositionBySize(new Point(Double.NaN, Double.NaN), originalBound);

            if (_overFlowSizeChanged != null && !isContinuousLabel)
                _overFlowSizeChanged(this, new OverFlowSizeChangedEventArgs(angle, true, false));

            textFormattingModel.IsOverFlowed = false;
            CurrentTextObject.IsOverFlow = false;
        }

        /// <summary>
        /// Computes the canvas position when the editor grows from originalBound to maxSize,
        /// keeping the text anchored by its alignment. It also enlarges the page, control and host
        /// in each dimension that grew.
        /// </summary>
        private Point GetPositionbyRotation(Rect bounds, Size maxSize, int rDegree)
        {
            double _tempXVal = bounds.X;
            double _tempYVal = bounds.Y;
            var midpoint = new Point(originalBound.Width / 2, originalBound.Height / 2);
            var diffValue = midpoint.X - midpoint.Y;
            var diffValueReverse = midpoint.Y - midpoint.X;
            switch (rDegree)
            {
                // At 0 degrees the growth is passed to the alignment helpers; at 180 degrees the
                // negative growth is passed.
                case 0:

                    _tempXVal = TextEditorHelper.GetLeftValueByAlignment(originalBound.X, maxSize.Width-originalBound.Width, OverFlowTextBlock.HorizontalAlignment);
                    _tempYVal = TextEditorHelper.GetTopValueByVerticalAlignment(originalBound.Top,maxSize.Height-originalBound.Height,OverFlowTextBlock.VerticalAlignment);
                    
                    
                    break;
                // At ±90 degrees the axes are swapped: horizontal alignment moves Y and vertical
                // alignment moves X, plus the centre offset used in RotateOverFlowEditor. For
                // example, 100x40 at (10,10) growing to 130x40 at 90 degrees, right and top
                // aligned, gives (-20,-50).
                case 90:
                    
                    if (OverFlowTextBlock.HorizontalAlignment == TextAlignment.Right)
                        _tempYVal = originalBound.Y - (((maxSize.Width - originalBound.Width) == 0) ? 0 : (maxSize.Width - originalBound.Width)) - diffValue;
                    if (OverFlowTextBlock.HorizontalAlignment == TextAlignment.Left)
                        _tempYVal = originalBound.Y - diffValue;
                    if (OverFlowTextBlock.HorizontalAlignment == TextAlignment.Center)
                        _tempYVal = originalBound.Y - (((maxSize.Width - originalBound.Width) == 0) ? 0 : (maxSize.Width - originalBound.Width) / 2) - diffValue;

                    if (OverFlowTextBlock.VerticalAlignment == TextVerticalAlignment.Bottom)
                        _tempXVal = originalBound.X + (((maxSize.Height - originalBound.Height) == 0) ? 0 : (maxSize.Height - originalBound.Height)) + diffValueReverse;
                    if (OverFlowTextBlock.VerticalAlignment == TextVerticalAlignment.Top)
                        _tempXVal = originalBound.X + diffValueReverse;
                    if (OverFlowTextBlock.VerticalAlignment == TextVerticalAlignment.Middle)
                        _tempXVal = originalBound.X + (((maxSize.Height - originalBound.Height) == 0) ? 0 : (maxSize.Height - originalBound.Height) / 2) + diffValueReverse;
                    break;
                case -90:
                case 270:
                    if (OverFlowTextBlock.HorizontalAlignment == TextAlignment.Right)
                        _tempYVal = originalBound.Y + (((maxSize.Width - originalBound.Width) == 0) ? 0 : (maxSize.Width - originalBound.Width)) + diffValue;
                    if (OverFlowTextBlock.HorizontalAlignment == TextAlignment.Left)
                        _tempYVal = originalBound.Y + diffValue;
                    if (OverFlowTextBlock.HorizontalAlignment == TextAlignment.Center)
                        _tempYVal = originalBound.Y + (((maxSize.Width - originalBound.Width) == 0) ? 0 : (maxSize.Width - originalBound.Width) / 2) + diffValue;

                    if (OverFlowTextBlock.VerticalAlignment == TextVerticalAlignment.Bottom)
                        _tempXVal = originalBound.X - (((maxSize.Height - originalBound.Height) == 0) ? 0 : (maxSize.Height - originalBound.Height)) - diffValueReverse;
                    if (OverFlowTextBlock.VerticalAlignment == TextVerticalAlignment.Top)
                        _tempXVal = originalBound.X - diffValueReverse;
                    if (OverFlowTextBlock.VerticalAlignment == TextVerticalAlignment.Middle)
                        _tempXVal = originalBound.X - (((maxSize.Height - originalBound.Height) == 0) ? 0 : (maxSize.Height - originalBound.Height) / 2) - diffValueReverse;
                    break;
                case 180:
                    _tempXVal = TextEditorHelper.GetLeftValueByAlignment(originalBound.X, originalBound.Width-maxSize.Width, OverFlowTextBlock.HorizontalAlignment);
                    _tempYVal = TextEditorHelper.GetTopValueByVerticalAlignment(originalBound.Top,originalBound.Height-maxSize.Height,OverFlowTextBlock.VerticalAlignment);
                    break;
            }

            // Only dimensions that actually grew are enlarged; a smaller maxSize leaves the
            // original size.
            if (maxSize.Width > originalBound.Width)
            {
                Document.PageWidth = maxSize.Width;
                Document.MaxPageWidth = maxSize.Width;
                this.Width = maxSize.Width;
                if (contentViewer != null)
                    contentViewer.Width = maxSize.Width;
            }

            if (maxSize.Height > originalBound.Height)
            {
                Document.PageHeight = maxSize.Height;
                Document.MaxPageHeight = maxSize.Height;
                this.Height = maxSize.Height;
                if (contentViewer != null)
                    contentViewer.Height = maxSize.Height;
            }
            return new Point(_tempXVal, _tempYVal);
        }

        /// <summary>
        /// A NaN point means snap back: the size returns to bounds and the position to its origin.
        /// Otherwise only the position changes, because GetPositionbyRotation has already set the
        /// size.
        /// </summary>
        private void movePositionBySize(Point changedPoint, Rect bounds)
        {
            Point newpoint = new Point(bounds.X, bounds.Y);

            if (Double.IsNaN(changedPoint.X) && Double.IsNaN(changedPoint.Y))
            {
                Width = bounds.Width;
                Height = bounds.Height;
            }
            else
            {
                newpoint.X = changedPoint.X;
                newpoint.Y = changedPoint.Y;
            }

            positionOverFlowEditor(newpoint);
        }


        #endregion

        #region Update IsMapped status

        /// <summary>
        /// Rewrites every mapping in the collection, not only this object's. Field items take the
        /// model's style, text items are rebuilt as plain text in the model's style, and new-line
        /// items are kept unless ignorelinebreaker is true. The result replaces the collection's
        /// contents and is committed as an undo step; it returns true.
        /// </summary>
        bool handle_ConsistenceUpdate(bool ignorelinebreaker = false)
        {
            // Bug 1750 - serves the purpose to Reload the Textobject with actual data (Invokes Background code in the context of an EditFrame.) 
            DataMappingListCollection tempDatamapCollection = this.CurrentDataMaplist.Clone() as DataMappingListCollection;

            // The collection is cleared and refilled from the clone made above, while IsBeginInvok
            // is raised.
            CurrentDataMaplist.IsBeginInvok = true;
            CurrentDataMaplist.CleartemsFromPublic();

            int i = 0;
            foreach (DataMapping dMap in tempDatamapCollection)
            {
                DataMappingList repeatmappinglist = new DataMappingList();

                foreach (DataMappingItem datamapItem in dMap.Items)
                {
                    if (datamapItem is DataMappingFieldItem)
                    {
                        ((DataMappingFieldItem)datamapItem).FieldStyle = textFormattingModel.textStyle;
                        repeatmappinglist.Add(datamapItem);
                    }
                    // Only the plain text is kept, so any per-run styling inside a text item is
                    // replaced by the model's style.
                    if (datamapItem is DataMappingTextItem)
                    {
                        //Apply the TextStyle to the CurrentEditorText and Add to DataMappingList
                        StyledText repeatStrValue = new StyledText(((DataMappingTextItem)datamapItem).Text.Text,
                            textFormattingModel.textStyle);

                        DataMappingTextItem repeatMapTxt = new DataMappingTextItem(new TextData(repeatStrValue));
                        repeatmappinglist.Add(repeatMapTxt);
                    }
                    if (!ignorelinebreaker)
                        if (datamapItem is DataMappingNewLineItem)
                        {
                            repeatmappinglist.Add(datamapItem);
                        }
                }



                CurrentDataMaplist.Add(
                    new DataMapping(dMap.TargetFieldName, repeatmappinglist));
                i++;
            }

            CurrentDataMaplist.IsBeginInvok = false;

            handleUndoStack();

            return true;
        }

        #endregion

        #region IUseDragData Members

        /// <summary>
        /// Handles a dropped field name, ignored unless it is a column of the data row. It opens
        /// the formatting bar for this object's frame (First throws if the frame list lacks it),
        /// builds a field element with the row's value in the current style, and inserts it.
        /// </summary>
        public void UseDragData(UIElement target, IDragDropData<string> dragData)
        {
            if (dragData == null || dragData.Data == null)
                return;

            if (this.OverFlowDataRow.Table.Columns.Contains(dragData.Data))
            {
                //Open the Formatting bar window since the user dragged the element on TextEditor
                var objFrame = LabelEditFrameMediator.Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Where(p => p.LabelObject.Name == CurrentTextObject.Name).First();
                LabelEditFrameMediator.Instance.OpenFormattingBarWindow(objFrame);

                string val = OverFlowDataRow[dragData.Data].ToString();
                EditorStaticElement elem = new EditorStaticElement(val, dragData.Data, this.Background, this.foregroundColor);
                elem.FieldName = dragData.Data;
                elem.Data = val;
                elem.TextStyle = this.CurrentTextStyle.Clone() as TextStyle;

                //Document is empty and so the first Run has to be craeted
                if (Document.Blocks.Count == 0)
                    Create_InlineElement(elem, new Point(Double.NaN, Double.NaN));
                else
                    Create_InlineElement(elem);


                // The caret steps one insertion position past the new element; at the document
                // end, where no next position exists, the current insertion position is used.
                TextPointer nextTextPointine = CaretPosition.GetNextInsertionPosition(CaretPosition.LogicalDirection);
                if (nextTextPointine != null)
                    CaretPosition = nextTextPointine;
                else
                    nextTextPointine = CaretPosition.GetInsertionPosition(CaretPosition.LogicalDirection);

                if (!nextTextPointine.Equals(CaretPosition))
                    CaretPosition = nextTextPointine;
            }
        }
        #endregion

        #region IDragPositionable implementation
        /// <summary>
        /// While dragging, the caret follows the pointer, so UseDragData inserts the field where
        /// the pointer is.
        /// </summary>
        public void UpdateDragPosition(UIElement target, Point p)
        {
            _currentDropPoint = p;
            CaretPosition = this.GetPositionFromPoint(p, true);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Removes the same handlers as the Unloaded handler, plus the Loaded handler;
        /// textFormattingModel must be set when this is called.
        /// </summary>
        public void Dispose()
        {
            Loaded -= new RoutedEventHandler(OverFlowMapEditBox_Loaded);
            textFormattingModel.OnTextFormatChanged -= new TextFormattingModel.OnTextFormattingModelChangedHandler(OnTextFormattingValueChanged);
            textFormattingModel.OnSetAutoFitFontSize -= new TextFormattingModel.OnIsAutoFitChangedHandler(textFormattingModel_OnSetAutoFitFontSize);
        }

        #endregion
    }
}
