/*
 * Wraps one IAddressMatch from the fixer library and exposes its address template, standardized
 * once at construction, as a read-only dependency property for binding.
 */
using AddressFixerLib;
using System.Windows;

namespace DYMO.AddressFixer
{
	public class AddressMatch : DependencyObject
	{
		/// <summary>
		/// Registered read-only: only the private setter can write through this key, while the
		/// public property serves reads and bindings.
		/// </summary>
		static private readonly DependencyPropertyKey AddressTemplatePropertyKey =
			DependencyProperty.RegisterReadOnly("AddressTemplate", typeof(string), typeof(AddressMatch), new PropertyMetadata());
		static public DependencyProperty AddressTemplateProperty = AddressTemplatePropertyKey.DependencyProperty;

		public string AddressTemplate
		{
			get { return (string)GetValue(AddressTemplateProperty); }
			private set { SetValue(AddressTemplatePropertyKey, value); }
		}

		private readonly IAddressMatch _match;
		public IAddressMatch Match
		{
			get { return _match; }
		}
		
		public AddressMatch(AddressFixer addressFixer, IAddressMatch match) 
		{ 
			this._match = match;
			// The template is fetched with true and standardized once; later fixer setting changes
			// do not update it.
			this.AddressTemplate = addressFixer.StandardizeAddress(match.GetAddressTemplate(true));
		}
	}
}
