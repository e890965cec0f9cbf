/*
 * Returns the Name of the DisplayAttribute on the field whose name equals the value's ToString
 * text, which fits enum members; gives null when the value, the matching field or the attribute is
 * absent.
 */
using System.Linq;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.Attributes
{
    public static class DisplayAttributeHelper
    {
        private const string DEFAULT_VALUE = null;

        public static string GetDisplayName(object value)
        {
            if (value == null)
            {
                return DisplayAttributeHelper.DEFAULT_VALUE;
            }

            string valueStr = value.ToString();

            return value.GetType().GetRuntimeFields().FirstOrDefault(
                p => p.Name == valueStr )?.GetCustomAttribute<DisplayAttribute>()?.Name ?? DisplayAttributeHelper.DEFAULT_VALUE;
        }
    }
}
