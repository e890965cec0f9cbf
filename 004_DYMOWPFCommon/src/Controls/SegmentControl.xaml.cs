/*
 * Presents a SerializationSegment as a user control. Assigning SerializingSeg makes that segment
 * the control's DataContext, so the bindings set up by InitializeComponent read from it.
 * CanvasLeft holds the horizontal offset used when the control is placed on a canvas.
 * SetVisibilityOnGrip shows or collapses the two grip elements together.
 */
using DYMO.WPFCommon.DataSerialization;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Interaction logic for SegmentControl.xaml
    /// </summary>
    public partial class SegmentControl : UserControl
    {
        /// <summary>
        /// Registers a change callback but no default value, so the callback runs only when a
        /// segment is actually assigned or replaced.
        /// </summary>
        public static readonly DependencyProperty SerializingSegProperty =
               DependencyProperty.Register("SerializingSeg", typeof(SerializationSegment), typeof(SegmentControl),
                    new PropertyMetadata(OnSerializingSegChanged));

        public SerializationSegment SerializingSeg
        {
            get { return (SerializationSegment)GetValue(SerializingSegProperty); }
            set { SetValue(SerializingSegProperty, value); }
        }

        /// <summary>
        /// Left offset of this control, used to position it when drawn on the canvas
        /// </summary>
        public double CanvasLeft { get; set; }

        /// <summary>
        /// Copies each new SerializingSeg value into DataContext, so setting the property alone is
        /// enough to rebind the control's content.
        /// </summary>
        private static void OnSerializingSegChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SegmentControl _serialCtrl = obj as SegmentControl;
            _serialCtrl.DataContext = _serialCtrl.SerializingSeg;
        }

        public SegmentControl()
        {
            InitializeComponent();
            // Subscribes after InitializeComponent, so the named elements already exist when the
            // handler runs.
            DataContextChanged += new DependencyPropertyChangedEventHandler(SegmentControl_DataContextChanged);
        }

        private void SegmentControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null)
                return;
        }

        /// <summary>
        /// Shows or hides the segment grips
        /// </summary>
        /// <param name="IsVisible"></param>
        public void SetVisibilityOnGrip(bool IsVisible)
        {
            // Both grips always change together; the early return keeps the collapse code below
            // from running after they are shown.
            if (IsVisible)
            {
                this.SegmentGrip.Visibility = Visibility.Visible;
                this.movingGrip.Visibility = Visibility.Visible;
                return;
            }
   
            this.SegmentGrip.Visibility = Visibility.Collapsed;
            this.movingGrip.Visibility = Visibility.Collapsed;
        }
    }
}
