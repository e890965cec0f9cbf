/*
 * Builds continuous-label render parameters from the paper registered for a driver and paper name,
 * and falls back to fixed default metrics when there is no label or no matching paper.
 * GetLabelRenderParams opens a scratch DrawingVisual only to get a DrawingContext for the
 * parameter object, and GetContinuousLabelSize and GetContinuousLabelBounds lay the label out with
 * those parameters. Both shift layout results by the draw-objects offset, because layout bounds
 * start at the origin. GetCountinuousMinWidth estimates a minimum label width from the non-text
 * objects and the leader and trailer.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.HelperClasses
{
    /// <summary>
    /// This helper class contains methods that are used to construct the render and layout parameter
    /// </summary>
    public static class LabelViewRenderParamHelper
    {
        /// <summary>
        /// Get layout parameter for labelview, it will actually render into a drawingvisual
        /// </summary>
        /// <param name="cl"></param>
        /// <param name="drivername"></param>
        /// <returns></returns>
        public static LabelRenderParams GetLabelRenderParams(ContinuousLabel cl, string drivername, double minLength = 0)
        {
            LabelRenderParams param = null;
            // The DrawingVisual is only a source for a DrawingContext. The using block disposes
            // that context before param is returned.
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                param = GetLabelTemplateRenderParams(dc, cl, drivername, minLength);
            }

            return param;
        }

        /// <summary>
        /// Determins the layput parameters that are used to render the paper in the label template control
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="cl"></param>
        /// <returns></returns>
        public static LabelRenderParams GetLabelTemplateRenderParams(DrawingContext dc, ContinuousLabel cl, string drivername, double minLengthOverride = 0)
        {
            // These defaults are used when cl is null or no paper entry matches the driver and
            // paper name.
            double leaderSize = 10;
            double trailerSize = 0;
            double paperWidth = 100;
            double printablewidth = 80;

            if (cl != null)
            {
                // cl.Info is expected to be a ContinuousLabelInfo. The as cast gives null
                // otherwise, and la.PaperName is read without a check.
                ContinuousLabelInfo la = cl.Info as ContinuousLabelInfo;
                ContinuousPaperInfo pi = VirtualPapers.Instance.ContinuousPapers[drivername, la.PaperName];
                if (pi != null)
                {
                    leaderSize = pi.Leader;
                    // A symmetric label reuses the leader length for the trailer so both ends
                    // match. Otherwise the paper's own trailer is used.
                    if (la.SymetricLabel)
                        trailerSize = pi.Leader;
                    else
                        trailerSize = pi.Trailer;
                    paperWidth = pi.Width;
                    printablewidth = pi.PrintableWidth;
                }
            }

            ContinuousLabel.ContinuousLabelMetrics metrics = new ContinuousLabel.ContinuousLabelMetrics(leaderSize, trailerSize, paperWidth, printablewidth);

            // Resolution is fixed at 300x300 and flow at left-to-right, and minLengthOverride is
            // passed through unchanged (0 by default).
            return new ContinuousLabel.RenderParams(dc, false, metrics, null, new Resolution(300, 300), FlowDirection.LeftToRight, minLengthOverride, 12288);
        }

        /// <summary>
        /// Get the layout info for folded label
        /// </summary>
        /// <param name="cl"></param>
        /// <returns></returns>
        internal static List<LayoutInfo> GetContinuousLabelSize(ContinuousLabel cl, string drivername, ref Rect labelbounds, double minLength)
        {
            List<LayoutInfo> ret = new List<LayoutInfo>();
            Rect lblbounds = Rect.Empty;

            // GetLabelTemplateRenderParams always constructs a ContinuousLabel.RenderParams, so
            // this cast yields that type. cl must be non-null here because its layout methods are
            // called directly.
            ContinuousLabel.RenderParams param = GetLabelRenderParams(cl, drivername, minLength) as ContinuousLabel.RenderParams;

            lblbounds = cl.GetLayoutBounds(param); //the bounds starts at 0, need to offset for cl case

            // insideLayout is applied to the label bounds and to every object and container
            // rectangle, so all returned rectangles share one coordinate space.
            Vector insideLayout = cl.GetDrawObjectsOffset(param);
            labelbounds = Rect.Offset(lblbounds, insideLayout);
            // Each LayoutInfo is rebuilt with the offset rectangles instead of being changed in
            // place, keeping the same LabelObject.
            foreach (LayoutInfo li in cl.Layout(param))
            {
                Rect obbounds = Rect.Offset(li.ObjectBounds, insideLayout);
                Rect containerbounds = Rect.Offset(li.ContainerBounds, insideLayout);
                ret.Add(new LayoutInfo(li.LabelObject, obbounds, containerbounds));
            }

            return ret;
        }

        public static Rect GetContinuousLabelBounds(ContinuousLabel cl, string drivername)
        {
            Rect lblbounds = Rect.Empty;

            // This is the same bounds calculation as GetContinuousLabelSize, without the
            // per-object layout and with no minimum-length override.
            ContinuousLabel.RenderParams param = GetLabelRenderParams(cl, drivername) as ContinuousLabel.RenderParams;
            Rect bounds = cl.GetLayoutBounds(param);
            Vector insideLayout = cl.GetDrawObjectsOffset(param);
            lblbounds = Rect.Offset(bounds, insideLayout);

            return lblbounds;
        }

        internal static double GetCountinuousMinWidth(ContinuousLabel cl, ContinuousLabel.ContinuousLabelMetrics metrics, DrawingContext dc, double leader, double trailer)
        {
            double width = 0;

            // For cl, measure the total width of non text objects
            if (cl.LabelObjects.Where(o => !(o is TextObject)).Count() > 0)
            {
                // Layout runs with a minimum length of 0, so only the natural widths of the
                // objects are summed.
                ContinuousLabel.RenderParams param = new ContinuousLabel.RenderParams(dc, false, metrics, null, new Resolution(300, 300), FlowDirection.LeftToRight, 0, 12288);

                foreach (LayoutInfo li in cl.Layout(param))
                {
                    if (!(li.LabelObject is TextObject))
                        width += li.ObjectBounds.Width;
                }
            }
            // Example: two non-text objects 30 and 20 wide give 96 + 50 = 146. If leader + trailer
            // is 150, that exceeds 146 and the result becomes 150 + 20 = 170.
            double max_label_width = 96 + width;
            if (leader + trailer > max_label_width)
                max_label_width = leader + trailer + 20;
            return max_label_width;

        }
    }

}
