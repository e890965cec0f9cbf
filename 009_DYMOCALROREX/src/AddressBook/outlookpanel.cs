/*
 * Static helpers for the address book: one converts OutlookHelper's default contacts folder into
 * an OutlookFolder, and the other joins a contact's fields into text for AddressEntryBuilder to
 * format.
 */
using System.Windows.Controls;
using System.Windows;
using System.Text;

namespace DYMO.CALROREX.AddressBook
{
	public class OutlookPanel
	{
		public static void InitOutlookContactsFoldersList( OutlookHelper helper )
		{
		}

		public static OutlookFolder GetDefaultContactsFolder( OutlookHelper helper )
		{
			string folderName = string.Empty;
			string id = string.Empty;
			string storeId = string.Empty;
			// The helper returns name, store and id in that order, but OutlookFolder takes id
			// before store, with an empty last argument.
			if ( helper.GetDefaultContactsFolder( out folderName, out storeId, out id ) )
				return new OutlookFolder( folderName, id, storeId, string.Empty );

			return new OutlookFolder();
		}

		#region Helpers

		/// <summary>
		/// A blank name or company adds no line, but the address line is always appended, so an
		/// address-only contact yields one line before formatting.
		/// </summary>
		public static string ComposeAddressFromOutlookContact( string name, string company, string address )
		{
			StringBuilder sb = new StringBuilder();

			// Name can be blank
			if ( !string.IsNullOrEmpty( name ) )
				sb.AppendLine( name );

			// Company can be blank
			if ( !string.IsNullOrEmpty( company ) )
				sb.AppendLine( company );

			// Address cannot be blank
			sb.AppendLine( address );

			// Return formatted
			return AddressEntryBuilder.FormatAddressData( sb.ToString(), true );
		}
		#endregion
	}
}
