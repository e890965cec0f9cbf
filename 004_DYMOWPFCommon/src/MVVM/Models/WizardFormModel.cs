using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.MVVM.Models
{
	/// <summary>
	/// The pages of a WizardForm, in order.
	/// </summary>
	public class WizardFormModel
	{
		/// <summary>
		/// The wizard window a page is shown in, set on every page by SetParentWindowOnPages.
		/// </summary>
		public static readonly DependencyProperty ParentWindowProperty =
			DependencyProperty.RegisterAttached("ParentWindow", typeof(Window), typeof(WizardFormModel));

		private readonly List<Page> _pages;

		public WizardFormModel(IEnumerable<Page> pages)
		{
			_pages = new List<Page>(pages);
		}

		public IList<Page> Pages
		{
			get { return _pages; }
		}

		public int NumberOfPages
		{
			get { return _pages.Count; }
		}

		public static Window GetParentWindow(DependencyObject page)
		{
			return (Window)page.GetValue(ParentWindowProperty);
		}

		public void SetParentWindowOnPages(Window window)
		{
			foreach (Page page in _pages)
				page.SetValue(ParentWindowProperty, window);
		}
	}
}
