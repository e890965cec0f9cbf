using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DYMO.Common;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// The label editing surface: the frames of the current label's objects in editobjectFramlist,
    /// and EditorCanvas above them for in-place editors and selection areas.
    /// </summary>
    public partial class LabelEditFrame : UserControl
    {
        public static readonly Resolution DEFAULT_PRINTER_RESOLUTION = new Resolution(300, 300);

        public LabelEditFrame()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The label being edited; its frames and the arrange strategy share it through the frame
        /// list.
        /// </summary>
        public DYMO.CALROREX.Runtime.Label CurrentLabel
        {
            get { return editobjectFramlist.CurrentLabel; }
            set { editobjectFramlist.CurrentLabel = value; }
        }

        public bool IsDieCut { get; set; }

        public bool UseDynamicItemMargins { get; set; }

        public double CurrentPrinterLeader { get; set; }

        public double CurrentPrinterTrailer { get; set; }

        /// <summary>
        /// Foreground and background of the current label stock; new objects and the selection
        /// areas take their colors from it.
        /// </summary>
        public LabelColors LabelColors { get; set; }

        /// <summary>
        /// After a zoom change the layout is brought up to date first, so the current or selected
        /// frame is scrolled into view at its new place.
        /// </summary>
        public void BringSelectedObjectIntoView(FrameworkElement zoomTarget)
        {
            FrameworkElement frame = editobjectFramlist.ObjectEditFramList.FirstOrDefault(o => o.IsCurrent || o.IsSelected) as FrameworkElement;
            if (frame == null)
                return;
            zoomTarget.UpdateLayout();
            frame.BringIntoView();
        }
    }
}
