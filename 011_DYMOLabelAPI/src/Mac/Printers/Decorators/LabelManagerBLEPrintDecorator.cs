/*
 * Carries LabelManager print data over Bluetooth LE on Mac. It connects through the shared
 * AppleBLEManager, then looks up one service and two characteristics by fixed GUIDs. Print bytes
 * go to the write characteristic. Notifications on the read characteristic are passed up as status
 * changes. WriteData depends on InitializeConnection having set _writeChar, and CleanupConnection
 * resets these fields to null.
 */
using System;
using System.Threading.Tasks;
using CoreBluetooth;
using DYMO.CrossPlatform.Apple.Shared.BLE;
using DYMO.LabelAPI.Printers;

namespace DYMO.LabelAPI.Mac.Printers.Decorators
{
    internal class LabelManagerBLEPrintDecorator : BaseLabelManagerBLEPrintDecorator
    {
        private readonly BLEDevice _device;
        private CBService _service;
        private CBCharacteristic _writeChar;
        private CBCharacteristic _readChar;
		
        public LabelManagerBLEPrintDecorator(BLEDevice device)
        {
            _device = device;
        }
        
        protected override async Task<bool> InitializeConnection()
        {
            // If the connection fails, the method returns before any lookup, so the service and
            // characteristic fields keep their previous values.
            if (!await AppleBLEManager.Instance.ConnectDevice(_device, 3000))
                return false;
            
            _service = await _device.GetService(Guid.Parse("be3dd650-2b3e-42f1-99c1-f0f749dd0678"));
            _writeChar = await _device.GetCharacteristic(_service, Guid.Parse("be3dd651-2b3e-42f1-99c1-f0f749dd0678"));
            _readChar = await _device.GetCharacteristic(_service, Guid.Parse("be3dd652-2b3e-42f1-99c1-f0f749dd0678"));
            // Notifications are switched on before the handler is attached.
            await _device.SetNotifyValue(true, _readChar);

            // Each successful initialization adds one subscription, and CleanupConnection removes
            // one, so the two calls must be paired.
            _device.CharacteristicValueUpdated += DeviceOnCharacteristicValueUpdated;
            
            return true;
        }

        protected override async Task<bool> WriteData(byte[] data)
        {
            return await _device.WriteData(data, _writeChar);
        }

        protected override async Task CleanupConnection()
        {
            // Unsubscribing first stops status updates from arriving while the device disconnects.
            _device.CharacteristicValueUpdated -= DeviceOnCharacteristicValueUpdated;
            
            await AppleBLEManager.Instance.DisconnectDevice(_device, 3000);
            _device.Cleanup();

            _readChar = null;
            _writeChar = null;
            _service = null;
        }

        private void DeviceOnCharacteristicValueUpdated(object sender, CharacteristicValueUpdatedEventArgs e)
        {
            // Updates from any other characteristic on the device are ignored.
            if(e.Characteristic.Equals(_readChar))
                OnStatusValueChanged(e.Data);
        }

        protected override Task SaveDebugPrintData(byte[] bytes)
        {
            // Debug print data is not saved on this platform.
            return Task.CompletedTask;
        }
    }
}
