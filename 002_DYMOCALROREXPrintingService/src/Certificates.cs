/*
 * Loads certificates from embedded resources: a root certificate, an exchange certificate, and the
 * exchange certificate with its private key from a password-protected PKCS#12 file. Each getter
 * builds a new X509Certificate2 on every access.
 */
using System.Security.Cryptography.X509Certificates;

namespace DYMO.CALROREX.Printing.Service
{
    static class Certificates
    {
        #region Properties

        internal static X509Certificate2 Root
        {
            get { return new X509Certificate2(Utils.ExtractEmbeddedResource(@"Resources\dymo_root.cer")); }
        }

        internal static X509Certificate2 Exchange
        {
            get { return new X509Certificate2(Utils.ExtractEmbeddedResource(@"Resources\dymo_exchange.cer")); }
        }

        internal static X509Certificate2 ExchangePersist
        {
            get
            {
                // The private key goes to the machine key store, stays exportable, and remains
                // persisted after disposal.
                return new X509Certificate2(Utils.ExtractEmbeddedResource(@"Resources\dymo_exchange.pfx"), "<PFX_PASSWORD>",
                    X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
            }
        }

        #endregion Properties
    }
}
