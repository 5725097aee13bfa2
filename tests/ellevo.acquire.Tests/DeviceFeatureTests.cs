/*
 * Tests the typed wrappers around one device: setting groups per family, digital I/O, signal
 * generators, real-time controller programs, events, user data and camera descriptions. The helper
 * With opens a device by serial, runs a job and always closes the device, so every job sees an
 * open device. Serials starting BF, GX, VD and HY select the four families. Casting the result of
 * getCameraSettings or getSystemSettings checks that each family yields its own subclass. Tests
 * that write files use unique temporary names and remove them at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ellevo.acquire;
using Xunit;

// Jobs 6-12 of the library: the typed setting groups per family, digital I/O, output signals,
// RT controller programs, events, user data and camera descriptions.
public class DeviceFeatureTests
{
	/// <summary>
	/// An exception from job still propagates, but only after the device has been closed.
	/// </summary>
	static void With(string serial, Action<Device> job)
	{
		Device device = DeviceManagerTests.Open(serial);
		try
		{
			job(device);
		}
		finally
		{
			device.close();
		}
	}

	[Fact]
	public void TypedSettingGroupsPerFamily()
	{
		// Each family must offer the common groups, with 4 white-balance user settings and 4
		// requests.
		foreach (string serial in new[] { "BF000001", "GX000002", "VD000003", "HY000004" })
		{
			With(serial, device =>
			{
				CameraSettings camera = device.getCameraSettings();
				Assert.True(camera.width > 0 && camera.imageRequestTimeout_ms.isOK);
				Assert.Equal(4, device.getImageProcessing().WBUserSettingCount);
				Assert.Equal(4, device.getSystemSettings().requestCount.read());
				Assert.Equal(DeviceState.present, (DeviceState)new Info(device).state);
				Assert.True(new Statistics(device).frameCount.isOK);
				// Only HY000004 is expected to have a valid image memory manager; the other three
				// must report isOK false.
				Assert.Equal(serial == "HY000004", new ImageMemoryManager(device).isOK);
				Assert.True(new DeviceSpecificData(device).defectiveFilterParameter.isOK);
			});
		}
		With("BF000001", device =>
		{
			Assert.Equal(2, ((CameraSettingsBlueFOX)device.getCameraSettings()).hdrControl.kneePoints.Count);
			Assert.Contains("640x480 bayer", new InfoBlueFOX(device).ToString());
			Assert.Contains(ImageDestinationPixelFormat.RGBx888Planar, device.getImageDestination().pixelFormat.listOfValidValues);
			// The image destination is fetched again for the read, so the check sees the device's
			// value rather than a cached object.
			device.getImageDestination().scalerInterpolationMode.write(ScalerInterpolationMode.cubic);
			Assert.Equal(ScalerInterpolationMode.cubic, device.getImageDestination().scalerInterpolationMode.read());
			var system = (SystemBlueFOX)device.getSystemSettings();
			system.calculateImageAverage = true;
			Assert.True(system.calculateImageAverage);
			// Set back so that later tests on this device don't run with averaging on.
			system.calculateImageAverage = false;
		});
		With("GX000002", device =>
		{
			// The trigger control is chosen by name; with its mode switched on, a software trigger
			// is expected to return 0.
			TriggerControl trigger = ((CameraSettingsBlueCOUGAR)device.getCameraSettings()).triggerControl("FrameStart");
			trigger.triggerMode.write(TriggerControlMode.on);
			Assert.Equal(0, trigger.triggerSoftware());
			Assert.Equal(AcquisitionMode.continuous, (AcquisitionMode)((SystemBlueCOUGAR)device.getSystemSettings()).acquisitionMode);
			// RGBx888Planar is valid on BF000001 (checked above) but must be absent on GX000002.
			Assert.DoesNotContain(ImageDestinationPixelFormat.RGBx888Planar, device.getImageDestination().pixelFormat.listOfValidValues);
		});
		With("VD000003", device => Assert.Equal(40, ((CameraSettingsVirtualDevice)device.getCameraSettings()).barCount));
		With("HY000004", device =>
		{
			var grabber = (CameraSettingsFrameGrabber)device.getCameraSettings();
			Assert.Equal(768, grabber.width);
			Assert.Equal(0, new DeviceSpecificDataHyperion(device).resetChannelLink.call());
		});
	}

	[Fact]
	public void DigitalInputsOutputsAndSyncOutputs()
	{
		With("BF000001", device =>
		{
			IOSubSystem io = device.getIOSubSystem();
			// 0x5 sets bits 0 and 2. On BF000001 the input register reads back the same bits, so
			// input 2 is high.
			io.writeOutputRegister(0x5);
			Assert.Equal(0x5u, io.readOutputRegister());
			Assert.Equal(0x5u, io.readInputRegister());
			Assert.True(io.input(2).get);
		});
		With("HY000004", device =>
		{
			IOSubSystem io = device.getIOSubSystem();
			// On HY000004, setting output 1 raises input 1. After output 0 is flipped, the
			// register 0x3 shows inputs 0 and 1 high together.
			io.output(1).set();
			Assert.True(io.input(1).get);
			Assert.False(io.output(0).flip());
			Assert.Equal(0x3u, io.readInputRegister());
			var grabber = (IOSubSystemFrameGrabber)io;
			Assert.Equal(1, grabber.VDOutputCount);
			// The last HD output is taken by index count − 1; its description must be "HD-0" and
			// its frequency must read back as written.
			SyncOutput hd = grabber.HDOutput(grabber.HDOutputCount - 1);
			hd.frequency_Hz.write(10000);
			Assert.Equal("HD-0", hd.description);
			Assert.Equal(10000, hd.frequency_Hz.read());
		});
	}

	[Fact]
	public void OutputSignalGeneratorAndPulseStartConfiguration()
	{
		With("GX000002", device =>
		{
			IOSubSystem io = device.getIOSubSystem();
			var generator = new OutputSignalGeneratorBlueDevice(device);
			DigitalOutput output = io.output(0);
			// Output 0 of GX000002 must accept the exposure-active signal and report that mode.
			Assert.True(generator.canCreateExposeActiveSignal(output));
			Assert.True(generator.makeExposeActive(output));
			Assert.Equal(DeviceDigitalOutputMode.exposureActive, generator.getOutputMode(output));
			// The last argument asks for inversion. The test expects the inverted manual output to
			// drive input 0 high.
			Assert.True(generator.setOutputMode(output, DeviceDigitalOutputMode.manual, true));
			Assert.True(generator.isSignalInverted(output));
			Assert.True(io.input(0).get);

			// Pulse start configuration 1 must report number 1 and keep the periodic trigger and
			// the 25 Hz written to it.
			PulseStartConfiguration pulse = io.pulseStartConfiguration(1);
			pulse.pulseStartTrigger.write(PulseStartTrigger.periodically);
			pulse.frequency_Hz.write(25);
			Assert.Equal(1, pulse.number);
			Assert.Equal(25, pulse.frequency_Hz.read());
		});
	}

	[Fact]
	public void RTControllerProgram()
	{
		string file = Path.Combine(Path.GetTempPath(), "ellevo.acquire.Tests." + Guid.NewGuid().ToString("N") + ".rtp");
		With("BF000001", device =>
		{
			RTCtrProgram program = device.getIOSubSystem().RTCtrProgram(0);
			// A 3-step program with step 1 set to setDigout is saved, then cut to 0 steps. Loading
			// must restore both the size 3 and the opcode, so the file round trip is what is
			// checked.
			program.setProgramSize(3);
			program.programStep(1).opCode.write(RTProgOpCodes.setDigout);
			program.fileName.write(file);
			Assert.Equal(DevMgrError.DMR_NO_ERROR, program.save());
			program.setProgramSize(0);
			Assert.Equal(DevMgrError.DMR_NO_ERROR, program.load());
			Assert.Equal(3, program.programSize);
			Assert.Equal(RTProgOpCodes.setDigout, program.programStep(1).opCode.read());
			// Switching the mode to run must show in the program state as the text "running".
			program.mode.write(RTCtrlModes.run);
			Assert.Equal("running", program.programState.read());
		});
		File.Delete(file);
	}

	[Fact]
	public void DeviceEvents()
	{
		With("BF000001", device =>
		{
			var events = new EventSubSystem(device);
			Event frameStart = events.getEventByType(DeviceEventType.frameStart);
			// In notify mode the event's counter rises with each frame start.
			frameStart.mode.write(DeviceEventMode.notify);
			uint before = frameStart.data.count;
			device.getFunctionInterface().imageRequestSingle();
			// The mask accepts frame start or plug-and-play removal. resultMask tells which one
			// fired, and must be frame start alone.
			EventWaitResults result = events.waitFor(1000, DeviceEventType.frameStart | DeviceEventType.PnPRemoval);
			Assert.Equal(DevMgrError.DMR_NO_ERROR, result.errorCode);
			Assert.Equal(DeviceEventType.frameStart, result.resultMask);
			Assert.Equal(before + 1, frameStart.data.count);
			// No further request is queued, so a short wait for another frame start must time out.
			Assert.Equal(DevMgrError.DMR_TIMEOUT, events.waitFor(10, DeviceEventType.frameStart).errorCode);
			// The same Event follows a later event.
			device.getFunctionInterface().imageRequestSingle();
			Assert.Equal(DevMgrError.DMR_NO_ERROR, events.waitFor(1000, DeviceEventType.frameStart).errorCode);
			Assert.Equal(before + 2, frameStart.data.count);
		});
	}

	[Fact]
	public void UserDataOnTheDevice()
	{
		// The device is not opened: user data is reached directly from the device list.
		UserData userData = DeviceManager.getDeviceBySerial("GX000002").userData;
		UserDataEntry entry = userData.createEntry();
		entry.name.write("owner");
		entry.data.write("line 3");
		userData.writeToHardware();
		// The expected consumption after writing to hardware is 15 bytes.
		Assert.Equal(15, userData.memoryConsumed_bytes.read());
		var indexes = new List<int>();
		// The list is filled with the valid entry indexes; the test expects the last one to be the
		// entry just created.
		userData.validUserDataEntryIndexes(indexes);
		Assert.Equal("line 3", userData.getUserDataEntry(indexes[indexes.Count - 1]).data.read());
		string text = new string('x', 200);
		// A 200-character value must be stored and read back unchanged.
		entry.data.write(text);
		Assert.Equal(text, entry.data.read());
		userData.deleteEntry(entry);
		// After deletion the entry object reports itself invalid.
		Assert.False(entry.isValid);
	}

	[Fact]
	public void CameraDescriptionsOfAFrameGrabber()
	{
		string dir = Path.Combine(Path.GetTempPath(), "ellevo.acquire.Tests." + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("MVDM_SETTINGS_DIR", dir);
		With("HY000004", device =>
		{
			var manager = new CameraDescriptionManager(device);
			// The frame grabber is expected to carry 4 camera descriptions.
			Assert.Equal(4, manager.totalCameraDescriptionCount);
			// CameraLink_Generic is not a standard description, so the standard lookup gives null
			// while the CameraLink lookup finds it.
			Assert.Null(manager.cameraDescriptionStandard("CameraLink_Generic"));
			// A copy named "Line" appears as "CameraLink_Line" and raises the CameraLink count to
			// 2.
			Assert.Equal(DevMgrError.DMR_NO_ERROR, manager.cameraDescriptionCameraLink("CameraLink_Generic").copyDescription("Line"));
			Assert.Equal(2, manager.CLCameraDescriptionCount);

			var grabber = (CameraSettingsFrameGrabber)device.getCameraSettings();
			CameraDescription line = grabber.getCameraDescription("CameraLink_Line");
			// The selected description's AOI width drives the grabber's width.
			line.aoiWidth.write(320);
			Assert.Equal(320, grabber.width);
			// Export, change to 100, then import must bring back the exported 320.
			Assert.Equal(DevMgrError.DMR_NO_ERROR, line.exportDescription());
			line.aoiWidth.write(100);
			Assert.Equal(DevMgrError.DMR_NO_ERROR, line.importDescription());
			Assert.Equal(320, line.aoiWidth.read());
			int lineHeight = line.aoiHeight.read();
			// A user AOI changes the grabber's width and height without touching the description.
			// Going back to the full AOI leaves the description at 320 and its original height.
			grabber.aoiMode.write(CameraAoiMode.user);
			grabber.width = 200;
			grabber.height = 100;
			grabber.aoiMode.write(CameraAoiMode.full);
			Assert.Equal(320, line.aoiWidth.read());
			Assert.Equal(lineHeight, line.aoiHeight.read());
			// No result is checked: switching to a standard description only has to not throw.
			grabber.getCameraDescription("Standard_CCIR");
		});
		Environment.SetEnvironmentVariable("MVDM_SETTINGS_DIR", null);
		Directory.Delete(dir, true);
	}
}
