using System.IO;
using System.Security.Principal;

namespace DYMO.CALROREX.Printing.Host
{
	static class Utils
	{
		internal static bool IsAdmin
		{
			get { return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }
		}

		/// <summary>
		/// A resource embedded in this program, named by its project path (e.g. @"Resources\UAC.png").
		/// </summary>
		internal static Stream ExtractEmbeddedResource(string path)
		{
			return typeof(Utils).Assembly.GetManifestResourceStream(typeof(Utils).Namespace + "." + path.Replace('\\', '.'));
		}
	}
}
