/*
 * Backs the wizard page where a data file and a table in it are chosen. Setting DataFileFullPath
 * clears old field mappings, reloads the list of tables, and reselects the earlier table when it
 * still exists, otherwise the first one. Each table or path change rebuilds the mediator's OLE
 * data source from the current path and table, carrying over mappings, header flag and file names,
 * and then validates it, asking the user about empty or oversized data. IsDataSourceConfigured
 * reports the outcome for the page to bind to.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using DYMO.Common;
using DYMO.CALROREX.LM500TS.Resources;
using Localization_Resources = DYMO.CALROREX.LM500TS.Resources.Localization_Resources;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.LM500TS.Models
{
    public class TSSelectDataFileModel : WizardPageBaseModel
    {
        #region Fields

        private string _dataFileFullPath;
        private ObservableCollection<string> _tables = new ObservableCollection<string>();
        private bool _goodDataSource;
        

        #endregion

        #region Constructor
        public TSSelectDataFileModel()
        {
            PropertyChangedEventManager.AddHandler(ModelMediator.Instance, Mediator_PropertyChanged, string.Empty);
            // Starting from the data source's stored file name runs the full setter, which loads
            // the tables and reselects the saved table.
            DataFileFullPath = ModelMediator.Instance.DymoDataSource.GetDataFileName();
        }

        void Mediator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ModelMediator.CURRENTLABEL)
            {
                OnPropertyChanged("CurrentLabel");
            }
        }

        #endregion

        #region Public Properties


        public new static int HelpPageID
        {
            get
            {
                return 1066;
            }
        }

        public TsLabel CurrentLabel
        {
            get{ return ModelMediator.Instance.CurrentLabel; }
        }
        

        public string TableName
        {
            get
            {
                return ModelMediator.Instance.DymoDataSource.TableName;
            }
            set
            {
                ModelMediator.Instance.DymoDataSource.TableName = value;
                OnPropertyChanged("TableName");
                // Every table change rebuilds and revalidates the data source, so the configured
                // flag follows the selection.
                UpdateDataSource();
            }
        }


   

        public ObservableCollection<string> Tables
        {
            get { return _tables; }
            set
            {
                _tables = value;
                OnPropertyChanged("Tables");
            }
        }


        public bool IsDataSourceConfigured
        {
            get
            {
                return _goodDataSource;
            }
            set
            {
                _goodDataSource = value;
                OnPropertyChanged("IsDataSourceConfigured");
                
            }
        }
        
        public string DataFileFullPath
        {
            get
            {
                return _dataFileFullPath;
            }
            set
            {
                // Mappings are cleared only when a path was already set, so the first assignment
                // from the constructor keeps the saved mappings.
                if (!string.IsNullOrEmpty(_dataFileFullPath))
                {
                    // reset this as the data source has changed
                    ModelMediator.Instance.DymoDataSource.DataMappings.Clear();
                }
                _dataFileFullPath = value;
                // The old table name is kept before TableName is blanked, which rebuilds the
                // source once with no table and leaves it unconfigured until a table is chosen
                // below.
                string previousTableName = TableName;
                TableName = "";
                UpdateDataSource();
                OnPropertyChanged("DataFileFullPath");

                // The path must not be null here. A blank or whitespace path gives an empty table
                // list; otherwise its folder is remembered in settings and the table names are
                // read from the new source.
                if (_dataFileFullPath.Trim().Length == 0)
                {
                    Tables = new ObservableCollection<string>();
                }
                else
                {
                    Settings.Default.TSWizardSelectFileFolder = Path.GetDirectoryName(_dataFileFullPath);
                    Tables = new ObservableCollection<string>(ModelMediator.Instance.DymoDataSource.TableNames());
                }

                // Example: switching from a file with tables A and B, with B selected, to one with
                // B and C keeps B; to one with only C selects C; to one with none leaves the name
                // empty.
                if (Tables.Contains(previousTableName))
                {
                    TableName = previousTableName;
                }
                else
                {
                    if (Tables.Count > 0)
                    {
                        // use the first table by default
                        TableName = Tables.First();
                    }
                    else
                    {
                        TableName = String.Empty;
                    }
                }
            }
        }

        private void UpdateDataSource()
        {
            DymoOleDataSource dataSource = ModelMediator.Instance.DymoDataSource;
            // A fresh source is built rather than the old one being changed, copying the name,
            // mappings and header flag, then both file-name settings below.
            var newDataSource = new DymoOleDataSource(dataSource.Name, DataFileFullPath, TableName, 
                dataSource.DataMappings, dataSource.IsFirstLineHeader, 600);
            newDataSource.LabelFileName = dataSource.LabelFileName;
            newDataSource.FileNameDataMapping = dataSource.FileNameDataMapping;
            ModelMediator.Instance.DymoDataSource = newDataSource;

            // verify that settings are valid
            if (!string.IsNullOrEmpty(DataFileFullPath) && !string.IsNullOrEmpty(TableName))
            {
                if (ModelMediator.Instance.DymoDataSource.IsEmpty)
                {
                    // The message box is owned by the active window, or has no owner if none is
                    // active.
                    MessageBox.Show(System.Windows.Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive), 
                        Localization_Resources.TSSelectDataFilePageLoc.EmptyDataFileMessage,
                        Localization_Resources.TSSelectDataFilePageLoc.EmptyDataFileTitle,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    IsDataSourceConfigured = false;
                    return;
                }

                if (ModelMediator.Instance.DymoDataSource.IsMaximumSupportedRecordExceeded)
                {
                        var max = ModelMediator.Instance.DymoDataSource.MaximumSupportedRecords.ToString();
                        var strMessage = string.Format(Localization_Resources.TSSelectDataFilePageLoc.MaximumDataFileWarningMessage, max);
                        var result = MessageBox.Show(System.Windows.Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive), strMessage,
                            Localization_Resources.TSSelectDataFilePageLoc.MaximumDataFileWarningMessageTitle,
                            MessageBoxButton.OKCancel, MessageBoxImage.Warning);

                        // OK on the maximum-records warning accepts the data anyway; Cancel leaves
                        // the source unconfigured.
                        if (result == MessageBoxResult.Cancel)
                        {
                            IsDataSourceConfigured = false;
                            return;
                        }
                }

                IsDataSourceConfigured = true;
                return;
            }

            IsDataSourceConfigured = false;
        }

        #endregion
    }
}
