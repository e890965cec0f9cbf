/*
 * Holds one address book contact's index, category, name, file-as text and address as public
 * fields, all set once by the constructor.
 */
using System.Web.Services;
using System.Xml.Serialization;
using DYMO.Common;

namespace DYMO.CALROREX.AddressBook
{
	#region AddressBookAgent
	public class ContactData
	{
		public int _index;
		public string _category;
		public string _name;
		public string _fileAs;
		public string _address;
		public ContactData(int index, string name, string fileAs, string address, string category)
		{
			_index = index;
			_category = category;
			_name = name;
			_fileAs = fileAs;
			_address = address;
		}
	}
	#endregion
}
