/*
 * Exception for barcode failures; the BarcodeError constructor uses the error's enum name as its
 * message.
 */
using System;

namespace DYMO.LabelAPI.Barcode
{
	public class DYMOBarcodeException : Exception
	{
		public DYMOBarcodeException() { }
		public DYMOBarcodeException(string message) : base(message) { }
		public DYMOBarcodeException(BarcodeError error) : base(error.ToString()) { }
	}
}
