/*
 * Tests finding devices in the shared device list, opening and closing them, reading and writing
 * their property tree, and the exceptions raised for bad handles, values and rights. Devices come
 * from static DeviceManager lookups, which return the same Device object each time. That object,
 * and any change written to it, is shared by all tests, so each test closes what it opened in a
 * finally block. Open is also used by the other test classes to get an opened device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ellevo.acquire;
using Xunit;

// Jobs 1-3 of the library (find devices, open and close one, browse and edit its tree) and the
// error paths they rest on, run on the device-manager stand-in's default devices.
public class DeviceManagerTests
{
	/// <summary>
	/// An unknown serial throws ArgumentException from the lookup, as tested below. The caller owns
	/// the open device and must close it.
	/// </summary>
	internal static Device Open(string serial)
	{
		Device device = DeviceManager.getDeviceBySerial(serial);
		device.open();
		return device;
	}

	[Fact]
	public void FindDevices()
	{
		int count = DeviceManager.deviceCount;
		// At least the four default devices must exist. More can appear when another test adds
		// devices through MVDM_DEVICES, as DeviceDriverTests does.
		Assert.True(count >= 4);
		Assert.Equal("GX000002", DeviceManager.getDeviceByFamily("mvBlueCOUGAR").serial.read());
		Assert.Equal("VD000003", DeviceManager.getDeviceByProduct("Virtual*").serial.read());
		Assert.Equal("HY000004", DeviceManager.getDeviceByProductAndID("mvHYPERION-CLe", 0).serial.read());
		Assert.Equal("mvBlueFOX", DeviceManager.getDeviceBySerial("BF000001").family.read());
		// The pattern "mvBlue*" with '*' as wildcard and index 1 picks the second matching device.
		// It must be the very object found at list index 1.
		Assert.Same(DeviceManager.getDevice(1), DeviceManager.getDeviceByFamily("mvBlue*", 1, '*'));
		DeviceManager.updateDeviceList();
		// Refreshing the list must not change the device count.
		Assert.Equal(count, DeviceManager.deviceList.Count);
	}

	[Fact]
	public void OpenAndCloseADevice()
	{
		Device device = DeviceManager.getDeviceBySerial("GX000002");
		Assert.False(device.isOpen);
		// The interface layout is writable only while the device is closed, as checked after the
		// open.
		Assert.True(device.interfaceLayout.isWritable);
		device.interfaceLayout.write(DeviceInterfaceLayout.GenICam);
		device.open();
		try
		{
			Assert.True(device.isOpen);
			Assert.True(device.isGigEDevice);
			Assert.False(device.interfaceLayout.isWritable);
			Assert.Equal(DeviceClass.camera, (DeviceClass)device.deviceClass);
			Assert.Equal("mvBlueCOUGAR-X104G", device.product.read());
		}
		finally
		{
			device.close();
			// The layout can be written again only after the close, so the finally block closes
			// first and then restores deviceSpecific for later tests.
			device.interfaceLayout.write(DeviceInterfaceLayout.deviceSpecific);
		}
		Assert.False(device.isOpen);
		// A second close of an already closed device must not throw.
		device.close();
	}

	[Fact]
	public void BrowseAndEditThePropertyTree()
	{
		Device device = Open("BF000001");
		try
		{
			// The "Base" setting's child lists must come in this order.
			ComponentList setting = new ComponentList(device, DeviceListType.setting, "Base");
			Assert.Equal(new[] { "Camera", "ImageDestination", "ImageProcessing" }, setting.componentListEnumerable.Select(l => l.name));
			// componentTree is indented text, one "name : value" line per property.
			Assert.Contains("      W : 640" + Environment.NewLine, setting.componentTree);

			CameraSettings camera = device.getCameraSettings();
			Assert.Equal(640, camera.aoiWidth.maxVal);
			Assert.True(camera.aoiWidth.isDefault);
			// Each lock is held only for its using block; Dispose releases it.
			using (new ComponentWriteLock())
			{
				camera.aoiWidth.write(320);
			}
			using (new ComponentReadLock())
			{
				Assert.Equal(320, camera.width);
			}
			// Writing 320 clears isDefault, which held while the width was untouched.
			Assert.False(camera.aoiWidth.isDefault);
			Assert.Equal("Aoi", camera.aoiWidth.parent.name);

			EnumPropertyI<ImageDestinationPixelFormat> format = device.getImageDestination().pixelFormat;
			var dict = new List<KeyValuePair<string, ImageDestinationPixelFormat>>();
			// The dictionary pairs each value's name with its enum value; writeS accepts that
			// name.
			format.getTranslationDict(dict);
			Assert.Contains(new KeyValuePair<string, ImageDestinationPixelFormat>("RGBx888Planar", ImageDestinationPixelFormat.RGBx888Planar), dict);
			format.writeS("mono8");
			Assert.Equal(ImageDestinationPixelFormat.mono8, format.read());

			PropertyI lut = device.getImageProcessing().lutParameters[0].outputValues;
			lut.write(new[] { 0, 64, 255 });
			Assert.Equal(new[] { 0, 64, 255 }, lut.readAll());
			// Shrinking the array to 2 keeps the first two values. readSArray joins them with the
			// given separator, giving "0 64".
			lut.resizeValArray(2);
			Assert.Equal("0 64", lut.readSArray("", " "));

			// On an opened device reset returns 0. On the unopened VD000003 below it returns
			// DMR_FEATURE_NOT_AVAILABLE as an int.
			Assert.Equal(0, new Statistics(device).reset());
		}
		finally
		{
			device.close();
		}
	}

	[Fact]
	public void UnknownSerialIsNotFound()
	{
		Assert.Throws<ArgumentException>(() => DeviceManager.getDeviceBySerial("XX999999"));
	}

	[Fact]
	public void InvalidHandleThrows()
	{
		// A raw handle the library does not know makes the constructor throw. An unknown name, in
		// the next test, only yields an object whose isOK is false.
		var e = Assert.Throws<AcquirePropHandlingException>(() => new PropertyS(0x7FFE0001));
		Assert.Equal(PropHandlingError.PROPHANDLING_COMPONENT_ID_INVALID, e.errorCode);
	}

	[Fact]
	public void UnknownNameGivesAnInvalidComponent()
	{
		Device device = DeviceManager.getDeviceBySerial("VD000003");
		Assert.False(new PropertyS(device.hDev, "NoSuchProperty").isOK);
		Assert.Equal((int)DevMgrError.DMR_FEATURE_NOT_AVAILABLE, new Statistics(device).reset());
	}

	[Fact]
	public void ValueAboveMaximumOrBelowMinimumThrows()
	{
		Device device = Open("VD000003");
		try
		{
			PropertyI width = device.getCameraSettings().aoiWidth;
			// 100000 lies above the width's maximum and 0 below its minimum; each has its own
			// error code.
			Assert.Equal(PropHandlingError.PROPHANDLING_PROP_VAL_TOO_LARGE, Assert.Throws<AcquirePropHandlingException>(() => width.write(100000)).errorCode);
			Assert.Equal(PropHandlingError.PROPHANDLING_PROP_VAL_TOO_SMALL, Assert.Throws<AcquirePropHandlingException>(() => width.write(0)).errorCode);
		}
		finally
		{
			device.close();
		}
	}

	[Fact]
	public void WriteToReadOnlyThrows()
	{
		Device device = DeviceManager.getDeviceBySerial("VD000003");
		var e = Assert.Throws<AcquirePropHandlingException>(() => device.serial.write("other"));
		Assert.Equal(PropHandlingError.PROPHANDLING_NO_WRITE_RIGHTS, e.errorCode);
		// The exception carries the serial of the device that was written to.
		Assert.Equal("VD000003", e.deviceSerial);
	}

	[Fact]
	public void HeldGlobalLockIsNotTakenAgain()
	{
		using (new CLibMutexLock())
		{
			// While the global lock is held, a second attempt with a 50 ms timeout throws. Once
			// the first lock is released, a new one succeeds.
			Assert.Throws<AcquireException>(() => new CLibMutexLock(50));
		}
		new CLibMutexLock(50).Dispose();
	}
}
