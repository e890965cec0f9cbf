// Stand-in for DropDownButton and SplitButton of the Extended WPF Toolkit (Xceed.Wpf.Toolkit).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class DropDownButton : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(DropDownButton),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DropDownButton)d).OnIsOpenChanged((bool)e.OldValue, (bool)e.NewValue)));

        /// <summary>
        /// Nothing in this stub raises Click, so handlers attached here never run; in the toolkit,
        /// clicking the button part raises it.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DropDownButton));

        public DropDownButton()
        {
            Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this, OnMouseDownOutsideCapturedElement);
        }

        public bool IsOpen { get { return (bool)GetValue(IsOpenProperty); } set { SetValue(IsOpenProperty, value); } }

        public event RoutedEventHandler Click { add { AddHandler(ClickEvent, value); } remove { RemoveHandler(ClickEvent, value); } }

        protected virtual void OnIsOpenChanged(bool oldValue, bool newValue)
        {
            if (newValue)
                Mouse.Capture(this, CaptureMode.SubTree);
            else if (IsMouseCaptured)
                ReleaseMouseCapture();
        }

        private void OnMouseDownOutsideCapturedElement(object sender, MouseButtonEventArgs e)
        {
            IsOpen = false;
        }
    }

    public class SplitButton : DropDownButton
    {
    }
}
