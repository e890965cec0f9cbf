using System.Threading;

namespace DYMO.Common
{
	/// <summary>
	/// Overriden ScopeLocale to force US-lang
	/// </summary>
	public class ScopeUSLocale : ScopeLocale
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public ScopeUSLocale () : base("en-US")
		{
			// Forces '.' as the decimal separator even if the en-US culture returned for this
			// thread has a different one.
			if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator != ".")
				Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
		}//ScopyUSLocale
	}//ScopeUSLocale
}//namespace DYMO
