using System.Management;

namespace DYMO.Common.PrinterSupport
{
	/**
	 * <summary>
	 * A reference to printers that are installed on the system
	 * </summary>
	 */
	public class InstalledPrinter
	{
		/// <remark>
		/// Creates a new installed printer object.
		/// </remark>
		public InstalledPrinter(string name, string drivername)
		{
			this.Name = name;
			this.DriverName = drivername;
		}

		/*
		 *<value> The name of the printer device </value>*/
		public string Name
		{
			get;
			set;
		}
		/*
		 *<value> The name of the printer driver </value>*/
			 
		public string DriverName
		{
			set;
			get;
		}
	}
}
