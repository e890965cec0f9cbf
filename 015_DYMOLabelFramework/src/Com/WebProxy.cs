using System;
using System.Runtime.InteropServices;
using DYMO.Common;

namespace DYMO.Label.Framework.Com
{
    /// <summary>
	/// Com implementation of <see cref="IWebProxy"/>.
	/// </summary>
	[Guid("36D1E783-4A74-42e7-9AD8-9E67B916F239")]
    [ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class WebProxy : IWebProxy
	{
		/// <summary>
		/// Constructs new WebProxy instance.
		/// </summary>
		public WebProxy() {}

		#region IWebProxy Members

		/// <summary>
		/// Gets or sets address for proxy.
		/// </summary>
		public string Address { get; set; }

		/// <summary>
		/// Does not use proxy server for local addresses.
		/// </summary>
		public bool BypassOnLocal { get; set; }

		/// <summary>
		/// URI list that does not use proxy.
		/// </summary>
		public IStringList BypassList { get; set; }

		/// <summary>
		/// Gets or sets username for proxy server.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets password for proxy server.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// The network domain where the proxy resides.
		/// </summary>
		public string Domain { get; set; }

		#endregion
	}
}
