/*
 * Wizard window that shows one page at a time in a Frame and moves between pages by changing the
 * view model's ActiveBreadCrumb. FactoryCreate sets a WizardFormViewModel as DataContext and binds
 * CurrentPageNumber to ActiveBreadCrumb and CurrentPage to ActivePage. Back and Next therefore
 * only change the breadcrumb, and the bindings bring in the new page and relabel the Next button.
 * The commands cast DataContext to WizardFormViewModel, so the form needs the DataContext that
 * FactoryCreate sets.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DYMO.WPFCommon.Localization;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.Models;
using DYMO.WPFCommon.MVVM.ViewModels;
using System.Windows.Navigation;

namespace DYMO.WPFCommon.Forms
{
	/// <summary>
	/// Interaction logic for WizardForm.xaml
	/// </summary>
	public partial class WizardForm
	{
		public static readonly DependencyProperty NumberOfPagesProperty =
			DependencyProperty.Register("NumberOfPages", typeof(int), typeof(WizardForm));

		/// <summary>
		/// Page numbers start at 1: Back is enabled above 1, and Next completes the wizard at
		/// NumberOfPages.
		/// </summary>
		public static readonly DependencyProperty CurrentPageNumberProperty =
			DependencyProperty.Register("CurrentPageNumber", typeof(int), typeof(WizardForm),
			new PropertyMetadata(OnPageNumberChanged));

		public static readonly DependencyProperty CurrentPageProperty =
			DependencyProperty.Register("CurrentPage", typeof(Page), typeof(WizardForm),
			new PropertyMetadata(OnPageChanged));
		/// <summary>
		/// Binds two-way by default, so the binding set in FactoryCreate also carries changes made
		/// on the form back to the view model.
		/// </summary>
		public static readonly DependencyProperty FinalPageButtonTextProperty =
			DependencyProperty.Register("FinalPageButtonText", typeof(string), typeof(WizardForm),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public WizardForm()
		{
			InitializeComponent();
			// Re-queried by the command manager, which is when the pages' NextCanExecute is read.
			btnBack.Command = new DelegateCommand(() => ((WizardFormViewModel)DataContext).ActiveBreadCrumb--, () => CurrentPageNumber > 1);
			btnNext.Command = new DelegateCommand(GoForward, () => !(CurrentPage.DataContext is IWizardViewModel page) || page.NextCanExecute);
		}
			
		static void OnPageNumberChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			WizardForm form = (WizardForm)sender;
			// Compares against NumberOfPages at the time of the change. With 3 pages, page 3 shows
			// FinalPageButtonText and pages 1 and 2 show Next.
			form.btnNext.Content = (int)e.NewValue == form.NumberOfPages ? form.FinalPageButtonText : "Next";
		}

		/// <summary>
		/// The page's view model may keep the wizard where it is; on the last page the wizard is
		/// completed and closes once the completion succeeds.
		/// </summary>
		private void GoForward()
		{
			if (CurrentPage.DataContext is IWizardViewModel page && page.CancelGoForward())
				return;
			if (CurrentPageNumber < NumberOfPages)
				((WizardFormViewModel)DataContext).ActiveBreadCrumb++;
			else if (!(CurrentPage.DataContext is IWizardCompletion completion) || completion.Complete())
				Close();
		}

		static void OnPageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			Frame frame = ((WizardForm)sender)._framePageHolder;
			// Setting Content navigates the frame to the page instance as a new navigation.
			frame.Content = e.NewValue;
		}

		public int NumberOfPages
		{
			get { return (int)GetValue(NumberOfPagesProperty); }
			set { SetValue(NumberOfPagesProperty, value); }
		}

		public int CurrentPageNumber
		{
			get { return (int)GetValue(WizardForm.CurrentPageNumberProperty); }
			set { SetValue(WizardForm.CurrentPageNumberProperty, value); }
		}
		
		public Page CurrentPage
		{
			get { return (Page)GetValue(WizardForm.CurrentPageProperty); }
			set { SetValue(WizardForm.CurrentPageProperty, value); }
		}

		public string FinalPageButtonText
		{
			get { return GetValue(FinalPageButtonTextProperty) as string; }
			set { SetValue(FinalPageButtonTextProperty, value) ; }
		}

		public static WizardForm FactoryCreate(LocText title, WizardFormModel model)
		{
			var form = new WizardForm();
			form.DataContext = new WizardFormViewModel(model);
			model.SetParentWindowOnPages(form);


			title.SetBinding(form, Window.TitleProperty);
			form.SetBinding(WizardForm.FinalPageButtonTextProperty, "FinalPageButtonText");
			// NumberOfPages and the FinalPageButtonText binding are set before CurrentPageNumber
			// is bound, so the first OnPageNumberChanged already sees the right count and label.
			form.NumberOfPages = model.NumberOfPages;
			Binding currentPageNumberBinding = new Binding();
			currentPageNumberBinding.Path = new PropertyPath("ActiveBreadCrumb");
			form.SetBinding(WizardForm.CurrentPageNumberProperty, currentPageNumberBinding);
			Binding currentPageBinding = new Binding();
			currentPageBinding.Path = new PropertyPath("ActivePage");
			form.SetBinding(WizardForm.CurrentPageProperty, currentPageBinding);
			return form;
		}

		/// <summary>
		/// Cancels the frame's own Back and Forward journal navigation. The shown page can then
		/// change only through CurrentPage and stays in step with ActiveBreadCrumb.
		/// </summary>
		private void _framePageHolder_Navigating(object sender, NavigatingCancelEventArgs e)
		{
			if (e.NavigationMode == NavigationMode.Back || e.NavigationMode == NavigationMode.Forward)
			{
				e.Cancel = true;
			}
		}
	}
}
