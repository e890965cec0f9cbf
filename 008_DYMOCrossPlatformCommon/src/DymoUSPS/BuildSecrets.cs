/*
 * Holds the USPS client id and client secret as constants visible only inside this assembly.
 */
namespace DYMO.CrossPlatform.Common.DymoUSPS
{
	internal static class BuildSecrets
	{
		internal const string UspsClientId = "YOUR_USPS_CLIENT_ID";
		internal const string UspsClientSecret = "YOUR_USPS_CLIENT_SECRET";
	}
}
