using System.Linq;
using DYMO.AddressFixer;

namespace DymoAddinUI
{
    public partial class DymoAddinUI
    {
        /// <summary>
        /// Shows the address fixer over the entries; the fixed addresses replace the entries it
        /// returned (it takes at most ten).
        /// </summary>
        partial void FixAddresses(ref bool changed)
        {
            var fixer = new AddressFixer(AddressStandardization.UpperCase, false, null);
            var result = fixer.FixAddresses((System.Windows.Forms.Form)null, _addresses.ToList(),
                () => RaiseHelp(AddinUIHelpEventSource.IDH_ADDINUI_OPTIONS)).ToList();
            for (int i = 0; i < result.Count && i < _addresses.Count; i++)
            {
                changed |= result[i] != _addresses[i];
                _addresses[i] = result[i];
            }
        }
    }
}
