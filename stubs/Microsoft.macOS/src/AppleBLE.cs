// Stand-in for the Apple Bluetooth LE wrapper over CoreBluetooth (namespace DYMO.CrossPlatform.Apple.Shared.BLE)
// that the Mac build of 011 calls. There is no Bluetooth stack here: a scan finds nothing and a connect fails.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreBluetooth;
using Foundation;

namespace DYMO.CrossPlatform.Apple.Shared.BLE
{
    public class BLEDiscoveredDeviceArgs : EventArgs
    {
        public BLEDiscoveredDeviceArgs(BLEDevice device, NSDictionary advertisementData)
        {
            Device = device;
            AdvertisementData = advertisementData;
        }

        public BLEDevice Device { get; }

        public NSDictionary AdvertisementData { get; }
    }

    public class CharacteristicValueUpdatedEventArgs : EventArgs
    {
        public CharacteristicValueUpdatedEventArgs(CBCharacteristic characteristic, byte[] data)
        {
            Characteristic = characteristic;
            Data = data;
        }

        public CBCharacteristic Characteristic { get; }

        public byte[] Data { get; }
    }

    public class AppleBLEManager
    {
        public static AppleBLEManager Instance { get; } = new AppleBLEManager();

        public event EventHandler<BLEDiscoveredDeviceArgs> DeviceDiscovered;

        /// <summary>No radio here: the scan ends at once and DeviceDiscovered is never raised.</summary>
        public Task StartScanningForDevices(IEnumerable<Guid> serviceUuids) => Task.CompletedTask;

        public void StopScanningForDevices()
        {
        }

        public Task<bool> ConnectDevice(BLEDevice device, int timeout) => Task.FromResult(false);

        public Task DisconnectDevice(BLEDevice device, int timeout) => Task.CompletedTask;
    }

    public class BLEDevice
    {
        private readonly List<CBService> _services = new List<CBService>();

        public BLEDevice(params CBService[] services)
        {
            _services.AddRange(services);
        }

        public event EventHandler<CharacteristicValueUpdatedEventArgs> CharacteristicValueUpdated;

        public Task<CBService> GetService(Guid uuid)
            => Task.FromResult(_services.Find(s => s.UUID.Equals(CBUUID.FromString(uuid.ToString()))));

        public Task<CBCharacteristic> GetCharacteristic(CBService service, Guid uuid)
            => Task.FromResult(Array.Find(service?.Characteristics ?? new CBCharacteristic[0], c => c.UUID.Equals(CBUUID.FromString(uuid.ToString()))));

        public Task SetNotifyValue(bool enabled, CBCharacteristic characteristic) => Task.CompletedTask;

        /// <summary>Keeps the written bytes as the characteristic's value; false without a characteristic.</summary>
        public Task<bool> WriteData(byte[] data, CBCharacteristic characteristic)
        {
            if (characteristic == null)
                return Task.FromResult(false);
            characteristic.Value = new NSData(data);
            return Task.FromResult(true);
        }

        public void Cleanup()
        {
        }
    }
}
