/*
 * Grabs images through a device's function interface and tests settings and image request
 * controls. Each test opens a device by serial through DeviceManagerTests.Open and closes it in a
 * finally block. A grab follows one order: imageRequestSingle queues a request,
 * imageRequestWaitFor hands back the finished one, the test reads its image properties, and
 * imageRequestUnlock releases it. Settings files go to a fresh temporary folder named in
 * MVDM_SETTINGS_DIR, which is cleared and deleted afterwards.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using ellevo.acquire;
using Xunit;

// Jobs 4 and 5 of the library: acquire images and work with settings and request controls.
public class AcquisitionTests
{
	/// <summary>
	/// Copies count bytes out of unmanaged image memory into a managed array, so two frames can be
	/// compared by value after their requests are released. data must point at no fewer than count
	/// readable bytes.
	/// </summary>
	static byte[] Bytes(IntPtr data, int count)
	{
		var result = new byte[count];
		Marshal.Copy(data, result, 0, count);
		return result;
	}

	[Fact]
	public void AcquireImages()
	{
		Device device = DeviceManagerTests.Open("BF000001");
		try
		{
			// A device keeps its values and counters across a close, so this test starts from its own.
			device.getImageDestination().pixelFormat.write(ImageDestinationPixelFormat.RGBx888Planar);
			// Resetting here lets the frame count checked near the end be exactly this test's two
			// grabs.
			new Statistics(device).reset();
			// The width is read, not assumed, and the request's image must match it; only the
			// height 480 is fixed in the checks.
			int width = device.getCameraSettings().aoiWidth.read();
			FunctionInterface fi = device.getFunctionInterface();
			Request request;
			fi.imageRequestSingle();
			// The out-Request overload waits at most 1000 ms and gives the finished request object
			// itself.
			fi.imageRequestWaitFor(1000, out request);
			Assert.True(request.isOK);
			Assert.Equal(ImageBufferPixelFormat.RGBx888Planar, request.imagePixelFormat.read());
			// RGBx888Planar is expected to give 3 bytes per pixel in 3 channels. Comparing the
			// four values as one array shows all of them when any differs.
			Assert.Equal(new[] { width, 480, 3, 3 }, new[] { request.imageWidth.read(), request.imageHeight.read(), request.imageBytesPerPixel.read(), request.imageChannelCount.read() });

			// ImageBuffer, RequestInfo and RequestResultAndState are each built from the device
			// and the request number, and must agree with the Request's own properties.
			ImageBuffer buffer = new ImageBuffer(device, request.requestNr);
			Assert.Equal(request.imageData.read(), buffer.data);
			// Three planes of width × 480 bytes each: a width of 640 gives 640 × 480 × 3 = 921600
			// bytes.
			Assert.Equal(width * 480 * 3, buffer.size);
			Assert.Equal(new RequestInfo(device, request.requestNr).frameNr, request.infoFrameNr.read());
			Assert.Equal(RequestState.ready, new RequestResultAndState(device, request.requestNr).state);
			// The sample is copied while the request is still ready (checked just above), before
			// the unlock releases it.
			byte[] first = Bytes(buffer.data, 64);
			request.imageRequestUnlock();

			int nr;
			// The int overloads work with request numbers: the number reported at queueing must be
			// the one the wait returns, and fi[nr] looks the request up by it.
			fi.imageRequestSingle(out nr);
			Assert.Equal(nr, fi.imageRequestWaitFor(1000));
			// The second frame must differ from the first in its first 64 bytes.
			Assert.NotEqual(first, Bytes(fi[nr].imageData.read(), 64));
			// Two grabs since the reset give a frame count of 2.
			Assert.Equal(2, new Statistics(device).frameCount.read());
			fi.getRequest(nr).imageRequestUnlock();
		}
		finally
		{
			device.close();
		}
	}

	[Fact]
	public void SettingsAndRequestControls()
	{
		// A GUID in the folder name keeps this run's settings files apart from any other. The
		// variable is set before the device is opened.
		string dir = Path.Combine(Path.GetTempPath(), "ellevo.acquire.Tests." + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("MVDM_SETTINGS_DIR", dir);
		Device device = DeviceManagerTests.Open("VD000003");
		try
		{
			FunctionInterface fi = device.getFunctionInterface();
			ComponentList small;
			// "Small" is derived from "Base", and only its width is changed to 100, so the two
			// settings can be told apart by width.
			fi.createSetting("Small", "Base", out small);
			device.getCameraSettings("Small").aoiWidth.write(100);
			// The control is based on Base but points at setting Small through writeS, so a
			// request queued with it must deliver width 100.
			ImageRequestControl control = device.createImageRequestControl("SmallControl", "Base");
			control.setting.writeS("Small");
			Assert.Equal(new[] { "Base", "Small" }, fi.availableSettings);
			Assert.Equal(new[] { "Base", "SmallControl" }, fi.availableImageRequestControls);
			fi.imageRequestSingle(control);
			Assert.Equal(100, fi.getRequest(fi.imageRequestWaitFor(1000)).imageWidth.read());

			// The settings are saved under the name "small", and Base is stored as the global
			// default. They are then reloaded after a close and reopen, so the values come back
			// from the files.
			device.saveSetting("small");
			device.saveSettingToDefault(Scope.global);
			device.close();
			device.open();
			device.loadSetting("small");
			Assert.Equal(100, device.getCameraSettings("Small").aoiWidth.read());
			device.getCameraSettings().aoiWidth.write(64);
			// The width was changed to 64 on purpose: loading the global default must bring back
			// 640.
			device.loadSettingFromDefault(Scope.global);
			Assert.Equal(640, device.getCameraSettings().aoiWidth.read());
			// Loading a name that was never saved throws, and the exception carries
			// DMR_FILE_NOT_FOUND.
			Assert.Equal(DevMgrError.DMR_FILE_NOT_FOUND, Assert.Throws<AcquireDevMgrException>(() => device.loadSetting("none", StorageFlag.XMLdefault, Scope.global)).errorCode);
		}
		finally
		{
			device.close();
			// Clearing the variable and deleting the folder happens even on failure, so later
			// tests don't read these files.
			Environment.SetEnvironmentVariable("MVDM_SETTINGS_DIR", null);
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void WaitWithoutRequestTimesOut()
	{
		Device device = DeviceManagerTests.Open("VD000003");
		try
		{
			Request request;
			// No request is queued, so the wait cannot succeed. The out-Request overload reports
			// the timeout as an exception.
			var e = Assert.Throws<AcquireDevMgrException>(() => device.getFunctionInterface().imageRequestWaitFor(20, out request));
			Assert.Equal(DevMgrError.DMR_TIMEOUT, e.errorCode);
			int nr;
			var watch = System.Diagnostics.Stopwatch.StartNew();
			// The out-int overload reports the same timeout by returning false. The stopwatch
			// bound checks that it returns near the 20 ms limit instead of hanging.
			Assert.False(device.getFunctionInterface().imageRequestWaitFor(20, out nr));
			Assert.True(watch.ElapsedMilliseconds < 1000);
		}
		finally
		{
			device.close();
		}
	}

	[Fact]
	public void FailedCaptureLeavesTheRequestUnlocked()
	{
		Device device = DeviceManagerTests.Open("VD000003");
		FunctionInterface fi = device.getFunctionInterface();
		// Request 0 is fetched before the try so the finally block can restore its memory mode.
		// The test expects the single grab to use this request.
		Request first = fi.getRequest(0);
		try
		{
			// A user buffer smaller than the image makes the capture fail.
			first.imageMemoryMode.write(RequestImageMemoryMode.user);
			// Sixteen bytes is far below any image size of this device.
			first.imageSize.write(16);
			Request request;
			fi.imageRequestSingle();
			// The failed capture surfaces from the wait as AcquireRequestResultException, not as a
			// false result.
			Assert.Throws<AcquireRequestResultException>(() => fi.imageRequestWaitFor(1000, out request));
			Assert.Equal(RequestState.idle, (RequestState)first.requestState);
		}
		finally
		{
			// Restores automatic buffer sizing so later grabs on VD000003 are not left with a
			// 16-byte user buffer.
			first.imageMemoryMode.write(RequestImageMemoryMode.auto);
			device.close();
		}
	}
}
