// Short example of the welbeRo.Acquire.mvDisplay modules, written as a Visual Basic caller uses
// them: module functions called without the class name, fixed-size string buffers, error codes
// checked after each call.
// Usage: welbeRo.Acquire.mvDisplay.Example.exe [serial]   (opens the given device, else the first)
using System;
using System.Runtime.InteropServices;
using static welbeRo.Acquire.mvDisplay.mvDeviceManager;
using static welbeRo.Acquire.mvDisplay.mvDisplay;

static class Example
{
	/// <summary>
	/// Every call is printed with its result, and any result other than DMR_NO_ERROR throws. The
	/// exception is caught in Main, which then returns 1.
	/// </summary>
	static int Check(string call, TDMR_ERROR result)
	{
		Console.WriteLine("  {0} -> {1}", call, result);
		if (result != TDMR_ERROR.DMR_NO_ERROR)
			throw new ApplicationException(call + " failed: " + result + " (" + (int)result + ")");
		return 0;
	}

	// Reads a string property of a list through OBJ_GetHandle / OBJ_GetS, as a VB caller does with Space(n).
	static string ReadS(int hList, string name)
	{
		int hProp = 0;
		Check("OBJ_GetHandle(" + name + ")", OBJ_GetHandle(hList, ref name, ref hProp));
		// The buffer is filled with 256 spaces to match a VB Space(256), and its length is passed
		// as the buffer size.
		string buf = new string(' ', 256);
		Check("OBJ_GetS(" + name + ")", OBJ_GetS(hProp, ref buf, buf.Length, 0));
		// The filled buffer is cut at the first NUL, and any remaining padding is trimmed.
		int end = buf.IndexOf('\0');
		return (end >= 0 ? buf.Substring(0, end) : buf).Trim();
	}

	static int Main(string[] args)
	{
		int hdmr = 0, count = 0, hDev = 0, hDrv = 0;
		try
		{
			Check("DMR_Init", DMR_Init(ref hdmr));
			Check("DMR_GetDeviceCount", DMR_GetDeviceCount(ref count));
			Console.WriteLine("{0} device(s)", count);
			// A "*" serial with index i picks the i-th device, so this loop walks every device.
			string any = "*";
			for (int i = 0; i < count; i++)
			{
				Check("DMR_GetDevice(#" + i + ")", DMR_GetDevice(ref hDev, TDMR_DeviceSearchMode.dmdsmSerial, ref any, i, '*'));
				Console.WriteLine("device {0}: serial {1}, product {2}", i, ReadS(hDev, "Serial"), ReadS(hDev, "Product"));
			}
			if (count == 0)
				return 1;

			// hDev is looked up again, because the listing loop left it pointing at the last
			// device.
			string serial = args.Length > 0 ? args[0] : "*";
			Check("DMR_GetDevice(" + serial + ")", DMR_GetDevice(ref hDev, TDMR_DeviceSearchMode.dmdsmSerial, ref serial, 0, '*'));
			Check("DMR_OpenDevice", DMR_OpenDevice(hDev, ref hDrv));
			// The inner finally closes the device before the outer finally calls DMR_Close.
			// DMR_Close also runs on the early return when there are no devices.
			try
			{
				Grab(hDrv);
			}
			finally
			{
				Check("DMR_CloseDevice", DMR_CloseDevice(hDrv, hDev));
			}
		}
		catch (ApplicationException e)
		{
			Console.WriteLine(e.Message);
			return 1;
		}
		finally
		{
			DMR_Close();
		}
		return 0;
	}

	// Grabs one image, copies it out of the request and hands it to a display window.
	static void Grab(int hDrv)
	{
		int used = 0, nr = 0, bytesPerPixel = 0, channels = 0, height = 0, width = 0, size = 0, pData = 0;
		TImageBufferPixelFormat format = TImageBufferPixelFormat.ibpfRaw;
		Check("DMR_ImageRequestSingle", DMR_ImageRequestSingle(hDrv, 0, ref used));
		Check("DMR_ImageRequestWaitFor", DMR_ImageRequestWaitFor(hDrv, 5000, 0, ref nr));
		// The request is unlocked in the finally block, so it is handed back even when reading or
		// displaying it throws.
		try
		{
			Check("DMR_GetImageRequestBufferData", DMR_GetImageRequestBufferData(hDrv, nr, ref bytesPerPixel, ref channels, ref height, ref width, ref size, ref format, ref pData));
			Console.WriteLine("request {0}: {1}x{2}, {3}, {4} channel(s), {5} bytes", nr, width, height, format, channels, size);
			byte[] image = new byte[size];
			// Passing image[0] by ref hands the native call the address of the array's first
			// element, and image.Length limits how many bytes it may write.
			Check("DMR_GetImageRequestBufferImageData", DMR_GetImageRequestBufferImageData(hDrv, nr, 0, 0, width, height, ref image[0], image.Length));

			string title = "welbeRo example";
			int hWnd = mvInitDisplayWindow(ref title);
			mvShowDisplayWindow(new IntPtr(hWnd));
			IntPtr pDisp = new IntPtr(mvGetDisplayStructure(new IntPtr(hWnd)));
			// The array is pinned so its address stays fixed while the display holds the pointer
			// to it.
			GCHandle pin = GCHandle.Alloc(image, GCHandleType.Pinned);
			try
			{
				IntPtr p = pin.AddrOfPinnedObject();
				int result;
				if (format == TImageBufferPixelFormat.ibpfRGBx888Planar)
				{
					IntPtr[] planes = new IntPtr[channels];
					for (int c = 0; c < channels; c++)
						planes[c] = new IntPtr(p.ToInt64() + (long)c * width * height);
					result = mvDispSetImageEx(pDisp, planes, channels, TFormatFlags.ffRGB888xPlanar, width, height, 8, width);
				}
				else
					result = mvDispSetImage(pDisp, p, width, height, 8 * bytesPerPixel, width * bytesPerPixel);
				mvDispUpdate(pDisp);
				Console.WriteLine("display {0}: image set ({1})", hWnd, result);
			}
			finally
			{
				pin.Free();
				mvDestroyImageWindow(new IntPtr(hWnd));
			}
		}
		finally
		{
			Check("DMR_ImageRequestUnlock", DMR_ImageRequestUnlock(hDrv, nr));
		}
	}
}
