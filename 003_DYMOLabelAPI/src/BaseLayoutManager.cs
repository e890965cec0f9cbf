/*
 * Keeps an ordered list of label objects for one label: it creates and names them, reorders and
 * removes them, and re-raises their layout and content events to its own listeners. Objects join
 * through Add, which puts each in the list, subscribes to its events and its layout's events, and
 * applies the parent label's color matrix; removal undoes the subscriptions. The parent label is
 * assigned once, and object creation reads its colors, so it must be set first. The manager's
 * bounds are read from the parent, and the parent's size and orientation changes arrive through
 * OnLabelChanged. Subclasses supply the default layout, minimum object size and XML reading, while
 * XML writing and cloning work here over the list.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    abstract class BaseLayoutManager : BasePropertyNotify, ILayoutManager
    {
        #region "XML Element names"

        const string LAYOUT_MANAGER = "LayoutManager";
        const string TYPE = "Type";
        const string ROTATION_BEHAVIOR = "RotationBehavior";
        const string LABEL_OBJECTS = "LabelObjects";

        #endregion

        protected BaseLayoutManager()
        {
            // New managers rotate their objects when the label's orientation changes and keep a
            // fixed length until a subclass or caller changes these defaults.
            RotationBehavior = ELabelRotationBehavior.RotateObjects;
            LengthBehavior = ELabelLengthBehavior.FixedLength;
        }
        
        /// <summary>
        /// Only objects that implement IUpdateAfterPrint are touched, and each gets the same
        /// specificValue; other objects are skipped.
        /// </summary>
        public void Update(String specificValue = "")
        {
            foreach (var item in LabelObjects)
            {
                var updatable = item as IUpdateAfterPrint;
                if (updatable != null)
                {
                    updatable.Update(specificValue);
                }
            }
         }


        public T AddLabelObject<T>()
            where T : ILabelObject
        {
            // The generated name is the type name plus the smallest free number, so adding a third
            // object of a type whose "0" and "1" names are taken gets suffix 2.
            return AddLabelObject<T>(GenerateLabelObjectName(typeof(T)));
        }

        #region "Label object management"

        /// <summary>
        /// Swaps the target with its neighbor at the next index, so it moves one place toward the
        /// end of the list; when it is already last, nothing changes. The target is expected to be
        /// in the list.
        /// </summary>
        public void BringForwards(ILabelObject target)
        {
            var idx = _labelObjects.IndexOf(target);

            var obj = _labelObjects[idx];

            if (idx + 1 < _labelObjects.Count)
            {
                _labelObjects[idx] = _labelObjects[idx + 1];
                _labelObjects[idx + 1] = obj;
            }
        }


        /// <summary>
        /// Mirror of BringForwards: swaps with the previous index and leaves the first item where
        /// it is.
        /// </summary>
        public void SendBackwards(ILabelObject target)
        {
            var idx = _labelObjects.IndexOf(target);

            var obj = _labelObjects[idx];

            if (idx > 0)
            {
                _labelObjects[idx] = _labelObjects[idx - 1];
                _labelObjects[idx - 1] = obj;
            }
        }

        /// <summary>
        /// Shifts every item after the target back one slot and puts the target last; for [A,B,C,D]
        /// with target B the loop writes C to 1 and D to 2, then B to 3, giving [A,C,D,B].
        /// </summary>
        public void BringToFront(ILabelObject target)
        {
            var idx = _labelObjects.IndexOf(target);

            var obj = _labelObjects[idx];

            for (; idx + 1 < _labelObjects.Count; idx++)
            {
                    _labelObjects[idx] = _labelObjects[idx + 1];
            }

            _labelObjects[idx] = obj;
        }

        /// <summary>
        /// Shifts every item before the target forward one slot and puts the target first; for
        /// [A,B,C,D] with target C the result is [C,A,B,D].
        /// </summary>
        public void SendToBack(ILabelObject target)
        {
            var idx = _labelObjects.IndexOf(target);

            var obj = _labelObjects[idx];

            for (; idx > 0; idx--)
            {
                _labelObjects[idx] = _labelObjects[idx - 1];
            }

            _labelObjects[idx] = obj;
        }

        #endregion

        public T AddLabelObject<T>(string name)
            where T : ILabelObject
        {
            // Calls the protected Add directly, so the given name is kept as is and is not put
            // through the renaming in AddLabelObject(ILabelObject).
            T retVal = CreateLabelObject<T>(name);
            Add(retVal);
            return retVal;
        }

        public T CreateLabelObject<T>() where T : ILabelObject
        {
            return CreateLabelObject<T>(GenerateLabelObjectName(typeof(T)));
        }

        public T CreateLabelObject<T>(string name) where T : ILabelObject
        {
            // The concrete factory for T is looked up through the service locator; the subclass
            // gives the starting layout, and the colors come from the parent's LabelInfo, so
            // Parent must already be set. The object is only created here, not added to the list.
            var factory = ServiceLocator.Instance.CreateTypeFromInterface<ILabelObjectFactory<T>>();
            var layout = CreateDefaultLayout();
            return factory.CreateLabelObject(name, layout, _parent.LabelInfo.BackgroundColor, _parent.LabelInfo.ForegroundColor);
        }

        protected abstract ObjectLayout CreateDefaultLayout();

        public abstract DYMOSize MinimumObjectSize(ILabelObject labelObject);

        public event EventHandler<ObjectLayoutChangedEventArgs> ObjectLayoutChanged;

        public event EventHandler<LabelObjectContentChangedEventArgs> LabelObjectContentChanged;

        /// <summary>
        /// Hook for subclasses, called before LabelObjectContentChanged is raised for the changed
        /// object.
        /// </summary>
        protected virtual void OnContentChanged(ILabelObject labelObject)
        {

        }

        public virtual void AddLabelObject(ILabelObject labelObject)
        {
            
            string objOrigenName = labelObject.Name;

            // Counts existing objects whose runtime type matches the new one; the new object is
            // not in the list yet, so it is not counted.
            int objCount = LabelObjects.Where(w => w.GetType().ToString() == labelObject.GetType().ToString()).Count();

            string newName = objOrigenName;

            if (LabelObjects.FirstOrDefault(a => a.Name == objOrigenName ) != null)
            {
                // On a name clash the name is cut to its letters and the type count is appended:
                // with "Text0" and "Text1" present, adding another "Text1" of that type gives
                // "Text" + 2 = "Text2".
                newName = new string(labelObject.Name.Where(char.IsLetter).ToArray()) + objCount.ToString();
            }
            else
            {
                newName = objOrigenName ?? "";
            }

            // If that name is also taken, the count is raised and appended to the original name
            // rather than the letters-only one: "Text1" with count 3 becomes "Text13".
            while(LabelObjects.FirstOrDefault(a => a.Name == newName) != null)
            {
                objCount++;
                newName = string.Format("{0}{1}", objOrigenName, objCount);
            }

            labelObject.Name = newName;
            
            Add(labelObject);
        }

        protected virtual void Add(ILabelObject labelObject, bool inClone = false)
        {
            ObjectLayout layout = labelObject.Layout;
            // The list holds each object once; a repeated Add leaves its position unchanged.
            if (_labelObjects.Contains(labelObject) == false)
            {
                _labelObjects.Add(labelObject);
            }
            AddHandlers(layout);
            AddHandlers(labelObject);
            // Colors are applied after the handlers are attached and only when a parent exists,
            // see UpdateColors.
            UpdateColors(labelObject);
        }

        protected void AddHandlers(ObjectLayout layout)
        {
            layout.OnSizeChanged += LayoutOnSizeChanged;
            layout.OnLocationChanged += LayoutOnLocationChanged;
        }

        protected void AddHandlers(ILabelObject labelObject)
        {
            labelObject.ContentChanged += LabelObjectContentChangedHandler;
            labelObject.PropertyChanged += LabelObjectPropertyChanged;
        }

        protected void UpdateColors(ILabelObject labelObject)
        {
            // Only objects implementing IColorizable take the parent label's color matrix; without
            // a parent nothing is applied.
            if (Parent != null && (labelObject) is IColorizable)
            {
                (labelObject as IColorizable).ColorMatrix = Parent.LabelInfo.ColorMatrix;
            }
        }

        protected void RemoveHandlers(ObjectLayout layout)
        {
            layout.OnSizeChanged -= LayoutOnSizeChanged;
            layout.OnLocationChanged -= LayoutOnLocationChanged;
        }

        protected void RemoveHandlers(ILabelObject labelObject)
        {
            labelObject.ContentChanged -= LabelObjectContentChangedHandler;
            labelObject.PropertyChanged -= LabelObjectPropertyChanged;
        }

        protected void LabelObjectContentChangedHandler(object sender, LabelObjectContentChangedEventArgs e)
        {
            // The subclass hook runs first, then listeners get the object's own sender and
            // arguments unchanged.
            OnContentChanged(sender as ILabelObject);
            if (LabelObjectContentChanged != null)
            {
                LabelObjectContentChanged(sender, e);
            }
        }

        protected virtual void LabelObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Location and size changes of any managed layout both arrive at OnObjectLayoutChanged,
        /// which re-raises them with this manager as sender.
        /// </summary>
        protected void LayoutOnLocationChanged(object sender, ObjectLayoutChangedEventArgs e)
        {
            OnObjectLayoutChanged(e);
        }

        protected virtual void LayoutOnSizeChanged(object sender, ObjectLayoutChangedEventArgs e)
        {
            OnObjectLayoutChanged(e);
        }

        protected void OnObjectLayoutChanged(ObjectLayoutChangedEventArgs args)
        {
            if (ObjectLayoutChanged != null)
            {
                ObjectLayoutChanged(this, args);
            }
        }

        public ELabelLengthBehavior LengthBehavior
        {
            get;
            set;
        }

        public ELabelRotationBehavior RotationBehavior
        {
            get;
            set;
        }

        protected virtual ObjectLayout LayoutFactory(DYMOPoint origin, DYMOSize size)
        {
            // The Rect overload delegates here, so a subclass that overrides this overload changes
            // how both overloads build layouts.
            return ObjectLayoutFactory.Create(origin, size);
        }

        protected virtual ObjectLayout LayoutFactory(DYMORect rect)
        {
            return LayoutFactory(rect.Location, rect.Size);
        }

        public virtual void Remove(object obj)
        {
            // Anything that is not an ILabelObject is ignored.
            ILabelObject labelObject = obj as ILabelObject;

            if (labelObject != null)
            {
                Remove(labelObject);
            }
        }

        protected virtual void Remove(ILabelObject labelObject)
        {
            // Handlers are detached from the object's current Layout instance, which is the one
            // Add subscribed to as long as ReplaceLayout is used to change layouts.
            RemoveHandlers(labelObject.Layout);
            RemoveHandlers(labelObject);
            _labelObjects.Remove(labelObject);
        }

        public virtual void RemoveAll()
        {
            // Iterates over a copy because Remove takes items out of the live list.
            foreach (var item in _labelObjects.ToArray())
            {
                Remove(item);
            }
            _labelObjects.Clear();
        }

        protected virtual void ReplaceLayout(ILabelObject labelObject, ObjectLayout newLayout)
        {
            // Copies origin and size into the existing layout object instead of swapping it, so
            // the size and location handlers attached in Add stay on the same instance.
            labelObject.Layout.OriginLocation = newLayout.OriginLocation;
            labelObject.Layout.Size = newLayout.Size;
        }

        #region "Layout Bounds Related"

        public event EventHandler<LayoutManagerSizeChangeRequestArgs> SizeChangeRequest;

        /// <summary>
        /// Raised only when someone has subscribed; the args carry the requested rectangle.
        /// </summary>
        private void OnSizeChangeRequest(DYMORect newSize)
        {
            if (SizeChangeRequest != null)
            {
                var args = new LayoutManagerSizeChangeRequestArgs(newSize);
                SizeChangeRequest(this, args);
            }
        }

        protected void ResetLayoutBounds(bool ignoreParentSize = false)
        {
            if (Parent == null)
            {
                return;
            }

            // With no objects the content size defaults to 0.5 by 0.5; otherwise it spans from the
            // bounds' origin to the farthest right and bottom edges, e.g. a right edge of 3.0 with
            // origin X 0.25 gives width 2.75.
            float w = 0.5f, h = 0.5f;
            if (LabelObjects.Count() > 0)
            {
                w = LabelObjects.Max(lo => lo.Layout.Rect.Right) - LayoutBounds.Location.X;
                h = LabelObjects.Max(lo => lo.Layout.Rect.Bottom) - LayoutBounds.Location.Y;
            }

            // The dimension across the tape follows the label: height in landscape, width
            // otherwise; only the other one grows with content.
            if (ignoreParentSize == false)
            {
                if (Parent.Orientation == ELabelOrientation.Landscape)
                {
                    h = Parent.LayoutBounds.Size.Height;
                }
                else
                {
                    w = Parent.LayoutBounds.Size.Width;
                }
            }

            var size = new DYMOSize(w, h);
            var parentLocation = Parent.LayoutBounds;
            // The result keeps the parent's origin; the LayoutBounds setter only turns it into a
            // SizeChangeRequest when it differs from the current bounds and this manager
            // implements ISupportsResizeRequest.
            LayoutBounds = new DYMORect(parentLocation.Location, size);
        }

        public virtual ILabel<ILayoutManager> Parent
        {
            get
            {
                return _parent;
            }
            // The parent can be assigned only once; a second assignment throws, so the
            // LabelChanged subscription made here is never doubled.
            set
            {
                if (_parent != null)
                {
                    throw new InvalidOperationException();
                }
                _parent = value;

                _parent.LabelChanged += OnLabelChanged;
            }
        }

        public bool IsValidRender
        {
            get
            {
                // An empty list counts as valid; the loop stops at the first object that reports
                // an invalid render.
                bool retVal = true;
                foreach (var labelObject in LabelObjects)
                {
                    if (labelObject.IsValidRender == false)
                    {
                        retVal = false;
                        break;
                    }
                }
                return retVal;
            }
        }

        protected virtual void OnLabelChanged(object sender, LabelChangedEventArgs e)
        {
            // Size and orientation are checked separately, so an event args value whose Change is
            // Size takes only the first branch.
            if (e.Change == ELabelChangeType.Size)
            {
                LayoutBounds = _parent.LayoutBounds;
            }
            if (e.Change == ELabelChangeType.Orientation)
            {
                // With the Clear behavior an orientation change removes every object through
                // Remove, which detaches their handlers.
                if (RotationBehavior == ELabelRotationBehavior.RotateObjects)
                {
                    RotateAllObjects(Parent.Orientation);
                }
                else if (RotationBehavior == ELabelRotationBehavior.DoNothing)
                {
                    // No-op
                }
                else if (RotationBehavior == ELabelRotationBehavior.Clear)
                {
                    ClearAllObjects();
                }
                else
                {
                    // Unknown case
                }
            }
        }

        protected virtual void RotateAllObjects(ELabelOrientation parentOrientation)
        {
            if (LabelObjects.Count > 0)
            {
                throw new NotImplementedException();
            }
        }

        protected virtual void ClearAllObjects()
        {
            foreach (var item in LabelObjects.ToArray())
            {
                Remove(item);
            }
        }

        #endregion

        /// <summary>
        /// Tries suffixes 0, 1, 2 and so on after the type's short name and returns the first one
        /// no object uses, e.g. with "Foo0" and "Foo1" taken it returns "Foo2".
        /// </summary>
        private string GenerateLabelObjectName(Type labelType)
        {
            int n = 0;

            while (true)
            {
                string checkName = labelType.Name;
                string newName = String.Format("{0}{1}", checkName, n);
                if (LabelObjects.Cast<ILabelObject>().Where(obj => obj.Name.Equals(newName)).Count() == 0)
                {
                    return newName;
                }
                n++;
            }
        }

        public IEnumerableCollection<ILabelObject> LabelObjects
        {
            get
            {
                return _labelObjects;
            }
        }

        /// <summary>
        /// The getter reads the parent's bounds, so Parent must be set; the setter stores nothing
        /// and only raises a size request.
        /// </summary>
        public DYMORect LayoutBounds
        {
            get
            {
                return Parent.LayoutBounds;
            }
            protected set
            {
                if (	value.Equals(LayoutBounds) == false
                        && this is ISupportsResizeRequest)
                {
                    OnSizeChangeRequest(value);
                }
            }
        }

        /// <summary>
        /// Each object is cloned in list order and added to the other manager through Add, so order
        /// and names carry over and the clones' events go to the other manager.
        /// </summary>
        protected void CloneHelper(BaseLayoutManager other)
        {
            foreach (var item in LabelObjects.ToArray())
            {
                var item2 = (ILabelObject) item.Clone();
                other.Add(item2, true);
            }
        }

        #region Equals/GetHashCode

        public override bool Equals(object obj)
        {
            bool retVal = false;

            BaseLayoutManager baseLayoutManager = (obj as BaseLayoutManager);
            // Two managers are equal only when both behaviors, the bounds and the object
            // collections all compare equal.
            if(baseLayoutManager != null
               && LengthBehavior == baseLayoutManager.LengthBehavior
               && RotationBehavior == baseLayoutManager.RotationBehavior
               && LayoutBounds.Equals(baseLayoutManager.LayoutBounds)
               && LabelObjects.Equals(baseLayoutManager.LabelObjects))
            {
                retVal = true;
            }
            return retVal;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        public virtual void Serialize(XmlWriter writer)
        {
            // The root name comes from the subclass's DYMOXMLRootExport attribute.
            var rootName = this.GetXmlRootName();
            // A subclass without a root name cannot be written; the exception is thrown before
            // anything reaches the writer.
            if(String.IsNullOrEmpty(rootName))
            {
                throw new InvalidOperationException("XmlRoot name not defined. XmlRoot must be defined on any ILayoutManager");
            }

            //start the element for this layout manager
            writer.WriteStartElement(rootName);
            
                //write the rotation behavior
                writer.WriteElementString(ROTATION_BEHAVIOR, RotationBehavior.ToString());
                
                //start of container for label objects
                writer.WriteStartElement(LABEL_OBJECTS);
            
                    //write the label objects
                    foreach (var labelItem in LabelObjects )
                    {
                        // Objects are written in list order, so reading them back with
                        // AddLabelObjectFromXml restores the same order.
                        labelItem.Serialize(writer);
                    }
            
                //end of label objects
                writer.WriteEndElement();

            //end of the root element for the layout manager
            writer.WriteEndElement();
        }

        protected void AddLabelObjectFromXml(XmlReader reader)
        {
            // The reader is expected to sit on one label object's element; the factory builds the
            // object, and Add keeps its stored name without renaming.
            ILabelObject labelObj = LabelObjectFactory.Create(reader);
			Add(labelObj, true);
        }


        protected ILabel<ILayoutManager> _parent;
        /// <summary>
        /// The list order is the order used by the reordering methods, serialization and cloning.
        /// </summary>
        EnumerableCollection<ILabelObject> _labelObjects = new EnumerableCollection<ILabelObject>();

        public abstract void Deserialize(XmlReader reader);
    }
}
