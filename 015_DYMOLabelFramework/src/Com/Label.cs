/*
 * Wraps framework labels, label objects and continuous-label cells in COM-visible classes whose
 * members forward each call to the wrapped framework instance. Label holds the framework label and
 * passes object names, text, saving and printing through. ContinuousLabel keeps a second, typed
 * reference to the same instance for its length-mode and root-cell members. Properties that return
 * objects or collections build new wrappers on every read, so a COM client never gets a cached
 * wrapper. Colors builds fixed color values, again as a new instance per read.
 */
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using DYMO.Label.Framework.Com.Interfaces;

namespace DYMO.Label.Framework.Com
{
    /// <summary>
    /// COM wrapper of a framework label. Created by WrapperFactory as DieCutLabel or ContinuousLabel.
    /// </summary>
    [ComVisible(true)]
    [Guid("DA6C2C71-A488-475B-982A-8B8681E8D761")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public abstract class Label : ILabel
    {
        /// <summary>
        /// The wrapped framework label, assigned once in the constructor; every member of this
        /// class delegates to it.
        /// </summary>
        private readonly DYMO.Label.Framework.Label _label;

        internal DYMO.Label.Framework.Label FrameworkLabel
        {
            get { return _label; }
        }

        /// <summary>
        /// Internal, so only code in this assembly can build a wrapper. Null is not checked here,
        /// so a null label fails only at the first member call.
        /// </summary>
        internal Label(DYMO.Label.Framework.Label label)
        {
            _label = label;
        }

        public IStringList ObjectNames
        {
            get { return new StringList(_label.ObjectNames); }
        }

        public ILabelObjects Objects
        {
            // Each read builds a new collection. Every framework object goes through
            // WrapperFactory<LabelObject>.Create and is cast to ILabelObject, so two reads give
            // distinct wrappers over the same objects.
            get { return new LabelObjects(_label.Objects.Select(o => (ILabelObject)WrapperFactory<LabelObject>.Create(o))); }
        }

        public ILabelObject GetObjectByName(string objectName)
        {
            // What happens for an unknown name depends on the framework lookup and on how the
            // factory handles its result.
            return WrapperFactory<LabelObject>.Create(_label.GetObjectByName(objectName));
        }

        public string GetObjectText(string objectName)
        {
            return _label.GetObjectText(objectName);
        }

        public void SetObjectText(string objectName, string text)
        {
            _label.SetObjectText(objectName, text);
        }

        public void SaveToFile(string fileName)
        {
            _label.SaveToFile(fileName);
        }

        public string SaveToXml()
        {
            return _label.SaveToXml();
        }

        public void Print(string printerName, string printParamsXml, string labelSetXml)
        {
            // The print-parameter XML is parsed by PrintParams.LoadXml before the framework call,
            // so a parse failure throws here before printing starts. labelSetXml is passed through
            // unparsed.
            _label.Print(printerName, DYMO.Label.Framework.PrintParams.LoadXml(printParamsXml), labelSetXml);
        }
    }

    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.ContinuousLabel))]
    [Guid("9701DAD1-2115-4415-84DE-10EE37F46D2B")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class ContinuousLabel : Label, IContinuousLabel
    {
        /// <summary>
        /// The same reference the base class stores, typed as the continuous label so the members
        /// below can reach its length-mode and root-cell API without casting.
        /// </summary>
        readonly DYMO.Label.Framework.ContinuousLabel _label;

        internal ContinuousLabel(DYMO.Label.Framework.ContinuousLabel label)
            : base(label)
        {
            _label = label;
        }

        public string LabelType
        {
            // A constant type tag for COM callers; it does not read the wrapped label.
            get { return "ContinuousLabel"; }
        }

        public ContinuousLabelLengthMode LengthMode
        {
            get { return _label.LengthMode; }
        }

        public void SetAutoLengthMode()
        {
            _label.SetAutoLengthMode();
        }

        public void SetFixedLengthMode(double fixedLength)
        {
            _label.SetFixedLengthMode(fixedLength);
        }

        public double GetFixedLength()
        {
            return _label.GetFixedLength();
        }

        public IContinuousLabelCell RootCell
        {
            // The root cell is cast to the concrete framework ContinuousLabelCell. Any other
            // IContinuousLabelCell implementation would throw InvalidCastException. A new wrapper
            // is built on each read.
            get { return new ContinuousLabelCell((DYMO.Label.Framework.ContinuousLabelCell)_label.RootCell); }
        }
    }

    /// <summary>
    /// COM wrapper of a framework label object; objects with no wrapper of their own get this one.
    /// </summary>
    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.LabelObject))]
    [Guid("B8F78CAE-DEC8-4EBA-97C8-A2715AA46B6F")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class LabelObject : ILabelObject
    {
        private readonly DYMO.Label.Framework.LabelObject _frameworkObject;

        internal DYMO.Label.Framework.LabelObject FrameworkObject
        {
            get { return _frameworkObject; }
        }

        internal LabelObject(DYMO.Label.Framework.LabelObject frameworkObject)
        {
            _frameworkObject = frameworkObject;
        }

        public string Name
        {
            get { return _frameworkObject.Name; }
        }
    }

    /// <summary>
    /// Live COM view of a cell's subcells.
    /// </summary>
    [ComVisible(true)]
    [Guid("0B870DD9-B1DD-4FDC-9CCB-CFE30D88153F")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class ContinuousLabelCellList : IContinuousLabelCellList
    {
        /// <summary>
        /// The framework's list itself, not a copy, so Count and the indexer reflect later changes
        /// to the subcells.
        /// </summary>
        private readonly System.Collections.Generic.IList<DYMO.Label.Framework.IContinuousLabelCell> _list;

        internal ContinuousLabelCellList(System.Collections.Generic.IList<DYMO.Label.Framework.IContinuousLabelCell> list)
        {
            _list = list;
        }

        public IEnumerator GetEnumerator()
        {
            // Each enumeration wraps the cells lazily and anew, with the same cast to
            // ContinuousLabelCell as the indexer.
            return _list.Select(c => new ContinuousLabelCell((DYMO.Label.Framework.ContinuousLabelCell)c)).GetEnumerator();
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public IContinuousLabelCell this[int index]
        {
            // An out-of-range index throws from the underlying list. Two reads of the same index
            // give distinct wrappers over one cell.
            get { return new ContinuousLabelCell((DYMO.Label.Framework.ContinuousLabelCell)_list[index]); }
        }
    }

    /// <summary>
    /// Each property creates a new Color on every read. Transparent uses the four-argument
    /// constructor and the others use three.
    /// </summary>
    internal static class Colors
    {
        internal static IColor Black { get { return new Color(0, 0, 0); } }
        internal static IColor White { get { return new Color(255, 255, 255); } }
        internal static IColor LightGray { get { return new Color(0xD3, 0xD3, 0xD3); } }
        internal static IColor Gray { get { return new Color(0x80, 0x80, 0x80); } }
        internal static IColor DarkGray { get { return new Color(0xA9, 0xA9, 0xA9); } }
        internal static IColor Transparent { get { return new Color(0, 255, 255, 255); } }
    }
}
