/*
 * A RichTextBox whose caret is counter-scaled so it keeps its width when an ancestor zooms the
 * content through a ScaleTransform. On load it finds a zoom target, either through an enclosing
 * CanvasNavigationBar or an ancestor named "ZoomTarget". OnApplyTemplate, load and focus gain
 * cache the document view and its adorner layer. Mouse, key, focus and load events set DoWork, and
 * the next LayoutUpdated clears the flag. That LayoutUpdated then applies a horizontal scale of
 * 1/ScaleX to the first adorner's child, so the work runs once per interaction and not on every
 * layout pass.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls
{
    public class RTBwithVisibleCaret : RichTextBox
    {
        private FrameworkElement ZoomTarget { get; set; }
        private UIElement _flowDocumentView;
        private double ScaleX { get; set; }
        private AdornerLayer _adornerLayer;
        private UIElement _caretSubElement;
        private ScaleTransform _scaleTransform;
        /// <summary>
        /// Set by input, focus and load events and cleared by OnLayoutUpdated. It keeps the
        /// frequent LayoutUpdated event from redoing the caret work when nothing has happened.
        /// </summary>
        private bool DoWork { get; set; }

        /// <summary>
        /// Constructor for the RTB with a visible Caret
        /// </summary>
        public RTBwithVisibleCaret()
        {
            Loaded += FindViewboxOnLoad;
            IsKeyboardFocusedChanged += OnKeyboardFocusChanged;
            this.PreviewKeyDown += RTBwithVisibleCaret_PreviewKeyDown;
            this.PreviewMouseDown += RTBwithVisibleCaret_PreviewMouseDown;
            LayoutUpdated += OnLayoutUpdated;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            UpdateDocumentView();
        }


        void RTBwithVisibleCaret_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DoWork = true;
        }

        void RTBwithVisibleCaret_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

            DoWork = true;

        }

        // whenever there's a change in page layout,
        // make sure caret has correspondent size and position
        private void OnLayoutUpdated(object sender, EventArgs args)
        {
            // The flag is cleared before the remaining checks, so an unfocused or not-yet-set-up
            // control also gives up this round until the next input.
            if (!DoWork)
                return;

            DoWork = false;

            if (!IsKeyboardFocused)
                return;

            if (_adornerLayer == null || _flowDocumentView == null)
                return;

            if (ZoomTarget == null)
                return;

            // Only a ScaleTransform used as the zoom target's LayoutTransform is handled; any
            // other transform leaves the caret unchanged.
            var stransform = ZoomTarget.LayoutTransform as ScaleTransform;
            if (stransform == null)
                return;


            ScaleX = stransform.ScaleX;
            // Once a transform has been installed, only its factor is updated. For example, a zoom
            // of 2.0 gives ScaleX 0.5, which halves the caret's width so it shows at its normal
            // width. The adorner layer is then refreshed so the change takes effect.
            if (_scaleTransform != null && _caretSubElement != null)
            {
                _scaleTransform.ScaleX = 1.0 / ScaleX;
                _adornerLayer.Update(_flowDocumentView);

                ScaleTheCaret();

                return;
            }


            ScaleTheCaret();
        }

        // every time RTB gets a new focus, find correspondent viewbox
        // in tree visual
        private void OnKeyboardFocusChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DoWork = true;
            // DoWork is set when focus is either gained or lost, but the view is only re-fetched
            // on gain, because the template parts may have changed.
            if ((bool)e.NewValue)
            {
                UpdateDocumentView();
            }
        }

        // find the enclosing navigation bar and its zoom target,
        // then call UpdateDocumentView, to store flowdocumentView and AdornerLayer
        private void FindViewboxOnLoad(object sender, RoutedEventArgs e)
        {
            DoWork = true;
            DependencyObject parent = this;

            // Find ancestor that is a CanvasNavigationbar container.
            var parentNavBar = parent.FindVisualParent<CanvasNavigationBar>();
            if (parentNavBar == null)
                return;

            // The bar's ZoomTarget value is used to look up a descendant of the bar. If that finds
            // nothing, the loop climbs the visual tree from this control.
            ZoomTarget = parentNavBar.FindVisualChild<FrameworkElement>(parentNavBar.ZoomTarget);

            while (ZoomTarget == null)
            {
                parent = VisualTreeHelper.GetParent(parent);

                // Reaching the root without a match leaves ZoomTarget null, and OnLayoutUpdated
                // then does nothing.
                if (parent == null)
                    break;

                // Ancestors that are not FrameworkElements have no name and are skipped.
                if ( parent is FrameworkElement && ((FrameworkElement) parent).Name == "ZoomTarget" )
                {
                    ZoomTarget = parent as FrameworkElement;
                }

            }

            UpdateDocumentView();
        }

        // self-made function that actually scale up the caret for efficiency
        protected void ScaleTheCaret()
        {
            // The first adorner on the document view is taken as the caret, and its first visual
            // child is the element that gets scaled.
            var adorners = _adornerLayer.GetAdorners(_flowDocumentView);

            if (adorners == null || adorners.Length < 1)
                return;

            var adorner = adorners[0];
            _caretSubElement = VisualTreeHelper.GetChild(adorner, 0) as UIElement;
            // A new ScaleTransform is installed only if the element has none yet. Later zoom
            // changes reuse _scaleTransform through OnLayoutUpdated.
            if (!(_caretSubElement.RenderTransform is ScaleTransform))
            {
                _scaleTransform = new ScaleTransform(1.0 / ScaleX, 1.0);
                _caretSubElement.RenderTransform = _scaleTransform;
            }
        }

        // update flowdocumentview, adornerlayer to enable
        // caret scaling function
        private void UpdateDocumentView()
        {
            UIElement child;
            var contentHost = GetTemplateChild("PART_ContentHost") as FrameworkElement;
            if (contentHost != null)
            {
                // PART_ContentHost is either a ScrollViewer, whose Content is the document view,
                // or a Decorator, whose Child is used.
                child = contentHost is ScrollViewer ?
                            (contentHost as ScrollViewer)
                            .Content as UIElement :
                            (contentHost as Decorator).Child;

                _flowDocumentView = child;
                _adornerLayer =
                    AdornerLayer.GetAdornerLayer(_flowDocumentView);
            }
        }
    }
}
