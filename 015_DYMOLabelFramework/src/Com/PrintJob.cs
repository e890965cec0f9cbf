/*
 * Collects labels for one print run on a given printer and prints them through a framework print
 * job. The constructor must succeed before AddLabel or Print can be used, since it creates the
 * framework job that both forward to.
 */
using System;
using System.Runtime.InteropServices;
using DYMO.Label.Framework.Com.Interfaces;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [Guid("C6D00E43-3F53-4e28-A158-AF5C650A07B9")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class PrintJob : IPrintJob
    {
        readonly DYMO.Label.Framework.IPrintJob _printJob;

        /// <summary>
        /// The null check runs first so a missing printer fails before VerifyPrinter tries to get
        /// the framework printer out of the COM printer; printParams is passed on as given.
        /// </summary>
        internal PrintJob(IPrinter printer, IPrintParams printParams)
        {
            DYMO.Label.Framework.Utils.CheckParamForNull(printer, "printer");
            DYMO.Label.Framework.Printer frameworkPrinter = Utils.VerifyPrinter(printer);
            _printJob = new DYMO.Label.Framework.PrintJob(frameworkPrinter, printParams);
        }

        public void AddLabel(ILabel label)
        {
            // Same order: null check, then VerifyLabel turns the COM label into the framework
            // label the job accepts.
            DYMO.Label.Framework.Utils.CheckParamForNull(label, "label");
            _printJob.AddLabel(Utils.VerifyLabel(label));
        }

        public void Print()
        {
            _printJob.Print();
        }
    }
}
