/*
 * Base for print decorators: it supplies default geometry of zero offsets with no custom flag,
 * leaves Print to subclasses, and renders a label into a trimmed bitmap through a factory resolved
 * from the service locator.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Printers
{
    internal abstract class BasePrintDecorator : IPrintDecorator
    {
        public virtual DYMOPoint GetLabelOffsets(ILabel<LabelAPI.Interfaces.ILayoutManager> label, out bool custom)
        {
            // By default no label-specific offset applies, so custom is always reported false.
            custom = false;
            return new DYMOPoint();
        }

        public virtual DYMOPoint GetOffsetFix(ILabel<LabelAPI.Interfaces.ILayoutManager> label)
        {
            return new DYMOPoint();
        }

        public abstract Task Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<LabelAPI.Interfaces.ILayoutManager>> labels, PrintParameters printParam, IResolution resolution);

        /// <summary>
        /// Decorators that do not send the labels as one job of their own print them as Print does.
        /// </summary>
        public virtual Task PrintAsOneJob(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<LabelAPI.Interfaces.ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
            => Print(communication, labels, printParam, resolution);

        /// <summary>
        /// The offsets argument is not used here. The factory is resolved on every call, and the
        /// method finishes synchronously even though it is declared async.
        /// </summary>
        public virtual async Task<IDYMOBitmap> GetLabelBitmap(ILabel<LabelAPI.Interfaces.ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored)
        {
            var bitmap = ServiceLocator.Instance.CreateTypeFromInterface<IBitmapFactory>().CreateTrimmed(label, resolution, isMirrored);
            return bitmap;
        }
    }
}
