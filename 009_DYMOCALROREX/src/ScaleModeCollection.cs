using System.Collections.ObjectModel;
using System.Linq;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Where the image page takes its picture from (its name is stored in ImageObject.Tag).
    /// </summary>
    public enum GraphicsSourceSelection
    {
        File,
        Clipboard,
        Video,
        Logo,
    }

    /// <summary>
    /// An entry of the image scale combo.
    /// </summary>
    public class ScaleModeItem
    {
        private readonly string _name;

        public ScaleModeItem(ScaleMode mode, string name)
        {
            Mode = mode;
            _name = name;
        }

        public ScaleMode Mode { get; private set; }

        public override string ToString()
        {
            return _name;
        }
    }

    public class ScaleModeCollection : ObservableCollection<ScaleModeItem>
    {
        public ScaleModeItem FindItem(ScaleMode mode)
        {
            return this.FirstOrDefault(item => item.Mode == mode);
        }
    }

    /// <summary>
    /// The web cameras of the image page's device combo.
    /// </summary>
    public class VideoDevicesInfoCollection : ObservableCollection<LiveCamAviDeviceInfo>
    {
    }
}
