/*
 * Reads every string from native objects through getStr. getStr picks the native function via
 * cFunction, retries with a doubled buffer while the native side says it is too small, and traces
 * any other negative result and returns an empty string. cFunctionName supplies the native
 * function's name only for that trace text. getObjectName is a separate single-attempt name read
 * that does not trace.
 */
#define TRACE

using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace ellevo.acquire
{
	/// <summary>
	/// Maps each StringQuery to its native getter, reading into a 128-character buffer that grows
	/// while the value does not fit.
	/// </summary>
	internal static class StringQueryExtension
	{
		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetName")]
		private static extern PropHandlingError OBJ_GetName(int hObj, [Out] StringBuilder buf, int bufSize);

		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetDocString")]
		private static extern PropHandlingError OBJ_GetDocString(int hObj, [Out] StringBuilder buf, int bufSize);

		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetContentDesc")]
		private static extern PropHandlingError OBJ_GetContentDesc(int hList, [Out] StringBuilder buf, int bufSize);

		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetS")]
		private static extern PropHandlingError OBJ_GetS(int hProp, [Out] StringBuilder buf, int bufSize, int index);

		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetFormatString")]
		private static extern PropHandlingError OBJ_GetFormatString(int hProp, [Out] StringBuilder buf, int bufSize);

		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetSParamList")]
		private static extern PropHandlingError OBJ_GetSParamList(int hProp, [Out] StringBuilder buf, int bufSize);

		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetDisplayName")]
		private static extern PropHandlingError OBJ_GetDisplayName(int hProp, [Out] StringBuilder buf, int bufSize);

		private static string cFunctionName(this StringQuery query)
		{
			switch (query)
			{
				case StringQuery.objName:
					return "OBJ_GetName";
				case StringQuery.objDocString:
					return "OBJ_GetDocString";
				case StringQuery.listContentDescriptor:
					return "OBJ_GetContentDesc";
				case StringQuery.propVal:
					return "OBJ_GetS";
				case StringQuery.propFormatString:
					return "OBJ_GetFormatString";
				case StringQuery.methParamString:
					return "OBJ_GetSParamList";
				case StringQuery.objDisplayName:
					return "OBJ_GetDisplayName";
				default:
					// An unknown query yields descriptive text containing the enum value, for use
					// in trace output only.
					return "(Unknown StringQuery '" + query + "')";
			}
		}

		/// <summary>
		/// The buffer's current capacity is passed as its size, so the value getStr doubles is the
		/// size the native function sees.
		/// </summary>
		private static PropHandlingError cFunction(this StringQuery query, int hObj, StringBuilder s, int index)
		{
			switch (query)
			{
				case StringQuery.objName:
					return OBJ_GetName(hObj, s, s.Capacity);
				case StringQuery.objDocString:
					return OBJ_GetDocString(hObj, s, s.Capacity);
				case StringQuery.listContentDescriptor:
					return OBJ_GetContentDesc(hObj, s, s.Capacity);
				case StringQuery.propVal:
					// Only the property-value query uses index; all other queries ignore it.
					return OBJ_GetS(hObj, s, s.Capacity, index);
				case StringQuery.propFormatString:
					return OBJ_GetFormatString(hObj, s, s.Capacity);
				case StringQuery.methParamString:
					return OBJ_GetSParamList(hObj, s, s.Capacity);
				case StringQuery.objDisplayName:
					return OBJ_GetDisplayName(hObj, s, s.Capacity);
				default:
					// An unknown query returns a negative error without calling native code, so
					// getStr traces it and returns an empty string.
					return PropHandlingError.PROPHANDLING_METHOD_INVALID_PARAM_LIST;
			}
		}

		internal static string getStr(this StringQuery query, int hObj)
		{
			return getStr(query, hObj, 0);
		}

		internal static string getStr(this StringQuery query, int hObj, int index)
		{
			StringBuilder buffer = new StringBuilder(128);
			PropHandlingError result = cFunction(query, hObj, buffer, index);
			while (result == PropHandlingError.PROPHANDLING_INPUT_BUFFER_TOO_SMALL)
			{
				// Capacity grows 128, 256, 512 and so on. The loop ends only when the native call
				// stops reporting a too-small buffer.
				buffer = new StringBuilder(buffer.Capacity * 2);
				result = cFunction(query, hObj, buffer, index);
			}
			if (result < 0)
			{
				Trace.TraceError("Error{0}: {1} returned {2})", ComponentAccess.getComponentName(hObj), cFunctionName(query), result);
				// Callers get the same empty string on failure as for a genuinely empty value.
				return string.Empty;
			}
			return buffer.ToString();
		}

		internal static string getObjectName(this int hObj)
		{
			StringBuilder buffer = new StringBuilder(128);
			// -1 is treated as no object and gives an empty string. Any negative result from
			// OBJ_GetName also gives an empty string, after one attempt with 128 characters and no
			// trace.
			if (hObj == -1 || OBJ_GetName(hObj, buffer, buffer.Capacity) < 0)
			{
				return string.Empty;
			}
			return buffer.ToString();
		}
	}
}
