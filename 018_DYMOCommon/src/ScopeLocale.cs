using System;
using System.Globalization;
using System.Threading;

namespace DYMO.Common
{
	/// <summary>
	/// Specialized Dispose, which shold be used in "using" statement. Never call explicitly Dispose, or let GC do it.
	/// </summary>
	public class ScopeLocale: IDisposable
	{
		/// <summary>
		/// ScopeLocale init. Do not call Dispose.
		/// </summary>
		/// <param name="locale">new locale</param>
		public ScopeLocale (string locale) 
		{
			// Saves the caller's culture so that Dispose can restore it. This must happen before
			// the switch below.
			CultureInfo = CultureInfo.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(locale);
		}//ScopeLocale

		#region Properties

		/// <value>
		/// CultureInfo Value.
		/// </value>
		protected CultureInfo CultureInfo { get; set; }
		#endregion
		
		#region IDisposable implementations

		/// <summary>
		/// Restores old culture
		/// </summary>
		public void Dispose()
		{																
			// Dispose only restores the culture on the current thread, so it has to run on the
			// same thread that built the scope.
			Thread.CurrentThread.CurrentCulture = CultureInfo;
		}//IDisposable
		#endregion
	}//ScopeLocale
}//namespace DYMO.Common
