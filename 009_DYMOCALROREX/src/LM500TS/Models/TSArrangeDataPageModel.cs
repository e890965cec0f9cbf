/*
 * Backs a wizard page where imported source data is arranged: it caches the data table read from
 * the mediator's data source and exposes font lists, header-line options and field mappings that
 * all read and write that shared data source. A weak property-change subscription on the mediator
 * reloads the table and re-raises the header notices when the data source is replaced, and
 * re-raises the label notice when the current label changes. The font size and name lists are
 * static and filled by the first instance, so every later page shares them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.LM500TS.Models
{
    public class TSArrangeDataPageModel : WizardPageBaseModel
    {
        #region Fields

        private DataTable _dataTable;
        private static List<string> _fontSizes;
        public static string DATATABLE = "DataTable";
        public static string CANDATAHAVEHEADERLINE = "CanDataHaveHeaderLine";
        public static string CURRENTLABEL = ModelMediator.CURRENTLABEL;
        private static List<FontNameItem> _fontNameItems;
        public static string ISFIRSTLINEHEADER = "IsFirstLineHeader";


        #endregion

        #region Events

        /// <summary>
        /// Reloads the table through the setter so bindings get a DataTable notice; a null
        /// reference or access failure while reading the source is swallowed, leaving the previous
        /// table in place.
        /// </summary>
        private void SetDataTable()
        {
            try
            {
                DataTable = ModelMediator.Instance.DymoDataSource.GetSourceDataTable();

            }
            catch (System.NullReferenceException)
            {
                //if connection is lost during reload

            }
            catch (System.UnauthorizedAccessException)
            {
                //if file is open
            }

        }


        #endregion

        #region Constructors

        public TSArrangeDataPageModel()
        {
            // PropertyChangedEventManager holds the handler weakly, and the empty name subscribes
            // to every property, so the filtering by name happens inside the lambda.
            PropertyChangedEventManager.AddHandler(ModelMediator.Instance, (a, e) =>
            {
                if (e.PropertyName == ModelMediator.DATASOURCE)
                {
                    SetDataTable();
                    OnPropertyChanged(CANDATAHAVEHEADERLINE);
                    OnPropertyChanged(ISFIRSTLINEHEADER);
                }
                else if (e.PropertyName == CURRENTLABEL)
                {
                    OnPropertyChanged(CURRENTLABEL);
                }
            }, string.Empty);



            if (_fontSizes == null)
            {
                _fontSizes = new List<string>();
                foreach (var s in SupportedFontInfo.FontSizes)
                {
                    _fontSizes.Add(s + "");
                }
                // An empty entry is appended after the supported sizes, so sizes 8 and 10 become
                // the strings "8", "10" and "".
                _fontSizes.Add("");
            }

            if (_fontNameItems == null)
                _fontNameItems = new List<FontNameItem>(SupportedFontInfo.FontNameItems);


            SetDataTable();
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

        public DataTable DataTable
        {
            get
            { 
                // Lazy load: a null cache, as left by the IsFirstLineHeader setter, makes the next
                // read query the data source again without raising a notice.
                if (_dataTable == null)
                {
                    _dataTable = ModelMediator.Instance.DymoDataSource.GetSourceDataTable();
                    
                }
                return _dataTable;
            }
            private set
            {
                _dataTable = value;
                OnPropertyChanged("DataTable");
            }
        }


        public TsLabelCreator LabelCreator
        {
            get { return ModelMediator.Instance.LabelCreator; }
        }

        public TsLabel CurrentLabel
        {
            get
            {
                return ModelMediator.Instance.CurrentLabel;
                
            }
        }

      

        public List<string> FontSizes
        {
            get { return _fontSizes; }
        }

        public List<FontNameItem> FontNames
        {
            get { return _fontNameItems; }
        }



        public bool CanDataHaveHeaderLine
        {
            get { return ModelMediator.Instance.DymoDataSource.IsHeaderLineSupported; }
        }

        public bool IsFirstLineHeader
        {
            get { return ModelMediator.Instance.DymoDataSource.IsFirstLineHeader; }
            set
            {
                ModelMediator.Instance.DymoDataSource.IsFirstLineHeader = value;
                OnPropertyChanged(ISFIRSTLINEHEADER);

                // Clearing the cache and then raising DataTable makes bound views re-read the
                // getter, which rebuilds the table with the new header setting.
                _dataTable = null;
                OnPropertyChanged(DATATABLE);

            }
        }

        public DataMappingListCollection DataMappings
        {
            get { return ModelMediator.Instance.DymoDataSource.DataMappings; }
            set
            {
                ModelMediator.Instance.DymoDataSource.DataMappings = value;
                OnPropertyChanged("DataMappings");
            }
        }

        public DataMapping FileNameDataMapping
        {
            get { return ModelMediator.Instance.DymoDataSource.FileNameDataMapping; }
            set
            {
                ModelMediator.Instance.DymoDataSource.FileNameDataMapping = value;
                OnPropertyChanged("FileNameDataMapping");
            }
        }
        #endregion
    }
}
