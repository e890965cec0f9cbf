/*
 * Attached properties that place an element inside its nearest parent Canvas by setting
 * Canvas.Left and Canvas.Top. CenterOnCanvas centers the element. CenterTopLeftOnCanvas puts its
 * left edge at the canvas middle and centers it vertically. CenterRightOnCanvas aligns its right
 * edge with the canvas right edge and centers it vertically. All three reposition on the element's
 * SizeChanged; the first two also hook the canvas SizeChanged, which repositions every flagged
 * child, and defer to Loaded when no canvas is found yet.
 */
using System.Windows;
using System.Windows.Controls;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.AttachedProperties
{
    public static class CanvasProperties
    {
        /// <summary>
        /// Setting true while the element is already in a Canvas places it at once; the canvas is
        /// found by walking up the visual tree each time.
        /// </summary>
        public static readonly DependencyProperty CenterOnCanvasProperty
            = DependencyProperty.RegisterAttached("CenterOnCanvas",
            typeof(bool),
            typeof(CanvasProperties),
            new FrameworkPropertyMetadata(false, OnCenterOnCanvasChanged));

        public static bool GetCenterOnCanvas(DependencyObject obj)
        {
            return (bool)obj.GetValue(CenterOnCanvasProperty);
        }

        public static void SetCenterOnCanvas(DependencyObject obj, bool value)
        {
            obj.SetValue(CenterOnCanvasProperty, value);
        }

        /// <summary>
        /// Needs a parent Canvas in the visual tree when the value is cleared; when set before the
        /// element is in a Canvas, the canvas is looked up again once the element has loaded.
        /// </summary>
        private static void OnCenterOnCanvasChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement element = obj as FrameworkElement;
            if ((bool)args.NewValue)
            {
                // Hooked before the canvas lookup, so the element is also repositioned on its own
                // resizes when the deferred Loaded path is taken.
                element.SizeChanged += element_SizeChanged;

                Canvas parentCanvas = element.FindVisualParent<Canvas>();
                if (parentCanvas == null)
                {
                    element.Loaded += element_Loaded;
                    return;
                }
                // Each flagged element adds this handler to the canvas again, so with two centered
                // children it runs twice per canvas resize, each run placing both; the result is
                // the same.
                parentCanvas.SizeChanged += canvas_SizeChanged;

                // With a 400 by 300 canvas and a 100 by 50 element, Left is 200 - 50 = 150 and Top
                // is 150 - 25 = 125. Before layout ActualWidth may be 0, and the next SizeChanged
                // corrects the position.
                Canvas.SetLeft(element,
                    parentCanvas.ActualWidth / 2 - element.ActualWidth / 2);
                Canvas.SetTop(element,
                    parentCanvas.ActualHeight / 2 - element.ActualHeight / 2);
            }
            else
            {
                element.SizeChanged -= element_SizeChanged;
                Canvas parentCanvas = element.FindVisualParent<Canvas>();
                parentCanvas.SizeChanged -= canvas_SizeChanged;
            }
        }

        private static void canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Canvas canvas = sender as Canvas;
            // The foreach casts each child to FrameworkElement, so the canvas is expected to hold
            // only FrameworkElements.
            foreach (FrameworkElement element in canvas.Children)
            {
                if (GetCenterOnCanvas(element))
                {
                    Canvas.SetLeft(element,
                        canvas.ActualWidth / 2 - element.ActualWidth / 2);
                    Canvas.SetTop(element,
                        canvas.ActualHeight / 2 - element.ActualHeight / 2);
                }
            }
        }

        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            // Unhooked first so this runs only once per deferral.
            element.Loaded -= element_Loaded;
            // The flag may have been cleared before the element loaded; then nothing is hooked.
            if (!GetCenterOnCanvas(element))
                return;
            Canvas parentCanvas = element.FindVisualParent<Canvas>();
            if (parentCanvas == null)
                return;
            parentCanvas.SizeChanged += canvas_SizeChanged;
            // Called directly to place the element now; the handler never reads the null
            // arguments.
            element_SizeChanged(element, null);
        }

        /// <summary>
        /// The canvas is looked up on every resize, so the element's own resizes use whatever
        /// Canvas is its parent at that moment.
        /// </summary>
        static void element_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            Canvas parentCanvas = element.FindVisualParent<Canvas>();
            Canvas.SetLeft(element,
                parentCanvas.ActualWidth / 2 - element.ActualWidth / 2);
            Canvas.SetTop(element,
                parentCanvas.ActualHeight / 2 - element.ActualHeight / 2);
        }

        public static readonly DependencyProperty CenterTopLeftOnCanvasProperty
            = DependencyProperty.RegisterAttached("CenterTopLeftOnCanvas",
            typeof(bool),
            typeof(CanvasProperties),
            new FrameworkPropertyMetadata(false, OnCenterTopLeftOnCanvasChanged));

        public static bool GetCenterTopLeftOnCanvas(DependencyObject obj)
        {
            return (bool)obj.GetValue(CenterTopLeftOnCanvasProperty);
        }

        public static void SetCenterTopLeftOnCanvas(DependencyObject obj, bool value)
        {
            obj.SetValue(CenterTopLeftOnCanvasProperty, value);
        }

        private static void OnCenterTopLeftOnCanvasChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement element = obj as FrameworkElement;
            if ((bool)args.NewValue)
            {
                element.SizeChanged += elementTopLeft_SizeChanged;

                Canvas parentCanvas = element.FindVisualParent<Canvas>();
                if (parentCanvas == null)
                {
                    element.Loaded += elementTopLeft_Loaded;
                    return;
                }
                parentCanvas.SizeChanged += canvasTopLeft_SizeChanged;

                // Only the element's height matters here: with a 400 by 300 canvas and a 100 by 50
                // element, Left is 200 whatever the width, and Top is 125.
                Canvas.SetLeft(element,
                    parentCanvas.ActualWidth / 2);
                Canvas.SetTop(element,
                    parentCanvas.ActualHeight / 2 - element.ActualHeight / 2);
            }
            else
            {
                element.SizeChanged -= elementTopLeft_SizeChanged;
                Canvas parentCanvas = element.FindVisualParent<Canvas>();
                parentCanvas.SizeChanged -= canvasTopLeft_SizeChanged;
            }
        }

        /// <summary>
        /// Repositions every child flagged for top-left placement; like canvas_SizeChanged, it
        /// expects only FrameworkElement children.
        /// </summary>
        private static void canvasTopLeft_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Canvas canvas = sender as Canvas;
            foreach (FrameworkElement element in canvas.Children)
            {
                if (GetCenterTopLeftOnCanvas(element))
                {
                    Canvas.SetLeft(element,
                        canvas.ActualWidth / 2);
                    Canvas.SetTop(element,
                        canvas.ActualHeight / 2 - element.ActualHeight / 2);
                }
            }
        }

        /// <summary>
        /// Same single-run deferral as element_Loaded, for the top-left placement.
        /// </summary>
        private static void elementTopLeft_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            element.Loaded -= elementTopLeft_Loaded;
            if (!GetCenterTopLeftOnCanvas(element))
                return;
            Canvas parentCanvas = element.FindVisualParent<Canvas>();
            if (parentCanvas == null)
                return;
            parentCanvas.SizeChanged += canvasTopLeft_SizeChanged;
            elementTopLeft_SizeChanged(element, null);
        }

        static void elementTopLeft_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            Canvas parentCanvas = element.FindVisualParent<Canvas>();
            Canvas.SetLeft(element,
                parentCanvas.ActualWidth / 2);
            Canvas.SetTop(element,
                parentCanvas.ActualHeight / 2 - element.ActualHeight / 2);
        }

        public static readonly DependencyProperty CenterRightOnCanvasProperty
            = DependencyProperty.RegisterAttached("CenterRightOnCanvas",
            typeof(bool),
            typeof(CanvasProperties),
            new FrameworkPropertyMetadata(false, OnCenterRightOnCanvasChanged));

        public static bool GetCenterRightOnCanvas(DependencyObject obj)
        {
            return (bool)obj.GetValue(CenterRightOnCanvasProperty);
        }

        public static void SetCenterRightOnCanvas(DependencyObject obj, bool value)
        {
            obj.SetValue(CenterRightOnCanvasProperty, value);
        }

        private static void OnCenterRightOnCanvasChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement element = obj as FrameworkElement;
            if ((bool)args.NewValue)
            {
                // Only the element's own SizeChanged is hooked, with no Canvas handler and no
                // Loaded deferral, so a canvas resize alone does not move the element.
                element.SizeChanged += element_SizeChanged2;
               
                Canvas parentCanvas = element.FindVisualParent<Canvas>();
                // Before the element is in a Canvas, its first resize places it.
                if (parentCanvas == null)
                    return;
               
                // With a 400 by 300 canvas and a 100 by 50 element, Left is 300 and Top is 125, so
                // the element's right edge meets the canvas edge.
                Canvas.SetLeft(element,
                    parentCanvas.ActualWidth - element.ActualWidth);
                Canvas.SetTop(element,
                    parentCanvas.ActualHeight / 2 - element.ActualHeight / 2);
            }
            else
            {
                // Clearing needs no parent Canvas, since nothing was hooked on it.
                element.SizeChanged -= element_SizeChanged2;
            }
        }

        /// <summary>
        /// Same right-edge placement, recomputed on every element resize against the current parent
        /// Canvas.
        /// </summary>
        static void element_SizeChanged2(object sender, SizeChangedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            Canvas parentCanvas = element.FindVisualParent<Canvas>();
            Canvas.SetLeft(element,
                parentCanvas.ActualWidth - element.ActualWidth);
            Canvas.SetTop(element,
                parentCanvas.ActualHeight / 2 - element.ActualHeight / 2);
        }
    }
}
