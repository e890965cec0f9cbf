/*
 * Wraps an object created at runtime from a separately loaded assembly and reaches it through
 * dynamic binding, so no member names are checked at compile time. Most properties read and write
 * the matching member on that object directly. Enum and colour setters go through
 * SetBarcodeLibProperty, which uses reflection to find the target property and convert the value
 * to its declared type. The constructor must succeed before any other member is used, because it
 * alone assigns the wrapped instance.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    public class BarcodeLib
    {
        private const string ASSEMBLY_NAME = "MDYMOBarcode.dll";
        /// <summary>
        /// Holds the instance built in the constructor; each forwarding member fails at runtime if
        /// it is null or lacks the member.
        /// </summary>
        private dynamic _barcodeLib;

        /// <summary>
        /// These HRText settings are kept only in this wrapper and are never passed to the wrapped
        /// object.
        /// </summary>
        public BarcodeRenderer.HRTEmbedding HRTextEmbedding { get; set; }
        public HumanReadablePosition HRTextPosition { get; set; }
        public Rect HRTextPadding { get; set; }
        public Rect HRTextCheckSumPadding { get; set; }
        public FontInfo HRTextFont { get; set; }
        public FontInfo HRTextCheckSumFont { get; set; }

        public BarcodeType BarcodeType
        {
            get { return (BarcodeType)_barcodeLib.BarcodeType; }
            set { SetBarcodeLibProperty(value); }
        }

        public string BarcodeText
        {
            get { return _barcodeLib.BarcodeText; }
            set { _barcodeLib.BarcodeText = value; }
        }

        public BarcodeSize BarcodeSize
        {
            get { return (BarcodeSize)_barcodeLib.BarcodeSize; }
            set { SetBarcodeLibProperty(value); }
        }

        public Color BackColor
        {
            get { return ColorTranslator.FromOle((int)_barcodeLib.BackColor); }
            // ToOle returns an int, which is reinterpreted as uint. For example, Color.Red becomes
            // 255, and the getter casts back to int before FromOle.
            set { SetBarcodeLibProperty((uint)ColorTranslator.ToOle(value)); }
        }

        public Color TextColor
        {
            get { return ColorTranslator.FromOle((int)_barcodeLib.ForeColor); }
            // The name is passed explicitly because the wrapped member is called ForeColor, not
            // TextColor.
            set { SetBarcodeLibProperty((uint)ColorTranslator.ToOle(value), "ForeColor"); }
        }

        /// <summary>
        /// Reads and writes the same BarcodeText member as BarcodeText above.
        /// </summary>
        public string BarcodeData
        {
            get { return _barcodeLib.BarcodeText; }
            set { _barcodeLib.BarcodeText = value; }
        }

        public int BarcodeECLevel
        {
            get { return _barcodeLib.BarcodeECLevel; }
            set { _barcodeLib.BarcodeECLevel = value; }
        }

        public bool IsTransparent
        {
            get { return _barcodeLib.IsTransparent; }
            set { _barcodeLib.IsTransparent = value; }
        }

        public HumanReadablePosition HumanReadablePosition
        {
            get { return (HumanReadablePosition)_barcodeLib.HumanReadablePosition; }
            set { SetBarcodeLibProperty(value); }
        }

        public int HRTPortionsCount
        {
            get { return _barcodeLib.HRTPortionsCount; }
        }

        public BarcodeLib()
        {
            // The DLL is located at runtime rather than referenced, so loading fails here if the
            // file is absent.
            string dllPath = Helpers.GetAssemblyLocationFor3264Component(ASSEMBLY_NAME);
            Trace.TraceInformation(string.Format("Loading barcode lib from {0}", dllPath));

            try
            {
                Assembly assembly = Assembly.LoadFrom(dllPath);
                _barcodeLib = assembly.CreateInstance("MDYMOBarcode.MDYMOBarcode");
            }
            catch (Exception ex)
            {
                // The exception is traced before being rethrown to the caller.
                Trace.TraceInformation(ex.ToString());
                throw ex;
            }
        }

        public void Draw(int dc, int resX, int resY, int x, int y, int barcodeHeight, bool enabledHRT, WidgetRotation rotation)
        {
            _barcodeLib.Draw(dc, resX, resY, x, y, barcodeHeight, enabledHRT, (int)rotation);
        }

        public BarcodeError Validate()
        {
            return (BarcodeError)_barcodeLib.Validate();
        }

        public void GetDrawSize(int resX, int resY, int layoutWidth, int layoutHeight, out int x, out int y)
        {
            _barcodeLib.GetDrawSize(resX, resY, layoutWidth, layoutHeight, out x, out y);
        }

        public void GetHRTInfo(int index, out int poffsetx, out int pwidth, out string ptext, out int pposition)
        {
            _barcodeLib.GetHRTInfo(index, out poffsetx, out pwidth, out ptext, out pposition);
        }

        /// <summary>
        /// propName defaults to the calling property's name, such as "BarcodeType". If the wrapped
        /// type has no property of that name, prop is null and the next line throws.
        /// </summary>
        private void SetBarcodeLibProperty(object value, [CallerMemberName] string propName = "")
        {
            PropertyInfo prop = ((PropertyInfo)_barcodeLib.GetType().GetProperty(propName));
            object newValue = GetNewValue(prop.PropertyType, value);
            prop.SetMethod.Invoke(_barcodeLib, new object[] { newValue });
        }

        private object GetNewValue(Type propertyType, object value)
        {
            // ConvertValue is found by reflection because the target type is known only at
            // runtime, from the wrapped property.
            MethodInfo convertMethod = typeof(BarcodeLib).GetMethod("ConvertValue", BindingFlags.Static | BindingFlags.NonPublic);
            MethodInfo genericConvertMethod = convertMethod.MakeGenericMethod(propertyType);
            return genericConvertMethod.Invoke(null, new object[] { value });
        }

        /// <summary>
        /// Called with T bound to the wrapped property's type, so the boxed value is cast to that
        /// type before the setter receives it.
        /// </summary>
        private static T ConvertValue<T>(object value)
        {
            return (T)value;
        }
    }
}
