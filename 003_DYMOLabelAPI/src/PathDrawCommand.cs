/*
 * Builds a shape from a Path element's children and draws it as one path. The constructor turns
 * each child into a path element through DrawCommandFactory, keeping document order, and Draw
 * feeds them in that order into a single IPath before making one DrawLabelShapePath call.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    internal class PathDrawCommand : BaseDrawCommand
    {
        public IEnumerable<IPathElement> Commands { get { return _commands; } }
        
        #region Private Members

        List<IPathElement> _commands = new List<IPathElement>();
        #endregion

        public PathDrawCommand(XElement element)
        {
            if(!element.Name.LocalName.Equals("Path"))
                throw new XmlException("Reader does not contain a Path element");

            IEnumerable<XElement> enumerable = element.Elements();
            foreach (var item in enumerable)
            {
                // FillMode children are skipped; any other child the factory does not know throws
                // ArgumentException and aborts the whole path.
                if (!item.Name.LocalName.Equals("FillMode"))
                {
                    _commands.Add(DrawCommandFactory.CreatePathCommand(item));
                }
            }
        }

        public override void Draw(IDrawingContext drawingContext, IDYMOBrush fillBrush, ILabel<ILayoutManager> label)
        {
            //first convert commands to a single path element so that transparency works as needed
            IPath path = ServiceLocator.Instance.CreateTypeFromInterface<IPath>();
            
            foreach(IPathElement current in Commands)
            {    
                // Each element is converted at the context's resolution as it is added, so the
                // finished path is in pixels.
                path.AddElement(current, drawingContext.Resolution);
            }           
               
            drawingContext.DrawLabelShapePath(path, fillBrush, label);
        }
    }
}
