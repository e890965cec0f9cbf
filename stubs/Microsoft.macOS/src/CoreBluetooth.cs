// Stand-in for CoreBluetooth of .NET for macOS: advertisement keys, UUIDs, services and characteristics.
// There is no Bluetooth stack here: these are plain values.
using System;
using Foundation;

namespace CoreBluetooth
{
    public static class CBAdvertisement
    {
        public static readonly NSString DataLocalNameKey = new NSString("kCBAdvDataLocalName");
        public static readonly NSString DataManufacturerDataKey = new NSString("kCBAdvDataManufacturerData");
        public static readonly NSString DataServiceUUIDsKey = new NSString("kCBAdvDataServiceUUIDs");
    }

    public class CBUUID : NSObject
    {
        private readonly Guid _uuid;

        private CBUUID(Guid uuid) { _uuid = uuid; }

        /// <summary>
        /// Guid.Parse takes only the full 128-bit form here, so a short 16- or 32-bit UUID string
        /// throws FormatException; CoreBluetooth accepts those.
        /// </summary>
        public static CBUUID FromString(string uuid) => new CBUUID(Guid.Parse(uuid));

        public override string ToString() => _uuid.ToString("D").ToUpperInvariant();
        public override bool Equals(object obj) => obj is CBUUID other && other._uuid == _uuid;
        public override int GetHashCode() => _uuid.GetHashCode();
    }

    public class CBAttribute : NSObject
    {
        public CBAttribute(CBUUID uuid) { UUID = uuid; }

        public CBUUID UUID { get; }
    }

    public class CBService : CBAttribute
    {
        public CBService(CBUUID uuid, CBCharacteristic[] characteristics) : base(uuid) { Characteristics = characteristics; }

        public CBCharacteristic[] Characteristics { get; }
    }

    public class CBCharacteristic : CBAttribute
    {
        public CBCharacteristic(CBUUID uuid) : base(uuid) { }

        public NSData Value { get; set; }
    }
}
