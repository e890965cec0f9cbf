using System.ComponentModel;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// A piece of selected text content (a string, StyledText or data-mapping item) for copy and cut.
	/// </summary>
	public class SelectedTextInfo : INotifyPropertyChanged
	{
		private object _objContent;

		public event PropertyChangedEventHandler PropertyChanged;

		public object ObjContent
		{
			get { return _objContent; }
			set
			{
				_objContent = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ObjContent"));
			}
		}
	}
}
