/*
 * Shows a horizontal strip of images built from a collection of StackedImage items, repeating each
 * item's image as many times as its Repetitions count. The control's content is a private
 * StackPanel, which PopulateContentPanel clears and refills from scratch. A rebuild happens when
 * the collection changes, when ImageWidth changes, when any item's repetitions change, and at
 * design time when the panel loads. Each Image binds one-way to its item's ImageSource. Each
 * handler is removed before it is added, so repeated rebuilds leave one subscription apiece.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System;

namespace DYMO.WPFCommon.Controls
{
    public class _110BlockImageControl : UserControl
    {
        /// <summary>
        /// Created in the constructor after StackedImages is first assigned, so it is still null
        /// during that first change callback.
        /// </summary>
        StackPanel _contentPanel; // Content since we not necessarily want stackedimages to descend from control

        // StackedImages
        public static readonly DependencyProperty StackedImagesProperty = 
            DependencyProperty.Register("StackedImages", typeof(FreezableCollection<StackedImage>), typeof(_110BlockImageControl), 
                                        new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnStackedImagesChanged)));

        /// <summary>
        /// Moves the Changed subscription from the old collection to the new one and drops the old
        /// items' repetition handlers, then rebuilds the panel, or clears it when the new
        /// collection is null.
        /// </summary>
        static void OnStackedImagesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            _110BlockImageControl control = obj as _110BlockImageControl;
            FreezableCollection<StackedImage> oldImages = args.OldValue as FreezableCollection<StackedImage>;
            FreezableCollection<StackedImage> newImages = args.NewValue as FreezableCollection<StackedImage>;
            if (oldImages != null)
            {
                oldImages.Changed -= new EventHandler(control.StackedImages_Changed);
                foreach (StackedImage si in oldImages)
                    si.StackedImageRepetitionsChanged -= new EventHandler(control.si_StackedImageRepetitionsChanged);
            }
            if (newImages != null)
            {
                newImages.Changed -= new EventHandler(control.StackedImages_Changed);
                newImages.Changed += new EventHandler(control.StackedImages_Changed);
            }
            // This is false only during construction, which is why the first assignment does not
            // populate the panel.
            if (control._contentPanel != null)
            {
                if (newImages != null)
                    control.PopulateContentPanel();
                else
                    control._contentPanel.Children.Clear();
            }
        }

        public FreezableCollection<StackedImage> StackedImages
        {
            get { return this.GetValue(StackedImagesProperty) as FreezableCollection<StackedImage>; }
            set { this.SetValue(StackedImagesProperty, value); }
        }

        // ImageWidth
        public static readonly DependencyProperty ImageWidthProperty = 
            DependencyProperty.Register("ImageWidth", typeof(double), typeof(_110BlockImageControl), 
                                        new FrameworkPropertyMetadata(100.0, new PropertyChangedCallback(OnWidthChanged)));

        /// <summary>
        /// The width of each image, 100 by default; changing it rebuilds the whole panel.
        /// </summary>
        public double ImageWidth
        {
            get { return (double)this.GetValue(ImageWidthProperty); }
            set { this.SetValue(ImageWidthProperty, value); }
        }

        static void OnWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            _110BlockImageControl control = obj as _110BlockImageControl;
            control.PopulateContentPanel();
        }

        public _110BlockImageControl()
            : base()
        {
            // This assignment triggers OnStackedImagesChanged, which subscribes Changed. The
            // subscription below repeats that, and removing the handler first keeps it to one.
            StackedImages = new FreezableCollection<StackedImage>();
            _contentPanel = new StackPanel();

            StackedImages.Changed -= new EventHandler(StackedImages_Changed);
            StackedImages.Changed += new EventHandler(StackedImages_Changed);

            // subscribe to the loaded event only if in design mode (need to do this
            // because the Blend designer does not re-render on the Changed event)
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // The designer does not re-render on Changed, so the first design-time fill
                // happens once the panel has loaded.
                _contentPanel.Loaded += new RoutedEventHandler(_contentPanel_Loaded);
            }

            this.Content = _contentPanel;
        }

        void StackedImages_Changed(object sender, EventArgs e)
        {
            PopulateContentPanel();
        }

        void _contentPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                PopulateContentPanel();
            }
        }

        void si_StackedImageRepetitionsChanged(object sender, EventArgs args)
        {
            PopulateContentPanel();
        }

        /// <summary>
        /// Example: two items with Repetitions 3 and 1 and an ImageWidth of 100 give four Image
        /// controls, each 100 by 31, 400 wide in total. An item with Repetitions of 0 or less adds
        /// no images.
        /// </summary>
        private void PopulateContentPanel()
        {
            _contentPanel.Children.Clear();
            _contentPanel.Orientation = Orientation.Horizontal;

            for (int i = 0; i < StackedImages.Count; i++)    // get stacked image...
            {
                // get stacked image
                StackedImage si = StackedImages[i];

                // Removing before adding means each rebuild leaves exactly one handler per item
                // instead of stacking them.
                si.StackedImageRepetitionsChanged -= new EventHandler(si_StackedImageRepetitionsChanged);
                si.StackedImageRepetitionsChanged += new EventHandler(si_StackedImageRepetitionsChanged);
                
                for (int j = 0; j < si.Repetitions; j++)   // and duplicate it according to its repetition
                { 
                    // create image control
                    Image image = new Image();
                    image.Stretch = System.Windows.Media.Stretch.Fill;
                    image.Width = ImageWidth;
                    // The height is fixed at 31 whatever ImageWidth is, and Stretch.Fill stretches
                    // the source to that size without keeping its aspect ratio.
                    image.Height = 31;

                    // bind to the stacked image's imagesource
                    Binding binding = new Binding("ImageSource");
                    binding.Mode = BindingMode.OneWay;
                    // The binding's source is the item itself rather than a copy of its image, so
                    // the Image can follow later changes to ImageSource without a rebuild.
                    binding.Source = si;
                    image.SetBinding(Image.SourceProperty, binding);

                    // add the newly created imagecontrol to the content panel
                    _contentPanel.Children.Add(image);
                }
            }
        }
    }
}
