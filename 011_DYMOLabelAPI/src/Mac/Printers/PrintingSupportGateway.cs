/*
 * Exposes the native printing-support library to managed code as static methods, each forwarding
 * to one P/Invoke entry point. Getter methods let the native side hand back a pointer and a byte
 * length, then copy that many bytes into a new managed array. Setter and command methods copy
 * managed bytes into a buffer from Marshal.AllocHGlobal, pass its address and length, and free it
 * once the call returns. Print does the same for each bitmap, packing each one into an element of
 * a MacImage array. Start hands over the status-change callback and Stop ends that session; the
 * class keeps no state between calls.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Runtime.InteropServices;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Mac.Printers;

public class PrintingSupportGateway
{
   /// <summary>
   /// Every DllImport below binds to this one library name with the Cdecl calling convention.
   /// </summary>
   private const string PRINTING_SUPPORT_LIB_NAME = "libdymoprintingsupport.dylib";

   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_Start", CallingConvention = CallingConvention.Cdecl)]
   extern static void nativeCall_Start(MacPrinterStatusChangedCallback callback);

   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_Stop", CallingConvention = CallingConvention.Cdecl)]
   extern static void nativeCall_Stop();

   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_IsConnected", CallingConvention = CallingConvention.Cdecl)]
   extern static bool nativeCall_IsConnected(MacPrinter printer);

   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_IsDriverPaperName", CallingConvention = CallingConvention.Cdecl)]
   extern static bool nativeCall_IsDriverPaperName(MacPrinter printer, string paperName);

   /// <summary>
   /// The native function writes a buffer address into statusPtr and its size in bytes into
   /// statusPtrLen; the managed callers pass both in as zero.
   /// </summary>
   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_GetStatus", CallingConvention = CallingConvention.Cdecl)]
   extern static void nativeCall_GetStatus(MacPrinter printer, ref IntPtr statusPtr, ref int statusPtrLen);

   /// <summary>
   /// MacStatusPnP is passed by reference so the native function fills the caller's value directly
   /// instead of returning a buffer.
   /// </summary>
   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_GetStatusPnP", CallingConvention = CallingConvention.Cdecl)]
   extern static void nativeCall_GetStatusPnP(MacPrinter printer, ref MacStatusPnP statusPtr);

   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_GetEthernetConfiguration", CallingConvention = CallingConvention.Cdecl)]
   extern static void nativeCall_GetEthernetConfiguration(MacPrinter printer, ref IntPtr configPtr, ref int configPtrLen);

   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_SetEthernetConfiguration", CallingConvention = CallingConvention.Cdecl)]
   extern static bool nativeCall_SetEthernetConfiguration(MacPrinter printer, IntPtr configPtr, int configPtrLen);

   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_GetControlObject", CallingConvention = CallingConvention.Cdecl)]
   extern static void nativeCall_GetControlObject(MacPrinter printer, int objectId, ref IntPtr dataPtr, ref int dataPtrLen);

   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_SetControlObject", CallingConvention = CallingConvention.Cdecl)]
   extern static bool nativeCall_SetControlObject(MacPrinter printer, int objectId, IntPtr dataPtr, int dataPtrLen);

   /// <summary>
   /// Takes an input buffer like the setters, but returns a response through the same
   /// pointer-and-length pair the getters use; shouldLock and bidirect are forwarded unchanged.
   /// </summary>
   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_SendRawCommand", CallingConvention = CallingConvention.Cdecl)]
   extern static void nativeCall_SendRawCommand(MacPrinter printer, IntPtr cmdDataPtr, int cmdDataPtrLen, ref IntPtr responseDataPtr, ref int responseDataPtrLen, bool shouldLock, bool bidirect);

   /// <summary>
   /// The image array and its element count are passed separately, the count as a native-sized
   /// unsigned integer.
   /// </summary>
   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_Print", CallingConvention = CallingConvention.Cdecl)]
   extern static void nativeCall_Print(MacPrinter printer, MacImage[] image, nuint imagesSize, MacPrintParameters parameters);

   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_ActivateDriverExtension", CallingConvention = CallingConvention.Cdecl)]
   extern static bool nativeCall_ActivateDriverExtension();

   [DllImport(PRINTING_SUPPORT_LIB_NAME, EntryPoint = "printingSupport_InstallBackendHelper", CallingConvention = CallingConvention.Cdecl)]
   extern static void nativeCall_InstallBackendHelper();

   public static void Start(MacPrinterStatusChangedCallback callback)
   {
      nativeCall_Start(callback);
   }

   public static void Stop()
   {
      nativeCall_Stop();
   }

   public static bool IsConnected(MacPrinter printer)
   {
      return nativeCall_IsConnected(printer);
   }

   public static bool IsDriverPaperName(MacPrinter printer, string paperName)
   {
      return nativeCall_IsDriverPaperName(printer, paperName);
   }

   /// <summary>
   /// Returns an empty array when the native side reports length zero; Marshal.Copy is skipped
   /// then, since the pointer may still be IntPtr.Zero.
   /// </summary>
   public static byte[] GetStatus(MacPrinter printer)
   {
      IntPtr configPtr = IntPtr.Zero;
      int objectLength = 0;
      nativeCall_GetStatus(printer, ref configPtr, ref objectLength);
      byte[] response = new byte[objectLength];
      if (objectLength > 0)
      {
         Marshal.Copy(configPtr, response, 0, objectLength);
      }
      return response;
   }

   public static MacStatusPnP GetStatusPnP(MacPrinter printer)
   {
      MacStatusPnP result = new MacStatusPnP();
      nativeCall_GetStatusPnP(printer, ref result);
      return result;
   }

   public static byte[] GetEthernetConfiguration(MacPrinter printer)
   {
      IntPtr configPtr = IntPtr.Zero;
      int objectLength = 0;
      nativeCall_GetEthernetConfiguration(printer, ref configPtr, ref objectLength);
      byte[] response = new byte[objectLength];
      if (objectLength > 0)
      {
         Marshal.Copy(configPtr, response, 0, objectLength);
      }
      return response;
   }

   /// <summary>
   /// The configuration is copied into unmanaged memory because the native function takes a raw
   /// address. The buffer is freed as soon as the call returns, so the native side can use it only
   /// during the call.
   /// </summary>
   public static bool SetEthernetConfiguration(MacPrinter printer, byte[] config)
   {
      IntPtr configPtr = Marshal.AllocHGlobal(config.Length);
      Marshal.Copy(config, 0, configPtr, config.Length);
      var configLen = config.Length;
      var result = nativeCall_SetEthernetConfiguration(printer, configPtr, configLen);
      Marshal.FreeHGlobal(configPtr);
      return result;
   }

   /// <summary>
   /// Uses the same copy-out pattern as GetStatus, with objectId choosing which object the native
   /// side returns.
   /// </summary>
   public static byte[] GetControlObject(MacPrinter printer, int objectId)
   {
      IntPtr dataPtr = IntPtr.Zero;
      int objectLength = 0;
      nativeCall_GetControlObject(printer, objectId, ref dataPtr, ref objectLength);
      byte[] response = new byte[objectLength];
      if (objectLength > 0)
      {
         Marshal.Copy(dataPtr, response, 0, objectLength);
      }
      return response;
   }

   public static bool SetControlObject(MacPrinter printer, int objectId, byte[] data)
   {
      IntPtr dataPtr = Marshal.AllocHGlobal(data.Length);
      Marshal.Copy(data, 0, dataPtr, data.Length);
      var dataLen = data.Length;
      var result = nativeCall_SetControlObject(printer, objectId, dataPtr, dataLen);
      Marshal.FreeHGlobal(dataPtr);
      return result;
   }

   public static byte[] SendRawCommand(MacPrinter printer, byte[] data, bool shouldLock, bool bidirect)
   {
      IntPtr dataPtr = Marshal.AllocHGlobal(data.Length);
      Marshal.Copy(data, 0, dataPtr, data.Length);
      var dataLen = data.Length;
      IntPtr responseDataPtr = IntPtr.Zero;
      int responseDataPtrLen = 0;
      nativeCall_SendRawCommand(printer, dataPtr, dataLen, ref responseDataPtr, ref responseDataPtrLen, shouldLock, bidirect);
      // The command buffer is released before the response is copied, since the native call has
      // already returned by this point.
      Marshal.FreeHGlobal(dataPtr);
      byte[] response = new byte[responseDataPtrLen];
      if (responseDataPtrLen > 0)
      {
         Marshal.Copy(responseDataPtr, response, 0, responseDataPtrLen);
      }
      return response;
   }

   /// <summary>
   /// For three bitmaps, three unmanaged buffers are allocated, each holding a copy of one bitmap's
   /// bytes next to its width and height. All three are freed after nativeCall_Print returns.
   /// </summary>
   public static void Print(MacPrinter printer, IList<IDYMOBitmap> bitmaps, MacPrintParameters parameters)
   {
      MacImage[] images = new MacImage[bitmaps.Count];
      foreach (var index in Enumerable.Range(0, bitmaps.Count))
      {
         // Taking a ref to the array element makes the assignments below write into images itself
         // rather than into a copy.
         ref var image = ref images[index];
         var bitmap = bitmaps[index];
         image.bytes = Marshal.AllocHGlobal(bitmap.Bytes.Length);
         Marshal.Copy(bitmap.Bytes, 0, image.bytes, bitmap.Bytes.Length);
         image.width = (nuint)bitmap.Width;
         image.height = (nuint)bitmap.Height;
      }

      nativeCall_Print(printer, images, (nuint)images.Length, parameters);

      foreach (var index in Enumerable.Range(0, bitmaps.Count))
      {
         Marshal.FreeHGlobal(images[index].bytes);
      }
   }

   public static bool ActivateDriverExtension()
   {
      return nativeCall_ActivateDriverExtension();
   }

   public static void InstallBackendHelper()
   {
      nativeCall_InstallBackendHelper();
   }
}
