/*
 * Calls the mvDisplay device-manager functions with by-ref arguments and integer handles. The
 * constructor's DMR_Init and Dispose's DMR_Close bracket each test, because xUnit creates a new
 * instance for every test. String results are read into a space-filled string whose length is
 * passed as the buffer size, and then cut at the first NUL.
 */
using System;
using Xunit;
using static welbeRo.Acquire.mvDisplay.mvDeviceManager;

/// <summary>The welbeRo.Acquire.mvDisplay device-manager module called as a Visual Basic caller calls it.</summary>
public class DeviceManagerModuleTests : IDisposable
{
	/// <summary>
	/// Receives the handle from DMR_Init; the tests make no further use of it.
	/// </summary>
	int hdmr;

	public DeviceManagerModuleTests()
	{
		Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_Init(ref hdmr));
	}

	public void Dispose()
	{
		DMR_Close();
	}

	static string ReadS(int hList, string name)
	{
		int hProp = 0;
		Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, OBJ_GetHandle(hList, ref name, ref hProp));
		string buf = new string(' ', 64);
		Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, OBJ_GetS(hProp, ref buf, buf.Length, 0));
		// The text before the first NUL is the value, for example "VD000003" from a 64-character
		// buffer.
		return buf.Substring(0, buf.IndexOf('\0'));
	}

	[Fact]
	public void FindsReadsOpensAndGrabs()
	{
		int count = 0, hDev = 0, hDrv = 0, used = 0, nr = 0;
		Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_GetDeviceCount(ref count));
		Assert.True(count > 0);
		string serial = "VD000003";
		// The last argument is the wildcard character; with '*' the serial has to match the device
		// exactly for this search.
		Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_GetDevice(ref hDev, TDMR_DeviceSearchMode.dmdsmSerial, ref serial, 0, '*'));
		Assert.Equal("VD000003", ReadS(hDev, "Serial"));
		int hSerial = 0;
		string name = "Serial", formatString = new string(' ', 16);
		Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, OBJ_GetHandle(hDev, ref name, ref hSerial));
		Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, OBJ_GetFormatString(hSerial, ref formatString, formatString.Length));
		Assert.Equal("%s", formatString.Substring(0, formatString.IndexOf('\0')));

		Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_OpenDevice(hDev, ref hDrv));
		try
		{
			Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_ImageRequestSingle(hDrv, 0, ref used));
			// Waits up to 1000 ms and returns the finished request's number in nr.
			Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_ImageRequestWaitFor(hDrv, 1000, 0, ref nr));
			int bytesPerPixel = 0, channels = 0, height = 0, width = 0, size = 0, pData = 0;
			TImageBufferPixelFormat format = TImageBufferPixelFormat.ibpfRaw;
			Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_GetImageRequestBufferData(hDrv, nr, ref bytesPerPixel, ref channels, ref height, ref width, ref size, ref format, ref pData));
			// The buffer must be tightly packed: for example 640 by 480 at one byte per pixel must
			// be exactly 307200 bytes.
			Assert.Equal(width * height * bytesPerPixel, size);
			byte[] image = new byte[size];
			// The array is passed by its first element, with its length as the limit for the copy.
			Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_GetImageRequestBufferImageData(hDrv, nr, 0, 0, width, height, ref image[0], image.Length));
			Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_ImageRequestUnlock(hDrv, nr));
		}
		finally
		{
			// Closing in finally releases the device even when an assertion above fails.
			Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_CloseDevice(hDrv, hDev));
		}
	}

	[Fact]
	public void UnknownSerialAndNameAreReported()
	{
		int hDev = 0, hProp = 0;
		string serial = "XX999999", name = "NoSuchProperty";
		Assert.Equal(TDMR_ERROR.DMR_DEV_NOT_FOUND, DMR_GetDevice(ref hDev, TDMR_DeviceSearchMode.dmdsmSerial, ref serial, 0, '*'));
		// With 'X' as the wildcard, the X characters of "XX999999" match anything, so the same
		// string now finds a device.
		Assert.Equal(TDMR_ERROR.DMR_NO_ERROR, DMR_GetDevice(ref hDev, TDMR_DeviceSearchMode.dmdsmSerial, ref serial, 0, 'X'));
		// Only a negative code is required for an unknown name, not any particular error value.
		Assert.True(OBJ_GetHandle(hDev, ref name, ref hProp) < 0);
	}
}
