using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	internal static class DeviceListTypeExtension
	{
		[DllImport("mvDeviceManager.dll", EntryPoint = "DMR_FindList")]
		private static extern DevMgrError DMR_FindList(int hDrv, string name, DeviceListType listType, int flags, out int phList);

		/// <summary>
		/// The device's default list of this type; -1 when the device has none or is not open.
		/// </summary>
		internal static int findList(this DeviceListType listType, Device device)
		{
			return findList(listType, device, null);
		}

		internal static int findList(this DeviceListType listType, Device device, string name)
		{
			int hList;
			if (!hasList(listType, device.hDrv, name, 0, out hList))
			{
				Trace.TraceError("List '{0}' of type {1} not found for device {2}", name, listType, device.hDev.getObjectName());
			}
			return hList;
		}

		/// <summary>
		/// Looks for the list with the given index, e.g. the n-th real time controller.
		/// </summary>
		internal static bool hasList(this DeviceListType listType, int hDrv, uint index, out int hList)
		{
			return hasList(listType, hDrv, null, (int)index, out hList);
		}

		private static bool hasList(DeviceListType listType, int hDrv, string name, int flags, out int hList)
		{
			if (DMR_FindList(hDrv, name, listType, flags, out hList) < 0)
			{
				hList = -1;
				return false;
			}
			return true;
		}
	}
}
