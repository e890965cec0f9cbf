using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.HelperClasses.ArrangeStrategies;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// The canvas holding the object edit frames of the label being edited. Moves and resizes
    /// raised by its frames are handed to a GuidelineManager for snapping and guide lines.
    /// </summary>
    public class EditObjectFrameList : Canvas
    {
        public const double ActiveInnerBDValue = 1;
        public const double DeactiveInnerBDValue = 0;

        private readonly GuidelineManager _guidelineManager;

        public EditObjectFrameList()
        {
            WarningLineBrush = Brushes.Red;
            HighlightBrush = SystemColors.HighlightBrush;
            ArrangeStrategy = new StandardArrangeStrategy();
            _guidelineManager = new GuidelineManager(this);
            AddHandler(ObjectEditFrameBase.OnObjectManipulateEvent,
                new RoutedEventHandler((s, e) => _guidelineManager.HandleObjectMove((ObjectManipulateEventArgs)e)));
        }

        public DYMO.CALROREX.Runtime.Label CurrentLabel { get; set; }

        public Rect CurrentlabelBounds { get; set; }

        public Brush WarningLineBrush { get; set; }

        public Brush HighlightBrush { get; set; }

        public IArrangeStrategy ArrangeStrategy { get; set; }

        public List<IObjectEditFrame<LabelObject>> ObjectEditFramList
        {
            get { return Children.OfType<IObjectEditFrame<LabelObject>>().ToList(); }
        }

        public void ClearGuidelines()
        {
            _guidelineManager.ClearGuidelines();
        }
    }
}
