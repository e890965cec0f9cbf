/*
 * Shows one piece of text as a segment and, for generatable segments whose text passes
 * Tools.IsLatinAlpha or Tools.IsNumeric, highlights the border and shows an add button while the
 * mouse is over it. Both a button click and a left-button release on the control raise the same
 * bubbling routed event with this control as the source, so a parent can handle either gesture in
 * one place. The constructor that takes arguments sets the text before the segment type, because
 * the SegmentType setter reads that text to decide whether to attach the mouse handlers.
 */
using DYMO.Common;
using DYMO.WPFCommon.DataSerialization;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.DataSerializationControls
{
    /// <summary>
    /// Interaction logic for SegmentTextBlock.xaml
    /// </summary>
    public partial class SegmentTextBlock : UserControl
    {
        ESegmentType SegmentTypeProperty;
        int shapeIDProperty;

        #region public properites
        public ESegmentType SegmentType
        {
            get
            {
                return SegmentTypeProperty;
            }
            set
            {
                SegmentTypeProperty = value;

                //wait text.. row text etc.
                if (SegmentTypeProperty == ESegmentType.NongeneratableElement)
                {
                    btnAddToSegment.Visibility = System.Windows.Visibility.Hidden;
                    segmentTextBlockBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);
                    btnAddToSegment.Visibility = System.Windows.Visibility.Hidden;
                }
                else//it's generateable
                {
                    Foreground = new SolidColorBrush(Colors.Black);

                    // The check reads txtBlock.Text when the type is assigned, so if SegmentType
                    // is set before the text has been filled in, no hover or click handlers are
                    // attached.
                    if (Tools.IsLatinAlpha(txtBlock.Text) || Tools.IsNumeric(txtBlock.Text))
                    {
                        MouseEnter += delegate(Object o, MouseEventArgs e)
                        {
                            // The highlight brush is looked up in the application resources at
                            // hover time; if the resource is missing or is not a SolidColorBrush,
                            // the as cast gives null.
                            segmentTextBlockBorder.BorderBrush = Application.Current.Resources["ActiveItemBrush"] as SolidColorBrush;
                            btnAddToSegment.Visibility = System.Windows.Visibility.Visible;
                        };

                        MouseLeave += delegate(Object o, MouseEventArgs e)
                        {
                            segmentTextBlockBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);
                            btnAddToSegment.Visibility = System.Windows.Visibility.Hidden;
                        };

                        MouseLeftButtonUp += new MouseButtonEventHandler(SegmentTextBlock_MouseLeftButtonUp);
                    }
                }
            }
        }

        public int CharacterIndex { get; set; }

        public double Canvasleft { get; set; }

        public int segmentOrder { get; set; }
        public int rowOrder { get; set; }

        public string txtBlockText { get; set; }

        public int shapeID { get { return shapeIDProperty; } set { shapeIDProperty = value; } }

        #endregion

        #region constructor
        public SegmentTextBlock()
        {
            InitializeComponent();
        }

        public SegmentTextBlock(string txt, int _characterIndex, ESegmentType _segmentType, int _idx, double _width, double _height, int order, int _rowOrder)
            : this()
        {
            txtBlockText = txt;
            // The text must be in place before SegmentType is assigned on the following lines,
            // since the setter inspects it.
            txtBlock.Text = txtBlockText;
            txtBlock.FontFamily = LabelEditFrameMediator.Instance._dymoFont;

            CharacterIndex = _characterIndex;
            SegmentType = _segmentType;
            Margin = new System.Windows.Thickness(0, 2, 0, 2);//keep it tight

            Width = _width;
            Height = _height;
            segmentOrder = order;
            rowOrder = _rowOrder;
            VerticalAlignment = System.Windows.VerticalAlignment.Center;
            HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            
			//hide the elements on initiazliation
            btnAddToSegment.Visibility = System.Windows.Visibility.Hidden;
        }

        private void btnAddToSegment_Click(object sender, RoutedEventArgs e)
        {
            // Handlers run synchronously inside RaiseEvent, so the WaitCursor scope covers all of
            // their work.
            using (new WaitCursor())
            {
                RoutedEventArgs newEventArgs = new RoutedEventArgs(btnAddToSegmentClickEvent, this);
                RaiseEvent(newEventArgs);
            }
        }

        /// <summary>
        /// A release anywhere on a qualifying segment raises the same event as the add button.
        /// </summary>
        void SegmentTextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            using (new WaitCursor())
            {
                // Raise the event, which will bubble up through the element tree.
                RoutedEventArgs newEventArgs = new RoutedEventArgs(btnAddToSegmentClickEvent, this);
                RaiseEvent(newEventArgs);
            }
        }
        #endregion

        //routed evens
        public static readonly RoutedEvent btnAddToSegmentClickEvent = EventManager.RegisterRoutedEvent(
            "btnAddToSegmentClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SegmentTextBlock));
    }
}
