using System;
using System.Globalization;
using System.Threading;

namespace DYMO.CrossPlatform.Common
{
	/// <summary>
	/// Sets the invariant culture on the current thread until disposed, then restores the previous one.
	/// </summary>
	public class ScopeInvariantLocale : IDisposable
	{
		private readonly CultureInfo _culture;

		public ScopeInvariantLocale()
		{
			_culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		}

		public void Dispose()
		{
			Thread.CurrentThread.CurrentCulture = _culture;
		}
	}
}
