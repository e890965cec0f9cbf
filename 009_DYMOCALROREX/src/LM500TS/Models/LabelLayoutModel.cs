using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DYMO.CALROREX.Runtime.TS;

namespace DYMO.CALROREX.LM500TS.Models
{
    /// <summary>
    /// The layouts the layout dialog offers: the gallery (one per layout direction), the layouts
    /// chosen recently and the standard ones (one per border style).
    /// </summary>
    public class LabelLayoutModel
    {
        private static readonly ObservableCollection<TsLabel> _recentLabels = new ObservableCollection<TsLabel>();

        private readonly List<TsLabel> _galleryLabels = Enum.GetValues(typeof(TsLayoutDirection)).Cast<TsLayoutDirection>().Select(d => new TsLabel { LayoutDirection = d }).ToList();
        private readonly List<TsLabel> _standardLabels = Enum.GetValues(typeof(TsBorderType)).Cast<TsBorderType>().Select(b => new TsLabel { Border = b }).ToList();

        public List<TsLabel> GalleryLabels
        {
            get { return _galleryLabels; }
        }

        public ObservableCollection<TsLabel> RecentLabels
        {
            get { return _recentLabels; }
        }

        public List<TsLabel> StandardLabels
        {
            get { return _standardLabels; }
        }

        /// <summary>
        /// The chosen layout becomes the wizard's label and heads the recent list.
        /// </summary>
        public void SaveToRecent(TsLabel label)
        {
            _recentLabels.Remove(label);
            _recentLabels.Insert(0, label);
            ModelMediator.Instance.CurrentLabel = label.DeepCopy();
        }
    }
}
