/*
 * Code-behind for a barcode formatting bar that keeps a chosen BarcodeStrategy in step with the
 * barcode objects held by BarcodeModel. Setting BarcodeModel picks the cmbType strategy matching
 * the current barcode's type, or clears SelectedType when the selected barcodes differ in type.
 * Setting SelectedType initializes that strategy from the model's mapping, data row and objects,
 * subscribes to its events, pushes data and properties to the current and selected objects, and
 * adjusts the size list. Later strategy events re-apply edits and refill mapped fields in
 * MapEditBox children from the current data row, while ContentHeight follows the content panel.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.AttachedProperties;
using DYMO.WPFCommon.Controls.BarcodeStrategies;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.KeyboardShortcuts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Data;

namespace DYMO.WPFCommon.Controls.FormattingBarControls.Views
{
    /// <summary>
    /// Interaction logic for BarcodeFormattingBar.xaml
    /// </summary>
    public partial class BarcodeFormattingBar : UserControl
    {


        #region Dependency Properties

        /// <summary>
        /// Changing BarcodeModel runs OnBarcodeModelChanged, which chooses or refreshes
        /// SelectedType for the new model.
        /// </summary>
        public static readonly DependencyProperty BarcodeModelProperty =
           DependencyProperty.Register("BarcodeModel", typeof(BarcodeFormattingModel),
                                typeof(BarcodeFormattingBar),
                                new FrameworkPropertyMetadata(OnBarcodeModelChanged));

        public BarcodeFormattingModel BarcodeModel
        {
            get { return (BarcodeFormattingModel)GetValue(BarcodeModelProperty); }
            set { SetValue(BarcodeModelProperty, value); }
        }

        /// <summary>
        /// Chooses the strategy for the model's current barcode. If any BarcodeObject in the
        /// selection has a BarcodeType different from the current one, SelectedType is cleared and
        /// the method stops; selected objects that are not barcodes are ignored in this check. A
        /// null model or null current object leaves SelectedType untouched.
        /// </summary>
        private static void OnBarcodeModelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            BarcodeFormattingBar bfb = obj as BarcodeFormattingBar;
            if (bfb.BarcodeModel != null && bfb.BarcodeModel.CurrentObject != null)
            {
                BarcodeObject barcodeobj = bfb.BarcodeModel.CurrentObject as BarcodeObject;
                bool bMatchsame = true;
                foreach (LabelObject loj in bfb.BarcodeModel.SelectedjectList)
                {
                    if (loj is BarcodeObject && ((BarcodeObject)loj).BarcodeType != barcodeobj.BarcodeType)
                    {
                        bfb.SelectedType = null;
                        bMatchsame = false;
                        break;
                    }
                }
                if (!bMatchsame)
                    return;
                // Despite its name, descriptor holds the strategy (Data) of the first matching
                // type item, not the item itself; it is null when no item in cmbType has that
                // type.
                var descriptor = bfb.cmbType.Items.Cast<BarcodeDescriptor>().
                                                   Where(bd => bd.Data != null && bd.Data.BarcodeType == barcodeobj.BarcodeType).
                                                   Select(bd => bd.Data).
                                                   FirstOrDefault();
                
                // When the strategy differs, setting SelectedType fires OnSelectedTypeChanged,
                // which does the full initialization. Setting the same instance raises no change
                // callback, so the else branch refreshes the mapping and the strategy's data by
                // hand.
                if (bfb.SelectedType != descriptor)
                {
                    bfb.SelectedType = descriptor;
                }
                else if (descriptor != null)
                {
                    // Always re-initialize, because the OnBarcodeModelChanged is usually called when a new document has been loaded (in which case SelectedType doesn't change)
                    descriptor.DataMapping = bfb.BarcodeModel.CurrentDataMapping;

                    // Keep the values in the strategy's inner-data up-to-date with the mappings (in the case where mappings are changed)
                    List<MapEditBox> mapBoxList = VisualTreeHelpers.GetVisualChildCollection<MapEditBox>(bfb);
                    descriptor.ApplyMappings(mapBoxList);
                }
            }
        }

        /// <summary>
        /// Shortcuts into BarcodeModel; each read assumes BarcodeModel is set, and BarcodeObject is
        /// null when the current object is not a barcode.
        /// </summary>
        private BarcodeObject BarcodeObject
        {
            get { return BarcodeModel.CurrentObject as BarcodeObject; }
        }

        private DataRow CurrentDataRow
        {
            get { return BarcodeModel.CurrentDataRow; } 
        }

        /// <summary>
        /// The setter writes straight through to the model's CurrentDataMapping.
        /// </summary>
        private DataMapping CurrentDataMapping
        {
            get { return BarcodeModel.CurrentDataMapping; }
            set { BarcodeModel.CurrentDataMapping = value; }
        }

        /// <summary>
        /// The strategy currently driving the bar's editors; each change runs
        /// OnSelectedTypeChanged.
        /// </summary>
        public BarcodeStrategy SelectedType
        {
            get { return (BarcodeStrategy)GetValue(SelectedTypeProperty); }
            set { SetValue(SelectedTypeProperty, value); }
        }

        public static readonly DependencyProperty SelectedTypeProperty =
           DependencyProperty.Register("SelectedType", typeof(BarcodeStrategy),
                                       typeof(BarcodeFormattingBar),
                                       new FrameworkPropertyMetadata(OnSelectedTypeChanged));

        /// <summary>
        /// Switches the bar to a new strategy. It expects BarcodeModel to be set and its
        /// CurrentObject to be a BarcodeObject, since both are read unconditionally, including the
        /// size-list step that reads barcodeObj.BarcodeType even when the new strategy is null. The
        /// new strategy is initialized before the bar subscribes to it, data and properties are
        /// pushed after subscribing, and the old strategy is unsubscribed last so its events no
        /// longer reach the bar.
        /// </summary>
        private static void OnSelectedTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            BarcodeFormattingBar bfb = obj as BarcodeFormattingBar;

            BarcodeStrategy newStrategy = args.NewValue as BarcodeStrategy;
            BarcodeStrategy oldStrategy = args.OldValue as BarcodeStrategy;

            BarcodeObject barcodeObj = bfb.BarcodeModel.CurrentObject as BarcodeObject;
            IEnumerable<LabelObject> barcodelist = bfb.BarcodeModel.SelectedjectList;


            if (newStrategy != null)
            {
                // Data is initialized from the model's mapping and row; properties are then
                // initialized from the current barcode and again from each selected object in
                // turn, with non-barcode selections passed as null by the as-cast.
                if (bfb.BarcodeModel.CurrentObject != null)
                {
                    newStrategy.InitializeData(bfb.BarcodeModel.CurrentDataMapping, bfb.BarcodeModel.CurrentDataRow);
                    newStrategy.InitializeProperties(barcodeObj);

                    foreach (LabelObject loj in barcodelist)
                    {
                        newStrategy.InitializeProperties(loj as BarcodeObject);
                    }
                }
                bfb.BeginListeningToStrategy(newStrategy);

                // While IsdataMissMatched is set, row data is applied neither to the current
                // object nor to any selected one, but properties still are.
                if (!bfb.BarcodeModel.IsdataMissMatched)
                {
                    newStrategy.ApplyData(bfb.BarcodeModel.CurrentDataRow, barcodeObj);
                }
                
                newStrategy.ApplyProperties(barcodeObj);

                foreach (LabelObject loj in barcodelist)
                {
                    if (!bfb.BarcodeModel.IsdataMissMatched)
                    {
                        newStrategy.ApplyData(bfb.BarcodeModel.CurrentDataRow, loj as BarcodeObject);
                    }
                    newStrategy.ApplyProperties(loj as BarcodeObject);
                }
            }
            if (oldStrategy != null)
            {
                bfb.EndListeningToStrategy(oldStrategy);
            }
            if (barcodeObj.BarcodeType == BarcodeType.MaxiCodeMode2)
            { //maxi code displayed with +,-,fit, : they're equal.
                BarcodeSizeDescriptor existingAutoFit = bfb.cmbSize.Items.OfType<BarcodeSizeDescriptor>()
                                                  .FirstOrDefault(bc => bc.Data == BarcodeSize.AutoFit);
                // An existing AutoFit entry is reused, otherwise one is appended, and
                // ItemCollection.Add returns its index. With the constructor's Small, Medium and
                // Large at indices 0 to 2, a first MaxiCodeMode2 selection appends AutoFit at
                // index 3 and selects it; later ones reuse that single entry.
                int iAutoFit = existingAutoFit != null ? bfb.cmbSize.Items.IndexOf(existingAutoFit) : bfb.cmbSize.Items.Add(new BarcodeSizeDescriptor()
                {
                    Header = DYMO.WPFCommon.Resources.LocalizationResources.Barcode.AutoFitSize,
                    Data = BarcodeSize.AutoFit
                });
                bfb.cmbSize.SelectedIndex = iAutoFit;
            }
            else
            {
                // For every other type the AutoFit entry is removed, so within this code it exists
                // only while MaxiCodeMode2 is chosen, and Small is selected; if no Small entry
                // exists the selection becomes null.
                BarcodeSizeDescriptor toBeRemoved = bfb.cmbSize.Items.OfType<BarcodeSizeDescriptor>()
                                                  .FirstOrDefault(bc => bc.Data == BarcodeSize.AutoFit);
                if (toBeRemoved != null)
                {
                    bfb.cmbSize.Items.Remove(toBeRemoved);
                }
                var toBeSelect = bfb.cmbSize.Items.OfType<BarcodeSizeDescriptor>()
                                                  .FirstOrDefault(bc => bc.Data == BarcodeSize.Small);
                // Select the size
                bfb.cmbSize.SelectedItem = toBeSelect;
            }
        }


        #region Final property -----> FrameHeight

        /// <summary>
        /// When true, which is the default, ContentHeight moves to the content panel's new height
        /// through a short animation instead of jumping.
        /// </summary>
        public bool AnimateHeightChange
        {
            get { return (bool)GetValue(AnimateHeightChangeProperty); }
            set { SetValue(AnimateHeightChangeProperty, value); }
        }

        public static readonly DependencyProperty AnimateHeightChangeProperty =
            DependencyProperty.Register("AnimateHeightChange", typeof(bool),
                typeof(BarcodeFormattingBar),
                new FrameworkPropertyMetadata(true));


        /// <summary>
        /// Height that tracks spContent's actual height, starting at 45 before the first size
        /// change.
        /// </summary>
        public double ContentHeight
        {
            get { return (double)GetValue(ContentHeightProperty); }
            set { SetValue(ContentHeightProperty, value); }
        }

        public static readonly DependencyProperty ContentHeightProperty =
            DependencyProperty.Register("ContentHeight", typeof(double),
                typeof(BarcodeFormattingBar),
                new FrameworkPropertyMetadata((double)45));

        #endregion

        public bool IsHelpBalloonOpen
        {
            get { return (bool)GetValue(IsHelpBalloonOpenProperty); }
            set { SetValue(IsHelpBalloonOpenProperty, value); }
        }

        public static readonly DependencyProperty IsHelpBalloonOpenProperty =
            DependencyProperty.Register("IsHelpBalloonOpen", typeof(bool),
                typeof(BarcodeFormattingBar),
                new FrameworkPropertyMetadata(false));
        #endregion


        #region HOTKEY
        /// <summary>
        /// Backing field for shorcutCMD, created on first read and reused on every later read.
        /// </summary>
        ShortcutCommands shorcutCMDproperty;

        /// <summary>
        /// Set CMD handlers to the existing CMDs
        /// </summary>
        public ShortcutCommands shorcutCMD
        {
            get
            {
                if (shorcutCMDproperty == null)
                {
                    shorcutCMDproperty = new ShortcutCommands();
                }
                return shorcutCMDproperty;
            }
        }
        #endregion HOTKEY
        /// <summary>
        /// InitializeComponent must run first because it creates spContent and cmbSize from the
        /// XAML. The size list starts as Small, Medium and Large in that order; AutoFit is added
        /// later, only by OnSelectedTypeChanged.
        /// </summary>
        public BarcodeFormattingBar()
        {
            InitializeComponent();

            spContent.SizeChanged += new SizeChangedEventHandler(spContent_SizeChanged);

            //when Focus moves out from inner controls,after button delegate the focus to window,
            //It will confuse the hotkey BTN's enable state. we have to call LostKeyboardFocus to register hotkey
            this.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(BarcodeFormattingBar_LostKeyboardFocus);

            // Add the barcode sizes
            cmbSize.Items.Add(new BarcodeSizeDescriptor()
                                {
                                    Header = DYMO.WPFCommon.Resources.LocalizationResources.Barcode.SmallSize,
                                    Data = BarcodeSize.Small
                                });
            cmbSize.Items.Add(new BarcodeSizeDescriptor()
                                {
                                    Header = DYMO.WPFCommon.Resources.LocalizationResources.Barcode.MediumSize,
                                    Data = BarcodeSize.Medium
                                });
            cmbSize.Items.Add(new BarcodeSizeDescriptor()
                                {
                                    Header = DYMO.WPFCommon.Resources.LocalizationResources.Barcode.LargeSize,
                                    Data = BarcodeSize.Large
                                });
        }

        /// <summary>
        /// If focus moved to the bar itself or to the Cut, Copy or Paste button and came from a
        /// MapEditBox, focus is handed back to that box; any other move is left as it is.
        /// </summary>
        void BarcodeFormattingBar_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            bool bisFocusOnCurrentControl = FindControlByInputElement(e.NewFocus);
            if (bisFocusOnCurrentControl
                && e.OldFocus is MapEditBox
                && (MapEditBox)e.OldFocus != null)
            {
                ((MapEditBox)e.OldFocus).Focus();
            }
        }

        //inner function find controller by controller name,help to locate controller whether belongs to current form
        internal bool FindControlByInputElement(IInputElement focusElement)
        {
            // True for the bar itself or for a Button named CutButton, CopyButton or PasteButton;
            // matching is by Name alone, not by where the button sits in the tree.
            return focusElement == this
                || CompareFrameElement(focusElement, "CutButton")
                || CompareFrameElement(focusElement, "CopyButton")
                || CompareFrameElement(focusElement, "PasteButton");
        }

        /// <summary>
        /// Returns true only when the element is a Button whose Name equals controllerName exactly,
        /// case included; null or non-Button elements give false.
        /// </summary>
        public bool CompareFrameElement(IInputElement Comparedcontrol, string controllerName)
        {
            bool bisSame = false;
            if (Comparedcontrol is Button)
            {
                if (((Button)Comparedcontrol).Name == controllerName)
                {
                    bisSame = true;
                }
            }
            return bisSame;
        }

        /// <summary>
        /// Animates ContentHeight from its current value to spContent's ActualHeight over 200 ms,
        /// accelerating through the first half and decelerating through the second, e.g. from 45 to
        /// 90; with animation off the new height is copied at once.
        /// </summary>
        void spContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Animate the height change
            if (AnimateHeightChange)
            {
                DoubleAnimation doubleAnimation = new DoubleAnimation();
                doubleAnimation.From = ContentHeight;
                doubleAnimation.To = spContent.ActualHeight;
                doubleAnimation.Duration = TimeSpan.FromMilliseconds(200);
                doubleAnimation.AccelerationRatio = 0.5;
                doubleAnimation.DecelerationRatio = 0.5;

                BeginAnimation(ContentHeightProperty, doubleAnimation);
            }
            else
            {
                ContentHeight = spContent.ActualHeight;
            }
        }
        /// <summary>
        /// Subscribes the bar to the strategy's three events; EndListeningToStrategy removes the
        /// same three.
        /// </summary>
        private void BeginListeningToStrategy(BarcodeStrategy strategy)
        {
            strategy.PropertyChanged += new PropertyChangedEventHandler(strategy_PropertyChanged);
            strategy.BarcodeDataDropped += new BarcodeDataDroppedHandler(strategy_BarcodeDataDropped);
            strategy.MappingsLoaded += new MappingsLoadedHandler(strategy_MappingsLoaded);
        }

        /// <summary>
        /// Removal works with fresh delegate instances because delegates compare equal when they
        /// point at the same target object and method.
        /// </summary>
        private void EndListeningToStrategy(BarcodeStrategy strategy)
        {
            strategy.PropertyChanged -= new PropertyChangedEventHandler(strategy_PropertyChanged);
            strategy.BarcodeDataDropped -= new BarcodeDataDroppedHandler(strategy_BarcodeDataDropped);
            strategy.MappingsLoaded -= new MappingsLoadedHandler(strategy_MappingsLoaded);
        }

        /// <summary>
        /// Acts only while there is a current object. A DataMapping change points the mapping at
        /// the current barcode's Name, re-applies row data to the current barcode and each selected
        /// object, and stores the mapping on the model. Any other property name re-applies the
        /// sending strategy's properties to the current barcode and the selection, but only when
        /// the current object is a barcode.
        /// </summary>
        private void strategy_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BarcodeModel.CurrentObject != null)
            {
                if (e.PropertyName == "DataMapping")
                {
                    if (SelectedType != null)
                    {
                        SelectedType.DataMapping.TargetFieldName = BarcodeObject.Name;
                        SelectedType.ApplyData(CurrentDataRow, BarcodeObject);
                        BarcodeModel.CurrentDataMapping = SelectedType.DataMapping;
                        foreach (LabelObject loj in BarcodeModel.SelectedjectList)
                        {
                            SelectedType.ApplyData(CurrentDataRow, loj as BarcodeObject);
                        }

                    }
                }
                else if (BarcodeObject != null)
                {
                    BarcodeStrategy strategy = sender as BarcodeStrategy;
                    strategy.ApplyProperties(BarcodeObject);
                    foreach (LabelObject loj in BarcodeModel.SelectedjectList)
                    {
                        strategy.ApplyProperties(loj as BarcodeObject);
                    }
                }
            }
        }

        /// <summary>
        /// When a row exists, the dropped element takes its value from the row's column named by
        /// its FieldName. The selected strategy's mapping is then stored on the model and every
        /// mapped box is refilled from the row.
        /// </summary>
        private void strategy_BarcodeDataDropped(StaticElement element)
        {
            if (CurrentDataRow != null)
            {
                element.Data = CurrentDataRow[element.FieldName].ToString();
            }

            CurrentDataMapping = SelectedType.DataMapping;
            UpdateMappingText();
        }

        /// <summary>
        /// Fills each non-space StaticElement in the box's first paragraph with the current row's
        /// value for its field; elements stay unchanged when there is no row or no column with that
        /// name. A box without a first paragraph is neither filled nor refreshed.
        /// </summary>
        private void strategy_MappingsLoaded(MapEditBox box)
        {
            // Make sure the appropriate static element are setup with their data
            Paragraph paragraph = box.FirstParagraph;
            if (paragraph != null)
            {
                foreach (Inline inline in paragraph.Inlines)
                {
                    if (inline is InlineUIContainer)
                    {
                        StaticElement element = ((InlineUIContainer)inline).Child as StaticElement;
                        if (element != null && !(element is SpaceStaticElement) && CurrentDataRow != null && CurrentDataRow.Table.Columns.Contains(element.FieldName))
                        {
                            element.Data = CurrentDataRow[element.FieldName].ToString();
                        }
                    }
                }

                box.RefreshText();
            }
        }

        /// <summary>
        /// Does nothing when there is no data row or the bar is hidden. Like
        /// strategy_MappingsLoaded, it skips fields that are absent from the row's table.
        /// </summary>
        private void UpdateMappingText()
        {
            if (CurrentDataRow == null || IsVisible == false)
            {
                return;
            }

            // Covers every MapEditBox currently in this bar's visual tree, not only the box that
            // received the drop.
            List<MapEditBox> mapBoxList = VisualTreeHelpers.GetVisualChildCollection<MapEditBox>(this);

            foreach (MapEditBox box in mapBoxList)
            {
                // Only each box's first paragraph is scanned; inlines that are not UI containers,
                // such as plain text runs, are skipped.
                foreach (Inline inline in box.FirstParagraph.Inlines)
                {
                    InlineUIContainer container = inline as InlineUIContainer;
                    if (container != null)
                    {
                        StaticElement element = container.Child as StaticElement;
                        if (element != null && !(element is SpaceStaticElement) && CurrentDataRow.Table.Columns.Contains(element.FieldName))
                        {
                            element.Data = CurrentDataRow[element.FieldName].ToString();
                        }
                    }
                }
                // Each box is refreshed after its elements' data has been updated, so the refresh
                // sees the new values.
                box.RefreshText();
            }
        }
    }
}
