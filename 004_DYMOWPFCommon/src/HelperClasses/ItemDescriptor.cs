/*
 * An observable descriptor for a selectable item. It pairs a data value of type T with a header,
 * info text and an image, and each setter raises a change notification through the base class. Two
 * setters also derive further values. Setting SThickness renders a black sample line into a bitmap
 * and stores it as ImageSource. Setting StrokePenDashArray builds a Line from the dash array and
 * the current line cap and stores it as StrokeShapeLine. ToString shows Info.
 */
using System.Windows.Media;
using System.Windows.Shapes;

using DYMO.WPFCommon.MVVM;


namespace DYMO.WPFCommon.HelperClasses
{
    // A descriptor declaration for an item to appear in item selection collection in the Auto Controls
    // A selection item is a pair of a std Data class and an Image of the data item
    public class ItemDescriptor<T> : BasePropertyNotify
    {
        /// <summary>
        /// Items start out selectable unless a caller clears this flag.
        /// </summary>
        private bool _isSelectable = true;
        private string _header;
        private ImageSource _imageSource;
        private T _data = default(T);
        private string _info = null;
        private double _sThickness;
        private Line _strokeShapeLine;
        private DoubleCollection _strokePenDashArray;
        private PenLineCap _strokePenLineCap;


        public bool IsSelectable
        {
            get
            {
                return _isSelectable;
            }
            set
            {
                _isSelectable = value;
                OnPropertyChanged("IsSelectable");
            }
        }

        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                _header = value;
                OnPropertyChanged("Header");
            }
        }
        public ImageSource ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                _imageSource = value;
                OnPropertyChanged("ImageSource");
            }
        }
        public T Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                OnPropertyChanged("Data");
            }
        }

        public string Info
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
                OnPropertyChanged("Info");
            }
        }

        public double SThickness
        {
            get
            {
                return _sThickness;
            }
            // Raises no notification of its own; listeners see the change through the ImageSource
            // notification that CreateImage triggers.
            set
            {
                _sThickness = value;
                CreateImage(DYMO.CALROREX.Runtime.Utils.PointsToDip(_sThickness));
            }
        }

        public Line StrokeShapeLine
        {
            get
            {
                return _strokeShapeLine;
            }
            set
            {
                _strokeShapeLine = value;
                OnPropertyChanged("StrokeShapeLine");
            }
        }

        public DoubleCollection StrokePenDashArray
        {
            get
            {
                return _strokePenDashArray;
            }
            // CreateLine reads StrokePenLineCap at this moment, so set the cap before the dash
            // array. Changing the cap later leaves StrokeShapeLine as it was. Listeners get the
            // StrokeShapeLine notification before the one for StrokePenDashArray.
            set
            {
                _strokePenDashArray = value;
                CreateLine();
                OnPropertyChanged("StrokePenDashArray");
            }
        }

        public PenLineCap StrokePenLineCap
        {
            get
            {
                return _strokePenLineCap;
            }
            set
            {
                _strokePenLineCap = value;
                OnPropertyChanged("StrokePenLineCap");
            }
        }

        /// <summary>
        /// Each call builds a new Line that has only its dash array and dash cap set, then assigns
        /// it through the property so that a notification is raised.
        /// </summary>
        void CreateLine()
        {
            Line line = new Line();
            line.StrokeDashArray = StrokePenDashArray;
            line.StrokeDashCap = StrokePenLineCap;

            StrokeShapeLine = line;            
        }

        /// <summary>
        /// The pen width is dblThickness passed through PointsToDip; SThickness has already passed
        /// its own value through PointsToDip before calling here.
        /// </summary>
        void CreateImage(double dblThickness)
        {
            System.Windows.Controls.Image img = new System.Windows.Controls.Image();          

            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, DYMO.CALROREX.Runtime.Utils.PointsToDip(dblThickness));

            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            // The line runs from (0,0) to (50,0) along the top edge of the image area, so half of
            // the stroke width lies above it.
            drawingContext.DrawLine(pen, new System.Windows.Point(0, 0), new System.Windows.Point(50, 0));
            // A DrawingContext from RenderOpen must be closed before the visual is rendered,
            // because the drawing is committed only on Close.
            drawingContext.Close();

            // A 50 by 10 pixel target in Pbgra32 format; the new bitmap replaces ImageSource and
            // raises its notification.
            System.Windows.Media.Imaging.RenderTargetBitmap bmp = new System.Windows.Media.Imaging.RenderTargetBitmap(50, 10, 0, 0, System.Windows.Media.PixelFormats.Pbgra32);
            bmp.Render(drawingVisual);

            this.ImageSource = bmp;
        }

        public override string ToString()
        {
            // Returns an empty string instead of null when no Info text is set.
            if (Info != null)
                return Info.ToString();
            return "";
        }


    }
}
