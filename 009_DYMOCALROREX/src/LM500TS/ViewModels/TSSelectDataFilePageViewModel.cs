/*
 * Backs the wizard page where a data file is chosen. The page exposes the model's file path, table
 * name and table list, passes on the model's change notices for these and CurrentLabel, and
 * enables Next only once the model reports its data source configured. Browse opens a file picker
 * and stores the chosen path, showing a message for the file errors it recognises; ChooseLayout
 * opens the label layout dialog.
 */
using DYMO.CALROREX.LM500TS.Models;
using DYMO.CALROREX.LM500TS.Views;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Data.OleDb;
using System.IO;
using DYMO.CALROREX.LM500TS.Resources.Localization_Resources;
using DYMO.CALROREX.Properties;
using System.ComponentModel;
using DYMO.SmartPaste;
using System.Linq;

namespace DYMO.CALROREX.LM500TS.ViewModels
{

    public class TSSelectDataFilePageViewModel : TSWizardPageBaseViewModel
    {
        /// <summary>
        /// ErrorCode that Browse treats, together with IOException, as an expected file error
        /// instead of rethrowing.
        /// </summary>
        private const int FILE_LOCKED_ERROR_CODE = -2147467259;
        public TSSelectDataFilePageViewModel()
        {
            Model = new TSSelectDataFileModel();
            // Subscribed for the view model's lifetime so that model changes reach bindings made
            // through this view model.
            Model.PropertyChanged += Model_PropertyChanged;
        }

        /// <summary>
        /// Method exists to pass nested Model properties (through this VM) up to the VM that contains this one.
        /// So bindings to this Model's properties can be made through that parent VM.
        /// </summary>
        List<string> _lstPropertiesToPass = new List<string>{"DataFileFullPath", "TableName", "Tables", "CurrentLabel" };
        /// <summary>
        /// Names outside the list are not passed on. CurrentLabel has no setter here, so this is
        /// its only change notice.
        /// </summary>
        void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_lstPropertiesToPass.Contains(e.PropertyName))
            {
                OnPropertyChanged(e.PropertyName);
            }
        }

        public TsLabel CurrentLabel
        {
            get
            {
                return Model.CurrentLabel;
            }
        }

        public override bool NextCanExecute
        {
            get
            {
                // Next stays disabled until the model reports its data source configured.
                return Model.IsDataSourceConfigured;
            }
        }

        public TSSelectDataFileModel Model
        {
            get;
            set;
        }

        public string DataFileFullPath
        {
            get { return Model.DataFileFullPath; }
            set
            {
                Model.DataFileFullPath = value;
                OnPropertyChanged("DataFileFullPath");
            }
        }

        public string TableName
        {
            get { return Model.TableName; }
            set
            {
                Model.TableName = value;
                OnPropertyChanged("TableName");
            }
        }

        public ObservableCollection<string> Tables
        {
            get { return Model.Tables; }
            set
            {
                Model.Tables = value;
                OnPropertyChanged("Tables");
            }
        }

        private DelegateCommand _browse;
        public ICommand BrowseButtonCommand
        {
            get
            {
                if (_browse == null)
                    _browse = new DelegateCommand(Browse);
                return _browse;
            }
        }

        private void Browse()
        {
            try
            {
                string newFile = "";

                // The picker starts in the folder saved in settings; when it returns false the
                // path is left as it was.
                if (DataSourceUtilities.GetDataSourceFile(Settings.Default.TSWizardSelectFileFolder, out newFile) == true)
                {
                    DataFileFullPath = newFile;
                }
            }
            catch (Exception ex)
            {
                // The try also covers assigning the path, so errors raised while the model takes
                // the new file land here too. Only the locked-file OleDb code and I/O errors are
                // handled: the path is cleared and the message shown, and anything else
                // propagates.
                if (
                     ((ex is OleDbException) && ((ex as OleDbException).ErrorCode == FILE_LOCKED_ERROR_CODE)) ||
                        (ex is IOException)
                     )
                {
                    DataFileFullPath = string.Empty;
                    string errorMessage = ex.Message;
                    MessageBox.Show(errorMessage);
                }
                else
                {
                    throw ex;
                }
            }
        }

        private DelegateCommand _chooseLayout;
        public ICommand ChooseLayoutCommand
        {
            get
            {
                if (_chooseLayout == null)
                    _chooseLayout = new DelegateCommand(ChooseLayout);
                return _chooseLayout;
            }
        }

        private void ChooseLayout()
        {                                                             
            // Modal and centred on this page's window; its result is not read here.
            LabelLayoutDialog dialog = new LabelLayoutDialog();
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            dialog.Owner = ParentWindow;
            dialog.ShowDialog();
        }
    }
}
