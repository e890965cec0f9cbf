using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Wifi network availability command.
    /// </summary>
    public class CommandWiFiAvailableNetworks : ControlCommand<WiFiAvailableNetworksResponse>
    {
        /// <summary>
        /// Request object containing list of networks to query.
        /// </summary>
        private readonly WiFiAvailableNetworksRequest _wiFiAvailableNetworksRequest;
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandWiFiAvailableNetworks" /> class.
        /// </summary>
        /// <param name="wiFiAvailableNetworksRequest">Command request parameters.</param>
        private CommandWiFiAvailableNetworks(WiFiAvailableNetworksRequest wiFiAvailableNetworksRequest)
            : base(ControlCommandParameters(), CommandDirection.Read)
        {
            // MaxNetworks drives both the request byte and the expected response length.
            _wiFiAvailableNetworksRequest = wiFiAvailableNetworksRequest;
        }

        /// <summary>
        /// Gets control command parameters.
        /// </summary>
        /// <returns>Data parameters.</returns>
        private static ControlCommandParameters ControlCommandParameters()
        {
            // The one-byte read request holds MaxNetworks. The response length comes from
            // GetResponseLength, not from ReadResponsePayloadLen.
            return new ControlCommandParameters
            {
                ObjectId = 0x5006,
                AutoDetermineResponseLength = true,
                RequiresLock = true,
                ReadRequestPayloadLen = 1,
                ReadResponsePayloadLen = 0,
                WriteRequestPayloadLen = 0,
                WriteResponsePayloadLen = 0
            };
        }
        /// <summary>
        /// Gets instance of wifi available networks command.
        /// </summary>
        /// <returns>Wifi available networks command.</returns>
        public static CommandWiFiAvailableNetworks GetReadCommand(WiFiAvailableNetworksRequest wiFiAvailableNetworksRequest)
        {
            return new CommandWiFiAvailableNetworks(wiFiAvailableNetworksRequest);
        }
        /// <summary>
        /// Gets simulated data for wifi available networks so you don't have to send it to the printer to create a response.
        /// </summary>
        /// <returns>Simulated data for a wifi available network.</returns>
        public WiFiAvailableNetworksResponse GetSimulatedData()
        {
            // 22 frames is 1 header frame plus 3 networks × 7 frames, so 176 bytes. TotalFrames
            // must agree with the list length, or the encoder writes past its buffer.
            return new WiFiAvailableNetworksResponse
            {
                NumNetworks = 3,
                TotalFrames = 22,
                NetworkDetails = new List<WiFiAvailableNetworkDetails>
                {
                    new WiFiAvailableNetworkDetails
                    {
                        SSID = "Sample Office",
                        BSSID = PhysicalAddress.Parse("F0-E1-D2-C3-B4-A5"),
                        AuthenticationMode = EDetailsAuthenticationModeScanResult.WPA2,
                        EncryptionType = EDetailsEncryptionType.AES,
                        Channel = 7,
                        BSSType = EDetailsBSSType.AdHoc,
                        HistoryPosition = 0,
                        SignalStrength = 77
                    },
                    new WiFiAvailableNetworkDetails
                    {
                        SSID = "CoolNetwork",
                        BSSID = PhysicalAddress.Parse("F0-E1-D2-C3-B4-A5"),
                        AuthenticationMode = EDetailsAuthenticationModeScanResult.WPA2,
                        EncryptionType = EDetailsEncryptionType.AES,
                        Channel = 7,
                        BSSType = EDetailsBSSType.AdHoc,
                        HistoryPosition = 0,
                        SignalStrength = 77
                    },
                    new WiFiAvailableNetworkDetails
                    {
                        SSID = "Acme Inc.",
                        BSSID = PhysicalAddress.Parse("F0-E1-D2-C3-B4-A5"),
                        AuthenticationMode = EDetailsAuthenticationModeScanResult.WPA2,
                        EncryptionType = EDetailsEncryptionType.AES,
                        Channel = 7,
                        BSSType = EDetailsBSSType.AdHoc,
                        HistoryPosition = 0,
                        SignalStrength = 77
                    },
                }.ToArray(),
            };
        }
        /// <summary>
        /// Gets simulated bytes for available networks so you don't have to send it to the printer to create something for unit tests.
        /// </summary>
        /// <returns>Simulated bytes for available networks.</returns>
        public byte[] GetSimulatedBytes()
        {
            return AddHeaderPrefix(GetPayloadBytes(GetSimulatedData()));
        }

        /// <summary>
        /// Gets the payload bytes for read requests.
        /// </summary>
        /// <returns>Payload bytes for read requests.</returns>
        protected override byte[] GetReadPayload()
        {
            var bytes = base.GetReadPayload();

            //set length
            int index = 0;
            // A single byte, so at most 255 networks can be requested.
            bytes[index] = _wiFiAvailableNetworksRequest.MaxNetworks;

            return bytes;
        }
        /// <summary>
        /// Gets length of response bytes.
        /// </summary>
        /// <returns>Length of response.</returns>
        public override int GetResponseLength()
        {
            // Each network takes 7 frames of 8 bytes (56), plus one 8-byte header frame, plus 6
            // header bytes. For MaxNetworks 3: 3×56+8 = 176, and the total is 182.
            int actualLen = _wiFiAvailableNetworksRequest.MaxNetworks * 7 * 8 + 8;
            return ControlCommandConstants.HeaderSize + actualLen;
        }
        /// <summary>
        /// Gets instance of command result from result bytes.
        /// </summary>
        /// <param name="resultBytes">Result bytes to parse for command result.</param>
        /// <returns>Instance of wifi available network command result.</returns>
        public override ICommandResult<WiFiAvailableNetworksResponse> GetResult(byte[] resultBytes)
        {
            ValidateHeaderBytes(resultBytes);

            var result = new CommandResultWiFiAvailableNetworks();
            result.ParseResultBytes(resultBytes);

            return result;
        }
        /// <summary>
        /// Gets bytes for wifi available networks.
        /// </summary>
        /// <param name="data">Data containing values for available networks.</param>
        /// <returns>Available network bytes.</returns>
        private byte[] GetPayloadBytes(WiFiAvailableNetworksResponse data)
        {
            // Each frame is 8 bytes. The buffer must hold 1+7×networks frames, or the later writes
            // go out of range.
            byte[] bytes = new byte[data.TotalFrames * 8];
            int index = 0;
            //Total Frames (one byte) Starting at zero, incremented for each frame going away.
            //For example, 4 frames total would have bytes incremented for each frame going to the printer that brings the byte to 0 at the ending.
            //00 00 00 00 0a 94 00 00, 00 01 18 94 09 0a 00 28, 48 01 02 02 02 0c 03 06, 02 88 63 0f 01 cc 00 02,
            //00 03 70 c3 26 07 c7 0e, 02 37 29 63 27 02 00 01, 06 0d 03 4c 4a e8 38 02, 02 02 0c 03 02 00 00

            byte totalFramesLeft = (byte)(data.TotalFrames - 1);
            // The first byte of each frame is the count of frames still to come, reaching 0 on the
            // last one. With 22 frames this starts at 21.
            bytes[index] = totalFramesLeft;
            index++;

            //Networks Num (One byte) Does not track with the number of frames.  We replace this byte with our own method of tracking throughout the frame.
            bytes[index] = (byte)data.NumNetworks;
            index++;

            //skip 6
            index += 6;

            //start subtracting remaining frames
            totalFramesLeft--;

            // Each network takes 7 frames: two detail frames, then five SSID frames, each starting
            // with the countdown byte.
            foreach (var detail in data.NetworkDetails)
            {
                //this frame is the 'header' frame that has all the data that doesn't include the ssid
                bytes[index] = totalFramesLeft;
                index++;

                //BSSID (MAC address)
                Array.Copy(detail.BSSID.GetAddressBytes(), 0, bytes, index, 6);
                index += 6;

                //Channel
                bytes[index] = detail.Channel;
                index++;

                //subtract remaining frames
                totalFramesLeft--;

                //Reserved
                bytes[index] = totalFramesLeft;
                // The reserved byte opens the second detail frame, so it carries the countdown
                // too.
                index++;

                //BSSType
                bytes[index] = (byte)detail.BSSType;
                index++;

                //SignalStrength
                bytes[index] = detail.SignalStrength;
                index++;

                //AuthenticationMode
                bytes[index] = (byte)detail.AuthenticationMode;
                index++;

                //EncryptionType
                bytes[index] = (byte)detail.EncryptionType;
                index++;

                //HistoryPosition
                bytes[index] = detail.HistoryPosition;
                index++;

                //skip 2
                index += 2;

                //subtract remaining frames
                totalFramesLeft--;

                // Names are zero-padded to 35 bytes. A name that encodes to more than 35 bytes
                // makes the copy throw.
                var ssidBytes = Encoding.UTF8.GetBytes(detail.SSID);
                var ssidSourceBytes = new byte[35];
                Array.Copy(ssidBytes, ssidSourceBytes, ssidBytes.Length);

                //subsequent frames contain the ssid
                for (int i = 0; i < 5; i++)
                {
                    // Each SSID frame is 1 countdown byte plus 7 name bytes, so 5 frames carry 35
                    // bytes.
                    bytes[index] = totalFramesLeft;
                    index++;

                    //network name 7 bytes apiece
                    Array.Copy(ssidSourceBytes, i * 7, bytes, index, 7);
                    index += 7;

                    //subtract remaining frames
                    totalFramesLeft--;
                }
            }

            return bytes;
        }
    }
}
