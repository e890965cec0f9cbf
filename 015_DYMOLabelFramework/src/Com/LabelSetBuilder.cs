/*
 * Builds a set of label data records for COM clients on top of a framework label set builder.
 * AddRecord returns a record builder to fill, and Xml reads the set as built so far.
 */
using System;
using System.Runtime.InteropServices;
using DYMO.Label.Framework.Com.Interfaces;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [Guid("E6F2F2E5-6D16-4568-8CF1-E22F8D50F783")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class LabelSetBuilder : ILabelSetBuilder
    {
        private readonly DYMO.Label.Framework.LabelSetBuilder _builder;

        public LabelSetBuilder()
        {
            _builder = new DYMO.Label.Framework.LabelSetBuilder();
        }

        public ILabelRecordBuilder AddRecord()
        {
            // Each call adds a record in the framework builder and returns a new COM wrapper
            // around it; the caller then fills it through that wrapper.
            return new LabelRecordBuilder(_builder.AddRecord());
        }

        public string Xml
        {
            // Read straight from the framework builder each time, so it reflects every record
            // added and filled before the read.
            get { return _builder.Xml; }
        }
    }
}
