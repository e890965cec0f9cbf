/*
 * Describes one printed label: its file name, the number of labels printed, and a label template
 * loaded from that file on first access. The count is fixed at construction, and the two name
 * properties are derived from the file name.
 */
using System.ComponentModel;
using System.IO;

using DYMO.CALROREX.Runtime;
using DYMO.Common;
using System;

using Properties = DYMO.CALROREX.Properties;
using Diag = System.Diagnostics;

namespace DYMO.CALROREX
{
    public class PrintedLabelInfo : INotifyPropertyChanged
    {
        #region Properties

        public string FileName
        {
            get { return _fileName; }
            // Changing the file name does not reset a template that has already been loaded.
            internal set { _fileName = value; }
        }

        public int PrintedLabelsCount
        {
            get { return _printedLabelsCount; }
        }

        public string TemplateName
        {
            get { return Path.GetFileNameWithoutExtension(_fileName); }
        }

        public string FriendlyName
        {
            get
            {
                var printedLabelTemplateName = Path.GetFileNameWithoutExtension(_fileName);
                // Drops the directory and extension, then strips the suffix that
                // Tools.RemoveFileNameSuffix recognizes.
                return Tools.RemoveFileNameSuffix(printedLabelTemplateName);
            }
        }

        public Runtime.Label LabelTemplate
        {
            get
            {
                // A template passed to the constructor means the file is never read. After a
                // failed load the field stays null, so the next read tries the file again.
                if (_labelTemplate == null && !string.IsNullOrEmpty(_fileName))
                    try
                    {
                        _labelTemplate = Runtime.Label.Load(_fileName);
                    }
                    catch (Exception ex)
                    {
                        Diag.Trace.TraceWarning(string.Format(
                            "Unable to load printed label from file '{0}': {1}",
                            _fileName, ExceptionUtils.GetExceptionTraceInfo(ex)));
                    }

                return _labelTemplate;
            }
        }

        #endregion

        #region Constructors

        public PrintedLabelInfo(Runtime.Label labelTemplate, string fileName, int printedLabelsCount)
        {
            _labelTemplate = labelTemplate;
            _fileName = fileName;
            _printedLabelsCount = printedLabelsCount;
        }

        #endregion

        #region Privates

        private Runtime.Label _labelTemplate;
        private string _fileName;
        private readonly int _printedLabelsCount;

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged()
        {
            if (PropertyChanged != null)
                PropertyChanged(null, null);
        }

        #endregion
    }
}
