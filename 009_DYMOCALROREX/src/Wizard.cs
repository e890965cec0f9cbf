/*
 * Base wizard that shows an ordered list of pages one at a time inside a modal WizardForm.
 * ShowModal creates the form and copies the owner's flow direction and zoom. It then wires the
 * form's buttons and window events and blocks in ShowDialog; once the form has loaded, page 0 is
 * activated. Back and Next deactivate the current page, activate its neighbour and refresh the
 * buttons, and Next on the last page closes the form with a true result. CanClose can veto
 * closing, and on close the current page is deactivated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Markup;
using System.Windows.Media;

namespace DYMO.CALROREX
{
    public class Wizard : IWizard
    {
        /// <summary>
        /// Setting Pages replaces the list's contents in place, keeping the same list instance.
        /// </summary>
        protected IEnumerable<IWizardPage> Pages
        {
            get
            {
                return _pages;
            }

            set
            {
                _pages.Clear();
                _pages.AddRange(value);
            }
        }

        protected int CurrentPageIndex
        {
            get
            {
                return _currentPageIndex;
            }
        }

        private readonly List<IWizardPage> _pages;
        private WizardForm _wizardForm;
        /// <summary>
        /// Stays at -1 until the form loads and page 0 is activated; the index guards below treat
        /// -1 as no current page.
        /// </summary>
        private int _currentPageIndex = -1;
        /// <summary>
        /// Zoom factor taken from the owner's ScaleTransform; stays 1.0 when there is no usable
        /// owner or no scale transform.
        /// </summary>
        private double _interfaceZoom = 1.0;

        public Wizard()
        {
            _pages = new List<IWizardPage>();
        }

        public IWizardForm WizardForm
        {
            get
            {
                return _wizardForm;
            }

        }

        public double InterfaceZoom
        {
            get
            {
                return _interfaceZoom;
            }
        }

        /// <summary>
        /// Owner settings apply only when the owner's content is a FrameworkElement. The form
        /// content then takes the owner content's layout transform, so an owner shown at 1.25 scale
        /// makes the wizard 1.25 too, and InterfaceZoom reads 1.25. Returns the dialog result,
        /// which is true when Next finishes the last page.
        /// </summary>
        public virtual bool? ShowModal(Window owner, string title)
        {
            _wizardForm = new WizardForm();

            _wizardForm.Title = title;

            if (owner != null && owner.Content is FrameworkElement)
            {
                _wizardForm.Owner = owner;
                _wizardForm.FlowDirection = owner.FlowDirection;

                FrameworkElement formContent = _wizardForm.Content as FrameworkElement;

                if (formContent != null)
                {
                    formContent.LayoutTransform = (owner.Content as FrameworkElement).LayoutTransform;

                    ScaleTransform transform = formContent.LayoutTransform as ScaleTransform;

                    if (transform != null)
                    {
                        _interfaceZoom = transform.ScaleX;
                    }
                }
            }

            InitForm();

            return _wizardForm.ShowDialog();
        }

        /// <summary>
        /// Handlers are attached before the subclass hook runs, while the form has not yet been
        /// shown.
        /// </summary>
        private void InitForm()
        {
            InitEventHandlers();

            WizardFormInitialized();
        }

        private void InitEventHandlers()
        {
            if (_wizardForm.BackButton != null)
            {
                _wizardForm.BackButton.Click += new RoutedEventHandler(BackButton_Click);
            }

            if (_wizardForm.NextButton != null)
            {
                _wizardForm.NextButton.Click += new RoutedEventHandler(NextButton_Click);
            }

            if (_wizardForm.CancelButton != null)
            {
                _wizardForm.CancelButton.Click += new RoutedEventHandler(CancelButton_Click);
            }

            _wizardForm.Help += new EventHandler(HelpButton_Click);
            _wizardForm.Closing += new CancelEventHandler(WizardForm_Closing);
            _wizardForm.Closed += new EventHandler(WizardForm_Closed);
            _wizardForm.Loaded += new RoutedEventHandler(WizardForm_OnLoaded);
            _wizardForm.Initialized += new EventHandler(WizardForm_Initialized);
        }

        private void WizardForm_Initialized(object sender, EventArgs e)
        {
            WizardFormInitialized();
        }

        private void WizardForm_OnLoaded(object sender, RoutedEventArgs e)
        {
            WizardFormLoaded();
        }

        private void WizardForm_Closed(object sender, EventArgs e)
        {
            WizardFormClosed();
        }

        private void WizardForm_Closing(object sender, CancelEventArgs e)
        {
            // A false from CanClose keeps the form open.
            e.Cancel = !CanClose();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            Back();
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            Next();
        }

        private bool IsFirstPage()
        {
            return _currentPageIndex == 0;
        }

        private bool IsLastPage()
        {
            return _currentPageIndex == _pages.Count - 1;
        }

        /// <summary>
        /// Back is disabled on the first page; Next reads Close on the last page, where pressing it
        /// finishes the wizard.
        /// </summary>
        protected virtual void UpdateButtons()
        {
            if (_wizardForm.BackButton != null)
            {
                _wizardForm.BackButton.IsEnabled = !IsFirstPage();
            }

            if (_wizardForm.NextButton != null)
            {
                _wizardForm.NextButton.Content = IsLastPage() ? Strings.Close : Strings.Next;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void HelpButton_Click(object sender, EventArgs e)
        {
            Help();
        }

        /// <summary>
        /// Guards the index, so the first activation, made from -1, deactivates nothing.
        /// </summary>
        protected void DeactivateCurrentPage()
        {
            if (_currentPageIndex >= 0 && _currentPageIndex < _pages.Count)
                _pages[_currentPageIndex].Deactivate();
        }

        /// <summary>
        /// Assumes the index is in range. Flow direction is copied before the page goes into the
        /// frame, and Activate runs only after the page element is in place.
        /// </summary>
        protected void ActivateCurrentPage()
        {
            FrameworkElement element = _pages[_currentPageIndex].PageElement;

            element.FlowDirection = _wizardForm.FlowDirection;

            _wizardForm.ClientFrame.Content = element;

            _pages[_currentPageIndex].Activate();
        }

        protected virtual void ActivatePage(int pageIndex)
        {
            DeactivateCurrentPage();

            _currentPageIndex = pageIndex;

            ActivateCurrentPage();
        }

        /// <summary>
        /// Does not check the index itself; it relies on the Back button being disabled on the
        /// first page.
        /// </summary>
        public virtual void Back()
        {
            ActivatePage(_currentPageIndex - 1);

            UpdateButtons();
        }

        public virtual void Next()
        {
            if (IsLastPage())
            {
                _wizardForm.DialogResult = true;
                _wizardForm.Close();
            }
            else
            {
                ActivatePage(_currentPageIndex + 1);

                UpdateButtons();
            }
        }

        public virtual void Cancel()
        {
            _wizardForm.Close();
        }

        public virtual void Help()
        {
        }

        /// <summary>
        /// The page showing at close gets its Deactivate call here, since closing does not pass
        /// through ActivatePage.
        /// </summary>
        public virtual void WizardFormClosed()
        {
            if (_currentPageIndex >= 0 && _currentPageIndex < _pages.Count)
                _pages[_currentPageIndex].Deactivate();
        }

        public virtual bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Needs at least one page; activates the first page once the form has loaded.
        /// </summary>
        public virtual void WizardFormLoaded()
        {
            ActivatePage(0);

            UpdateButtons();
        }

        public virtual void WizardFormInitialized()
        {
        }
    }
}
