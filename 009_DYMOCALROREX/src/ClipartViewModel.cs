/*
 * Builds the clipart catalog for the UI. It fills a ClipartManager from a user file if that loads,
 * else from the built-in resource. Categories always come from the built-in resource, and each
 * clip is paired with its category view model. The Categories and Arts collections stay in step
 * with the manager through Add and Delete, and a change to Culture renames every category.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using DYMO.CALROREX.Runtime;
using DYMO.ArtPortfolio.ViewModels;
using System.IO;
using System.Windows.Resources;

namespace DYMO.CALROREX
{
	public class ClipartViewModel : DependencyObject
	{
		private readonly ClipartManager _clipartManager;

		/// <summary>
		/// Read-only dependency properties are set through their private keys, so only this class
		/// can replace the collections; bindings still see the change.
		/// </summary>
		private static readonly DependencyPropertyKey CategoriesPropertyKey = DependencyProperty.RegisterReadOnly(
			"Categories", typeof(ObservableCollection<ClipartCategoryViewModel>), typeof(ClipartViewModel),
			new PropertyMetadata(null));

		public static readonly DependencyProperty CategoriesProperty = CategoriesPropertyKey.DependencyProperty;

		public ObservableCollection<ClipartCategoryViewModel> Categories
		{
			get { return (ObservableCollection<ClipartCategoryViewModel>)GetValue(CategoriesProperty); }
			private set { SetValue(CategoriesPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey ArtsPropertyKey = DependencyProperty.RegisterReadOnly(
			"Arts", typeof(ObservableCollection<ClipartInfoViewModel>), typeof(ClipartCategoryViewModel),
			new PropertyMetadata(null));

		public static readonly DependencyProperty ArtsProperty = ArtsPropertyKey.DependencyProperty;

		public ObservableCollection<ClipartInfoViewModel> Arts
		{
			get { return (ObservableCollection<ClipartInfoViewModel>)GetValue(ArtsProperty); }
			private set { SetValue(ArtsPropertyKey, value); }
		}

		/// <summary>
		/// Each change of this value runs CutureChanged, which asks every category to refresh its
		/// display name.
		/// </summary>
		private static readonly DependencyProperty CultureProperty = DependencyProperty.Register(
			"Culture", typeof(string), typeof(ClipartViewModel), new PropertyMetadata(null, CutureChanged));

		private static void CutureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Categories is assigned in the constructor, so it is already filled when a Culture
			// value is set after construction.
			var vm = d as ClipartViewModel;
			foreach (var category in vm.Categories)
			{
				category.UpdateName();
			}
		}

		public string Culture
		{
			get { return (string)GetValue(CultureProperty); }
			set { SetValue(CultureProperty, value); }
		}

		public ClipartManager ClipartManager
		{
			get { return _clipartManager; }
		}

		public ClipartViewModel(string userDefinedClipartFilePath)
		{
			_clipartManager = new ClipartManager();

			//load user defined clipart
			var usrDefFound = false;
			// A missing user file is not an error; a file that fails to load is traced, and the
			// built-in catalog is used instead.
			if (File.Exists(userDefinedClipartFilePath))
			{
				try
				{
					using (var s = new FileStream(userDefinedClipartFilePath, FileMode.Open, FileAccess.Read))
					{
						_clipartManager.Load(s);
					}
					usrDefFound = true;
				}
				catch (Exception ex)
				{
					Trace.TraceError("Unable to load customized clipart file, use builtin: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
				}
			}

			// The built-in resource is opened in every case, because category definitions are read
			// only from it, even when the clips came from the user file.
			StreamResourceInfo strRes = App.GetResourceStream("Resources/ClipArt/Clipart.xml");
			var clipartXmlStream = strRes.Stream;

			if (!usrDefFound)
			{
				//if user vm file was not loaded, then load builtin one
				_clipartManager.Load(clipartXmlStream);
			}
			// Rewinds the stream, which Load may have read to its end, so LoadCategories reads
			// from the start.
			clipartXmlStream.Position = 0;

			var categories = new ObservableCollection<ClipartCategoryViewModel>(
				ClipartManager.LoadCategories(clipartXmlStream).Select(c => new ClipartCategoryViewModel(c))
				);
			Categories = categories;

			var arts = new ObservableCollection<ClipartInfoViewModel>(
				_clipartManager.Select(ci => new ClipartInfoViewModel(ci, categories.First(c => c.Category.CategoryId == ci.CategotyId)))
				);
			Arts = arts;
		}

		public ClipartCategoryViewModel CategoryById(string categoryId)
		{
			// A null result is turned into an exception, so callers never get null back.
			var category = Categories.FirstOrDefault(c => c.Category.CategoryId == categoryId);
			if (category == null)
			{
				throw new InvalidOperationException(string.Format("Clipart does not have category with id '{0}'", categoryId));
			}
			return category;
		}

		public ClipartInfoViewModel Add(string fileName)
		{
			// New clips always go under the "UserDefined" category, which must exist among the
			// built-in categories or CategoryById throws.
			var clipartInfo = _clipartManager.Add("UserDefined", fileName);
			var clipartInfoVm = new ClipartInfoViewModel(clipartInfo, CategoryById("UserDefined"));
			// Inserted at index 0, so the newest user clip shows first.
			Arts.Insert(0, clipartInfoVm);
			return clipartInfoVm;
		}

		public void Delete(ClipartInfoViewModel art)
		{
			// The clip is removed from the manager first, then from the bound list.
			_clipartManager.Delete(art.ClipartInfo);
			Arts.Remove(art);
		}

		public void ExpandAll()
		{
			foreach (ClipartCategoryViewModel category in Categories)
			{
				category.IsExpended = true;
			}
		}

		public void HideAll()
		{
			foreach (ClipartCategoryViewModel category in Categories)
			{
				category.IsExpended = false;
			}
		}
	}
}
