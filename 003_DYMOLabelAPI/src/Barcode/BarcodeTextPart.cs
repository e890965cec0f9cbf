/*
 * Holds one piece of human-readable barcode text with its horizontal start and width.
 */
namespace DYMO.LabelAPI.Barcode 
{
	internal struct BarcodeTextPart
	{
		public BarcodeTextPart(string text, float x, float width)
		{
			Text = text;
			X = x;
			Width = width;
		}

		public string Text;
		public float X;
		public float Width;
	}
}
