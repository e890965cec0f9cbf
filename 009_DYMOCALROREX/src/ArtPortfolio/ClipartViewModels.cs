using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.WPFCommon.MVVM;

namespace DYMO.ArtPortfolio.ViewModels
{
	/// <summary>
	/// A clip-art category as the lists show it: its name and whether its group is expanded.
	/// </summary>
	public class ClipartCategoryViewModel : BasePropertyNotify
	{
		private bool _isExpended = true;

		public ClipartCategoryViewModel(ClipartCategory category)
		{
			Category = category;
		}

		public ClipartCategory Category { get; private set; }

		public string Name
		{
			get { return Category.Name; }
		}

		public bool IsExpended
		{
			get { return _isExpended; }
			set
			{
				_isExpended = value;
				OnPropertyChanged("IsExpended");
			}
		}

		/// <summary>
		/// Asks the views to read the name again (after a culture change).
		/// </summary>
		public void UpdateName()
		{
			OnPropertyChanged("Name");
		}
	}

	/// <summary>
	/// One clip art in the lists, with its category and picture.
	/// </summary>
	public class ClipartInfoViewModel : BasePropertyNotify
	{
		private ImageSource _image;

		public ClipartInfoViewModel(ClipartInfo clipartInfo, ClipartCategoryViewModel category)
		{
			ClipartInfo = clipartInfo;
			Category = category;
		}

		public ClipartInfo ClipartInfo { get; private set; }

		public ClipartCategoryViewModel Category { get; private set; }

		public bool IsBuiltin
		{
			get { return ClipartInfo.IsBuiltin; }
		}

		public string FileName
		{
			get { return ClipartInfo.FileName; }
		}

		/// <summary>
		/// The picture of an image file the user added; builtin symbols have none.
		/// </summary>
		public ImageSource Image
		{
			get
			{
				if (_image == null && !string.IsNullOrEmpty(FileName))
				{
					var image = new BitmapImage();
					image.BeginInit();
					image.CacheOption = BitmapCacheOption.OnLoad;
					image.UriSource = new Uri(FileName, UriKind.Absolute);
					image.EndInit();
					_image = image;
				}
				return _image;
			}
		}
	}
}
