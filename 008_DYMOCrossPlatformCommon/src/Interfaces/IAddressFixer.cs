/*
 * Corrects addresses asynchronously, either one string at a time or a params array that yields an
 * enumerable of results.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IAddressFixer
	{
		Task<string> CorrectAddress( string address );
		Task<IEnumerable<string>> CorrectAddresses( params string[] addresses );
	}
}
