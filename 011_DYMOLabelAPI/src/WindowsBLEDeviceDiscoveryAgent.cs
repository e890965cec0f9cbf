/*
 * Discovers Bluetooth LE label printers on Windows by watching advertisements filtered to known
 * printer service UUIDs. StartScanForDevices checks that the Bluetooth radio is on, then starts an
 * active watcher, and StopScanForDevices stops and detaches it. For each matching advertisement,
 * the Received handler resolves the device name and id, caching them by Bluetooth address. It then
 * reports the device through DeviceFound with a factory that builds the printer communication
 * object. A semaphore makes handler runs take turns over the cache and lookups.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Windows.Printers.Decorators;
using DYMO.LabelAPI.Printers;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Radios;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI
{
	[DYMOExportAttribute(typeof(IDeviceDiscoveryAgent), true)]
	public sealed class WindowsBLEDeviceDiscoveryAgent : BaseBLEDeviceDiscoveryAgent
	{
		private BluetoothLEAdvertisementWatcher _watcher;
		/// <summary>
		/// One permit, so only one Received handler at a time gets past the wait.
		/// </summary>
		private SemaphoreSlim _scanSemaphore = new SemaphoreSlim(1, 1);
		/// <summary>
		/// Keyed by the 64-bit Bluetooth address, so repeat advertisements from a known device skip
		/// the device lookup.
		/// </summary>
		private Dictionary<ulong, (string DeviceName, string DeviceID)> _foundDevices = [];




		public WindowsBLEDeviceDiscoveryAgent()
			: base()
		{
		}

		protected override async Task StartScanForDevices()
		{
			// With no Bluetooth radio, or with the radio off, no watcher is created and the call
			// returns quietly.
			if (!await GetBluetoothIsEnabledAsync())
				return;

			var filter = new BluetoothLEAdvertisementFilter();
			foreach(var service in PrinterServiceUUIDs.Keys)
			{
				// Each key must be a parseable GUID string; Guid.Parse throws FormatException
				// otherwise.
				filter.Advertisement.ServiceUuids.Add(Guid.Parse(service));
			}

			_watcher = new BluetoothLEAdvertisementWatcher
			{
				ScanningMode = BluetoothLEScanningMode.Active,
				AdvertisementFilter = filter
			};

			_watcher.AllowExtendedAdvertisements = true;
			_watcher.Received += _watcher_Received;
			_watcher.Start();
		}

		protected override void StopScanForDevices()
		{
			if (_watcher != null)
			{
				// A watcher is stopped, detached and released only while in the Started state.
				if (_watcher.Status == BluetoothLEAdvertisementWatcherStatus.Started)
				{
					_watcher.Stop();
					_watcher.Received -= this._watcher_Received;
					_watcher = null;
				}

			}
		}

		private async void _watcher_Received(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
		{
			string foundServiceUUID = null;

			foreach (var serviceUUID in args.Advertisement.ServiceUuids)
			{
				// Guid.ToString() gives lowercase hyphenated text, so keys match only in that
				// form; the mapped value, not the UUID, is what gets reported.
				if (PrinterServiceUUIDs.ContainsKey(serviceUUID.ToString()))
				{
					foundServiceUUID = PrinterServiceUUIDs[serviceUUID.ToString()];
					break;
				}
			}

			if (foundServiceUUID != null)
			{


				byte[] advertisingBuffer = null;
				// Left null when the advertisement carries no manufacturer data.
				if (args.Advertisement.ManufacturerData.Count > 0)
				{
					// only take the first manufacturer data block.
					advertisingBuffer = args.Advertisement.ManufacturerData.First().Data.ToArray();
				}

				await _scanSemaphore.WaitAsync();
				try
				{
					string deviceName = null;
					string deviceId = null;

					// First look in the diction to see if we have already
					// retreived the device name.
					if (_foundDevices.ContainsKey(args.BluetoothAddress))
					{
						var foundBluetoothDeviceData = _foundDevices[args.BluetoothAddress];
						deviceName = foundBluetoothDeviceData.DeviceName;
						deviceId = foundBluetoothDeviceData.DeviceID;
					}
					else
					{
						try
						{
							// The lookup may yield null; the device object is disposed once its
							// name and id have been read.
							using var bluetoothDevice = await BluetoothLEDevice.FromBluetoothAddressAsync(args.BluetoothAddress);
							if (bluetoothDevice != null)
							{
								deviceName = bluetoothDevice.Name;
								deviceId = bluetoothDevice.DeviceId;
							}
						}
						catch (Exception ex) when (ex is ArgumentNullException || ex is ArgumentException)
						{
							DYMOLog.Error(ex);
							// Returning here still runs the finally block, so the semaphore is
							// released.
							return;
						}
					}

					// A device without a name or id is neither reported nor cached, so its next
					// advertisement retries the lookup.
					if (!string.IsNullOrEmpty(deviceName) && !string.IsNullOrEmpty(deviceId))
					{

						// The factory captures the name and id, and builds the decorators and
						// communication object only when invoked.
						DeviceFound(foundServiceUUID, deviceName, advertisingBuffer, () =>
						{
							var decorator = new LabelManagerBLEPrinterCommunicationDecorator();
							var printDecorator = new LabelManagerBLEPrintDecorator(deviceId);
							return new LabelManagerBLEPrinterCommunication(deviceName, decorator, printDecorator);
						});


						// TryAdd leaves an existing entry untouched; cached devices are still
						// reported again on every advertisement.
						_foundDevices.TryAdd(args.BluetoothAddress, (deviceName, deviceId));
					}
				}
				finally
				{
					_scanSemaphore.Release();
				}
			}
		}

		private async Task<bool> GetBluetoothIsEnabledAsync()
		{
			var radios = await Radio.GetRadiosAsync();
			// Only the first Bluetooth radio found is checked.
			var bluetoothRadio = radios.FirstOrDefault(radio => radio.Kind == RadioKind.Bluetooth);
			return bluetoothRadio != null && bluetoothRadio.State == RadioState.On;
		}
	}
}
