/*
 * Selects automatic rectangular Data Matrix symbol sizing, with data length capped at 47.
 */
using DYMO.LabelAPI.Barcode.DataMatrix;

namespace DYMO.LabelAPI.Barcode
{
	internal class DataMatrixRectangleBarcode : BaseDataMatrixBarcode
	{
		public override int MaxLength => 47;

		protected override DmtxSymbolSize SymbolSize => DmtxSymbolSize.DmtxSymbolRectAuto;
	}
}
