/*
 * A WPF UserControl that holds a field name, its text data and a font family name in plain backing
 * fields; setters store values as given, with no checks or change notification.
 */
using System.Windows.Controls;
using System.Windows;

namespace DYMO.WPFCommon.DataSourceClasses
{
	public class StaticElementHost : UserControl
	{
		#region local members

		private string _fieldname;
		private string _content;
		private string _fontFamilyName;

		#endregion

		#region constructor

		/// <summary>
		/// FieldName and Data start as empty strings, but FontFamilyName stays null until it is
		/// set.
		/// </summary>
		public StaticElementHost()
			: base()
		{
            _fieldname = string.Empty;
            _content = string.Empty;
		}

		#endregion		

		#region public properties
		
        public string FieldName
        {
            get { return _fieldname; }
            set { _fieldname = value; }
        }
		
        /// <summary>
        /// Data reads and writes the _content field.
        /// </summary>
        public string Data
        {
            get { return _content; }
            set { _content = value; }
        }

		public string FontFamilyName
		{
			get { return _fontFamilyName; }
			set { _fontFamilyName = value; }
		}

		#endregion
	}

}
