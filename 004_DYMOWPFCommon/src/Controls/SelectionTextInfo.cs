using System.Windows.Media;

namespace DYMO.WPFCommon.Controls {
    /// <summary>
    /// text slection info
    /// </summary>
    public class SelectionTextInfo {
        /// <summary>
        /// selctionstirng
        /// </summary>
        public string selectionString {
            get;
            set;
        }
        /// <summary>
        /// color for foreground
        /// </summary>
        public Color ForegroundColor {
            get;
            set;
        }

        /// <summary>
        /// color for background
        /// </summary>
        public Color BackgroundColor {
            get;
            set;
        }
	/// <summary>
	/// Colors keep their default value until set.
	/// </summary>
	public SelectionTextInfo() {
        }
    }
}
