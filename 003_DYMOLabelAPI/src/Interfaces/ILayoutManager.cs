/*
 * Contract for the object that owns a label's collection of label objects. It creates and adds
 * objects, changes their stacking order with the Bring and Send calls, and removes one object or
 * all of them. It raises events when an object's layout or content changes and points back to its
 * label through Parent. Because it extends IUpdateAfterPrint, callers can also refresh it after a
 * print.
 */
using System;
using System.ComponentModel;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface ILayoutManager : IDYMOXMLSerializable, INotifyPropertyChanged, IUpdateAfterPrint
    {
        #region Events

        event EventHandler<ObjectLayoutChangedEventArgs> ObjectLayoutChanged;

        event EventHandler<LabelObjectContentChangedEventArgs> LabelObjectContentChanged;

        #endregion

        #region Calls

        /// <summary>
        /// The generic overloads return the object as its own type, so callers can set
        /// type-specific properties without a cast.
        /// </summary>
        T AddLabelObject<T>() where T : ILabelObject;

        T AddLabelObject<T>(string name) where T : ILabelObject;

        T CreateLabelObject<T>() where T : ILabelObject;

        T CreateLabelObject<T>(string name) where T : ILabelObject;

        /// <summary>
        /// Add a <see cref="ILabelObject" /> to the <see cref="IEnumerableCollection<ILabelObject>" />.
        /// </summary>
        /// <param name="labelObject">
        /// The <see cref="ILabelObject" /> to be added to the collection.
        /// </param>
        void AddLabelObject(ILabelObject labelObject);

        void BringForwards(ILabelObject target);

        void SendBackwards(ILabelObject target);

        void BringToFront(ILabelObject target);

        void SendToBack(ILabelObject target);

        /// <summary>
        /// Remove accepts any object rather than an ILabelObject, so the interface itself does not
        /// limit what callers pass.
        /// </summary>
        void Remove(object obj);

        void RemoveAll();

        DYMOSize MinimumObjectSize(ILabelObject labelObject);

        #endregion
        
        #region Properties

        IEnumerableCollection<ILabelObject> LabelObjects { get; }

        DYMORect LayoutBounds { get; }

        ELabelLengthBehavior LengthBehavior { get; set; }

        ELabelRotationBehavior RotationBehavior { get; set; }

        bool IsValidRender { get; }

        ILabel<ILayoutManager> Parent { get; set; }

        #endregion
    }
}
