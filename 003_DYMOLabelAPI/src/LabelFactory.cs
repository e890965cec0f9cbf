using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Factory for creating labels
    /// </summary>
    public static class LabelFactory
    {

        private static object _lockObject = new object();

        /// <summary>
        /// Creates a new label with specific layout manager
        /// </summary>
        /// <param name="labelInfo">Label info</param>
        /// <param name="layoutManager"></param>
        /// <returns>New label instance</returns>
        public static ILabel<ILayoutManager> Create(ILabelInfo<IPaperInfo> labelInfo, ILayoutManager layoutManager)
        {
            return new DYMOLabel<ILayoutManager>(layoutManager, labelInfo, 1f);
        }

        /// <summary>
        /// Creates a new label with specific layout manager
        /// </summary>
        /// <param name="labelInfo">Label info</param>
        /// <param name="layoutManager"></param>
        /// <returns>New label instance</returns>
        public static ILabel<T> Create<T>(ILabelInfo<IPaperInfo> labelInfo, T layoutManager) where T : ILayoutManager
        {
            return new DYMOLabel<T>(layoutManager, labelInfo, 1f);
        }

        /// <summary>
        /// Creates a new label with specific layout manager
        /// </summary>
        /// <param name="labelInfo"></param>
        /// <param name="layoutManager"></param>
        /// <param name="initialLength"></param>
        /// <returns></returns>
        public static ILabel<T> Create<T>(ILabelInfo<IPaperInfo> labelInfo, T layoutManager, float initialLength)
            where T : ILayoutManager
        {
            return new DYMOLabel<T>(layoutManager, labelInfo, initialLength);
        }

        /// <summary>
        /// Creates a new label with specific layout manager
        /// </summary>
        /// <param name="labelInfo"></param>
        /// <param name="layoutManager"></param>
        /// <param name="initialLength"></param>
        /// <returns></returns>
        public static ILabel<ILayoutManager> Create(ILabelInfo<IPaperInfo> labelInfo, ILayoutManager layoutManager, float initialLength)
        {
            //continuous label have bigger length than width
            if (labelInfo is IContinuousLabelInfo && initialLength < labelInfo.PaperInfo.Width)
            {
                initialLength = labelInfo.PaperInfo.Width;
            }

            return new DYMOLabel<ILayoutManager>(layoutManager, labelInfo, initialLength);
        }

        /// <summary>
        /// Returns a new instance of LabelRenderer
        /// </summary>
        /// <param name="resolution"></param>
        /// <returns></returns>
        public static ILabelRenderer CreateRenderer(IResolution resolution)
        {
            var renderer = new LabelRenderer { Resolution = resolution };
            return renderer;
        }

        /// <summary>
        /// Creates a new label based on loaded data from existing xmlreader
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static ILabel<ILayoutManager> Create(XmlReader reader)
        {
            // Opening goes through a service-located helper under one lock, so only one XML label
            // load runs at a time.
            lock (_lockObject)
            {
                var labelHelper = ServiceLocator.Instance.CreateTypeFromInterface<ILabelHelper>();
                var label = labelHelper.OpenLabel(reader);
                return label;
            }
        }

        /// <summary>
        /// Creates a copy of the existingLabel for different type of label, with the label objects scaled to fit into it.
        /// </summary>
        /// <param name="existingLabel">Label from which labels are taken</param>
        /// <param name="labelLM">Layout manager of the new label</param>
        /// <param name="labelInfo">Label info of the new label</param>
        /// <param name="minLabelLength">Minimum label length for continuous labels</param>
        /// <returns>Label built from the existing label, scaled to fit into requested label dimensions</returns>
        public static ILabel<ILayoutManager> CreateLabelFromExistingLabel(ILabel<ILayoutManager> existingLabel, ILayoutManager labelLM, ILabelInfo<IPaperInfo> labelInfo, float minLabelLength = 1.0f)
        {
            // The source size is captured before anything else so the scale factors below compare
            // the new layout bounds against the old design.
            DYMOSize originalLabelSize = existingLabel.LayoutBounds.Size;
            ILabelMargin margins = labelInfo.PaperInfo.Margins; 

            //calculate label length depending on label type and size
            float width = labelInfo.PaperInfo.Width - margins.Header - margins.Footer;
            float length = 0;
 
            if (labelInfo is IDieCutLabelInfo)
            {
                // Die-cut stock has a fixed length, so the design is stretched to it rather than
                // keeping its aspect ratio.
                length = ((IDieCutLabelInfo)labelInfo).PaperInfo.Length - margins.Leader - margins.Trailer;
            }
            else
            {
                // Continuous stock keeps the design's aspect ratio: a 2 by 6 design on stock 1
                // wide gives length 1 / 2 * 6 = 3.
                length = (float)(width / originalLabelSize.Height * originalLabelSize.Width);
                // Margins are taken off the minimum here because they are added back when the
                // label is created, so the total length is never below minLabelLength.
                float minLength = minLabelLength - margins.Leader - margins.Trailer;
                if (length < minLength)
                {
                    length = minLength;
                }
            }

            //create label
            var label = Create(labelInfo, labelLM, length + margins.Leader + margins.Trailer);
            label.Description = existingLabel.Description;

            //check if labels have the same default orientation and set the label orientation to the default
            if (existingLabel.PaperInfo.DefaultOrientation == label.PaperInfo.DefaultOrientation)
            {
                label.Orientation = existingLabel.Orientation;
            }
            else
            {
                // When the two stocks have different default orientations, the orientation is
                // flipped so the design keeps the same shape on the new stock.
                label.Orientation = existingLabel.Orientation == ELabelOrientation.Portrait ? ELabelOrientation.Landscape : ELabelOrientation.Portrait;
            }

            //calculate margins
            var oldMargins = existingLabel.LabelInfo.PaperInfo.Margins;
            float oldStartMarginX = oldMargins.Leader;
            float oldStartMarginY = oldMargins.Header;
            // In any orientation but landscape, leader and header swap axes, so the old origin
            // offset is taken from the other margin.
            if (existingLabel.Orientation != ELabelOrientation.Landscape)
            {
                oldStartMarginY = oldMargins.Leader;    // this is label leader 
                oldStartMarginX = oldMargins.Header;    // this is label header
            }

            float currStartMarginX = margins.Leader;
            float currStartMarginY = margins.Header;
            // The same axis swap applies to the new label and follows its orientation as already
            // set above, so this must stay after the orientation step.
            if (label.Orientation != ELabelOrientation.Landscape)
            {
                currStartMarginX = margins.Header;
                currStartMarginY = margins.Leader;
            }

            // The scale factors come from the new label's layout bounds, which exist only after
            // the label has been created with its length.
            float scaleX = label.LayoutBounds.Size.Width / originalLabelSize.Width;
            float scaleY = label.LayoutBounds.Size.Height / originalLabelSize.Height;

            // calculate new label border color
            ColorUtility.MigrateLabelBorder(existingLabel, existingLabel.LabelInfo, labelInfo);

            label.BorderStyle = existingLabel.BorderStyle;
            label.BorderThickness = existingLabel.BorderThickness;
            label.ShowBorder = existingLabel.ShowBorder;

            //migrate label objects
            if (labelLM is IDynamicLayoutManager)
            {
                foreach (ILabelObject labelObject in existingLabel.LayoutManager.LabelObjects)
                {
                    //clone object before resizing
                    ILabelObject obj = (ILabelObject) labelObject.Clone();

                    //size is set to min object size before calling move and resize, to be safe
                    obj.Layout.MinSize = label.LayoutManager.MinimumObjectSize(obj);
                    
                    // calculate new object color
                    ColorUtility.MigrateLabelObject(obj, existingLabel.LabelInfo, labelInfo);

                    // The object is added before Move and ReSize, which act on objects already
                    // held by the layout manager.
                    label.LayoutManager.AddLabelObject(obj);

                    //move
                    DYMOPoint newPos = new DYMOPoint(currStartMarginX + (labelObject.Layout.OriginLocation.X - oldStartMarginX)*scaleX,
                        currStartMarginY + (labelObject.Layout.OriginLocation.Y - oldStartMarginY) * scaleY);
                    ((IDynamicLayoutManager)label.LayoutManager).Move(obj, newPos);

                    var resizeSize = new DYMOSize(labelObject.Layout.Size.Width*scaleX, labelObject.Layout.Size.Height*scaleY);
                    var line = labelObject as ILineObject;
                    if (line != null)
                    {
                        float xScale = scaleX;
                        float yScale = scaleY;
                        // A thin line scaled across its thickness could shrink to nothing or
                        // thicken. The thickness is kept when a horizontal line is under 0.05 high
                        // or a vertical one under 0.05 wide.
                        if (line.LineType == ELineType.Horizontal && labelObject.Layout.Size.Height < 0.05)
                        {
                            yScale = 1.0f;
                        }
                        else if (line.LineType == ELineType.Vertical && labelObject.Layout.Size.Width < 0.05)
                        {
                            xScale = 1.0f;
                        }

                        resizeSize = new DYMOSize(labelObject.Layout.Size.Width * xScale, labelObject.Layout.Size.Height * yScale);
                    }

                    //resize
                    ((IDynamicLayoutManager)label.LayoutManager).ReSize(obj, resizeSize);

                }
            }
            else
            {
                //its a fixed layout manager that doesn't have layout, so just draw objects in the label
                var objs = existingLabel.LayoutManager.LabelObjects.OrderBy(a => (a.Layout.OriginLocation.X));

                if (existingLabel.Orientation == ELabelOrientation.Portrait)
                {
                    objs = existingLabel.LayoutManager.LabelObjects.OrderBy(a => (a.Layout.OriginLocation.Y));
                }

                foreach (ILabelObject labelObject in objs)
                {
                    //clone object
                    ILabelObject obj = (ILabelObject)labelObject.Clone();

                    // calculate new label object color
                    ColorUtility.MigrateLabelObject(obj, existingLabel.LabelInfo, labelInfo);

                    label.LayoutManager.AddLabelObject(obj);
                }
            }

            return label;
        }

        /// <summary>
        /// Creates a new dynamic label based on label info
        /// </summary>
        /// <param name="labelInfo"></param>
        /// <returns></returns>
        public static ILabel<IDynamicLayoutManager> CreateDynamicLabel(IDieCutLabelInfo labelInfo)
        {
            var layoutManager = LayoutManagerFactory.Create<IDynamicLayoutManager>();
            var label = new DYMOLabel<IDynamicLayoutManager>(layoutManager, labelInfo, 1f);
            return label;
        }

        /// <summary>
        /// Creates a new continuous label based on label info and initial length
        /// </summary>
        /// <param name="labelInfo"></param>
        /// <param name="initialLength"></param>
        public static ILabel<IContinuousLayoutManager> CreateContinuousLabel(IContinuousLabelInfo labelInfo, float initialLength)
        {
            var layoutManager = LayoutManagerFactory.Create<IContinuousLayoutManager>();
            var label = new DYMOLabel<IContinuousLayoutManager>(layoutManager, labelInfo, initialLength);
            return label;
        }

        /// <summary>
        /// Method to add the label object to fixed label
        /// </summary>
        /// <param name="label"></param>
        /// <param name="labelObject"></param>
        public static void AddLabelObject(ILabel<ILayoutManager> label, ILabelObject labelObject)
        {
            label.LayoutManager.AddLabelObject(labelObject);
        }
    }
}
