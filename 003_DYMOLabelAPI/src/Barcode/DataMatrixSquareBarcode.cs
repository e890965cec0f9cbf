/*
 * Selects automatic square Data Matrix symbol sizing, with data length capped at 1556.
 */
using DYMO.LabelAPI.Barcode.DataMatrix;

namespace DYMO.LabelAPI.Barcode
{
	internal class DataMatrixSquareBarcode : BaseDataMatrixBarcode
	{
		public override int MaxLength => 1556;

		protected override DmtxSymbolSize SymbolSize => DmtxSymbolSize.DmtxSymbolSquareAuto;
	}
}
