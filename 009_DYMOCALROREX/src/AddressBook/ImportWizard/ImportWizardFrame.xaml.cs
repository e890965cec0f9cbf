/*
 * Steps through a fixed list of pages that share the _properties dictionary. ShowPage pushes the
 * dictionary into the page before activating it. Next first validates the page, then pulls the
 * page's values back into the dictionary and serializes them. After that it either shows the
 * following page or, on the last page, closes the dialog. Back shows the previous page without
 * storing the current page's values, so input entered there is not kept. A page's validation event
 * enables Next only while that page is on screen.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.CALROREX.AddressBook.ImportWizard
{
    /// <summary>
    /// Raised by a page when its input turns valid or invalid. The frame uses it to enable or
    /// disable Next.
    /// </summary>
    public delegate void PageValidatedHandler(bool isValid);

    /// <summary>
    /// What the frame shows about a page.
    /// </summary>
    public class WizardPageInfo
    {
        public WizardPageInfo(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }

    /// <summary>
    /// A page of the import wizard. Pages hand their results on through one property dictionary:
    /// GetPageProperties when left forward, SetPageProperties when entered.
    /// </summary>
    public interface IWizardPage
    {
        event PageValidatedHandler PageValidatedEvent;
        UserControl UserConrrol { get; }
        void ActivatePage();
        int HelpTopicID { get; }
        WizardPageInfo PageInfo { get; }
        void GetPageProperties(Dictionary<string, object> properties);
        void SetPageProperties(Dictionary<string, object> properties);
        bool ValidateProperties();
        void SerializeProperties();
    }

    /// <summary>
    /// A page whose input is checked before the wizard leaves it.
    /// </summary>
    public interface IWizardPageValidation
    {
        bool ValidateProperties();
    }

    /// <summary>
    /// The address book import wizard: file type, file and table, field mapping. On Import the
    /// collected properties hold "DataTable", "MappingFields", "ExcludeHeader" and "FileAsSort".
    /// </summary>
    public partial class ImportWizardFrame : CalrorexDialog
    {
        private readonly List<IWizardPage> _pages = new List<IWizardPage>();
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        /// <summary>
        /// The index in _pages of the page on screen. It stays -1 until the first ShowPage call.
        /// </summary>
        private int _current = -1;

        public ImportWizardFrame()
        {
            InitializeComponent();
            Title = Properties.Resources.AddressBookTitleImport;
            HelpButton.Content = ImportWizardFrameLoc.HelpButton_Content;
            BackButton.Content = ImportWizardFrameLoc.BackButton_Content;
            CancelButton.Content = ImportWizardFrameLoc.CancelButton_Content;
            AddPage(new ImportWizardSelectSourcePage(new WizardPageInfo(ImportWizardFrameLoc.SelectSourcePage_Title), FlowDirection));
            AddPage(new ImportWizardSelectFilePage(new WizardPageInfo(ImportWizardFrameLoc.SelectFilePage_Title), FlowDirection));
            AddPage(new ImportWizardMapPage(new WizardPageInfo(ImportWizardFrameLoc.MapPage_Title), FlowDirection));
            // The pages must be added before this call, since ShowPage indexes into _pages.
            ShowPage(0);
        }

        public Dictionary<string, object> WizardProperties
        {
            get { return _properties; }
        }

        private void AddPage(IWizardPage page)
        {
            // Events from a page that is not on screen are ignored. For example, while page 1 is
            // shown, a signal from page 2 does not touch Next.
            page.PageValidatedEvent += isValid => { if (_pages.IndexOf(page) == _current) NextButton.IsEnabled = isValid; };
            _pages.Add(page);
        }

        private void ShowPage(int index)
        {
            _current = index;
            IWizardPage page = _pages[index];
            // Runs before ActivatePage, so the page already holds the values of earlier pages when
            // it is activated.
            page.SetPageProperties(_properties);
            PageTitle.Text = page.PageInfo.Title;
            PageHost.Content = page.UserConrrol;
            BackButton.IsEnabled = index > 0;
            // With three pages, only index 2 shows the Import label.
            NextButton.Content = index == _pages.Count - 1 ? Properties.Resources.AddressBookImportWizardImportButton
                                                          : Properties.Resources.AddressBookImportWizardNextButton;
            page.ActivatePage();
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            IWizardPage page = _pages[_current];
            var validation = page as IWizardPageValidation;
            // Pages that do not implement IWizardPageValidation move on unchecked. The
            // ValidateProperties of IWizardPage is not called here.
            if (validation != null && !validation.ValidateProperties())
                return;
            // Stored before moving on, so the next page's SetPageProperties sees these values.
            page.GetPageProperties(_properties);
            page.SerializeProperties();
            if (_current == _pages.Count - 1)
                DialogResult = true;
            else
                ShowPage(_current + 1);
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // The values of the page being left are not stored here.
            if (_current > 0)
                ShowPage(_current - 1);
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            // Shows the help topic of the page currently on screen.
            CalrorexHelp.Show(_pages[_current].HelpTopicID);
        }
    }
}
