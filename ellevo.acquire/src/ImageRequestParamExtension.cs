/*
 * Reads one parameter of a capture request as text through the native device manager library,
 * exposed as an asString extension on ImageRequestParam. The device's driver handle and the
 * request number select the request; a negative error code is raised as an AcquireDevMgrException.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace ellevo.acquire
{
	//-----------------------------------------------------------------------------
	public static class ImageRequestParamExtension
	//-----------------------------------------------------------------------------
	{
		//-----------------------------------------------------------------------------
		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_GetImageRequestParamS(int hDrv, int requestNr, ImageRequestParam param, [Out] StringBuilder buf, int bufSize);

		//-----------------------------------------------------------------------------
		public static string asString(this ImageRequestParam param, Device device, int requestNr)
		//-----------------------------------------------------------------------------
		{
			StringBuilder sb = new StringBuilder(32);
			DevMgrError result = DMR_GetImageRequestParamS(device.hDrv, requestNr, param, sb, sb.Capacity);
			// Only negative DevMgrError values count as failures; zero or positive results return
			// the buffer's text.
			if (result < 0)
			{
				throw new AcquireDevMgrException(result, "DMR_GetImageRequestParamS", device);
			}
			return sb.ToString();
		}
	}
}
