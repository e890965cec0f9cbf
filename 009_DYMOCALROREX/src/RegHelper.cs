/*
 * Reads single values from the current-user or local-machine registry. Each reader returns the
 * caller's default when the key or value is missing, when the value has another kind, or when
 * reading throws. Errors are traced, not raised.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX {

	public static class RegHelper {

		public static string GetHKCUString(string key, string value, string defaultIfNull) {
			var result = defaultIfNull;
			try {
				// OpenSubKey opens the key read-only and gives null when the key does not exist,
				// which falls through to the default.
				using (var regKey = Registry.CurrentUser.OpenSubKey(key)) {
					if (regKey != null) {
						var val = regKey.GetValue(value);
						if (val != null) {
							// Only plain REG_SZ counts; an expandable string or multi-string value
							// leaves the default in place.
							if (regKey.GetValueKind(value) == RegistryValueKind.String) {
								result = val as string;
							}
						}
						regKey.Close();
					}
				}
			}
			catch (Exception ex) {
				Trace.TraceError("Unable to get string from registry. Key={0}, Value={1}, Exception={2}", key, value, ExceptionUtils.GetExceptionTraceInfo(ex));
			}
			return result;
		}

		public static int GetHKCUInt(string key, string value, int defaultIfNull) {
			var result = defaultIfNull;
			try {
				using (var regKey = Registry.CurrentUser.OpenSubKey(key)) {
					if (regKey != null) {
						var val = regKey.GetValue(value);
						if (val != null) {
							// Only a DWORD counts; a QWORD or a number stored as a string leaves
							// the default in place.
							if (regKey.GetValueKind(value) == RegistryValueKind.DWord) {
								result = Convert.ToInt32(val);
							}
						}
						regKey.Close();
					}
				}
			}
			catch (Exception ex) {
				Trace.TraceError("Unable to get int from registry. Key={0}, Value={1}, Exception={2}", key, value, ExceptionUtils.GetExceptionTraceInfo(ex));
			}
			return result;
		}

		public static string GetHKLMString(string key, string value, string defaultIfNull) {
			var result = defaultIfNull;
			try {
				using (var regKey = Registry.LocalMachine.OpenSubKey(key)) {
					if (regKey != null) {
						var val = regKey.GetValue(value);
						if (val != null) {
							if (regKey.GetValueKind(value) == RegistryValueKind.String) {
								result = val as string;
							}
						}
						regKey.Close();
					}
				}
			}
			catch (Exception ex) {
				Trace.TraceError("Unable to get string from registry. Key={0}, Value={1}, Exception={2}", key, value, ExceptionUtils.GetExceptionTraceInfo(ex));
			}
			return result;
		}

	}

}
