/*
 * Abstracts finding the Assembly that a given System.Type belongs to, so each platform can supply
 * its own lookup.
 */
using System.Reflection;

namespace DYMO.CrossPlatform.Common.Helpers
{
	public interface IAssemblyHelper
	{
		Assembly AssemblyForType(System.Type t);
	}
}
