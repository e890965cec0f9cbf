/*
 * An ordered list of rendering layers that together draw a sticker. Factory fills it in drawing
 * order. Render paints the layers in list order, so each layer draws over those before it. The
 * manager re-raises any layer's visibility change as its own VisibilityChanged. Named accessors
 * find specific layers by their NAME constants.
 */
#define ENABLE_LOGGING

using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    /// <summary>
    /// RenderingLayerManager provides ordered layering of 'drawing to the screen' to
    /// simulate a Sticker or a Roll of Media.
    /// </summary>
    public class RenderingLayerManager : System.Collections.Generic.List<IRenderingLayer>, ICloneable
    {
        /// <summary>
        /// Every mode gets shape, label content and background layers in that order. Only
        /// SetStartingPoint also adds the active, hover and add-data-row layers, so their accessors
        /// return null in other modes.
        /// </summary>
        public static RenderingLayerManager Factory(ERenderingMode mode)
        {
            RenderingLayerManager rm = new RenderingLayerManager();

            rm.Add(new StickerShapeRenderingLayer(mode));
            rm.Add(new LabelContentRenderingLayer(mode));
            rm.Add(new BackgroundRenderingLayer(mode));

            if (mode == ERenderingMode.SetStartingPoint)
            {
                rm.Add(new ActiveStateRenderingLayer());
                rm.Add(new HoverStateRenderingLayer());
                rm.Add(new AddDataRowRenderingLayer());
            }

            return rm;
        }

        /// <summary>
        /// Private, so instances come only from Factory or Clone.
        /// </summary>
        private RenderingLayerManager()
        {
        }

        public event EventHandler<EventArgs> VisibilityChanged;

        /// <summary>
        /// This hides List.Add and does not override it, so layers added through a
        /// List&lt;IRenderingLayer&gt; reference skip the event forwarding.
        /// </summary>
        public new void Add(IRenderingLayer layer)
        {
            base.Add(layer);
            layer.VisibiltyChanged += (_, __) =>
            {
                if (VisibilityChanged != null)
                    VisibilityChanged(this, EventArgs.Empty);
            };
        }

        private StickerInfo _stickerInfo;
        public StickerInfo StickerInfo
        {
            get => _stickerInfo;

            set
            {
                _stickerInfo = value;
                // Only layers already in the list receive the value; layers added afterwards keep
                // their own StickerInfo.
                foreach (var rl in this)
                {
                    rl.StickerInfo = _stickerInfo;
                }
            }
        }

        /// <summary>
        /// Given a DrawingContext.DrawingVisual, layer the Sticker 'parts' on the screen
        /// or render to an image.
        /// </summary>
        /// <param name="dc"></param>
        public void Render(DrawingContext dc)
        {
            foreach (var layer in this)
            {
                layer.Render(dc);
            }
        }

        public void PrepareToPrint()
        {
            var lc = LabelContentRenderer;

            // Every layer except the label content layer is hidden, using each layer's Equals.
            // Each layer whose visibility actually changes raises VisibilityChanged.
            foreach (var layer in this)
            {
                if (layer.Equals(lc))
                    layer.IsVisible = true;
                else
                    layer.IsVisible = false;
            }
        }

        public IRenderingLayer LabelContentRenderer
        {
            get
            {
                // Uses First, so it throws if no label content layer is present. The other
                // accessors use FirstOrDefault and return null.
                return this.First(a => a.Name == LabelContentRenderingLayer.NAME);
            }
        }

        public IRenderingLayer ActiveStateRenderer
        {
            get
            {
                return this.FirstOrDefault(a => a.Name == ActiveStateRenderingLayer.NAME);
            }
        }

        public IRenderingLayer HoverStateRenderer
        {
            get
            {
                return this.FirstOrDefault(a => a.Name == HoverStateRenderingLayer.NAME);
            }
        }

        public IRenderingLayer AddDataRowLayer
        {
            get
            {
                return this.FirstOrDefault(a => a.Name == AddDataRowRenderingLayer.NAME);
            }
        }


        public object Clone()
        {
            RenderingLayerManager rlm = new RenderingLayerManager();
            // StickerInfo is set while the new list is still empty, so it reaches no layer here.
            // The cloned layers keep whatever StickerInfo their own Clone copied.
            rlm.StickerInfo = this.StickerInfo;

            foreach (IRenderingLayer layer in this)
            {
                // Adding through the hiding Add hooks each cloned layer's visibility event to the
                // new manager.
                rlm.Add(layer.Clone() as IRenderingLayer);
            }
            return rlm;
        }
    }
}
