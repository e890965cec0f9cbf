/*
 * Exposes the current thread's culture and decimal separator through ILocaleService, so every read
 * and write affects only the calling thread's formatting.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System.Globalization;
using System.Threading;

namespace DYMO.CrossPlatform.Common.Services
{
    [DYMOServiceExportAttribute(typeof(ILocaleService))]
    public class LocaleService : ILocaleService
    {
		public string CurrentDecimalSeparator 
		{
			get { return Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
			// Setting throws InvalidOperationException if the current culture's number format is
			// read-only, as with the invariant culture.
			set {Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = value;}
		}

		public CultureInfo CurrentCulture 
		{
			get { return Thread.CurrentThread.CurrentCulture; }
			set {Thread.CurrentThread.CurrentCulture = value;}
		}

		public CultureInfo CreateSpecificCulture(string name)
		{
			return CultureInfo.CreateSpecificCulture(name);
		}
    }
}
