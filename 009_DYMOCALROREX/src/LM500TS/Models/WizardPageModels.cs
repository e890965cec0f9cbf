/*
 * Supplies the models behind the printer wizards: downloading data-merged labels to the device,
 * choosing and renaming device folders, and managing the local clipart list. Most state comes from
 * the ModelMediator singleton, which holds the printer, device, current label, data source and
 * selected row indices. GetCalculatedDownloadSize and worker_DoWork walk the same selected rows
 * and build one label per row from the data mappings. The first measures each label's XML and the
 * second uploads it; the worker is handed out through DownloadHandler for use by a
 * BackgroundWorker. PathInfoWrapper splits device paths on either slash to drive in-place folder
 * renaming, checking the new name against siblings before asking the device to rename.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using DYMO.ArtPortfolio.ViewModels;
using DYMO.CALROREX.Neptune;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.Models;
using BaseModel = DYMO.CrossPlatform.Common.MVVM.BaseModel;

namespace DYMO.CALROREX.LM500TS.Models
{
    /// <summary>
    /// Base for wizard pages, exposing the printer name from the shared mediator.
    /// </summary>
    public class WizardPageBaseModel : BaseModel
    {
        public string PrinterName
        {
            get
            {
                return ModelMediator.Instance.Printer.PrinterName;
            }
        }
    }

    public class TSDownloadPageModel : WizardPageBaseModel
    {
        /// <summary>
        /// Property name raised by the DownloadFolder setter.
        /// </summary>
        public const string DOWNLOAD_FOLDER = "DownloadFolder";
        /// <summary>
        /// Cache of the data source table; it is filled on the first DataTable read and cleared
        /// when the mediator reports a new data source.
        /// </summary>
        private System.Data.DataTable _dataTable;

        public TSDownloadPageModel()
        {
            // The weak-event manager keeps the mediator from holding this page alive; the empty
            // property name subscribes to every change, which is then filtered here to
            // DymoDataSource.
            PropertyChangedEventManager.AddHandler(ModelMediator.Instance, (sender, e) =>
            {
                if (e.PropertyName == "DymoDataSource")
                    _dataTable = null;
            }, string.Empty);
        }

        public List<int> RowIndicesToDownload
        {
            get
            {
                return ModelMediator.Instance.RowIndicesToDownload;
            }
        }

        /// <summary>
        /// Meant for a BackgroundWorker's DoWork event; the worker needs WorkerReportsProgress
        /// enabled, because worker_DoWork reports progress after each label.
        /// </summary>
        public DoWorkEventHandler DownloadHandler
        {
            get
            {
                return worker_DoWork;
            }
        }

        public INeptuneDevice NeptuneDevice
        {
            get
            {
                return ModelMediator.Instance.NeptuneDevice;
            }
        }


        public System.Data.DataTable DataTable
        {
            get
            {
                if (_dataTable == null)
                {
                    _dataTable = ModelMediator.Instance.DymoDataSource.GetSourceDataTable();
                }
                return _dataTable;
            }
        }

        private string _downloadFolder;
        public string DownloadFolder
        {
            get
            {
                return _downloadFolder;
            }
            set
            {
                _downloadFolder = value;
                OnPropertyChanged(DOWNLOAD_FOLDER);
            }
        }

        public string PublicDownloadFolder
        {
            get
            {
                return ModelMediator.Instance.PublicDownloadFolder;
            }
        }

        /// <summary>
        /// Stays false until a download folder has been chosen, whatever the mediator says about
        /// the device.
        /// </summary>
        public bool DeviceCanDownload
        {
            get
            {
                return !string.IsNullOrEmpty(DownloadFolder) && ModelMediator.Instance.DeviceCanDownload;
            }
        }

        /// <summary>
        /// Estimates the upload size in kilobytes by building every selected label, counting two
        /// bytes per XML character, and adding the custom clipart file size. For example, two
        /// labels of 1,024 characters each give 4,096 bytes, which returns 4.0.
        /// </summary>
        public double GetCalculatedDownloadSize()
        {
            long downloadBytes = 0;

            int i = 0;
            foreach (int rowIndex in ModelMediator.Instance.RowIndicesToDownload)
            {
                TsLabel label = ModelMediator.Instance.LabelCreator.CreateLabelFromMappings(ModelMediator.Instance.CurrentLabel, ModelMediator.Instance.DymoDataSource.DataMappings, DataTable.Rows[rowIndex]);

                // The full label XML is built only to read its length; nothing is kept.
                downloadBytes += (label.GetLabelXmlDocument(false).OuterXml.Length * 2);
                i++;

                // Forces a collection after every 1000 labels and once after the loop, to release
                // the label objects built during the walk.
                if (i % 1000 == 0)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Clipart is counted once, matching the single upload in worker_DoWork, and only when
            // it is an image read from CustomClipartLoc.
            if(ModelMediator.Instance.CurrentLabel.Clipart != null
                && ModelMediator.Instance.CurrentLabel.Clipart.IsImage)
            {
                var fileinfo = new FileInfo(ModelMediator.Instance.CurrentLabel.CustomClipartLoc);
                downloadBytes += fileinfo.Length;
            }

            // Returns kilobytes as a double, not bytes.
            return downloadBytes / 1024.0;
        }

        /// <summary>
        /// Uploads one .label file per selected row into DownloadFolder and reports percentage
        /// progress after each file. Cancellation is checked only after a file is sent, so the file
        /// in progress always completes. Any exception shows the printer-disconnected message and
        /// marks the run as cancelled.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var worker = sender as BackgroundWorker;
                int recNum = 0;
                string savedClipartFilename = String.Empty;
                bool hasCustomClipart = ModelMediator.Instance.CurrentLabel.Clipart != null
                    && ModelMediator.Instance.CurrentLabel.Clipart.IsImage;

                // The custom image is uploaded once, before the loop; the device file name it
                // returns is written into every label.
                if(hasCustomClipart)
                {
                    savedClipartFilename = ModelMediator.Instance.DownloadClipart(ModelMediator.Instance.CurrentLabel.CustomClipartLoc);
                }

                // Creates the target folder on the device when it does not exist yet.
                if (!NeptuneDevice.PathExist(DownloadFolder))
                {
                    NeptuneDevice.CreateFolder(DownloadFolder);
                }
                foreach (int rowIndex in ModelMediator.Instance.RowIndicesToDownload)
                {
                    TsLabel label = ModelMediator.Instance.LabelCreator.CreateLabelFromMappings(ModelMediator.Instance.CurrentLabel, ModelMediator.Instance.DymoDataSource.DataMappings, DataTable.Rows[rowIndex]);

                    string fileName = ModelMediator.Instance.LabelCreator.FileNameFromMapping(DataTable.Rows[rowIndex]);
                    // A duplicate name gets a three-digit suffix equal to the number of earlier
                    // rows sharing that name plus one, so a "Box" row with two earlier "Box" rows
                    // becomes "Box_003".
                    if (ModelMediator.Instance.LabelCreator.IsFilenameNonUnique(DataTable.Rows, DataTable.Rows[rowIndex]))
                    {
                        fileName = string.Format("{0}_{1:d3}",
                                            fileName,
                                            ModelMediator.Instance.LabelCreator.GetNumberOfPrecedingNonUniqueFileNames(DataTable.Rows, DataTable.Rows[rowIndex]) + 1);
                    }
                    fileName = string.Format("{0}.{1}", fileName, "label");

                    fileName = NeptuneDevice.CombinePath(DownloadFolder, fileName);
                    XmlDocument labelXmlDocument = label.GetLabelXmlDocument(false);

                    if(hasCustomClipart)
                    {
                        // Replaces the clipart file name in the label XML with the name returned
                        // by the upload; this needs a label/clipart/filename node to exist.
                        XmlNode customClipartFileName = labelXmlDocument.SelectSingleNode("label/clipart/filename");
                        customClipartFileName.InnerText = savedClipartFilename;
                    }

                    NeptuneDevice.DownloadLabel(fileName, labelXmlDocument.OuterXml);

                    recNum++;
                    // Progress is the share of rows done: 1 of 3 gives 33.3, which Convert.ToInt32
                    // rounds to 33.
                    double percDone = (double)recNum / (double)ModelMediator.Instance.RowIndicesToDownload.Count * 100;
                    worker.ReportProgress(Convert.ToInt32(percDone));

                    if (worker.CancellationPending == true)
                    {
                        e.Cancel = true;
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                System.Windows.MessageBox.Show(Resources.Localization_Resources.TSFileManagerLoc.PrinterDisconnectedError, Resources.Localization_Resources.TSFileManagerLoc.PrinterDisconnectedErrorMessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                e.Cancel = true;
            }
        }
    }

    #region Open Folder wizard

    public class TSOpenFolderModel
    {
        /// <summary>
        /// Localized base name for new folders, read when the model is created.
        /// </summary>
        private readonly string NEW_FOLDER_NAME = Resources.Localization_Resources.TSOpenFolderLoc.NewFolderTitle;
        /// <summary>
        /// Device paths are split on either kind of slash.
        /// </summary>
        public static readonly Char[] PATH_DELIMS = {'\\', '/'};


        public INeptuneDevice NeptuneDevice
        {
            get
            {
                return ModelMediator.Instance.NeptuneDevice;
            }
        }

        /// <summary>
        /// Lists the folder's children, keeps the last path segments that start with the base name,
        /// and tries the base name, then base(2), base(3) and so on until one is free. If base and
        /// base(2) already exist, it returns base(3). These matches are case-sensitive.
        /// </summary>
        public String GetValidNewFolderName(String parentFolder)
        {
            List<PathInfo> paths = NeptuneDevice.GetSubPaths(parentFolder);
            PathInfo[] ss = paths.ToArray();
            PathInfo[] pathInfos = ss;
            IEnumerable<string> newFolderNames =
                from pi in pathInfos
                where pi.Path.Split(PATH_DELIMS).Last().StartsWith(NEW_FOLDER_NAME)
                select pi.Path.Split(PATH_DELIMS).Last();

            string possibleFolderName = NEW_FOLDER_NAME;
            int possibleFolderIndex = 2;
            while (newFolderNames.Contains(possibleFolderName))
            {
                possibleFolderName = String.Format("{0}({1})", NEW_FOLDER_NAME, possibleFolderIndex);
                possibleFolderIndex++;
            }
            return possibleFolderName;
        }
    }

    /// <summary>
    /// Wrapper class that just caches the current folder name, and update status
    /// </summary>
    public class PathInfoWrapper : BasePropertyNotify
    {
        /// <summary>
        /// Setting PathInfo raises a change for PathInfo only, not for Name, DisplayPath or IsRoot,
        /// which are derived from it.
        /// </summary>
        private PathInfo _pathInfo;
        private bool _isEditing;
        private string _newFolderName;
        private bool _isFolderEditorFocused;
        
        public PathInfo PathInfo
        {
            get { return _pathInfo; }
            set
            {
                _pathInfo = value;
                OnPropertyChanged("PathInfo");
            }
        }

        /// <summary>
        /// The public download folder shows its localized name; any other path shows its last
        /// segment after either slash.
        /// </summary>
        public String Name
        {
            get
            {
                if (IsRoot)
                {
                    // special case for "/vfat" which is the public folder
                    // we may get called with that, so just return the friendlier display name
                    return Resources.Localization_Resources.TSOpenFolderLoc.DownloadFolderName;
                }
                else
                {
                    return PathInfo.Path.Split(TSOpenFolderModel.PATH_DELIMS).Last();
                }
            }
        }

        public String DisplayPath
        {
            get
            {
                // Replaces each occurrence of the public download folder path with its localized
                // name, so a subfolder shows as that name followed by the rest of its path.
                return PathInfo.Path.Replace(ModelMediator.Instance.PublicDownloadFolder, Resources.Localization_Resources.TSOpenFolderLoc.DownloadFolderName);
            }
        }

        public bool IsRoot
        {
            get
            {
                // Exact, case-sensitive comparison with the mediator's public folder path.
                return PathInfo.Path.Equals(ModelMediator.Instance.PublicDownloadFolder);
            }
        }

        public String ParentFolder
        {
            get
            {
                string[] subFolders = PathInfo.Path.Split(TSOpenFolderModel.PATH_DELIMS);
                string parent = string.Empty;
                for (int i = 0; i < subFolders.Length - 1; i++)
                {
                    parent += subFolders[i];
                    parent += "/";
                }
                // Cuts at the last forward slash only, so "/vfat/Labels/Box" gives "/vfat/Labels";
                // a path with no forward slash makes Remove throw ArgumentOutOfRangeException.
                return PathInfo.Path.Remove(PathInfo.Path.LastIndexOf('/'));
            }
        }

        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                _isEditing = value; 
                OnPropertyChanged("IsEditing");
                // Entering edit mode fills the editor with the current name and asks the view to
                // focus it; leaving edit mode changes neither.
                if (value)
                {
                    NewFolderName = Name;
                    IsFolderEditorFocused = true;
                }
            }
        }

        public string NewFolderName
        {
            get { return _newFolderName; }
            set 
            {
                _newFolderName = value;
                OnPropertyChanged("NewFolderName");
            }
        }

        public bool IsFolderEditorFocused
        {
            get { return _isFolderEditorFocused; }
            private set
            {
                _isFolderEditorFocused = value;
                OnPropertyChanged("IsFolderEditorFocused");
            }
        }

        /// <summary>
        /// Returns true only when the device was asked to rename. An unchanged name returns false
        /// without a message, while an empty name, or one that matches any entry in the parent
        /// folder ignoring case, shows a message and returns false.
        /// </summary>
        public bool RenameFolder(INeptuneDevice neptuneDevice)
        {
            bool success = true;
            if (null == neptuneDevice)
                return false;

            if (NewFolderName == Name)
                return false;

            if (String.IsNullOrEmpty(NewFolderName))
            {
                success = false;
                // The active application window owns the message box.
                var parent = System.Windows.Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive);
                MessageBox.Show(parent
                    , Resources.Localization_Resources.TSOpenFolderLoc.EmptyFolderMessage
                    , Resources.Localization_Resources.TSOpenFolderLoc.ExistingFolderTitle
                    , MessageBoxButton.OK
                    , MessageBoxImage.Hand);
                return success;
            }
            if (String.IsNullOrEmpty(NewFolderName) == false)
            {
                List<PathInfo> pathInfos = neptuneDevice.GetSubPaths(ParentFolder);
                foreach (PathInfo pathInfo in pathInfos)
                {
                    // The siblings include this folder itself, so a case-only change such as "Box"
                    // to "BOX" is reported as an existing folder.
                    if (pathInfo.Path.Split(TSOpenFolderModel.PATH_DELIMS).Last().Equals(NewFolderName,StringComparison.CurrentCultureIgnoreCase))
                    {
                        success = false;
                        var parent = System.Windows.Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive);
                        MessageBox.Show(parent
                            ,Resources.Localization_Resources.TSOpenFolderLoc.ExistingFolderMessage
                            , Resources.Localization_Resources.TSOpenFolderLoc.ExistingFolderTitle
                            , MessageBoxButton.OK
                            , MessageBoxImage.Hand);
                        break;
                    }
                }
            }
            if (success)
                neptuneDevice.RenamePath(ParentFolder, Name, NewFolderName);

            return success;
        }
    }
    #endregion Open Folder wizard

    #region Choose ClipArt wizard
    /// <summary>
    /// Holds the clipart list view model, which is loaded from and saved to Clipart.xml in the
    /// application settings folder.
    /// </summary>
    public class TSSelectClipArtModel : BaseModel
    {
        private ClipartViewModel _clipArtViewModel;

        public ClipartViewModel ClipArtViewModel
        {
            get { return _clipArtViewModel; }
            set
            {
                _clipArtViewModel = value;
                OnPropertyChanged("ClipArtViewModel");
            }
        }

        public TSSelectClipArtModel()
        {
            // The list is loaded from the settings file as soon as the model is built.
            ClipArtViewModel = new ClipartViewModel(ClipartSettingsFile);
        }

        /// <summary>
        /// Adds a new item to Available ClipArt
        /// </summary>
        /// <param name="filename">Filename to add</param>
        /// <returns>View model of newly created item</returns>
        public ClipartInfoViewModel AddClipArt(string filename)
        {
            return ClipArtViewModel.Add(filename);
        }

        /// <summary>
        /// Deletes item from Available ClipArt
        /// </summary>
        /// <param name="vm">Item to delete</param>
        public void DeleteClipArt(ClipartInfoViewModel vm)
        {
            ClipArtViewModel.Delete(vm);
        }

        /// <summary>
        /// Save Available ClipArt to disk
        /// </summary>
        public void SaveClipArt()
        {
            // FileMode.Create truncates any existing file, so the saved list fully replaces the
            // previous one.
            using (var fs = new FileStream(ClipartSettingsFile, FileMode.Create, FileAccess.Write))
            {
                ClipArtViewModel.ClipartManager.Save(fs);
            }
        }

        /// <summary>
        /// Loads available ClipArt from disk
        /// </summary>
        public void LoadClipArt()
        {
            // Replaces the view model instead of refreshing it; the setter raises ClipArtViewModel
            // so bindings pick up the new instance, and unsaved changes are discarded.
            ClipArtViewModel = new ClipartViewModel(ClipartSettingsFile);
        }
        
        internal static string ClipartSettingsFile
        {
            get
            {
                string appSettingsFolder = App.AppSettingsFolder;
                // Creating the folder on every read does nothing when it already exists and
                // ensures the returned file path can be opened.
                Directory.CreateDirectory(appSettingsFolder);
                return Path.Combine(appSettingsFolder, "Clipart.xml");
            }
        }
    }

    #endregion Choose ClipArt wizard
}
