/*
 * Declares COM-visible result and range enums plus two dual COM interfaces imported from an
 * unmanaged address component. IFixedAddress exposes the candidate matches found for an address,
 * each fetched by index as an IAddressMatch. An IAddressMatch describes a primary and a secondary
 * number range and can rebuild an address from chosen values. Strings cross the boundary as BSTRs,
 * and each member's DispId fixes its late-bound dispatch number, so renumbering a member breaks
 * callers that bind by id.
 */
namespace AddressFixerLib
{
    using System.Runtime.InteropServices;

    #region Public Enums

    [ComVisible(true)]
    public enum AddressRangeTypeEnum
    {
        AddressRange_Odd = 0,
        AddressRange_Even = 1,
        AddressRange_Both = 2
    }

    /// <summary>
    /// Codes are grouped by tens rather than numbered in sequence, and FixError reuses them by
    /// value, so a number changed here must change there too.
    /// </summary>
    [ComVisible(true)]
    public enum FixResultEnum
    {
        FixResult_ConnectionError = 1,
        FixResult_DownloadingError = 2,
        FixResult_UnexpectedServerResult = 3,
        FixResult_InvalidAddress = 10,
        FixResult_InvalidState = 12,
        FixResult_InvalidZip = 11,
        FixResult_InvalidCity = 13,
        FixResult_AddressNotFound = 21,
        FixResult_MultipleMatches = 22,
        FixResult_StreetAddressDoesNotMatch = 25,
        FixResult_ExactMatch = 31,
        FixResult_DefaultMatch = 32
    }
    #endregion

	#region AddressMatch

    [ComImport]
    [Guid("11B95E5F-03A1-4A10-B39F-73ED5EEDDFE5")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAddressMatch
	{    
		[DispId(1)]	bool HasPrimary { get; }
		[DispId(2)]	AddressRangeTypeEnum PrimaryType { get; }
		[DispId(3)]	string PrimaryLow  { [return: MarshalAs(UnmanagedType.BStr)] get; }
		[DispId(4)]	string PrimaryHigh  { [return: MarshalAs(UnmanagedType.BStr)] get; }
		[DispId(5)]	bool HasSecondary { get; }
		[DispId(6)]	AddressRangeTypeEnum SecondaryType { get; }
        [DispId(7)]
        string SecondaryLow { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(8)]
        string SecondaryHigh { [return: MarshalAs(UnmanagedType.BStr)] get; }
		[DispId(9)][return: MarshalAs(UnmanagedType.BStr)]	string GetAddressTemplate([In]bool IncludeNonAddress);
		/// <summary>
		/// Takes a primary and a secondary value; the multiple-matches page fills exactly one of
		/// them and passes an empty string for the other.
		/// </summary>
		[DispId(10)][return: MarshalAs(UnmanagedType.BStr)]
            string ComposeAddressForRechecking([In,MarshalAs(UnmanagedType.BStr)]  string Primary, [In,  MarshalAs(UnmanagedType.BStr)] string Secondary);
	}
	#endregion

	#region FixedAddress

    [ComImport]
	[Guid("9FCA22BE-6655-477C-8EC1-8DC472C38C96")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IFixedAddress
	{
		[DispId(3)]	bool IsAddressMatchesValid { get; }
		[DispId(5)]	uint AddressMatchCount { get; }
		[DispId(6)][return: MarshalAs(UnmanagedType.Interface)]	IAddressMatch GetAddressMatch([In]  uint index);
		[DispId(8)][return: MarshalAs(UnmanagedType.BStr)]		string GetExactAddress();
	}
    #endregion
}
