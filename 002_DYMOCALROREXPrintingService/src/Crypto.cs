/*
 * Builds a two-level RSA certificate chain for serving HTTPS on the local machine: a self-signed
 * root CA and a server certificate for localhost that the root signs. GenerateRootCert must run
 * first, because GenerateExchangeCert takes its result, using the root's public key for the
 * authority key identifier and its private key for the signature. Both certificates get fixed
 * subject names and fixed serial numbers, and the hosting code also uses those serials to identify
 * them. CryptoGenResult carries each certificate with its key pair. The ToNetCertificate extension
 * methods turn a result into a .NET X509Certificate2, optionally with its private key.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using System;
using System.IO;
using DotNet = System.Security.Cryptography.X509Certificates;

namespace DYMO.CALROREX.Printing.Service
{
    /// <summary>
    /// Pairs a BouncyCastle certificate with the key pair it was issued for; the fields are
    /// readonly, so a result does not change after construction.
    /// </summary>
    internal class CryptoGenResult
    {
        public readonly X509Certificate Cert;
        public readonly AsymmetricCipherKeyPair Keys;

        internal CryptoGenResult(X509Certificate cert, AsymmetricCipherKeyPair keys)
        {
            Cert = cert;
            Keys = keys;
        }
    }

    internal static class Crypto
    {
        internal static string RootSubject { get { return "CN=DYMO Root CA (for localhost),O=DYMO,OU=Dev,C=USA,L=Atlanta,ST=GA"; } }
        internal static string ExchangeSubject { get { return "CN=localhost,O=DYMO,OU=Dev,C=USA,L=Atlanta,ST=GA"; } }

        /// <summary>
        /// Hex strings: the same text is parsed into rootSN and exchangeSN below and is passed
        /// unparsed to the framework by DymoWcfHost, so both forms name the same certificates.
        /// </summary>
        internal static string RootSerial { get { return "42BF4C984E4C476AA3C54538FA873A42"; } }
        internal static string ExchangeSerial { get { return "44020FB3A0D14F5EAC628BA4A52E72C3"; } }

        /// <summary>
        /// Parsed once from the subject strings; rootDN is the issuer of both certificates and the
        /// subject of the root.
        /// </summary>
        private static X509Name rootDN = new X509Name(RootSubject);
        private static X509Name exchangeDN = new X509Name(ExchangeSubject);

        /// <summary>
        /// Parsed with radix 16, so the numeric serials match the hex text of RootSerial and
        /// ExchangeSerial.
        /// </summary>
        private static BigInteger rootSN = new BigInteger(RootSerial, 16);
        private static BigInteger exchangeSN = new BigInteger(ExchangeSerial, 16);

        /// <summary>
        /// Returns an RSA key pair of the given bit length; both callers ask for 4096 bits.
        /// </summary>
        private static AsymmetricCipherKeyPair MakeKeyPair(SecureRandom random, int strength)
        {
            var kpg = new RsaKeyPairGenerator();
            kpg.Init(new KeyGenerationParameters(random, strength));
            return kpg.GenerateKeyPair();
        }

        private static BigInteger MakeSerial(SecureRandom random)
        {
            return BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.ValueOf(Int64.MaxValue), random);
        }

        /// <summary>
        /// Issuer and subject are the same DN, which makes the certificate self-signed, and it is
        /// signed with SHA-512/RSA using its own private key.
        /// </summary>
        internal static CryptoGenResult GenerateRootCert()
        {
            var random = new SecureRandom();
            var keys = MakeKeyPair(random, 4096);

            var certGen = new X509V3CertificateGenerator();
            certGen.SetIssuerDN(rootDN);
            certGen.SetSubjectDN(rootDN);
            // The validity window is fixed rather than computed from the current time, so every
            // generated root carries the same dates.
            certGen.SetNotBefore(new DateTime(2018, 1, 1, 0,0,0));
            certGen.SetNotAfter(new DateTime(2038, 1, 1, 0, 0, 0));
            certGen.SetSerialNumber(rootSN);
            certGen.SetPublicKey(keys.Public);

            // Critical BasicConstraints with path length 0: the root may sign end-entity
            // certificates such as the exchange certificate, but no further CA below it.
            certGen.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(0));
            // Critical KeyUsage limited to certificate signing.
            certGen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.KeyCertSign));
            certGen.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(KeyPurposeID.IdKPServerAuth));
            certGen.AddExtension(X509Extensions.SubjectKeyIdentifier, false, new Org.BouncyCastle.X509.Extension.SubjectKeyIdentifierStructure(keys.Public));
            // The authority key identifier points at the root itself: its own public key, its own
            // DN and its own serial number.
            certGen.AddExtension(X509Extensions.AuthorityKeyIdentifier, false, new AuthorityKeyIdentifier(Org.BouncyCastle.X509.SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keys.Public), new GeneralNames(new GeneralName(rootDN)), rootSN));

            return new CryptoGenResult(certGen.Generate(new Asn1SignatureFactory("SHA512WITHRSA", keys.Private, random)), keys);
        }

        /// <summary>
        /// Needs a result from GenerateRootCert; the issuer DN is taken from the static rootDN
        /// rather than from root.Cert, so the two must stay identical.
        /// </summary>
        internal static CryptoGenResult GenerateExchangeCert(CryptoGenResult root)
        {
            var random = new SecureRandom();
            var keys = MakeKeyPair(random, 4096);

            var certGen = new X509V3CertificateGenerator();
            certGen.SetIssuerDN(rootDN);
            certGen.SetSubjectDN(exchangeDN);
            certGen.SetNotBefore(new DateTime(2018, 1, 1, 0, 0, 0));
            certGen.SetNotAfter(new DateTime(2038, 1, 1, 0, 0, 0));
            certGen.SetSerialNumber(exchangeSN);
            certGen.SetPublicKey(keys.Public);

            // Identifies the issuing key from root.Keys.Public, so clients can link this
            // certificate to the root.
            certGen.AddExtension(X509Extensions.AuthorityKeyIdentifier, false, new Org.BouncyCastle.X509.Extension.AuthorityKeyIdentifierStructure(root.Keys.Public));
            certGen.AddExtension(X509Extensions.SubjectKeyIdentifier, false, new Org.BouncyCastle.X509.Extension.SubjectKeyIdentifierStructure(keys.Public));
            certGen.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(KeyPurposeID.IdKPServerAuth));

            // Subject alternative names for the DNS name localhost and the loopback IPv4 address,
            // so clients connecting by either one get a name match.
            var names = new DerSequence
            (
                new Asn1Encodable[] 
                { 
                    new GeneralName(GeneralName.DnsName, "localhost"), 
                    new GeneralName(GeneralName.IPAddress, "127.0.0.1"), 
                    new GeneralName(GeneralName.IPAddress, "127.0.0.1") 
                }
            );
            certGen.AddExtension(X509Extensions.SubjectAlternativeName, false, names);

            // Signed with the root's private key, but the returned key pair is the new server key,
            // which is the one the HTTPS listener needs.
            return new CryptoGenResult(certGen.Generate(new Asn1SignatureFactory("SHA512WITHRSA", root.Keys.Private, random)), keys);
        }

        /// <summary>
        /// Packs the certificate, and optionally its private key, into an in-memory PKCS#12 store
        /// under one alias. It serializes the store with a one-time password and loads the bytes
        /// into X509Certificate2 with the caller's storage flags.
        /// </summary>
        internal static DotNet.X509Certificate2 ToNetCertificate(this CryptoGenResult cert, bool addPrivateKey, DotNet.X509KeyStorageFlags flags, string friendlyName = null)
        {
            var pkcs12Store = new Pkcs12Store();
            var certificateEntry = new X509CertificateEntry(cert.Cert);
            // The subject DN string is the alias, which ties the key entry added below to this
            // certificate entry.
            var certificateAlias = cert.Cert.SubjectDN.ToString();
            pkcs12Store.SetCertificateEntry(certificateAlias, certificateEntry);
            if (addPrivateKey)
            {
                var keyEntry = new AsymmetricKeyEntry(cert.Keys.Private);
                // The chain passed with the key holds only this certificate.
                pkcs12Store.SetKeyEntry(certificateAlias, keyEntry, new[] { certificateEntry });
            }

            // dotnet X509Certificate2 constructor does not work well with a password-protected cert data source
            var tempPassword = Guid.NewGuid().ToString();
            using (var cerStream = new MemoryStream())
            {
                pkcs12Store.Save(cerStream, tempPassword.ToCharArray(), new SecureRandom());
                // The same random password that protected the serialized bytes unlocks them here
                // and is not kept after the call. When friendlyName is null or blank, the friendly
                // name falls back to the certificate's simple name, which is localhost for the
                // exchange certificate.
                var retCert = new DotNet.X509Certificate2(cerStream.ToArray(), tempPassword, flags);
                // FriendlyName cannot be set on Unix (Mono)
                if (Environment.OSVersion.Platform != PlatformID.Unix)
                    retCert.FriendlyName = (string.IsNullOrWhiteSpace(friendlyName)) ? retCert.GetNameInfo(DotNet.X509NameType.SimpleName, false) : friendlyName;
                return retCert;
            }
        }

        /// <summary>
        /// Loads the DER-encoded certificate directly. With addPrivateKey, the RSA key is attached
        /// and the result is reloaded through a PFX export, so the key is stored according to
        /// flags.
        /// </summary>
        internal static DotNet.X509Certificate2 ToNetCertificate2(this CryptoGenResult cert, bool addPrivateKey, DotNet.X509KeyStorageFlags flags, string friendlyName = null)
        {
            // the PrivateKey and FriendlyName setters throw on Unix (Mono): take the PKCS#12 path there
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                return cert.ToNetCertificate(addPrivateKey, flags, friendlyName);

            var retCert = new DotNet.X509Certificate2(cert.Cert.GetEncoded(), (string)null, flags);
            if (addPrivateKey)
            {
                // The cast relies on RsaKeyPairGenerator producing CRT private key parameters;
                // DotNetUtilities.ToRSA converts them into a .NET RSA object.
                retCert.PrivateKey = DotNetUtilities.ToRSA(cert.Keys.Private as Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters);

                // work around bug for exporting x509b cert with RSA key
                var tempPassword = Guid.NewGuid().ToString();
                // The export password is a fresh GUID used only for this round trip.
                retCert = new DotNet.X509Certificate2(retCert.Export(DotNet.X509ContentType.Pfx, tempPassword), tempPassword, flags);
            }

            // Same fallback as ToNetCertificate: a null or blank friendlyName becomes the
            // certificate's simple name.
            retCert.FriendlyName = (string.IsNullOrWhiteSpace(friendlyName)) ? retCert.GetNameInfo(DotNet.X509NameType.SimpleName, false) : friendlyName;
            return retCert;
        }
    }
}
