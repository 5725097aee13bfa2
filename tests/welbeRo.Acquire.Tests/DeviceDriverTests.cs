/*
 * Calls the plug-in driver the way the host does and checks the results against the library's own
 * devices. Each test gets a new driver, and the constructor registers a Log with it through
 * cdsciLogMessage. A device is used in a fixed order: OpenDevice turns an alias, the serial, into
 * an id. ControlDevice with cdscOpen comes first, then further codes, then CloseDevice. Failures
 * are checked through GetLastError, which returns true and a code while an error is recorded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using NeuroCheck.BaseTypes.DeviceDriver;
using welbeRo.Acquire.NeuroCheck;
using Xunit;
using Code = NeuroCheck.BaseTypes.DeviceDriver.NcDeviceControlSelectionCodeInfo;
using mv = ellevo.acquire;

namespace welbeRo.Acquire.Tests
{
  /// <summary>The driver's jobs, called as the host calls them.</summary>
  public class DeviceDriverTests
  {
    /// <summary>
    /// Each entry is prefixed with its level so tests can search the text.
    /// </summary>
    private class Log : INcDeviceEventLogAccess
    {
      public readonly List<string> Entries = new List<string>();
      public void AddDebugMessage(object sender, string message) { Entries.Add("debug: " + message); }
      public void AddInformation(object sender, string message) { Entries.Add("info: " + message); }
      public void AddWarning(object sender, string message) { Entries.Add("warning: " + message); }
      public void AddError(object sender, string message) { Entries.Add("error: " + message); }
    }

    /// <summary>
    /// xUnit creates a new class instance for each test, so each test has its own driver and log.
    /// </summary>
    private readonly DeviceDriver driver = DeviceDriver.CreateInstance();
    private readonly Log log = new Log();

    public DeviceDriverTests()
    {
      object data = log;
      // If registration fails, every test fails here in the constructor.
      Assert.True(driver.ControlDriver(NcDeviceDriverControlSelectionCodeInfo.cdsciLogMessage, ref data));
    }

    /// <summary>
    /// Returns the first device of the family from the shared list. This is the same object the
    /// driver opens, so its isOpen shows the driver's effect.
    /// </summary>
    private static mv.Device Simulated(string family)
    {
      return mv.DeviceManager.getDeviceByFamily(family);
    }

    /// <summary>
    /// Fails the test with the code and last error if the call returns false. Otherwise it returns
    /// data; dataEx is not looked at.
    /// </summary>
    private object Control(int id, Code code)
    {
      object data = null, dataEx = null;
      Assert.True(driver.ControlDevice(id, code, ref data, ref dataEx), code + ": " + LastError());
      return data;
    }

    /// <summary>
    /// Used only for assertion messages; GetLastError's return value is ignored here.
    /// </summary>
    private string LastError()
    {
      NcDeviceDriverError err;
      string message;
      driver.GetLastError(out err, out message);
      return err + " " + message;
    }

    /// <summary>
    /// Requires that an error be recorded, which GetLastError signals by returning true, and that
    /// its code match.
    /// </summary>
    private void AssertError(NcDeviceDriverError expected)
    {
      NcDeviceDriverError err;
      string message;
      Assert.True(driver.GetLastError(out err, out message));
      Assert.Equal(expected, err);
    }

    /// <summary>Opens the device of the family by its serial as alias, runs the job, closes it.</summary>
    private void WithOpenDevice(string family, Action<int> job)
    {
      // The driver initialises only a device that nobody else holds open.
      if (Simulated(family).isOpen)
        Simulated(family).close();
      int id;
      // The job runs only after cdscOpen succeeds. CloseDevice in the finally block must succeed
      // even when the job failed.
      Assert.True(driver.OpenDevice(Simulated(family).serial.readS(), out id), LastError());
      try
      {
        Control(id, Code.cdscOpen);
        job(id);
      }
      finally
      {
        Assert.True(driver.CloseDevice(id));
      }
    }

    [Fact]
    public void DriverInformation()
    {
      object version = null, rgb = null, mono = null;
      Assert.True(driver.ControlDriver(NcDeviceDriverControlSelectionCodeInfo.cdsciDriverVersion, ref version));
      // The reported version must equal the driver assembly's version.
      Assert.Equal(typeof(DeviceDriver).Assembly.GetName().Version, version);
      Assert.True(driver.ControlDriver(NcDeviceDriverControlSelectionCodeInfo.cdsciLogoImageRGB32, ref rgb));
      Assert.True(driver.ControlDriver(NcDeviceDriverControlSelectionCodeInfo.cdsciLogoImageMono32, ref mono));
      Assert.IsAssignableFrom<Image>(rgb);
      Assert.IsAssignableFrom<Image>(mono);
      // The registered log receives the driver's entries.
      Assert.Contains(log.Entries, e => e.Contains("cdsciLogoImageMono32"));
      NcDeviceDriverError err;
      string message;
      // After successful calls no error is recorded: false and errOK.
      Assert.False(driver.GetLastError(out err, out message));
      Assert.Equal(NcDeviceDriverError.errOK, err);
    }

    [Fact]
    public void EventLogOfAnotherTypeIsRefused()
    {
      object data = "not a log";
      // A non-log object and null are both refused with errNoProvider.
      Assert.False(driver.ControlDriver(NcDeviceDriverControlSelectionCodeInfo.cdsciLogMessage, ref data));
      AssertError(NcDeviceDriverError.errNoProvider);
      data = null;
      Assert.False(driver.ControlDriver(NcDeviceDriverControlSelectionCodeInfo.cdsciLogMessage, ref data));
      AssertError(NcDeviceDriverError.errNoProvider);
    }

    [Fact]
    public void UnsupportedSelectionCodeFails()
    {
      object data = null;
      // Sub-device codes are refused with errNotConstructed.
      Assert.False(driver.ControlDriver(NcDeviceDriverControlSelectionCodeInfo.cdsciSubDeviceCount, ref data));
      AssertError(NcDeviceDriverError.errNotConstructed);
    }

    [Fact]
    public void ListsDevices()
    {
      int count;
      // The driver's count must equal the library's. For each index, the serial doubles as alias
      // and the product is the name.
      Assert.True(driver.GetDeviceCount(out count));
      Assert.Equal(mv.DeviceManager.deviceCount, count);
      Assert.True(count >= 3);
      for (int i = 0; i < count; i++)
      {
        string alias, name, serial;
        Assert.True(driver.GetDeviceInfo(i, out alias, out name, out serial));
        Assert.Equal(mv.DeviceManager.getDevice(i).serial.readS(), serial);
        Assert.Equal(mv.DeviceManager.getDevice(i).product.readS(), name);
        Assert.Equal(serial, alias);
      }
    }

    [Theory]
    [InlineData("mvVirtualDevice")]
    [InlineData("mvBlueFOX")]
    [InlineData("mvBlueCOUGAR")]
    public void OpensResetsAndClosesDevice(string family)
    {
      mv.Device device = Simulated(family);
      if (device.isOpen)
        device.close();
      // The GigE device's layout is set to deviceSpecific first, to show that the driver switches
      // it to GenICam when opening.
      if (device.isGigEDevice)
        device.interfaceLayout.write(mv.DeviceInterfaceLayout.deviceSpecific);
      WithOpenDevice(family, id =>
      {
        Assert.True(device.isOpen);
        if (device.isGigEDevice)
          Assert.Equal(mv.DeviceInterfaceLayout.GenICam, device.interfaceLayout.read());
        // A reset must leave the device open, and a frame can still be acquired after it.
        Control(id, Code.cdscReset);
        Assert.True(device.isOpen);
        Control(id, Code.cdscImageFrameAcquire);
      });
      // CloseDevice must close the library's device too.
      Assert.False(device.isOpen);
    }

    [Fact]
    public void UnknownAliasFailsEvenWhenTheLastDeviceIsOpen()
    {
      // The last listed device is held open outside the driver. An unknown alias must still fail,
      // with id -1 and errDeviceNotAvailable, rather than match that open device.
      mv.Device last = mv.DeviceManager.getDevice(mv.DeviceManager.deviceCount - 1);
      last.open();
      try
      {
        int id;
        Assert.False(driver.OpenDevice("no such alias", out id));
        Assert.Equal(-1, id);
        AssertError(NcDeviceDriverError.errDeviceNotAvailable);
      }
      finally
      {
        last.close();
      }
    }

    [Fact]
    public void AliasOpensTheCameraWithThatSerialRatherThanOneWhoseSerialIsPartOfIt()
    {
      // A second virtual camera whose serial is the first one's with a digit added.
      string second = Simulated("mvVirtualDevice").serial.readS() + "1";
      // Adds the device only if it is missing, since the list is shared across tests. Every
      // existing device is listed again as family:serial:product, joined by ';'. A first serial
      // VD000003 gives a second one VD0000031.
      if (!mv.DeviceManager.deviceList.Any(d => d.serial.readS() == second))
      {
        Environment.SetEnvironmentVariable("MVDM_DEVICES", string.Join(";", mv.DeviceManager.deviceList.Select(d => d.family.readS() + ":" + d.serial.readS() + ":" + d.product.readS()))
          + ";mvVirtualDevice:" + second + ":VirtualDevice");
        mv.DeviceManager.updateDeviceList();
      }
      int id;
      Assert.True(driver.OpenDevice(second, out id), LastError());
      try
      {
        mv.Device opened;
        // The opened library device must carry exactly the alias as serial, not just contain the
        // first device's serial.
        Assert.True(driver.GetMvDeviceByID(id, out opened));
        Assert.Equal(second, opened.serial.readS());
      }
      finally
      {
        Assert.True(driver.CloseDevice(id));
      }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GrabsFromDeviceThatIsOpenAlready(bool withLog)
    {
      mv.Device device = Simulated("mvVirtualDevice");
      if (!device.isOpen)
        device.open();
      if (!withLog)
      {
        object none = null;
        // The call's result is ignored; null is refused with errNoProvider, as tested above. The
        // grab must work after it either way.
        driver.ControlDriver(NcDeviceDriverControlSelectionCodeInfo.cdsciLogMessage, ref none);
      }
      int id;
      Assert.True(driver.OpenDevice(device.serial.readS(), out id), LastError());
      try
      {
        Control(id, Code.cdscOpen);
        // Gray gives 1 byte per pixel, anything else 3. A 640 × 480 gray frame needs 307200 bytes,
        // an RGB24 one 921600.
        int channels = (NcCameraDeviceColorTypeInfo)Control(id, Code.cdscColorType) == NcCameraDeviceColorTypeInfo.Gray ? 1 : 3;
        object frame = new byte[(int)Control(id, Code.cdscFrameSizeX) * (int)Control(id, Code.cdscFrameSizeY) * channels];
        object dataEx = null;
        Control(id, Code.cdscImageFrameAcquire);
        Assert.True(driver.ControlDevice(id, Code.cdscGetImageFrame, ref frame, ref dataEx), LastError());
        // A frame of nothing but zeros would mean no image data was copied.
        Assert.Contains((byte[])frame, b => b != 0);
      }
      finally
      {
        Assert.True(driver.CloseDevice(id));
      }
    }

    [Theory]
    [InlineData("mvVirtualDevice", NcCameraDeviceColorTypeInfo.Gray, NcCameraDeviceBusTypeInfo.Special, "Virtual")]
    [InlineData("mvBlueFOX", NcCameraDeviceColorTypeInfo.Color_RGB24, NcCameraDeviceBusTypeInfo.USB, "Not Supported")]
    [InlineData("mvBlueCOUGAR", NcCameraDeviceColorTypeInfo.Gray, NcCameraDeviceBusTypeInfo.GigaEthernet, null)]
    public void DescribesDevice(string family, NcCameraDeviceColorTypeInfo color, NcCameraDeviceBusTypeInfo bus, string identifier)
    {
      WithOpenDevice(family, id =>
      {
        Assert.True((int)Control(id, Code.cdscFrameSizeX) > 0);
        Assert.True((int)Control(id, Code.cdscFrameSizeY) > 0);
        Assert.Equal(NcCameraDevicePixelDataTypeInfo.Unsigned8BitData, Control(id, Code.cdscPixelDataType));
        Assert.Equal(color, Control(id, Code.cdscColorType));
        Assert.Equal(NcCameraDeviceScanTypeInfo.NotSpecified, Control(id, Code.cdscCameraScanType));
        Assert.Equal(bus, Control(id, Code.cdscDeviceBusType));
        // The clock mode is expected to be 1 for every family.
        Assert.Equal(1, Control(id, Code.cdscDeviceClockMode));
        // The GigE device reports the address held by its GevCurrentIPAddress setting.
        string expected = identifier ?? new mv.PropertyI(Simulated(family), mv.DeviceListType.setting, "GevCurrentIPAddress").readS();
        Assert.Equal(expected, Control(id, Code.cdscDeviceCommunicationIdentifier));
      });
    }

    /// <summary>The request the driver holds after a grab: the one left locked (ready).</summary>
    private static mv.Request ReadyRequest(string family)
    {
      mv.FunctionInterface fi = Simulated(family).getFunctionInterface();
      // Scans every request number and returns the first request in state ready, or null when none
      // is.
      for (int nr = 0; nr < fi.requestCount.read(); nr++)
      {
        mv.Request request = fi.getRequest(nr);
        if (request.requestState.read() == mv.RequestState.ready)
          return request;
      }
      return null;
    }

    [Theory]
    [InlineData("mvVirtualDevice")]
    [InlineData("mvBlueFOX")]
    public void GrabsIntoHostBuffer(string family)
    {
      WithOpenDevice(family, id =>
      {
        int channels = (NcCameraDeviceColorTypeInfo)Control(id, Code.cdscColorType) == NcCameraDeviceColorTypeInfo.Gray ? 1 : 3;
        object frame = new byte[(int)Control(id, Code.cdscFrameSizeX) * (int)Control(id, Code.cdscFrameSizeY) * channels];
        object dataEx = null;
        // Before any grab there is no frame to hand over.
        Assert.False(driver.ControlDevice(id, Code.cdscGetImageFrame, ref frame, ref dataEx));
        Control(id, Code.cdscImageFrameAcquire);
        Assert.True(driver.ControlDevice(id, Code.cdscGetImageFrame, ref frame, ref dataEx));

        // The frame handed to the host must equal the ready request's image memory byte for byte.
        mv.Request request = ReadyRequest(family);
        Assert.NotNull(request);
        byte[] expected = new byte[((byte[])frame).Length];
        Marshal.Copy(request.imageData.read(), expected, 0, expected.Length);
        Assert.Equal(expected, (byte[])frame);
        Assert.Contains((byte[])frame, b => b != 0);

        // A host buffer larger than the image gets the image; the bytes past it stay as they were.
        object larger = Enumerable.Repeat((byte)0xAB, expected.Length + 16).ToArray();
        Assert.True(driver.ControlDevice(id, Code.cdscGetImageFrame, ref larger, ref dataEx));
        // Take and Skip split the larger buffer at the image length: the image before, the
        // untouched 0xAB fill after.
        Assert.Equal(expected, ((byte[])larger).Take(expected.Length));
        Assert.All(((byte[])larger).Skip(expected.Length), b => Assert.Equal((byte)0xAB, b));
      });
    }

    [Fact]
    public void RunsFreeRunAcquisition()
    {
      WithOpenDevice("mvVirtualDevice", id =>
      {
        Control(id, Code.cdscImageFreeRunAcquisitionStart);
        object state = null;
        // Polls up to 500 times at 10 ms, about five seconds, while the state is still only
        // started. It must then read in progress.
        for (int poll = 0; poll < 500; poll++)
        {
          state = Control(id, Code.cdscFreeRunAcquisitionState);
          if ((NcCameraDeviceDigitizeAsynchronousStateInfo)state != NcCameraDeviceDigitizeAsynchronousStateInfo.AsynchronousAcquisitionStarted)
            break;
          System.Threading.Thread.Sleep(10);
        }
        Assert.Equal(NcCameraDeviceDigitizeAsynchronousStateInfo.AsynchronousAcquisitionInProgress, state);
        Control(id, Code.cdscImageFreeRunAcquisitionStop);
        // After stop the state is NoAcquisition, yet a frame can still be fetched.
        Assert.Equal(NcCameraDeviceDigitizeAsynchronousStateInfo.NoAcquisition, Control(id, Code.cdscFreeRunAcquisitionState));
        // No channel factor: the virtual device reports Gray, one byte per pixel.
        object frame = new byte[(int)Control(id, Code.cdscFrameSizeX) * (int)Control(id, Code.cdscFrameSizeY)];
        object dataEx = null;
        Assert.True(driver.ControlDevice(id, Code.cdscGetImageFrame, ref frame, ref dataEx), LastError());

        Control(id, Code.cdscImageFreeRunAcquisitionStart);
        Control(id, Code.cdscFreeRunAcquisitionAbort);
        // Aborting a running acquisition also gives NoAcquisition.
        Assert.Equal(NcCameraDeviceDigitizeAsynchronousStateInfo.NoAcquisition, Control(id, Code.cdscFreeRunAcquisitionState));
      });
    }

    [Fact]
    public void UnknownDeviceIdIsNotServed()
    {
      const int unknown = 99999;
      object data = "unchanged", dataEx = null;
      // ControlDevice with an unknown id returns true and leaves data unchanged. The dialogs
      // instead return false and record errDeviceNotOpen.
      Assert.True(driver.ControlDevice(unknown, Code.cdscFrameSizeX, ref data, ref dataEx));
      Assert.Equal("unchanged", data);
      Assert.False(driver.ShowDeviceTestDialog(unknown, 0));
      AssertError(NcDeviceDriverError.errDeviceNotOpen);
      bool cancelled;
      Assert.False(driver.ShowDevicePropertyDialog(unknown, 0, out cancelled));
      // The property dialog reports an unknown id as cancelled.
      Assert.True(cancelled);
    }

    [Fact]
    public void ClosedDeviceIdIsNotServed()
    {
      int closedId = 0;
      // The id is captured inside the job and used after WithOpenDevice has closed it.
      WithOpenDevice("mvVirtualDevice", id => closedId = id);
      Assert.False(driver.ShowDeviceTestDialog(closedId, 0));
      AssertError(NcDeviceDriverError.errDeviceNotOpen);
      bool cancelled;
      Assert.False(driver.ShowDevicePropertyDialog(closedId, 0, out cancelled));
    }

    [Fact]
    public void DisposeClosesTheOpenDevices()
    {
      int id;
      Assert.True(driver.OpenDevice(Simulated("mvVirtualDevice").serial.readS(), out id), LastError());
      Control(id, Code.cdscOpen);
      Assert.True(Simulated("mvVirtualDevice").isOpen);
      // Disposing the driver must close the devices it opened.
      driver.Dispose();
      Assert.False(Simulated("mvVirtualDevice").isOpen);
    }

    [Fact]
    public void ClosedDeviceCanBeDisposed()
    {
      WithOpenDevice("mvVirtualDevice", id =>
      {
        Device device;
        // GetDeviceByID gives the driver's own Device wrapper, not the library device. Closing and
        // then disposing it must close the library device. CloseDevice in WithOpenDevice's finally
        // must still succeed afterwards.
        Assert.True(driver.GetDeviceByID(id, out device));
        Assert.True(device.Close());
        device.Dispose();
        Assert.False(Simulated("mvVirtualDevice").isOpen);
      });
    }

    [Fact]
    public void ControlSubDeviceIsNotSupported()
    {
      object data = null, dataEx = null;
      // Sub-device control fails with errDeviceFunction; the id is not opened first.
      Assert.False(driver.ControlSubDevice(1, 0, Code.cdscFrameSizeX, ref data, ref dataEx));
      AssertError(NcDeviceDriverError.errDeviceFunction);
    }
  }
}
