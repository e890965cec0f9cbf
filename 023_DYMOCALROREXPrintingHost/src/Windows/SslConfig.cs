/*
 * Holds native HTTP Server API configuration structures in unmanaged memory and reads back an
 * existing SSL binding. Each config allocates in its constructor and frees in Dispose, so it is
 * used in a using block around the native call; ConfigPtr is invalid after disposal.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace DYMO.CALROREX.Printing.Host
{
	/// <summary>
	/// SSL certificate binding of an endpoint, copied out of the native query buffer.
	/// </summary>
	class SslSet
	{
		internal SslSet()
		{
		}

		/// <summary>
		/// The hash bytes are copied into a managed array so the SslSet stays valid after the
		/// native query buffer is freed.
		/// </summary>
		internal SslSet(HttpServer.HTTP_SERVICE_CONFIG_SSL_SET set)
		{
			Hash = new byte[set.ParamDesc.SslHashLength];
			Marshal.Copy(set.ParamDesc.pSslHash, Hash, 0, Hash.Length);
			AppId = set.ParamDesc.AppId;
			StoreName = set.ParamDesc.pSslCertStoreName;
		}

		/// <summary>Certificate hash (thumbprint bytes); null when no binding exists.</summary>
		internal byte[] Hash { get; private set; }
		internal Guid AppId { get; private set; }
		internal string StoreName { get; private set; }
	}

	/// <summary>
	/// HTTP_SERVICE_CONFIG_SSL_SET in unmanaged memory, for HttpServer.SetSslConfig/DeleteSslConfig.
	/// </summary>
	sealed class SslConfig : IDisposable
	{
		IntPtr _ipPort, _hash;

		/// <summary>
		/// A null hash gives a key-only structure with zero hash length, which is enough for
		/// deletes.
		/// </summary>
		internal SslConfig(IPEndPoint endpoint, byte[] hash, Guid appId)
		{
			var set = new HttpServer.HTTP_SERVICE_CONFIG_SSL_SET();
			set.KeyDesc.pIpPort = _ipPort = Win32.MakeSockAddr(endpoint);
			if (hash != null)
			{
				set.ParamDesc.pSslHash = _hash = Win32.MakeHash(hash);
				set.ParamDesc.SslHashLength = hash.Length;
			}
			set.ParamDesc.AppId = appId;
			// "MY" is the personal store where the exchange certificate is added.
			set.ParamDesc.pSslCertStoreName = "MY";

			ConfigSize = (uint)Marshal.SizeOf(typeof(HttpServer.HTTP_SERVICE_CONFIG_SSL_SET));
			ConfigPtr = Marshal.AllocHGlobal((int)ConfigSize);
			// fDeleteOld is false because the block is freshly allocated and holds nothing to
			// free.
			Marshal.StructureToPtr(set, ConfigPtr, false);
		}

		internal IntPtr ConfigPtr { get; private set; }
		internal uint ConfigSize { get; private set; }

		public void Dispose()
		{
			// DestroyStructure frees the marshalled store-name string before the block itself is
			// freed.
			Marshal.DestroyStructure(ConfigPtr, typeof(HttpServer.HTTP_SERVICE_CONFIG_SSL_SET));
			Marshal.FreeHGlobal(ConfigPtr);
			Marshal.FreeHGlobal(_ipPort);
			// _hash stays zero when no hash was given, so there is nothing to free.
			if (_hash != IntPtr.Zero)
				Marshal.FreeHGlobal(_hash);
		}
	}

	/// <summary>
	/// HTTP_SERVICE_CONFIG_URLACL_SET in unmanaged memory, for HttpServer.SetUrlAclConfig/DeleteUrlAclConfig.
	/// </summary>
	sealed class UrlAclConfig : IDisposable
	{
		internal UrlAclConfig(string urlPrefix, string securityDescriptor)
		{
			var set = new HttpServer.HTTP_SERVICE_CONFIG_URLACL_SET();
			set.KeyDesc.pUrlPrefix = urlPrefix;
			set.ParamDesc.pStringSecurityDescriptor = securityDescriptor;

			ConfigSize = (uint)Marshal.SizeOf(typeof(HttpServer.HTTP_SERVICE_CONFIG_URLACL_SET));
			ConfigPtr = Marshal.AllocHGlobal((int)ConfigSize);
			Marshal.StructureToPtr(set, ConfigPtr, false);
		}

		internal IntPtr ConfigPtr { get; private set; }
		internal uint ConfigSize { get; private set; }

		public void Dispose()
		{
			// This frees the marshalled URL prefix and security-descriptor strings held in the
			// block.
			Marshal.DestroyStructure(ConfigPtr, typeof(HttpServer.HTTP_SERVICE_CONFIG_URLACL_SET));
			Marshal.FreeHGlobal(ConfigPtr);
		}
	}
}
