using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Command result for WiFi available networks.
    /// </summary>
    public class CommandResultWiFiAvailableNetworks : ControlCommandResult<WiFiAvailableNetworksResponse>
    {
        /// <summary>
        /// Parses result bytes.
        /// </summary>
        /// <param name="rawBytes">Bytes to parse.</param>
        public override void ParseResultBytes(byte[] rawBytes)
        {
            // Offsets are the encoder's layout shifted past the response header.
            int index = HeaderSize;
            Result = new WiFiAvailableNetworksResponse();

            //Total Frames (one byte) Starting at zero, incremented for each frame going away.
            //For example, 4 frames total would have bytes incremented for each frame going to the printer that brings the byte to 0 at the ending.
            //00 00 00 00 0a 94 00 00, 00 01 18 94 09 0a 00 28, 48 01 02 02 02 0c 03 06, 02 88 63 0f 01 cc 00 02,
            //00 03 70 c3 26 07 c7 0e, 02 37 29 63 27 02 00 01, 06 0d 03 4c 4a e8 38 02, 02 02 0c 03 02 00 00
            Result.TotalFrames = rawBytes[index] + 1;
            index++;
            // Stored as reported. The list length comes from how many 56-byte blocks the buffer
            // holds, not from this count.
            int numNetworksRaw = rawBytes[index];
            Result.NumNetworks = (byte)numNetworksRaw;
            index++;

            //skip 6
            index += 6;

            var networkDetails = new List<WiFiAvailableNetworkDetails>();
            // Reads 56-byte network blocks until the buffer ends. A trailing partial block makes a
            // copy or index throw.
            while (index < rawBytes.Length)
            {
                var detail = new WiFiAvailableNetworkDetails();
                // Skips the countdown byte that opens the first detail frame.
                index++;
                byte[] bssidBytes = new byte[6];
                Array.Copy(rawBytes, index, bssidBytes, 0, 6);
                detail.BSSID = new PhysicalAddress(bssidBytes);

                index += 6;
                detail.Channel = rawBytes[index];
                index++;
                // Skips the reserved byte at the start of the second detail frame.
                index++;
                detail.BSSType = (EDetailsBSSType)rawBytes[index];

                index++;
                detail.SignalStrength = rawBytes[index];

                index++;
                detail.AuthenticationMode = (EDetailsAuthenticationModeScanResult)rawBytes[index];

                index++;
                detail.EncryptionType = (EDetailsEncryptionType)rawBytes[index];

                index++;
                detail.HistoryPosition = rawBytes[index];

                index++;

                //skip 2
                index += 2;

                //UTF-8 encoded network name is 35 bytes long, so let's pull 5 frames worth of name data. 7 bytes for each frame.
                var rawSSID = new byte[35];
                for (int i = 0; i < 5; i++)
                {
                    //skip frame index byte
                    index++;

                    //7 bytes for each frame worth of data
                    Array.Copy(rawBytes, index, rawSSID, i * 7, 7);
                    index += 7;
                }

                //Let's find where the end of the string is
                int endOfString = rawSSID.ToList().IndexOf(0);
                if (endOfString >= 0)
                {
                    //We found it.
                    //Trim ssid.
                    var trimmedBytes = rawSSID.ToList().Take(endOfString).ToArray();
                    detail.SSID = Encoding.UTF8.GetString(trimmedBytes);
                }
                else
                {
                    //Don't have to trim ssid UTF-8 string since it fills the entire space of 35 characters.
                    detail.SSID = Encoding.UTF8.GetString(rawSSID);
                }

                networkDetails.Add(detail);
            }

            Result.NetworkDetails = networkDetails.ToArray();
        }
        /// <summary>
        /// Print all of the available network config data in a string.
        /// </summary>
        [Conditional("DEBUG")]
		private void DebugParseResult()
		{
		    var sb = new StringBuilder();
		    sb.AppendLine("======Parsed wifi available networks======");
		    sb.AppendLine(string.Format("Total frames: {0}", Result.TotalFrames));
		    sb.AppendLine(string.Format("Num networks: {0}", Result.NumNetworks));

		    // Assumes ParseResultBytes has already set NetworkDetails.
		    for (int i = 0; i < Result.NetworkDetails.Length; i++)
		    {
		        var network = Result.NetworkDetails[i];
		        sb.AppendLine(string.Format("~~~~~~Network {0}~~~~~~", i + 1));
		        sb.AppendLine("SSID: " + network.SSID);
		        sb.AppendLine(string.Format("BSSID: {0}", network.BSSID));
		        sb.AppendLine(string.Format("Channel: {0}", network.Channel));
		        sb.AppendLine(string.Format("BSS type: {0}", network.BSSType));
		        sb.AppendLine(string.Format("Signal strength: {0}", network.SignalStrength));
		        sb.AppendLine(string.Format("Authentication mode: {0}", network.AuthenticationMode));
		        sb.AppendLine(string.Format("Encryption type: {0}", network.EncryptionType));
		        sb.AppendLine(string.Format("History position: {0}", network.HistoryPosition));
		        sb.AppendLine("~~~~~~~~~~~~~~~~~~~~~");
		    }
		    sb.AppendLine("==========================================");
		    sb.AppendLine();
		}
    }
}
