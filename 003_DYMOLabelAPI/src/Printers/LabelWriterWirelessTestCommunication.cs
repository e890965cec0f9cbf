/*
 * Stands in for a LabelWriter Wireless link. It always reports Idle and connected. For every label
 * it is asked to print, it sends the same embedded .prn resource over CommProtocol. The label
 * contents, print parameters and resolution are never used.
 */
using System.Threading.Tasks;
namespace DYMO.LabelAPI.Printers
{
    using DYMO.CrossPlatform.Common;
    using DYMO.CrossPlatform.Common.Interfaces;
    using DYMO.LabelAPI.Interfaces;
    using DYMO.LabelAPI.Public.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    public class LabelWriterWirelessTestCommunication : IPrinterCommunication, IPrint, IPrinterConnected
    {
        private string _connString;
        /// <summary>
        /// CommProtocol must be assigned before Print is called; Print dereferences it for every
        /// label.
        /// </summary>
        public ICommunicationsProtocol CommProtocol;

        public LabelWriterWirelessTestCommunication(string IP, int port)
        {
            // Builds the connection string in the "IP;port" form that is passed to
            // CommProtocol.Open.
            _connString = string.Format("{0};{1}", IP, port);
        }

        public EPrintState State { get { return EPrintState.Idle; } }

        public bool Connected { get { return true; } }

        public event EventHandler PrintStateChanged;
        public event EventHandler<bool> ConnectionChanged;

        public Task Activate(bool setQueueFromNewLPS = false)
        {
            return Task.CompletedTask;
        }

        public Task Deactivate()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Wraps the single label in a list so that both overloads share one send path.
        /// </summary>
        public Task Print(ILabel<ILayoutManager> label, PrintParameters printParam, IResolution resolution)
        {
            List<ILabel<ILayoutManager>> labels = new List<ILabel<ILayoutManager>>();
            labels.Add(label);
            return Print(labels, printParam, resolution);
        }

        public Task Print(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            var temp = this.PrintStateChanged;
            var temp2 = this.ConnectionChanged;

            // Each label gets its own open, write and close cycle, so three labels send the
            // resource three times. An empty sequence sends nothing.
            foreach (var label in labels)
            {
                CommProtocol.Open(this._connString);
                using (Stream stream = typeof(LabelWriterWirelessTestCommunication).GetTypeInfo().Assembly
                        .GetManifestResourceStream("DYMO.LabelAPI.Resources.Test.1933089.prn"))
                {
                    var buffer = new byte[stream.Length];
                    stream.Read(buffer, 0, (int)stream.Length);
                    // The whole buffer goes out on the PrintJob channel in a single Write.
                    CommProtocol.Write(buffer, buffer.Length, EChannels.PrintJob);
                }

                CommProtocol.Close();
            }
            return Task.CompletedTask;
        }

        public void Dispose()
        {
        }
    }
}
