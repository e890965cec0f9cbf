/*
 * Builds the read-only command for the WiFi module's connection status, under object id 20483
 * (0x5003), expecting a 48-byte reply. GetResult checks the header and decodes the reply through
 * CommandResultWiFiStatus. GetPayloadBytes serves only simulation: it writes a WiFiStatus in the
 * reply's layout so GetSimulatedBytes can produce a sample answer.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;

namespace DYMO.PrinterCommands
{
    public class CommandWiFiStatus : ControlCommand<WiFiStatus>
    {
        /// <summary>
        /// The constructor is private, so instances come only from GetReadCommand.
        /// </summary>
        private CommandWiFiStatus() :
            base(ControlCommandParameters(), CommandDirection.Read)
        {}

        private static ControlCommandParameters ControlCommandParameters()
        {
            return new ControlCommandParameters
                   {
                       ObjectId = 20483,
                       AutoDetermineResponseLength = false,
                       RequiresLock = true,
                       ReadRequestPayloadLen = 0,
                       ReadResponsePayloadLen = 48,
                       WriteRequestPayloadLen = 0,
                       WriteResponsePayloadLen = 0,
                   };
        }

        public static CommandWiFiStatus GetReadCommand()
        {
            return new CommandWiFiStatus();
        }

        /// <summary>
        /// The sample values fill every field. The SSID takes 14 of its 32 bytes, and the zeros
        /// after it are stripped on parsing.
        /// </summary>
        public WiFiStatus GetSimulatedData()
        {
            return new WiFiStatus
            {
                IPv4Status = EIPv4Status.Enabled,
                IPv6Status = EIPv6Status.Disabled,
                IPv4WirelessConnectionStatus = EIPv4WirelessConnectionStatus.Connected,
                IPv6WirelessConnectionStatus = EIPv6WirelessConnectionStatus.Disconnected,
                IPv4WirelessNetworkStatus = EIPv4WirelessNetworkStatus.IPAssignedViaDHCP,
                IPv6WirelessNetworkStatus = EIPv6WirelessNetworkStatus.IPAssignedManually,
                SignalStrength24G = 90,
                SignalStrength5G = 50,
                IPv4ErrorCode = 10,
                IPv6ErrorCode = 20,
                SSID = "Sample Network",
                BSSID = PhysicalAddress.Parse("000102030405"),
            };
        }

        public byte[] GetSimulatedBytes()
        {
            return AddHeaderPrefix(GetPayloadBytes(GetSimulatedData()));
        }

        public override ICommandResult<WiFiStatus> GetResult(byte[] resultBytes)
        {
            ValidateHeaderBytes(resultBytes);

            var result = new CommandResultWiFiStatus();
            result.ParseResultBytes(resultBytes);

            return result;
        }

        private byte[] GetPayloadBytes(WiFiStatus data)
        {
            // A fresh array is used because the write payload length is 0. Being new, it starts
            // zeroed, which pads the SSID.
            var payload = new byte[GetResponseLength() - ControlCommandConstants.HeaderSize];
            var byteId = 0;

            // The byte order here mirrors CommandResultWiFiStatus.ParseResultBytes field for
            // field; change both together.
            payload[byteId] = (byte) data.IPv4Status;
            byteId++;

            payload[byteId] = (byte)data.IPv6Status;
            byteId++;

            payload[byteId] = (byte)data.IPv4WirelessConnectionStatus;
            byteId++;

            payload[byteId] = (byte)data.IPv6WirelessConnectionStatus;
            byteId++;

            payload[byteId] = (byte)data.IPv4WirelessNetworkStatus;
            byteId++;

            payload[byteId] = (byte)data.IPv6WirelessNetworkStatus;
            byteId++;

            payload[byteId] = data.SignalStrength24G;
            byteId++;

            payload[byteId] = data.SignalStrength5G;
            byteId++;

            payload[byteId] = data.IPv4ErrorCode;
            byteId++;

            payload[byteId] = data.IPv6ErrorCode;
            byteId++;

            // The SSID copy isn't clipped, so the name must encode to at most 32 bytes.
            var ssidBytes = Encoding.UTF8.GetBytes(data.SSID);
            ssidBytes.CopyTo(payload, byteId);
            byteId += 32;

            // BSSID must be set; a null address would throw a NullReferenceException here.
            var bssidBytes = data.BSSID.GetAddressBytes();
            bssidBytes.CopyTo(payload, byteId);

            return payload;
        }
    }
}
