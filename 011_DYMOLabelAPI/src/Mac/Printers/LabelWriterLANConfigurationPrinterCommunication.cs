/*
 * Adds reading and writing of a LabelWriter's Ethernet configuration to the roll-detection
 * communication. While either LAN call runs, SuspendStatusRequests makes UpdatePrinterStatus skip
 * its status query. The finally blocks clear the flag again even when the call throws.
 */
using DYMO.LabelAPI.Public.Interfaces;
using System;

namespace DYMO.LabelAPI.Mac.Printers
{
    internal class LabelWriterLANConfigurationPrinterCommunication : LabelWriterRollDetectionPrinterCommunication, ILANConfiguration
    {
        private bool SuspendStatusRequests {
            get;
            set;
        }
        public LabelWriterLANConfigurationPrinterCommunication(MacPrinter printer) :
            base(printer)
        {

        }

        /// <summary>
        /// Status polling is skipped entirely while a LAN call holds the flag. The base refresh is
        /// not queued for later.
        /// </summary>
        internal override void UpdatePrinterStatus()
        {
            if (!SuspendStatusRequests)
            {
                base.UpdatePrinterStatus();
            }
        }

        public LANConfiguration GetLANConfiguration()
        {
            try
            {
                SuspendStatusRequests = true;

                var commandResultLANConfiguration = new CommandResultLANConfiguration();

                var commandResult = PrintingSupportGateway.GetEthernetConfiguration(Printer);
                // An empty reply from the gateway means no configuration could be read and raises
                // InvalidOperationException.
                if (commandResult.Length == 0)
                {
                    throw new InvalidOperationException("Unable to get LAN Configuration");
                }

                // The raw reply bytes are parsed by CommandResultLANConfiguration, which exposes
                // the decoded settings.
                commandResultLANConfiguration.SetRawBytes(commandResult);

                return commandResultLANConfiguration.LANConfiguration;
            }
            finally
            {
                SuspendStatusRequests = false;
            }
        }

        public int SetLANConfiguration(LANConfiguration configuration)
        {
            try
            {
                SuspendStatusRequests = true;

                var commandLANConfiguration = CommandLANConfiguration.GetWriteCommand(configuration);

                var result = PrintingSupportGateway.SetEthernetConfiguration(Printer, commandLANConfiguration.Payload);


                // The gateway's boolean is turned into a status code: 0 on success, 1 on failure.
                return result ? 0 : 1;
            }
            finally
            {
                SuspendStatusRequests = false;
            }
        }
    }
}
