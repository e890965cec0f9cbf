/*
 * A service contract that exposes a settable culture and decimal separator, plus a factory for
 * specific cultures by name.
 */
using System.Globalization;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Common
{
    public interface ILocaleService : IDYMOService
    {
        string CurrentDecimalSeparator { get; set; }

        CultureInfo CurrentCulture { get; set; }

        CultureInfo CreateSpecificCulture(string name);
    }
}
