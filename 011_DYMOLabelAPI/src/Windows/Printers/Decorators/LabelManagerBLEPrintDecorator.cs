/*
 * Drives a label printer over Bluetooth LE. InitializeConnection opens the device, finds exactly
 * one GATT service and, within it, a write characteristic and a notifying read characteristic.
 * WriteData pushes bytes through the write characteristic, which only InitializeConnection sets.
 * CleanupConnection releases and nulls every connection field. Notifications from the read
 * characteristic are forwarded as raw bytes to OnStatusValueChanged. Exceptions of the kinds
 * accepted by IsBLEException become false results or log entries instead of propagating.
 */
using System.Linq;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Printers;
using Microsoft.Win32;
using System;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace DYMO.LabelAPI.Windows.Printers.Decorators
{
    internal class LabelManagerBLEPrintDecorator : BaseLabelManagerBLEPrintDecorator
    {
        private const GattCharacteristicProperties _readCharProps = GattCharacteristicProperties.Read | GattCharacteristicProperties.Notify;

        /// <summary>
        /// The identifier passed to BluetoothLEDevice.FromIdAsync when a connection is opened.
        /// </summary>
        private string _deviceId;

        private BluetoothLEDevice _device;
        private GattDeviceService _service;
        private GattCharacteristic _writeChar;
        private GattCharacteristic _readChar;

        public LabelManagerBLEPrintDecorator(string deviceId)
        {
            _deviceId = deviceId;
        }

        public override async Task<IDYMOBitmap> GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored)
        {
            var labelBmp = await base.GetLabelBitmap(label, resolution, offsets, isMirrored);

            // Hands the rendered bitmap to DbgSaveBitmap, then returns it as the base class
            // produced it.
            labelBmp.DbgSaveBitmap(0);

            return labelBmp;
        }

        protected override async Task<bool> InitializeConnection()
        {
            try
            {
                _device = await BluetoothLEDevice.FromIdAsync(_deviceId);
                // A null device means the ID resolved to no device, and the method reports failure
                // without touching the other fields.
                if (_device == null)
                {
                    return false;
                }

                GattDeviceServicesResult serviceResult = await _device.GetGattServicesForUuidAsync(Guid.Parse("be3dd650-2b3e-42f1-99c1-f0f749dd0678"));
                // Exactly one matching service is required. Zero services, several services or any
                // status other than Success all count as failure.
                if (serviceResult.Status == GattCommunicationStatus.Success && serviceResult.Services.Count == 1)
                {
                    _service = serviceResult.Services.First();
                }
                else
                {
                    return false;
                }

                GattCharacteristicsResult charResult = await _service.GetCharacteristicsForUuidAsync(Guid.Parse("be3dd651-2b3e-42f1-99c1-f0f749dd0678"));
                if (charResult.Status == GattCommunicationStatus.Success && charResult.Characteristics.Count == 1)
                {
                    _writeChar = charResult.Characteristics.First();
                }
                else
                {
                    return false;
                }

                // The same one-match rule applies to the read characteristic as to the write
                // characteristic.
                charResult = await _service.GetCharacteristicsForUuidAsync(Guid.Parse("be3dd652-2b3e-42f1-99c1-f0f749dd0678"));
                if (charResult.Status == GattCommunicationStatus.Success && charResult.Characteristics.Count == 1)
                {
                    _readChar = charResult.Characteristics.First();

                    // Writing Notify to the client configuration descriptor asks the peripheral to
                    // send value changes. The handler is attached only after that write succeeds.
                    GattWriteResult result = await _readChar.WriteClientCharacteristicConfigurationDescriptorWithResultAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);
                    if (result.Status == GattCommunicationStatus.Success)
                    {
                        _readChar.ValueChanged += _readChar_ValueChanged;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex) when (IsBLEException(ex))
            {
                // A failed attempt leaves any objects it already obtained in the fields.
                // CleanupConnection handles whatever is non-null.
                return false;
            }
        }

        protected override async Task<bool> WriteData(byte[] data)
        {
            try
            {
                // Sends the whole array as a single GATT write and returns true only on Success
                // status. Exceptions that IsBLEException rejects still propagate.
                GattWriteResult result = await _writeChar.WriteValueWithResultAsync(data.AsBuffer());
                return result.Status == GattCommunicationStatus.Success;
            }
            catch (Exception ex) when (IsBLEException(ex))
            {
                DYMOLog.Error(ex);
                return false;
            }
        }

        protected override async Task CleanupConnection()
        {
            try
            {
                // Each resource gets its own try, so a failure on one still lets the others be
                // released. The finally blocks null every field whatever happens.
                try
                {
                    if (_readChar != null)
                    {
                        // Detaching the handler first means later notifications no longer reach
                        // OnStatusValueChanged while the descriptor is reset.
                        _readChar.ValueChanged -= _readChar_ValueChanged;
                        await _readChar.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.None);
                    }
                }
                catch (Exception ex) when (IsBLEException(ex))
                {
                    DYMOLog.Error(ex);
                }
                finally
                {
                    _readChar = null;
                }

                _writeChar = null;

                try
                {
                    // Teardown runs from characteristic to service to device, the reverse of the
                    // order InitializeConnection acquires them.
                    _service?.Dispose();
                }
                catch (Exception ex) when (IsBLEException(ex))
                {
                    DYMOLog.Error(ex);
                }
                finally
                {
                    _service = null;
                }

                try
                {
                    _device?.Dispose();
                }
                catch (Exception ex) when (IsBLEException(ex))
                {
                    DYMOLog.Error(ex);
                }
                finally
                {
                    _device = null;
                }
            }
            finally
            {
                // Runs even when an exception that no filter matched escapes the cleanup.
                GC.Collect();
            }
        }

        protected override async Task SaveDebugPrintData(byte[] bytes)
        {
            // Writes the bytes only when the current user's registry key holds a non-empty
            // DebugBLEPrintDataFilename value; otherwise nothing happens. Every exception here,
            // not just the Bluetooth kinds, is logged and swallowed.
            try
            {
                var baseKey = "Software\\DYMO\\DYMOConnect";
                object keyResult = Registry.CurrentUser.OpenSubKey(baseKey, false);
                if (keyResult is RegistryKey)
                {
                    object keyValue = ((RegistryKey)keyResult).GetValue("DebugBLEPrintDataFilename");
                    if (keyValue != null)
                    {
                        string debugPrintDataFilename = keyValue.ToString();
                        if (!string.IsNullOrEmpty(debugPrintDataFilename))
                        {
                            await File.WriteAllBytesAsync(debugPrintDataFilename, bytes);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
            }
        }

        private void _readChar_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            // Copies the notification buffer into a byte array before passing it on.
            OnStatusValueChanged(args.CharacteristicValue.ToArray());
        }

        private bool IsBLEException(Exception ex)
        {
            // Used as an exception filter, so any other type, such as NullReferenceException,
            // passes through unhandled.
            return ex is ObjectDisposedException ||
                   ex is System.InvalidOperationException ||
                   ex is ArgumentException ||
                   ex is OperationCanceledException ||
                   ex is System.Runtime.InteropServices.COMException ||
                   ex is UnauthorizedAccessException ||
                   ex is FileNotFoundException;
        }
    }
}
