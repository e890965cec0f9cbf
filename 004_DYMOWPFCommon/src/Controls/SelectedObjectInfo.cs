using System.ComponentModel;
using System.Windows;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// A selected label object with its bounds and data mapping, for copy, cut and the selection control.
	/// </summary>
	public class SelectedObjectInfo : INotifyPropertyChanged
	{
		private LabelObject _objType;
		private Rect _objBound;
		private DataMapping _objDataMapping;

		public event PropertyChangedEventHandler PropertyChanged;

		public LabelObject ObjType
		{
			get { return _objType; }
			set { _objType = value; OnPropertyChanged("ObjType"); }
		}

		public Rect ObjBound
		{
			get { return _objBound; }
			set { _objBound = value; OnPropertyChanged("ObjBound"); }
		}

		public DataMapping ObjDataMapping
		{
			get { return _objDataMapping; }
			set { _objDataMapping = value; OnPropertyChanged("ObjDataMapping"); }
		}

		private void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
