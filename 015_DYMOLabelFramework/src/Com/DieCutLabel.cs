/*
 * Exposes a die-cut label to COM, where objects sit at explicit rectangles. Positions are read and
 * written by object name through the framework label's ObjectBounds. Adding, deleting, moving,
 * resizing and z-ordering take COM label objects, and each is first turned into its framework
 * object by Utils.VerifyLabelObject, since the framework label works with framework objects only.
 * The same framework label is passed to the base Label constructor.
 */
using System;
using System.Runtime.InteropServices;
using DYMO.Label.Framework.Com.Interfaces;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.DieCutLabel))]
    [Guid("EBC0B008-F70C-42b1-BA48-9ED70F735425")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class DieCutLabel : Label, IDieCutLabel
    {
        readonly DYMO.Label.Framework.DieCutLabel _label;

        internal DieCutLabel(DYMO.Label.Framework.DieCutLabel label)
            : base(label)
        {
            _label = label;
        }
        #region ILabel impl

        /// <summary>
        /// A fixed string that tells COM clients which kind of label they hold, without asking the
        /// framework label.
        /// </summary>
        public string LabelType
        {
            get
            {
                return "DieCutLabel";
            }
        }

        #endregion

        #region IDieCutLabel impl

        /// <summary>
        /// Returns the rectangle stored under objectName in the framework label's ObjectBounds
        /// indexer.
        /// </summary>
        public IRect GetObjectPosition(string objectName)
        {
            return _label.ObjectBounds[objectName];
        }

        /// <summary>
        /// Writes through the same indexer, so a later GetObjectPosition with that name reads this
        /// rectangle back.
        /// </summary>
        public void SetObjectPosition(string objectName, IRect position)
        {
            _label.ObjectBounds[objectName] = position;
        }

        /// <summary>
        /// The bounds rectangle is passed as given; only the object is converted.
        /// </summary>
        public void AddObject(ILabelObject obj, IRect bounds)
        {
            _label.AddObject(Utils.VerifyLabelObject(obj), bounds);
        }

        public void DeleteObject(ILabelObject obj)
        {
            _label.DeleteObject(Utils.VerifyLabelObject(obj));
        }

        /// <summary>
        /// x and y are forwarded unchanged; this wrapper does not check that they stay on the
        /// label.
        /// </summary>
        public void MoveObject(ILabelObject obj, double x, double y)
        {
            _label.MoveObject(Utils.VerifyLabelObject(obj), x, y);
        }

        public void ResizeObject(ILabelObject obj, double width, double height)
        {
            _label.ResizeObject(Utils.VerifyLabelObject(obj), width, height);
        }

        public void BringToFront(ILabelObject obj)
        {
            _label.BringToFront(Utils.VerifyLabelObject(obj));
        }

        public void SendToBack(ILabelObject obj)
        {
            _label.SendToBack(Utils.VerifyLabelObject(obj));
        }

        #endregion
    }
}
