/*
 * Describes a label consumable: its identity (label ID, SKU, display name), layout and paper data,
 * type, colors, width, size and default orientation, and brushes for drawing it on screen.
 * IDZConsumable adds material, color set, cassette and tape widths, four alternate SKUs and a
 * label image with a settable origin.
 */
using System.Windows;
using System.Windows.Media;

using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    public interface IConsumable
    {
        /// <summary>
        /// LabelID is the only settable member of IConsumable; every other member is read-only.
        /// </summary>
        string LabelID { get; set;}

        string SKU { get; }

        string DisplayName { get; }

        ELabelLayoutType LabelLayoutType { get; }
        
        LabelInfo LabelInfo { get; }

        IPaperInfo InternalPaperInfo { get; }

        EConsumableType ConsumableType { get; }

        LabelColors Colors { get; }

        ELabelWidth LabelWidth { get; }

        double TapeWidth { get;}

        Size Dimensions { get; }

        string GetDisplaySize(MeasureUnits units);

        bool IsDieCut { get; }

        Brush HighlightBrush { get; }

        Brush WarningLineBrush { get; }

        PaperOrientation DefaultOrientation { get; }
    }

    
	public interface IDZConsumable : IConsumable
	{
		ELabelMaterial LabelMaterial { get; }
		
		ELabelColors LabelColors { get; }

		double CassetteWidth { get; }

		string AltSKU0 { get; }

		string AltSKU1 { get; }

		string AltSKU2 { get; }

		string AltSKU3 { get; }
        double TapeWidthPixels { get; }
        ImageSource LabelImageSource { get; }
        Point LabelImageOrigin { get; set; }
    }

    
}
