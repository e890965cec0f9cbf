/*
 * Plain data holder describing one printer by name, device name, model, URI and connection type;
 * every property is an unchecked settable string.
 */
using System;

namespace DYMO.LabelAPI.Interfaces
{
	public class SdkPrinter
	{
		public string PrinterName
		{
			get; set;
		}
		public string DeviceName
		{
			get; set;
		}
		public string ModelName
		{
			get; set;
		}
		public string Uri
		{
			get; set;
		}
		public string ConnectionType
		{
			get; set;
		}
	}
}
