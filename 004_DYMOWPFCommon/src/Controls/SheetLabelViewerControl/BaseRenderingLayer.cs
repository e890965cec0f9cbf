/*
 * Abstract base for a sticker drawing layer. It holds a name, a visibility flag that raises
 * VisibiltyChanged only when the value actually changes, and the StickerInfo it draws from. Render
 * calls the subclass's RenderDetails only while the layer is visible. RenderToBrush records that
 * output into a DrawingVisual wrapped in a VisualBrush. Theme brushes are loaded lazily into
 * static fields shared by every layer. Equality is by Name against any IRenderingLayer.
 */
#define ENABLE_LOGGING

using System;
using System.Windows;
using System.Windows.Media;
using DYMO.WPFCommon.Controls.SheetLabelViewerControl;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    public abstract class BaseRenderingLayer
    {
        public string Name { get; set; }

        public event EventHandler<EventArgs> VisibiltyChanged;

        private bool _isVisible;

        public bool IsVisible
        {
            get => _isVisible;

            set
            {
                // Assigning the same value again does nothing, so listeners such as
                // RenderingLayerManager only hear about real changes.
                if (value != _isVisible)
                {
                    _isVisible = value;
                    OnVisiblityChanged();
                }
            }
        }

        protected void OnVisiblityChanged()
        {
            VisibiltyChanged?.Invoke(this, EventArgs.Empty);
        }

        protected abstract void RenderDetails(DrawingContext dc);

        private StickerInfo _stickerInfo;

        protected static SolidColorBrush _greyedOutBrush;
        protected static SolidColorBrush _contentToBackgroundBrush;
        protected static SolidColorBrush _contentNormalBrush;
        protected static SolidColorBrush _highlightBrush;

        public StickerInfo StickerInfo
        {
            get => _stickerInfo;

            set
            {
                _stickerInfo = value; 
                // Each non-null assignment subscribes this layer's StickerInfo_IsOnSheetChanged to
                // that object's StickerInfoChanged event.
                if (_stickerInfo != null)
                {
                    _stickerInfo.StickerInfoChanged += StickerInfo_IsOnSheetChanged;
                }
            }
        }

        protected SolidColorBrush GreyedOutBrush
        {
            get
            {
                // The field is static, so the first layer to read this property loads Brushes.xaml
                // and all layers share the result. The other theme brushes below follow the same
                // pattern, each reading its own key from a freshly loaded dictionary.
                if (_greyedOutBrush == null)
                {
                    var uriSource = new Uri("pack://application:,,,/DYMO.WPFCommon;component/Themes/Base/Brushes.xaml");
                    _greyedOutBrush = new ResourceDictionary { Source = uriSource }["ContentToGreyedOutBrush"] as SolidColorBrush;
                }

                return _greyedOutBrush;
            }
        }

        protected SolidColorBrush ContentToBackgroundBrush
        {
            get
            {
                if (_contentToBackgroundBrush == null)
                {
                    var uriSource = new Uri("pack://application:,,,/DYMO.WPFCommon;component/Themes/Base/Brushes.xaml");
                    _contentToBackgroundBrush = new ResourceDictionary { Source = uriSource }["ContentToBackgroundBrush"] as SolidColorBrush;
                }

                return _contentToBackgroundBrush;

            }
        }

        protected SolidColorBrush ContentNormalBrush
        {
            get
            {
                if (_contentNormalBrush == null)
                {
                    var uriSource = new Uri("pack://application:,,,/DYMO.WPFCommon;component/Themes/Base/Brushes.xaml");
                    _contentNormalBrush = new ResourceDictionary { Source = uriSource }["ContentNormalBrush"] as SolidColorBrush;
                }

                return _contentNormalBrush;
            }
        }

        protected SolidColorBrush HighlightBrush
        {
            get
            {
                if (_highlightBrush == null)
                {
                    var uriSource = new Uri("pack://application:,,,/DYMO.WPFCommon;component/Themes/Base/Brushes.xaml");
                    _highlightBrush = new ResourceDictionary { Source = uriSource }["ActiveItemBrush"] as SolidColorBrush;
                }

                return _highlightBrush;
            }
        }

        protected ImageSource _transparentImage;

        protected ImageSource TransparentImage
        {
            get
            {
                // Unlike the brushes, this image is cached per instance.
                if (_transparentImage == null)
                {
                    _transparentImage = ImageSourceHelper.FromResource("DYMO.WPFCommon", "Resources/Images/SheetStickerImage.png");                     
                }
                return _transparentImage;
            }
        }

        protected abstract void StickerInfo_IsOnSheetChanged(object sender, EventArgs e);

        public virtual void Render(DrawingContext dc)
        {
            // Invisible layers draw nothing, which is how PrepareToPrint limits output to one
            // layer.
            if(IsVisible)
                RenderDetails(dc);

        }

        public VisualBrush RenderToBrush(DrawingVisual dv)
        {
            DrawingContext dc = null;
            try
            {
                // RenderOpen starts a fresh recording on the visual. The finally block closes the
                // context so the drawing is committed to the visual that the returned brush shows.
                dc = dv.RenderOpen();
                Render(dc);
                return new VisualBrush(dv);
            }
            finally
            {
                dc.Close();
            }

        }

        protected void CloneHelper(BaseRenderingLayer other)
        {
            // Used by subclass Clone methods to copy shared state. Setting IsVisible may raise the
            // target's VisibiltyChanged, and setting StickerInfo subscribes the target to the same
            // StickerInfo.
            other.Name = Name;
            other.IsVisible = IsVisible;
            other.StickerInfo = this.StickerInfo;
        }

        public override bool Equals(Object obj)
        {
            IRenderingLayer rl = obj as IRenderingLayer;
            // Any IRenderingLayer with the same Name counts as equal, whatever its concrete type.
            if (rl != null && Name.Equals(rl.Name))
                return true;

            return false;
        }
        public override int GetHashCode()
        {
            return (base.GetHashCode());
        }
    }
}
