/*
 * Serves as the base for parsed printer version replies. Each subclass states the reply length it
 * expects and fills the hardware, firmware and product id properties from those bytes.
 */
using System.Diagnostics;
using System.Text;

namespace DYMO.PrinterCommands.Commands.PrinterInfo
{
    public abstract class PrinterVersionBase
    {
        public abstract int GetResponseLength();

        public string HardwareVer { get; protected set; }
        
        public string FirmwareVer { get; protected set; }

        public ushort ProductId { get; protected set; }

        /// <summary>
        /// The Conditional attribute removes calls to this method outside DEBUG builds.
        /// Enum.GetName returns null for a ProductId that matches no PID member, so the "known as"
        /// line is skipped for such ids.
        /// </summary>
        [Conditional("DEBUG")]
        protected void DebugParseResult()
        {
	        var strBldr = new StringBuilder();
	        strBldr.AppendLine(@"======Parsed printer version======");
	        strBldr.AppendLine("Hardware Ver: " + HardwareVer);
	        strBldr.AppendLine("Firmware Ver: " + FirmwareVer);
	        strBldr.AppendLine($"Product ID: {ProductId:X}");
	        string nameByPID = System.Enum.GetName(typeof(PID), ProductId);
	        if (!string.IsNullOrEmpty(nameByPID))
	        {
		        strBldr.AppendLine("Product ID known as '" + nameByPID + "'");
	        }

	        strBldr.AppendLine(@"=================================");
	        strBldr.AppendLine();
        }
    }
}
