/*
 * Backs the wizard page where records are picked for sending to the printer and the setup is
 * saved. Its properties read straight from the mediator's data source, label and row selection,
 * re-raising DataTable when the data source is replaced. SaveFile stores the label under a
 * generated name, then writes the data source into the saved wizard source list, replacing an
 * entry with the same name or adding a new one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.DataSourceClasses;


namespace DYMO.CALROREX.LM500TS.Models
{
    public class TSSelectToDownloadPageModel : WizardPageBaseModel
    {
        public static string DATATABLE = "DataTable";
        #region Constructors

        public TSSelectToDownloadPageModel()
        {
            System.ComponentModel.PropertyChangedEventManager.AddHandler(ModelMediator.Instance, (a, e) =>
            {
                if (e.PropertyName == ModelMediator.DATASOURCE)
                {
                    OnPropertyChanged(DATATABLE);
                }
            }, string.Empty);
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

        public bool IsFirstLineHeader
        {
            get
            {
                // Header state is read from the connection string text, true only when it holds
                // HDR=Yes with that exact case.
                return ModelMediator.Instance.DymoDataSource.ConnectionString.Contains("HDR=Yes");
            }
        }

        public DataTable DataTable
        {
            get
            {
                    // No caching: each read fetches the table from the source anew.
                    return ModelMediator.Instance.DymoDataSource.GetSourceDataTable();              
            }
        }

        public string DataSourceName
        {
            get
            {
                return ModelMediator.Instance.DymoDataSource.Name;
            }
        }

        public TsLabel CurrentLabel
        {
            get
            {
                return ModelMediator.Instance.CurrentLabel;
            }
        }

        public TsLabelCreator LabelCreator
        {
            get
            {
                return ModelMediator.Instance.LabelCreator;
            }
        }

        public List<int> RowIndicesToDownload
        {
            get
            {
                return ModelMediator.Instance.RowIndicesToDownload;
            }
        }


	    public DataMappingListCollection DataMappings
	    {
			get
			{
			    return ModelMediator.Instance.DymoDataSource.DataMappings;
			}
	    }

        public bool DeviceCanDownload
        {
            // Ready is the only availability status that counts as able to send.
            get { return ModelMediator.Instance.Printer.AvailabilityStatus == CalrorexPrinterAvailabilityStatus.Ready; }
        }

        #endregion



        #region Public Methods

        public void SaveFile(string name)
        {
            var sources = TSWizardDataSources.LoadFile();
            var labelFileName = ModelMediator.Instance.GenerateLabelFileName();
            // The label file name is recorded on the data source before the source is saved, so
            // the stored entry points at the label written next.
            ModelMediator.Instance.DymoDataSource.LabelFileName = labelFileName;

            //save the current label 
            ModelMediator.Instance.SaveToPermanentStorage(CurrentLabel, labelFileName);

            if (sources.ContainsName(name))
            {
                // The entry with the same name, compared case-sensitively, is swapped in place so
                // its position in the list is kept.
                var dataSource = sources.DataSources.Cast<DymoOleDataSource>()
                    .Where(ds => ds.Name.Equals(name)).First();
                int index = sources.DataSources.IndexOf(dataSource);
                
                ModelMediator.Instance.DymoDataSource.Name = name;
                
                sources.DataSources[index] = ModelMediator.Instance.DymoDataSource;
            }
            else
            {
                ModelMediator.Instance.DymoDataSource.Name = name;
                sources.AddDataSource(ModelMediator.Instance.DymoDataSource);
            }          
            // Both branches end by writing the whole list to disk.
            sources.SaveToDisk();
        }

        #endregion
    }
}
