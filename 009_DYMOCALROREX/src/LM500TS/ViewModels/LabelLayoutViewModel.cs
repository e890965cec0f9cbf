/*
 * Backs a label-choosing dialog with three tabs (gallery, recent, standard), each with its own
 * selected label. Every selection setter runs UpdateSelectedLabels, which keeps only the field for
 * the active tab, so at most one of the three stays non-null and CurrentLabel reports it. OK,
 * double-click and Enter all end in OK, which stores the label in the model's recent list and sets
 * DialogResult to true. Cancel sets it to false. Commands are built on first read and cached.
 */
using System;
using System.Windows.Input;
using DYMO.CALROREX.LM500TS.Models;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
    public class LabelLayoutViewModel : BaseViewModel
    {
        /// <summary>
        /// UpdateSelectedLabels writes these fields directly, bypassing the setters that call it.
        /// </summary>
        private TsLabel _selectedGalleryLabel = null;
        private TsLabel _selectedRecentLabel = null;
        private TsLabel _selectedStandardLabel = null;

        /// <summary>
        /// 0 is gallery, 1 is recent and 2 is standard. UpdateSelectedLabels treats any value other
        /// than 0 or 1 as standard.
        /// </summary>
        private int _selectedTabPage = 0;

        private LabelLayoutModel _model = new LabelLayoutModel();

        /// <summary>
        /// Null while the dialog is open, false after Cancel and true after OK.
        /// </summary>
        protected bool? _dialogResult = null;

        private DelegateCommand _cancelCommand = null;
        private DelegateCommand _okCommand = null;
        private DelegateCommand _labelDoubleClickedCommand = null;
        private DelegateCommand _enterPressedCommand = null;

        public TsLabel SelectedGalleryLabel
        {
            get { return _selectedGalleryLabel; }
            set
            {
                _selectedGalleryLabel = value;
                base.OnPropertyChanged("SelectedGalleryLabel");
                // Runs after the notification and can null the value just stored when
                // SelectedTabPage points at a different tab.
                UpdateSelectedLabels();
            }
        }
        public TsLabel SelectedRecentLabel
        {
            get { return _selectedRecentLabel; }
            set
            {
                _selectedRecentLabel = value;
                base.OnPropertyChanged("SelectedRecentLabel");
                UpdateSelectedLabels();
            }
        }
        public TsLabel SelectedStandardLabel
        {
            get { return _selectedStandardLabel; }
            set
            {
                _selectedStandardLabel = value;
                base.OnPropertyChanged("SelectedStandardLabel");
                UpdateSelectedLabels();
            }
        }
        /// <summary>
        /// Takes the first non-null selection in gallery, recent, standard order, the same rule as
        /// CurrentLabel.
        /// </summary>
        public TsLabel SelectedLabel
        {
            get
            {
                TsLabel returnValue = null;
                if (SelectedGalleryLabel != null)
                    returnValue = SelectedGalleryLabel;
                else if (SelectedRecentLabel != null)
                    returnValue = SelectedRecentLabel;
                else if (SelectedStandardLabel != null)
                    returnValue = SelectedStandardLabel;

                return returnValue;
            }
        }
        public int SelectedTabPage
        {
            get { return _selectedTabPage; }
            set
            {
                _selectedTabPage = value;
                // Switching tabs clears nothing. The old tab's selection is dropped only when the
                // next selection setter runs.
                this.OnPropertyChanged("SelectedTabPage");
            }
        }
        public TsLabel CurrentLabel
        {
            get
            {
                TsLabel returnValue = null;
                if (SelectedGalleryLabel != null)
                    returnValue = SelectedGalleryLabel;
                else if (SelectedRecentLabel != null)
                    returnValue = SelectedRecentLabel;
                else if (SelectedStandardLabel != null)
                    returnValue = SelectedStandardLabel;

                return returnValue;
            }
        }
        public LabelLayoutModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                base.OnPropertyChanged("Model");
            }
        }
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                base.OnPropertyChanged("DialogResult");
            }
        }
        public string HelpFile
        {
            get
            {
                return CalrorexHelp.HelpFile;
            }
        }
        public int HelpTopicID
        {
            get
            {
                return 1066;
            }
        }

        public LabelLayoutViewModel()
        { 
            // Needs GalleryLabels to have at least one entry. With the default tab 0, this first
            // gallery label stays selected.
            this.SelectedGalleryLabel = Model.GalleryLabels[0];
        }

        /// <summary>
        /// Example: on tab 1, setting SelectedRecentLabel keeps it and nulls the gallery and
        /// standard fields. All three are then notified so each list shows the cleared state.
        /// </summary>
        private void UpdateSelectedLabels()
        {
            if (SelectedTabPage == 0)
            {
                _selectedRecentLabel = null;
                _selectedStandardLabel = null;
            }
            else if (SelectedTabPage == 1)
            {
                _selectedGalleryLabel = null;
                _selectedStandardLabel = null;
            }
            else
            {
                _selectedRecentLabel = null;
                _selectedGalleryLabel = null;
            }
            base.OnPropertyChanged("SelectedGalleryLabel");
            base.OnPropertyChanged("SelectedRecentLabel");
            base.OnPropertyChanged("SelectedStandardLabel");
        }

        #region Commands
        #region CancelCommand
        public ICommand CancelButtonCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    // Its can-execute always returns true, so Cancel is never disabled.
                    _cancelCommand = new DelegateCommand(new Action(this.Cancel), new Func<bool>(this.CancelCanExecute));

                }
                return _cancelCommand;
            }
        }

        public bool CancelCanExecute()
        {
            return true;
        }

        private void Cancel()
        {
            this.DialogResult = false;
        }
        #endregion

        #region OKCommand
        public ICommand OKButtonCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new DelegateCommand(new Action(this.OK), new Func<bool>(this.OkCanExecute));

                }
                return _okCommand;
            }
        }

        public bool OkCanExecute()
        {
            // Sets the OK button's state and also guards the double-click and Enter paths, whose
            // commands are built without a can-execute.
            return (CurrentLabel != null);
        }

        private void OK()
        {
            // The label goes to the model's recent list before DialogResult changes.
            _model.SaveToRecent(CurrentLabel);
            this.DialogResult = true;
        }
        #endregion

        #region Label DoubleClickCommand 
        public ICommand LabelDoubleClickedCommand
        {
            get
            {
                if (_labelDoubleClickedCommand == null)
                {
                    _labelDoubleClickedCommand = new DelegateCommand(new Action(this.LabelDoubleClicked));

                }
                return _labelDoubleClickedCommand;
            }
        }

        private void LabelDoubleClicked()
        {
            if (OkCanExecute())
            {
                OK();
            }
        }
        #endregion

        #region EnterPressedCommand 
        public ICommand EnterPressedCommand
        {
            get
            {
                if (_enterPressedCommand == null)
                {
                    _enterPressedCommand = new DelegateCommand(new Action(this.enterPressed));

                }
                return _enterPressedCommand;
            }
        }

        /// <summary>
        /// Unlike LabelDoubleClicked, this needs a selection that belongs to the active tab. A tab
        /// value outside 0 to 2 leaves selectedLabel null, so nothing happens.
        /// </summary>
        private void enterPressed()
        {
            TsLabel selectedLabel = null;
            switch (SelectedTabPage)
            {
                case 0: selectedLabel = SelectedGalleryLabel; break;
                case 1: selectedLabel = SelectedRecentLabel; break;
                case 2: selectedLabel = SelectedStandardLabel; break;
            }
            if(selectedLabel != null && OkCanExecute())
            {
                OK();
            }
        }
        #endregion
        #endregion
    }
}
