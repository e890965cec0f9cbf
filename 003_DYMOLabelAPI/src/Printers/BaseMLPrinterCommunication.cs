/*
 * Talks to a family of label makers that report status as raw bytes, move a cutter and keep a
 * Bluetooth configuration. Subclasses supply the transport through the abstract read and send
 * methods. UpdatePrinterStatus calls TryGetStatus, which parses the bytes into Status, and then
 * copies battery, charging, consumable and errors out of it. The cutter and discoverability
 * members turn a request into a byte payload or a config object and pass it to the subclass.
 * GetLabelInfo maps the media code in the status to a label name, and that name to a label
 * definition.
 */
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.PrinterCommands;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Printers
{
    internal abstract class BaseMLPrinterCommunication : BaseLabelManagerLegacyPrinterCommunication, ICutter, IBTConfiguration
    {
        private const string MEDIA_TYPE_0 = "empty";
        private const string MEDIA_TYPE_1 = "24mm D1";
        private const string MEDIA_TYPE_2 = "19mm D1";
        private const string MEDIA_TYPE_3 = "12mm D1";
        private const string MEDIA_TYPE_4 = "6mm D1";
        private const string MEDIA_TYPE_5 = "9mm D1";
        private const string MEDIA_TYPE_6 = "24mm D1";
        private const string MEDIA_TYPE_7 = "19mm D1";
        private const string MEDIA_TYPE_8 = "12mm D1";
        private const string MEDIA_TYPE_9 = "6mm D1";
        private const string MEDIA_TYPE_10 = "9mm D1";
        private const string MEDIA_TYPE_11 = "24mm D1";
        private const string MEDIA_TYPE_12 = "19mm D1";
        private const string MEDIA_TYPE_13 = "12mm D1";
        private const string MEDIA_TYPE_14 = "6mm D1";
        private const string MEDIA_TYPE_15 = "9mm D1";
        protected const int CUTTER_CONTROL_ID = 4103;
        protected const int BT_CONFIGURATION_ID = 12292;
        /// <summary>
        /// GetBluetoothConfig accepts a response only when it is exactly this many bytes long; any
        /// other length gives null.
        /// </summary>
        protected const int BT_CONFIG_RSP_LEN = 10;

        /// <summary>
        /// Indexed by the media code from the status. Code 0 means no cartridge, and the five names
        /// repeat for codes 1–5, 6–10 and 11–15, so codes 1 and 6 both resolve to "24mm D1".
        /// </summary>
        protected static readonly ReadOnlyCollection<string> CartridgeLabelNames = new ReadOnlyCollection<string>(new string[]
        {
            BaseMLPrinterCommunication.MEDIA_TYPE_0,
            BaseMLPrinterCommunication.MEDIA_TYPE_1,
            BaseMLPrinterCommunication.MEDIA_TYPE_2,
            BaseMLPrinterCommunication.MEDIA_TYPE_3,
            BaseMLPrinterCommunication.MEDIA_TYPE_4,
            BaseMLPrinterCommunication.MEDIA_TYPE_5,
            BaseMLPrinterCommunication.MEDIA_TYPE_6,
            BaseMLPrinterCommunication.MEDIA_TYPE_7,
            BaseMLPrinterCommunication.MEDIA_TYPE_8,
            BaseMLPrinterCommunication.MEDIA_TYPE_9,
            BaseMLPrinterCommunication.MEDIA_TYPE_10,
            BaseMLPrinterCommunication.MEDIA_TYPE_11,
            BaseMLPrinterCommunication.MEDIA_TYPE_12,
            BaseMLPrinterCommunication.MEDIA_TYPE_13,
            BaseMLPrinterCommunication.MEDIA_TYPE_14,
            BaseMLPrinterCommunication.MEDIA_TYPE_15,
        });
        /// <summary>
        /// Only TryGetStatus assigns it. A successful parse replaces it, a parse exception sets it
        /// to null, and an empty reply leaves the previous value.
        /// </summary>
        protected CommandResultStatus Status { get; set; }

        public BaseMLPrinterCommunication(string printerName, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator) :
            base(printerName, printerCommunicationDecorator, printDecorator)
        {

        }

        internal override Task UpdatePrinterStatus()
        {
            bool gotStatus = TryGetStatus();

            if (gotStatus)
            {
                BatteryLevel = Status.BatteryLevel;
                IsCharging = Status.ChargingStatus == CommandResultStatus.EChargingStatus.Charging;
                // A code outside 0–15 makes GetLabelInfo return null, and CurrentConsumable then
                // becomes null.
                CurrentConsumable = GetLabelInfo(Status.MainBayMediaType);
                UpdatePrinterErrors(this.Status);
            }
            else
            {
                // On failure battery and errors are cleared, but CurrentConsumable keeps its last
                // value.
                BatteryLevel = 0;
                IsCharging = false;
                Errors = null;
            }

            return Task.CompletedTask;
        }

        public abstract bool IsCutterExposed();

        public bool ExposeCutter()
        {
            // Returns true without any word back from the printer, because SendMoveCutterTo
            // returns nothing.
            MoveCutterTo(CommandSPCutter.CutterPositionDown);
            return true;
        }

        public bool HideCutter()
        {
            MoveCutterTo(CommandSPCutter.CutterPositionUp);
            return true;
        }

        void MoveCutterTo(int degrees)
        {
            // GetBytes gives the four bytes of the int in machine order. On a little-endian host,
            // resizing to two keeps the low 16 bits, least significant first: 300 (0x012C) becomes
            // {0x2C, 0x01}. The reversal runs only on big-endian hosts.
            byte[] dataBytes = BitConverter.GetBytes(degrees);

            Array.Resize(ref dataBytes, 2);

            if (!BitConverter.IsLittleEndian)
                Array.Reverse(dataBytes);

            SendMoveCutterTo(dataBytes);
        }

        protected abstract void SendMoveCutterTo(byte[] bytes);

        public EBTDiscoverablity? GetDiscoverablity()
        {
            MlsBluetoothConfig config = GetBluetoothConfig();

            // A response of the wrong length gives null, which the caller sees as unknown
            // discoverability.
            if (config == null) return null;

            return (EBTDiscoverablity)config.Discoverability;
        }

        public EBTDiscoverablity? SetDiscoverablity(EBTDiscoverablity disc)
        {
            MlsBluetoothConfig config = GetBluetoothConfig();

            // Reads the current config first so that only the discoverability field changes. When
            // no valid config comes back, nothing is sent, yet the requested value is still
            // returned.
            if (config != null)
            {
                config.Discoverability = (MlsDiscoverability)disc;
                SendDiscoverabilityToPrinter(config);
            }

            return disc;
        }

        protected abstract void SendDiscoverabilityToPrinter(MlsBluetoothConfig config);

        private MlsBluetoothConfig GetBluetoothConfig()
        {
            byte[] respBuffer = GetBluetoothConfigFromPrinter();

            if (respBuffer.Length != BT_CONFIG_RSP_LEN) return null;

            return new MlsBluetoothConfig(respBuffer);
        }

        protected abstract byte[] GetBluetoothConfigFromPrinter();

        static LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> GetLabelInfo(int indicatedCartridge)
        {
            try
            {
                // An index outside 0–15 makes the indexer throw ArgumentOutOfRangeException, a
                // subclass of ArgumentException, which is logged below and gives null. A name with
                // no matching label definition also gives null, through FirstOrDefault.
                string labelName = CartridgeLabelNames[indicatedCartridge];

                var labelInfo = LabelInfoFactory.GetRegionableLabelInfosForPrinter("DYMO MobileLabeler").FirstOrDefault(a => a.PaperInfo.Name == labelName);

                return labelInfo;
            }
            catch (ArgumentException ex)
            {
                DYMOLog.Error(ex);
                return null;
            }
        }

        protected bool TryGetStatus()
        {
            try
            {
                byte[] statusBytes = GetStatusBytes();

                // An empty byte array returns false and leaves Status untouched, unlike the parse
                // failures below, which reset it to null.
                if (statusBytes.Length > 0)
                {
                    var commandResultStatus = new CommandResultStatus();
                    commandResultStatus.SetRawBytes(statusBytes);

                    Status = commandResultStatus;

                    return true;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is IndexOutOfRangeException)
            {
                // Only ArgumentException and IndexOutOfRangeException land here; any other failure
                // from GetStatusBytes or SetRawBytes reaches the caller.
                Status = null;
            }

            return false;
        }

        protected abstract byte[] GetStatusBytes();
    }
}
