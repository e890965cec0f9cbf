/*
 * Decides whether labels can print as one group by comparing page size, offsets and orientation,
 * and also builds the file name and path for paper update data.
 */
using DYMO.LabelAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI.Helpers {
    public static class PrintHelper {
        public static bool CanGroup(this IEnumerable<ILabel<ILayoutManager>> labels) {
            // A null or empty collection, or a first label that is not continuous, always counts
            // as groupable.
            if (!(labels?.FirstOrDefault()?.LabelInfo is ContinuousLabelInfo)) {
                return true;
            }
            var firstLabel = labels.First();
            var firstLabelSize = GetCustomPaperSize(firstLabel);
            var firstLabelOffset = GetCustomOffsets(firstLabel);
            // Continuous labels group only when each one matches the first in size, offset and
            // orientation.
            return labels.Skip(1).All(x => firstLabelSize.Equals(GetCustomPaperSize(x)) && firstLabelOffset.Equals(GetCustomOffsets(x)) && firstLabel.Orientation == x.Orientation);
        }
        public static DYMOSize GetCustomPaperSize(this ILabel<ILayoutManager> label) {
            var size = label.LayoutBounds.Size;
            if (label.Orientation == ELabelOrientation.Portrait) {
                // Portrait swaps the dimensions: 100 by 30 becomes 30 by 100.
                size = new DYMOSize(size.Height, size.Width);
            }
            return size;
        }
        public static DYMOPoint GetCustomOffsets(this ILabel<ILayoutManager> label) {
            var result = new DYMOPoint();
            if (label.LabelInfo is IDieCutLabelInfo) {
                // Only die-cut labels carry offsets; any other label keeps the default point.
                result = (label.PaperInfo as IDieCutPaperInfo).Offset;
            }
            return result;
        }
    }
    public class UpdateSkusPapersData {
        public readonly string FileName;
        public readonly string FilePath;
        public UpdateSkusPapersData(string localPrefix, string localPath) {
            // FileName is the prefix followed directly by a fixed suffix, and FilePath joins it to
            // the given folder.
            FileName = localPrefix + "UpdateSkuPaper.xml";
            FilePath = System.IO.Path.Combine(localPath, FileName);
        }
    }
}
