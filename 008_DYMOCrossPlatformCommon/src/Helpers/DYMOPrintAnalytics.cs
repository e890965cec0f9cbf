namespace DYMO.CrossPlatform.Common.Helpers
{
	/// <summary>
	/// What a print job held, handed to ISendAnalytics when the user agreed to data collection.
	/// </summary>
	public class DYMOPrintAnalytics
	{
		public string UniqueUserID { get; set; }
		public bool SendData { get; set; }
		public int NumberOfLabelsPrinted { get; set; }
		public string PaperName { get; set; }
		public string PrinterDriverName { get; set; }
		public EPrintAction PrintAction { get; set; }
		public int NumberTextObjects { get; set; }
		public int NumberAddressObjects { get; set; }
		public int NumberBarcodeObjects { get; set; }
		public int NumberQRCodeObjects { get; set; }
		public int NumberCounterObjects { get; set; }
		public int NumberDateTimeObjects { get; set; }
		public int NumberImageObjects { get; set; }
		public int NumberLineObjects { get; set; }
		public int NumberShapeObjects { get; set; }
	}
}
