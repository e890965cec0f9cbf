using System.Windows;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// The mapping box of the file names of labels made from data rows: typed text and data
    /// fields. FileNameMapping shows in the box, and every edit of the box is written back to it.
    /// DataMappingMediator adds the first field of the label mapping control to it.
    /// </summary>
    public class FileNameMappingControl : MapEditBox
    {
        public static readonly DependencyProperty FileNameMappingProperty =
            DependencyProperty.Register("FileNameMapping", typeof(DataMapping), typeof(FileNameMappingControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFileNameMappingChanged));

        private bool _applying;

        public FileNameMappingControl()
        {
            TextChanged += (s, e) =>
            {
                if (_applying || FileNameMapping == null)
                    return;
                _applying = true;
                FileNameMapping = new DataMapping(FileNameMapping.TargetFieldName, MappedItems);
                _applying = false;
            };
        }

        public DataMapping FileNameMapping
        {
            get { return (DataMapping)GetValue(FileNameMappingProperty); }
            set { SetValue(FileNameMappingProperty, value); }
        }

        private static void OnFileNameMappingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FileNameMappingControl control = (FileNameMappingControl)d;
            if (control._applying || e.NewValue == null)
                return;
            control._applying = true;
            control.MappedItems = ((DataMapping)e.NewValue).Items;
            control._applying = false;
        }
    }
}
