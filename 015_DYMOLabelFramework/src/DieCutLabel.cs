using System.Linq;
using DYMO.CALROREX.Runtime;
using DYMO.Label.Framework.Com;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace DYMO.Label.Framework
{
    /// <summary>
    ///A special type of label that has a die-cut (non-continuous) size.
    /// </summary>
    [WrappedType(typeof(CALROREX.Runtime.DieCutLabel))]
    public class DieCutLabel : Label, IDieCutLabel
    {
        private readonly CALROREX.Runtime.DieCutLabel _runtimeLabel;

        internal CALROREX.Runtime.DieCutLabel RuntimeDieCutLabel { get { return _runtimeLabel; } }

        /// <summary>
        /// Used for runtime labels that already exist. If label is not a runtime DieCutLabel,
        /// _runtimeLabel is null and the object-bound members throw later.
        /// </summary>
        internal DieCutLabel(CALROREX.Runtime.Label label)
            : base(label)
        {
            _runtimeLabel = label as CALROREX.Runtime.DieCutLabel;
            // ObjectPositionImpl keeps a back-reference to this label and reads _runtimeLabel on
            // every lookup, so it must be created after that field is set.
            _objectPositionImpl = new ObjectPositionImpl(this);
        }

        /// <summary>
        /// Static so it can run inside the base-constructor call, before this instance exists.
        /// </summary>
        private static CALROREX.Runtime.DieCutLabel CreateRuntimeLabel(string labelId, PaperOrientation paperOrientation)
        {
            var labelInfos = new LabelInfos();
            var dieLabelInfo = labelInfos.GetDieCutLabelInfoById(labelId);
            // An unknown labelId is traced with the stack and then rejected with ArgumentException
            // naming the parameter.
            if (dieLabelInfo == null)
            {
                System.Diagnostics.Trace.TraceError("DieCutLabel.CreateRuntimeLabel(): labelId '{0}' is not found: {1}", labelId, System.Environment.StackTrace);
                throw new System.ArgumentException(string.Format(Strings.LabelIdIsNotFound, labelId), "labelId");
            }

            CALROREX.Runtime.DieCutLabel runtimeLabel = new CALROREX.Runtime.DieCutLabel(paperOrientation, dieLabelInfo, null);
            return runtimeLabel;
        }

        /// <summary>
        /// Initializes new instance of label.
        /// </summary>
        /// <param name="labelId">Ids of the label infos to use for retrieving size of the label.</param>
        /// <param name="paperOrientation">Paper orientation: label can be Portrait or Landscape.</param>
        public DieCutLabel(string labelId, PaperOrientation paperOrientation)
            : base(CreateRuntimeLabel(labelId, paperOrientation))
        {
            _runtimeLabel = RuntimeLabel as CALROREX.Runtime.DieCutLabel;
            _objectPositionImpl = new ObjectPositionImpl(this);
        }

        /// <summary>
        /// Converts a public object to its runtime object, or returns null when
        /// Utils.VerifyLabelObject yields null.
        /// </summary>
        private static CALROREX.Runtime.LabelObject VerifyLabelObject(ILabelObject obj)
        {
            LabelObject wrapper = Utils.VerifyLabelObject(obj);
            if (wrapper == null)
            {
                return null;
            }
            else
            {
                return wrapper.RuntimeObject;
            }
        }
        #region IDieCutLabel

        private class ObjectPositionImpl : IDieCutLabelObjectBounds
        {
            private readonly DieCutLabel _label;

            internal ObjectPositionImpl(DieCutLabel label)
            {
                _label = label;
            }

            #region IDieCutLabelObjectPositions

            private CALROREX.Runtime.DieCutLabel.ObjectInfo GetInfo(string objectName)
            {
                // Matches by name and the first match wins. When two objects share a name, the
                // later ones cannot be reached through the name indexer.
                var info = _label._runtimeLabel.ObjectInfos.FirstOrDefault(oi => oi.LabelObject.Name == objectName);
                if (info == null)
                {
                    System.Diagnostics.Trace.TraceError("ObjectPositionImpl.GetInfo(): object with name '{0}' is not found: {1}", objectName, System.Environment.StackTrace);
                    throw new System.ArgumentException(string.Format(Strings.ObjectNotFound, objectName), "objectName");
                }
                return info;
            }

            private CALROREX.Runtime.DieCutLabel.ObjectInfo GetInfo(CALROREX.Runtime.LabelObject labelObject)
            {
                Utils.CheckParamForNull(labelObject, "labelObject");
                // Matches by reference, so a separate runtime object with the same content is not
                // found.
                var info = _label._runtimeLabel.ObjectInfos.FirstOrDefault(oi => oi.LabelObject == labelObject);
                if (info == null)
                {
                    System.Diagnostics.Trace.TraceError("ObjectPositionImpl.GetInfo(): object is not found on the label, object name is '{0}': {1}", labelObject.Name, System.Environment.StackTrace);
                    throw new System.ArgumentException(string.Format(Strings.ObjectNotFound, labelObject.Name), "labelObject");
                }
                return  info;
            }

            public IRect this[string objectName]
            {
                get
                {
                    // Returns a new Rect. Changing it does not move the object; the object moves
                    // only when a rect is assigned back through the setter.
                    return new Rect(GetInfo(objectName).Bounds);
                }
                set
                {
                    _label._runtimeLabel.Move(GetInfo(objectName).LabelObject, Rect.ToRect(value));
                }
            }

            public IRect this[ILabelObject labelObject]
            {
                get
                {
                    var obj = DieCutLabel.VerifyLabelObject(labelObject);
                    return new Rect(GetInfo(obj).Bounds);
                }
                set
                {
                    var obj = Utils.VerifyLabelObject(labelObject);
                    // Called only for its check: it throws ArgumentException before Move when the
                    // object is not on this label.
                    GetInfo(obj.RuntimeObject);
                    _label._runtimeLabel.Move(obj.RuntimeObject, Rect.ToRect(value));
                }
            }

            #endregion
        }

        private readonly ObjectPositionImpl _objectPositionImpl;

        /// <summary>
        /// Gets collection of label object bounds.
        /// </summary>
        public IDieCutLabelObjectBounds ObjectBounds
        {
            get
            {
                return _objectPositionImpl;
            }
        }

        /// <summary>
        /// Adds new object to the label and specifies its position and size.
        /// </summary>
        /// <param name="labelObject">Object that should be added to the label.</param>
        /// <param name="bounds">Position and size of the object 'labelObject'</param>
        public void AddObject(ILabelObject labelObject, IRect bounds)
        {
            Utils.CheckParamForNull(labelObject, "labelObject");
            _runtimeLabel.Add(VerifyLabelObject(labelObject), Rect.ToRect(bounds));
        }

        /// <summary>
        /// Deletes object from the label.
        /// </summary>
        /// <param name="labelObject">Object to delete from the label.</param>
        public void DeleteObject(ILabelObject labelObject)
        {
            Utils.CheckParamForNull(labelObject, "labelObject");
            _runtimeLabel.Remove(VerifyLabelObject(labelObject));
        }

        /// <summary>
        /// Displaces the object on the label
        /// </summary>
        /// <param name="labelObject">Object to relocate on the label.</param>
        /// <param name="x">New X corrdinate of the object.</param>
        /// <param name="y">New Y corrdinate of the object.</param>
        public void MoveObject(ILabelObject labelObject, double x, double y)
        {
            Utils.CheckParamForNull(labelObject, "labelObject");
            // Reads the bounds, then writes them back with the size kept. Example: (10,20,100,50)
            // moved to x=30, y=40 becomes (30,40,100,50).
            var rect = ObjectBounds[labelObject];
            ObjectBounds[labelObject] = new Rect(x, y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Resizes the object on the label
        /// </summary>
        /// <param name="labelObject">Object to resize.</param>
        /// <param name="width">New Width dimension of the object</param>
        /// <param name="height">New Height dimension of the object</param>
        public void ResizeObject(ILabelObject labelObject, double width, double height)
        {
            Utils.CheckParamForNull(labelObject, "labelObject");
            // Keeps the position and replaces only the size. Both steps throw ArgumentException if
            // the object is not on this label.
            var rect = ObjectBounds[labelObject];
            ObjectBounds[labelObject] = new Rect(rect.X, rect.Y, width, height);
        }

        /// <summary>
        /// Bring object to front (top of Z-order)
        /// </summary>
        /// <param name="labelObject">Object instance from the label.</param>
        public void BringToFront(ILabelObject labelObject)
        {
            Utils.CheckParamForNull(labelObject, "labelObject");
            _runtimeLabel.SendToFront(VerifyLabelObject(labelObject));
        }

        /// <summary>
        /// Bring object to back (down Z-order)
        /// </summary>
        /// <param name="labelObject">Object instance from the label.</param>
        public void SendToBack(ILabelObject labelObject)
        {
            Utils.CheckParamForNull(labelObject, "labelObject");
            _runtimeLabel.SendToBack(VerifyLabelObject(labelObject));
        }

        #endregion

    }
}
