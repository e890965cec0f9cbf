using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.LabelAPI
{
    /// <summary> Extension methods the label model calls on values of other types. </summary>
    public static class ValueExtensions
    {
        /// <summary> True when the two values differ by no more than range. </summary>
        public static bool CloseEnough(this float value, float other, float range = 0.0001f)
        {
            return Math.Abs(value - other) <= range;
        }

        public static float TwipsToInches(this float twips)
        {
            return twips / 1440f;
        }

        public static float AsFloat(this string value)
        {
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary> The XML root name given by the type's export attribute. </summary>
        public static string GetXmlRootName(this IDYMOXMLSerializable obj)
        {
            return obj.GetType().GetTypeInfo().GetCustomAttributes<DYMOXMLRootExportAttribute>(false).First().RootName;
        }

        public static int ToBatteryPercentage(this EBatteryLevel level)
        {
            switch (level)
            {
                case EBatteryLevel.CriticallyLow: return 5;
                case EBatteryLevel.Low: return 25;
                case EBatteryLevel.Medium: return 50;
                default: return 100;
            }
        }
    }
}
