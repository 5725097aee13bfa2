/*
 * Reads a handle's component type from the native library and compares it with an expected type.
 */
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	internal static class ComponentTypeExtension
	{
		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetType")]
		private static extern PropHandlingError OBJ_GetType(int hObj, out ComponentType pType);

		internal static ComponentType getType(int hObj)
		{
			ComponentType result;
			PropHandlingError errorCode = OBJ_GetType(hObj, out result);
			// A negative code throws here, so check() also throws on a bad handle instead of
			// returning false.
			if (errorCode < 0)
			{
				throw new AcquirePropHandlingException(errorCode, hObj, "OBJ_GetType");
			}
			return result;
		}

		/// <summary>
		/// True when the handle's type is exactly the given one.
		/// </summary>
		internal static bool check(this ComponentType componentType, int hObj)
		{
			// This is exact equality, so a related but different type gives false.
			return getType(hObj) == componentType;
		}
	}
}
