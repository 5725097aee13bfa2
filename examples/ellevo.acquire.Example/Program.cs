/*
 * Lists every device the DeviceManager reports and returns 1 when there are none. Otherwise it
 * opens the device named by the serial argument, or the one at index 0, asks for a single image
 * and waits for it with a timeout of 2000. It then prints the request's info properties and image
 * layout, reads the same request again through an ImageBuffer, and unlocks it. The device is
 * closed in the finally block, so it is closed even when a step throws.
 */
using System;
using ellevo.acquire;

// The library's example: finds the devices, opens one (the serial given on the command line, else
// the first), grabs an image and prints what the request holds.
static class Program
{
	static int Main(string[] args)
	{
		Console.WriteLine("{0} device(s):", DeviceManager.deviceCount);
		foreach (Device d in DeviceManager.deviceList)
		{
			Console.WriteLine("  {0,-10} {1,-16} {2,-20} {3}", d.serial.read(), d.family.read(), d.product.read(), (DeviceClass)d.deviceClass);
		}
		if (DeviceManager.deviceCount == 0)
		{
			return 1;
		}
		Device device = args.Length > 0 ? DeviceManager.getDeviceBySerial(args[0]) : DeviceManager.getDevice(0);
		device.open();
		try
		{
			FunctionInterface fi = device.getFunctionInterface();
			Request request;
			fi.imageRequestSingle();
			fi.imageRequestWaitFor(2000, out request);
			Console.WriteLine("request {0} of {1} ({2}):", request.requestNr, device.serial.read(), device.product.read());
			foreach (Component info in request.infoEnumerable)
			{
				if (info.isProp)
				{
					Console.WriteLine("  Info/{0} = {1}", info.name, ((Property)info).readS());
				}
			}
			Console.WriteLine("  Image {0}x{1} {2}, {3} channel(s), {4} byte(s) per pixel, {5} bytes at 0x{6:x}",
				request.imageWidth.read(), request.imageHeight.read(), request.imagePixelFormat.readS(), request.imageChannelCount.read(),
				request.imageBytesPerPixel.read(), request.imageSize.read(), request.imageData.read().ToInt64());
			ImageBuffer buffer = new ImageBuffer(device, request.requestNr);
			Console.WriteLine("  ImageBuffer {0}x{1} {2}, size {3}", buffer.width, buffer.height, buffer.pixelFormat, buffer.size);
			// The unlock comes only after both the request and the ImageBuffer have been read
			// from; if anything above throws, it is skipped and only the close in finally runs.
			request.imageRequestUnlock();
		}
		finally
		{
			device.close();
		}
		return 0;
	}
}
