/*
 * A WPF panel that shows a label visual with rich edit boxes placed on top of it by
 * Canvas.Left/Top, and keeps a DataMappings collection in step with what those boxes hold.
 * Subclasses call InitializeMapping with the label visual, then AddMapEditBox for each field, and
 * ApplyMappingToEditControls copies stored mapping items into each box whose Name matches a
 * TargetFieldName. When a box's content changes, a weak event reaches ReceiveWeakEvent, which
 * rebuilds DataMappings with that box's items and assigns a new collection so the two-way binding
 * sees a new value. Boxes report ContainsData and ContainsFieldData back to the panel through
 * OneWayToSource bindings, and each change of ContainsFieldData raises ContainsFieldDataChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;
using System.Linq;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using DYMO.WPFCommon.WeakEvent.Managers;
using DYMO.WPFCommon.WeakEvent;
using DYMO.Common;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using DYMO.WPFCommon.AttachedProperties;
using Thickness = System.Windows.Thickness;
using Label = System.Windows.Controls.Label;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Arguments for ContainsFieldDataChanged; as raised by this control, FieldItem is null
    /// whenever ContainsFieldData is false.
    /// </summary>
    public class FieldDataChangedEventArgs : EventArgs 
    {
        public bool ContainsFieldData { get; set; }
        public DataMappingFieldItem FieldItem { get; set; }

        public FieldDataChangedEventArgs(bool contains, DataMappingFieldItem item) 
        { 
            ContainsFieldData = contains;
            FieldItem = item;
        }
    }

    public class BaseLabelMappingControl : Panel, IWeakEventListener
    {
        public static readonly DependencyProperty MapBoxStyleProperty = DependencyProperty.Register(
            "MapBoxStyle",
            typeof(Style),
            typeof(BaseLabelMappingControl));

        /// <summary>
        /// The default collection is created once in the metadata, so every control that has not
        /// been given its own DataMappings reads that same instance; mapEditBox_ContentChanged
        /// assigns a new collection rather than changing the current one.
        /// </summary>
        public static readonly DependencyProperty DataMappingsProperty = DependencyProperty.Register(
            "DataMappings",
            typeof(DataMappingListCollection),
            typeof(BaseLabelMappingControl),
            new FrameworkPropertyMetadata(new DataMappingListCollection(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, DataMappingsChanged));

        public static readonly DependencyProperty CurrentFontInfoProperty = DependencyProperty.Register(
            "CurrentFontInfo",
            typeof(FontInfo),
            typeof(BaseLabelMappingControl),
            new PropertyMetadata(FontInfoChanged));

        /// <summary>
        /// Written by the edit boxes through the OneWayToSource bindings made in AddMapEditBox.
        /// </summary>
        public static readonly DependencyProperty ContainsDataProperty = DependencyProperty.Register(
            "ContainsData",
            typeof(bool?),
            typeof(BaseLabelMappingControl), 
            new PropertyMetadata(false));

        /// <summary>
        /// The changed callback turns each new value into a ContainsFieldDataChanged event.
        /// </summary>
        public static readonly DependencyProperty ContainsFieldDataProperty = DependencyProperty.Register(
            "ContainsFieldData",
            typeof(bool?),
            typeof(BaseLabelMappingControl),
            new PropertyMetadata(false, ContainsFieldDataValueChanged));

        /// <summary>
        /// Defaults to 300 by 300 when no resolution is set.
        /// </summary>
        public static readonly DependencyProperty PrinterResolutionProperty = DependencyProperty.Register(
            "PrinterResolution",
            typeof(Resolution),
            typeof(BaseLabelMappingControl),
            new PropertyMetadata(new Resolution(300,300)));

        public event EventHandler<FieldDataChangedEventArgs> ContainsFieldDataChanged;

        private static void FontInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void DataMappingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void ContainsFieldDataValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BaseLabelMappingControl mapping = d as BaseLabelMappingControl;
            if (mapping.ContainsFieldDataChanged != null)
            {
                DataMappingFieldItem item = null;
                // The first field item of the mappings is looked up only when the new value is
                // true; otherwise the event carries a null item.
                if ((bool)e.NewValue)
                {
                    item = mapping.DataMappings.FirstFieldItem;
                }
                mapping.ContainsFieldDataChanged(mapping, new FieldDataChangedEventArgs((bool)e.NewValue, item));
            }
        }

        public virtual Resolution PrinterResolution
        {
            get { return(Resolution)GetValue(PrinterResolutionProperty); }
            set { SetValue(PrinterResolutionProperty, value); }
        }

        public FontInfo CurrentFontInfo
        {
            get { return (FontInfo)GetValue(CurrentFontInfoProperty); }
            set { SetValue(CurrentFontInfoProperty, value); }
        }

        public Style MapBoxStyle
        {
            get { return (Style)GetValue(MapBoxStyleProperty); }
            set { SetValue(MapBoxStyleProperty, value); }
        }

        public DataMappingListCollection DataMappings
	    {
            get { return (DataMappingListCollection)GetValue(DataMappingsProperty); }
            set { SetValue(DataMappingsProperty, value); }
	    }

        public bool? ContainsData
        {
            get { return (bool?)GetValue(ContainsDataProperty); }
            set { SetValue(ContainsDataProperty, value); }
        }

        public bool? ContainsFieldData
        {
            get { return (bool?)GetValue(ContainsFieldDataProperty); }
            set { SetValue(ContainsFieldDataProperty, value); }
        }

        /// <summary>
        /// The value is the panel's own size: MeasureOverride and ArrangeOverride return it
        /// whatever space is offered, and InitializeMapping copies it to RenderSize.
        /// </summary>
        protected virtual Size LabelSize
        {
            get { return _labelSize; }
            set { _labelSize = value; }
        }

        protected Size _labelSize = new Size();
        /// <summary>
        /// Boxes created by AddMapEditBox, in creation order; the mapping methods search this list,
        /// while FindMapEditBox searches Children instead.
        /// </summary>
        private List<MapEditBox> _editBoxes = new List<MapEditBox>();

        /// <summary>
        /// For each mapping, the first box whose Name equals TargetFieldName receives its items;
        /// First throws InvalidOperationException when none matches, and the catch skips that
        /// mapping. Example: mappings for "Name" and "Address" with only a "Name" box update just
        /// that box.
        /// </summary>
        protected void ApplyMappingToEditControls()
        {
            DataMappingListCollection mappings = DataMappings;

            foreach (DataMapping map in mappings)
            {
                try
                {                    
                    MapEditBox box = _editBoxes.First(b => b.Name == map.TargetFieldName);
                    box.MappedItems = map.Items;
                }
                // no matching edit box, ignore it
                catch (InvalidOperationException)
                {
                }                
            }
        }

        /// <summary>
        /// Same name matching as ApplyMappingToEditControls, calling PrepareForDeletion on each box
        /// that has a mapping; boxes with no mapping are not touched.
        /// </summary>
        protected void PrecleanupForMappings()
        {
            DataMappingListCollection mappings = DataMappings;

            foreach (DataMapping map in mappings)
            {
                try
                {
                    MapEditBox box = _editBoxes.First(b => b.Name == map.TargetFieldName);
                    box.PrepareForDeletion();
                }
                // no matching edit box, ignore it
                catch (InvalidOperationException)
                {
                }
            }            
        }

        /// <summary>
        /// PrecleanupForMappings must run before _editBoxes.Clear, since it finds the boxes in that
        /// list. The label control then becomes the only child, so edit boxes added afterwards come
        /// later in Children and are drawn over it.
        /// </summary>
        protected virtual void InitializeMapping(UIElement labelControl)
        {
            RenderSize = LabelSize;
            // prepare editboxes for deletion
            PrecleanupForMappings();
            _editBoxes.Clear();
            Children.Clear();
            Children.Add(labelControl);
        }

        /// <summary>
        /// Same teardown as InitializeMapping but without adding a label back, followed by a forced
        /// full garbage collection.
        /// </summary>
        public virtual void DisposeMappings()
        {
            PrecleanupForMappings();
            _editBoxes.Clear();
            Children.Clear();
            // garbage collect to release allocated memory
            GC.Collect();
        }

        /// <summary>
        /// Looks only at Border children whose Child is a MapEditBox, the wrapping AddMapEditBox
        /// builds, so the label control is skipped; returns null when no box has the name.
        /// </summary>
        protected MapEditBox FindMapEditBox(string name)
        {
            foreach (var child in Children)
            {
                Border border = child as Border;
                if (border != null)
                {
                    MapEditBox editBox = border.Child as MapEditBox;
                    if (editBox != null)
                    {
                        if (editBox.Name == name)
                        {
                            return editBox;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Size goes on the box itself, but position goes on its parent Border, because
        /// ArrangeOverride reads Canvas.Left/Top from direct children only. An unknown name does
        /// nothing.
        /// </summary>
        protected void ResizeMapEditBox(string name, Size size, double Left, double Top)
        {
            MapEditBox richBox = FindMapEditBox(name);
            if (richBox != null)
            {
                richBox.Width = size.Width;
                richBox.Height = size.Height;
                richBox.Parent.SetValue(Canvas.LeftProperty, Left);
                richBox.Parent.SetValue(Canvas.TopProperty, Top);
                richBox.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Overload that never shows the barcode placeholder background.
        /// </summary>
        protected void AddMapEditBox(string name, Size size, double Left, double Top, bool bindTextStyle)
        {
            AddMapEditBox(name, size, Left, Top, bindTextStyle, false);
        }

        /// <summary>
        /// Content is cleared only for boxes whose first paragraph has inlines; Focus is called on
        /// every box, in list order.
        /// </summary>
        internal void ClearAllMapEditBoxes()
        {
            foreach (MapEditBox box in _editBoxes)
            {
                if (box.FirstParagraph.Inlines.Count > 0)
                {
                    box.ClearContent();
                }

                box.Focus();
            }
        }

        /// <summary>
        /// Each box is wrapped in a Border that carries its Canvas position, and is tracked both in
        /// Children (through the Border) and in _editBoxes.
        /// </summary>
        protected void AddMapEditBox(string name, Size size, double Left, double Top, bool bindTextStyle, bool showBarcodeBackground)
        {
            Border border = new Border();
            border.SetValue(Canvas.LeftProperty, Left);
            border.SetValue(Canvas.TopProperty, Top);

            MapEditBox mapEditBox = new MapEditBox();
            mapEditBox.Width = size.Width;
            mapEditBox.Height = size.Height;
            mapEditBox.Name = name;
            mapEditBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            // The placeholder brush is set at creation; the focus and load handlers then switch
            // between it and plain white depending on focus and mapped items.
            if (showBarcodeBackground)
            {
                mapEditBox.Background = createBarcodeBackgroundBrush();
                mapEditBox.GotFocus += new RoutedEventHandler(richBox_GotFocus);
                mapEditBox.LostFocus += new RoutedEventHandler(richBox_LostFocus);
                mapEditBox.Loaded += new RoutedEventHandler(richBox_Loaded);
            }

            // Weak subscription: the box's content-change event reaches ReceiveWeakEvent without
            // the box holding a strong reference to this panel.
            WeakEventManagerBase<MapEditBoxContentChangedEventManager, MapEditBox>.AddListener(mapEditBox, this);
            
            // Copies the panel's attached drop handler onto the box, so drops on any box go to the
            // same handler as the panel.
            IUseDragData<string> handler = (IUseDragData<string>)GetValue(DragDropDataProperties<string>.DropHandlerProperty);
            mapEditBox.SetValue(DragDropDataProperties<string>.DropHandlerProperty, handler);

            // A style is applied only when MapBoxStyle is set; otherwise the box keeps its default
            // look.
            Style style = MapBoxStyle;
            if (style != null)
            {
                mapEditBox.Style = style;
            }

            if (bindTextStyle)
            {
                Binding binding = new Binding();
                binding.Path = new PropertyPath("CurrentFontInfo");
                binding.Mode = BindingMode.TwoWay;
                // Ancestor level 1 finds the nearest BaseLabelMappingControl above the box, which
                // is this panel once the Border is added; TwoWay lets font changes made in the box
                // flow back to CurrentFontInfo.
                binding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(BaseLabelMappingControl), 1);
                mapEditBox.SetBinding(MapEditBox.CurrentFontInfoProperty, binding);
            }

            // OneWayToSource makes the box write into this panel's ContainsData; with several
            // boxes all bound to the same property, the last value pushed wins.
            Binding containsDataBinding = new Binding();
            containsDataBinding.Path = new PropertyPath("ContainsData");
            containsDataBinding.Source = this;
            containsDataBinding.Mode = BindingMode.OneWayToSource;
            mapEditBox.SetBinding(MapEditBox.ContainsDataProperty, containsDataBinding);

            // Same pattern for ContainsFieldData, so a box's change also runs
            // ContainsFieldDataValueChanged and raises the event.
            Binding containsFieldDataBinding = new Binding();
            containsFieldDataBinding.Path = new PropertyPath("ContainsFieldData");
            containsFieldDataBinding.Source = this;
            containsFieldDataBinding.Mode = BindingMode.OneWayToSource;
            mapEditBox.SetBinding(MapEditBox.ContainsFieldDataProperty, containsFieldDataBinding);

            mapEditBox.SetValue(DragDropDataProperties<string>.AllowDropProperty, true);

            border.Child = mapEditBox;

            Children.Add(border);
            _editBoxes.Add(mapEditBox);
        }

        /// <summary>
        /// A box that already has mapped items when it loads replaces the placeholder with plain
        /// white.
        /// </summary>
        private void richBox_Loaded(object sender, RoutedEventArgs e)
        {
            MapEditBox textBox = sender as MapEditBox;
            if (textBox.MappedItems.Count() > 0) 
            {                
                textBox.Background = new SolidColorBrush(Colors.White);
            }
        }

        /// <summary>
        /// When focus leaves a box that has no mapped items, the placeholder comes back.
        /// </summary>
        private void richBox_LostFocus(object sender, RoutedEventArgs e)
        {
            MapEditBox textBox = sender as MapEditBox;
            if (textBox.MappedItems.Count() == 0)
            { 
                textBox.Background = createBarcodeBackgroundBrush();
            }
        }

        /// <summary>
        /// Builds a VisualBrush over a white StackPanel holding a 169 by 78 barcode image and a
        /// localized message below it; each call creates a new brush and visual tree.
        /// </summary>
        private Brush createBarcodeBackgroundBrush()
        {
            VisualBrush brush = new VisualBrush();

            Label label = new Label();
            label.Background = new SolidColorBrush(Colors.White);

            Image image = new Image();
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            // Pack URI pointing to an image resource inside the DYMO.WPFCommon assembly.
            bmp.UriSource = new Uri("pack://application:,,,/DYMO.WPFCommon;component/Resources/Images/BarcodeBackground.png");
            bmp.EndInit();

            image.HorizontalAlignment = HorizontalAlignment.Center;
            image.VerticalAlignment = VerticalAlignment.Center;
            image.Width = 169;
            image.Height = 78;
            image.Source = bmp;
            
            label.Content = image;

            TextBlock message = new TextBlock();
            message.FontSize = 18;
            message.Foreground = new SolidColorBrush(Colors.Black) { Opacity = 0.7 };
            message.Margin = new Thickness(5, 0, 5, 5);
            message.HorizontalAlignment = HorizontalAlignment.Center;
            message.VerticalAlignment = VerticalAlignment.Top;
            message.Text = LocalizationResources.Controls.BarcodeBackground;

            StackPanel panel = new StackPanel();
            panel.Background = label.Background;
            panel.Children.Add(label);
            panel.Children.Add(message);

            brush.Visual = panel;

            return brush;
        }

        /// <summary>
        /// On focus the background becomes white whether or not the box has content.
        /// </summary>
        private void richBox_GotFocus(object sender, RoutedEventArgs e)
        {
            MapEditBox textBox = sender as MapEditBox;
            textBox.Background = new SolidColorBrush(Colors.White);
        }
        
        /// <summary>
        /// Works on a copy: drops the mapping for this box's name, appends one with the box's
        /// current items, then assigns a fresh collection so the dependency property sees a new
        /// reference. Example: mappings [A, B] with box B edited become [A, B'] with B' at the end.
        /// </summary>
        private void mapEditBox_ContentChanged(object sender, EventArgs e)
        {
            MapEditBox box = sender as MapEditBox;
            DataMappingListCollection mappings = new DataMappingListCollection(DataMappings);

            // remove the changed one if it exists
            try
            {
                // Single throws for zero matches and also for several; both are caught, so with
                // duplicate names none is removed and one more is added.
                DataMapping currentMapping = mappings.Single(mapping => mapping.TargetFieldName == box.Name);
                mappings.Remove(currentMapping);
            }
            catch (InvalidOperationException)
            {
            }

            DataMapping mapping = new DataMapping(box.Name, box.MappedItems);
            mappings.Add(mapping);
            DataMappings = new DataMappingListCollection(mappings);
        }

        /// <summary>
        /// Children are measured with unlimited space so each reports its natural size, which
        /// ArrangeOverride then uses.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
	    {
            Size labelSize = LabelSize;
            Size size = new Size(double.PositiveInfinity, double.PositiveInfinity);

		    foreach (UIElement child in InternalChildren)
		    {
			    child.Measure(size);
		    }
            return labelSize;
	    }

	    /// <summary>
	    /// Each child is placed at its Canvas.Left/Top with its desired size, an unset (NaN)
	    /// coordinate counting as 0; e.g. Left unset and Top 12 puts the child at (0, 12).
	    /// </summary>
	    protected override Size ArrangeOverride(Size finalSize)
	    {
            Size labelSize = LabelSize;

            foreach (UIElement child in InternalChildren)
            {
                double left = 0;
                double top = 0;
                double dleft = Canvas.GetLeft(child);
                if (!double.IsNaN(dleft))
                {
                    left = dleft;
                }
                double dtop = Canvas.GetTop(child);
                if (!double.IsNaN(dtop))
                {
                    top = dtop;
                }

                child.Arrange(new Rect(new Point(left, top), child.DesiredSize));
            }
            return labelSize;
	    }

        /// <summary>
        /// Returns true for every manager type; only the content-changed manager triggers a
        /// mappings update.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            bool handled = true;

            if (managerType == typeof(MapEditBoxContentChangedEventManager))
            {
                mapEditBox_ContentChanged(sender, e);
                handled = true;
            }
            return handled;
        }

    }
}
