/*
 * Builds the write-only command that asks the printer to join a WiFi network, under object id
 * 20491 (0x500B). Its 39-byte payload is a 32-byte SSID, a 6-byte BSSID and one connect byte. The
 * printer returns no payload, and GetResult goes straight to CommandResultWiFiConnect, whose
 * parser reads nothing.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;

namespace DYMO.PrinterCommands
{
    public class CommandWiFiConnect : ControlCommand<WiFiConnect>
    {
        private readonly WiFiConnect _wiFiConnect;

        private CommandWiFiConnect(WiFiConnect wiFiConnect) :
            base(ControlCommandParameters(), CommandDirection.Write)
        {
            _wiFiConnect = wiFiConnect;
        }

        private static ControlCommandParameters ControlCommandParameters()
        {
            return new ControlCommandParameters
                   {
                       ObjectId = 20491,
                       AutoDetermineResponseLength = false,
                       RequiresLock = true,
                       ReadRequestPayloadLen = 0,
                       ReadResponsePayloadLen = 0,
                       WriteRequestPayloadLen = 39,
                       WriteResponsePayloadLen = 0,
                   };
        }

        public static CommandWiFiConnect GetWriteCommand(WiFiConnect wiFiConnect)
        {
            return new CommandWiFiConnect(wiFiConnect);
        }

        /// <summary>
        /// Sample data for simulated replies: a 4-byte SSID and a MAC whose 6 bytes run from 00 to
        /// 05.
        /// </summary>
        public WiFiConnect GetSimulatedData()
        {
            return new WiFiConnect
                   {
                       SSID = "SSID", BSSID = PhysicalAddress.Parse("000102030405"), Connect = true,
                   };
        }

        public byte[] GetSimulatedBytes()
        {
            return AddHeaderPrefix(GetPayloadBytes(GetSimulatedData()));
        }

        protected override byte[] GetWritePayload()
        {
            return GetPayloadBytes(_wiFiConnect);
        }

        public override ICommandResult<WiFiConnect> GetResult(byte[] resultBytes)
        {
            var result = new CommandResultWiFiConnect();
            result.ParseResultBytes(resultBytes);

            return result;
        }

        private byte[] GetPayloadBytes(WiFiConnect data)
        {
            var payload = base.GetWritePayload();
            var pos = 0;

            // The SSID copy isn't clipped to 32 bytes. The cursor steps 32 regardless, so a short
            // name leaves the rest of the slot as the buffer had it.
            var ssidBytes = Encoding.UTF8.GetBytes(data.SSID);
            ssidBytes.CopyTo(payload, pos);
            pos += 32;

            // A null BSSID leaves its 6 bytes untouched instead of throwing, and the cursor still
            // moves past them.
            if (data.BSSID != null)
            {
                var wirelessMacAddressBytes = data.BSSID.GetAddressBytes();
                wirelessMacAddressBytes.CopyTo(payload, pos);
            }
            pos += 6;

            // Connect bool
            payload[pos] = (byte)(data.Connect ? 0 : 1);

            return payload;
        }
    }
}
