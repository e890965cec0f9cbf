using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// The toolbox on the formatting canvas: text, barcode and shape items that are dragged onto
    /// the label (ToolBoxDragHandler makes the label object of each).
    /// </summary>
    public partial class ToolBox : UserControl
    {
        public ToolBox()
        {
            InitializeComponent();
            DefaultBarcodeType = "";
        }

        /// <summary>The barcode type a barcode dragged from the toolbox gets.</summary>
        public string DefaultBarcodeType { get; set; }
    }
}
