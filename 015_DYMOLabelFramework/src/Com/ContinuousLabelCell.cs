/*
 * Exposes one cell of a continuous label's layout to COM clients by forwarding every member to a
 * framework cell held in a read-only field. Nested subcells and the cell's label object go back
 * out as newly made COM wrappers. Objects coming in are turned into framework objects before they
 * reach the cell. Size is changed only through the three Set methods, and SizeMode is read-only,
 * so it reports which of them was last applied by the framework cell.
 */
using System;
using System.Runtime.InteropServices;
using DYMO.Label.Framework.Com.Interfaces;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [Guid("DBCA8BD6-6051-4b67-A3E1-7EA101BB923A")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class ContinuousLabelCell : IContinuousLabelCell
    {
        private readonly DYMO.Label.Framework.ContinuousLabelCell _cell;
 
        /// <summary>
        /// Lets code inside the assembly get the framework cell back out of a COM wrapper.
        /// </summary>
        internal DYMO.Label.Framework.ContinuousLabelCell Cell
        {
            get { return _cell; }
        }

        internal ContinuousLabelCell(DYMO.Label.Framework.ContinuousLabelCell cell)
        {
            _cell = cell;
        }

        public IContinuousLabelCellList Subcells
        {
            // Each read builds a new list wrapper around the same framework subcell list, so two
            // reads give two different wrapper objects over shared data.
            get { return new ContinuousLabelCellList(_cell.Subcells); }
        }

        public ContinuousSubcellsOrientation SubcellsOrientation
        {
            get { return _cell.SubcellsOrientation; }
            set { _cell.SubcellsOrientation = value; }
        }

        public ContinuousLabelCellSizeMode SizeMode
        {
            get { return _cell.SizeMode; }
        }

        public void SetAutoSize()
        {
            _cell.SetAutoSize();
        }

        public void SetFixedSize(double fixedSize)
        {
            _cell.SetFixedSize(fixedSize);
        }

        public void SetProportionalSize(double ratio)
        {
            _cell.SetProportionalSize(ratio);
        }

        public double GetFixedSize()
        {
            return _cell.GetFixedSize();
        }

        public double GetProportionalRatio()
        {
            return _cell.GetProportionalRatio();
        }

        public ILabelObject LabelObject
        {
            // A cell with no object yields null rather than a wrapper; otherwise WrapperFactory
            // builds a COM wrapper for the framework object on every read.
            get { return _cell.LabelObject == null ? null : WrapperFactory<LabelObject>.Create(_cell.LabelObject); }
            // The incoming COM object goes through Utils.VerifyLabelObject, which returns the
            // framework object that the cell actually stores.
            set { _cell.LabelObject = Utils.VerifyLabelObject(value); }
        }

        public IThickness ObjectMargin
        {
            get { return _cell.ObjectMargin; }
            set { _cell.ObjectMargin = value; }
        }

        public double BorderWidth
        {
            get { return _cell.BorderWidth; }
            set { _cell.BorderWidth = value; }
        }

        public DashStyle BorderStyle
        {
            get { return _cell.BorderStyle; }
            set { _cell.BorderStyle = value; }
        }

        public IColor BorderColor
        {
            get { return _cell.BorderColor; }
            set { _cell.BorderColor = value; }
        }
    }
}
