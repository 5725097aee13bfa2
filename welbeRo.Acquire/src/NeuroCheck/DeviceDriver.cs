/*
 * Implements a NeuroCheck image acquisition driver on top of the ellevo.acquire device manager,
 * exposed as one shared instance. The host enumerates cameras through GetDeviceCount and
 * GetDeviceInfo, then opens one by alias with OpenDevice to get a temporary ID. Later requests
 * (open, frame size, acquire, fetch frame, free-run control, dialogs) go through ControlDevice or
 * the dialog methods with that ID, which is resolved against the collection of open Device
 * wrappers. Most calls reset the static error code and message first and report success by
 * comparing the code with errOK afterwards. Logging only happens once ControlDriver has received
 * an event log provider.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

#region NeuroCheck specific includes
using NeuroCheck.BaseTypes.DeviceDriver;
using mv = ellevo.acquire;
#endregion // NeuroCheck specific includes

namespace welbeRo.Acquire.NeuroCheck
{
  /// <summary>
  /// This is the NeuroCheck device driver class. An instance of it will be created by NeuroCheck (if all requirements have been fulfilled).
  /// The driver itself will support one NeuroCheck image acquisition device.
  /// </summary>
  public class DeviceDriver : INcDeviceDriver, IDisposable
  {
    #region static members
    /// <summary>
    /// The single instance built by the static constructor; CreateInstance always returns this
    /// object, so every caller shares its open-device collection and log provider.
    /// </summary>
    private static DeviceDriver m_driverInstance;
    /// <summary>
    /// The error state is static and shared, and most driver methods clear it on entry, so
    /// GetLastError must be called before the next driver call to see a failure.
    /// </summary>
    private static String m_LastErrorMessage;
    private static NcDeviceDriverError m_LastErrorCode;
    #endregion // static members

    #region non static members
    /// <summary>
    /// Private, so the only instance comes from the static constructor; it also starts the shared
    /// error state at errOK with an empty message.
    /// </summary>
    private DeviceDriver()
    {
      m_colOpenDevices = new Collection<Device>();

      m_LastErrorCode = NcDeviceDriverError.errOK;
      m_LastErrorMessage = String.Empty;
    }

    /// <summary>
    /// Runs once, before the first access to the type, so CreateInstance never returns null.
    /// </summary>
    static DeviceDriver()
    {
      m_driverInstance = new DeviceDriver();
    }

    public static DeviceDriver CreateInstance()
    {
      return m_driverInstance;
    }


    /// <summary>
    /// Last temporary ID given out by OpenDevice; it starts at 0 and is incremented before use, so
    /// the first device gets 1 and IDs are not reused while this instance lives.
    /// </summary>
    private int m_temporaryDeviceID;

    /// <summary>
    /// Wrappers for devices opened through OpenDevice; CloseDevice, ControlDevice, the dialogs and
    /// the ID lookups search it linearly by TempDeviceId, and Dispose closes and empties it.
    /// </summary>
    private Collection<Device> m_colOpenDevices;

    /// <summary>
    /// Set only by ControlDriver with cdsciLogMessage; while it is null, every logging call in this
    /// class is skipped.
    /// </summary>
    private INcDeviceEventLogAccess m_eventLogAccess;
    /// <summary>
    /// ControlDevice stores the device it found here instead of in a local, so the field holds the
    /// result of the latest lookup.
    /// </summary>
    private Device device;
    #endregion // non static members

    #region IDeviceDriver Members

    #region CmnGetLastError

    public static String LastErrorMessage
    {
      set
      {
        DeviceDriver.m_LastErrorMessage = value;
      }
      get
      {
        return DeviceDriver.m_LastErrorMessage;
      }
    }

    public static NcDeviceDriverError LastErrorCode
    {
      set
      {
        DeviceDriver.m_LastErrorCode = value;
      }
      get
      {
        return DeviceDriver.m_LastErrorCode;
      }
    }

    #endregion // CmnGetLastError

    #region ControlDriver

    /// <summary>
    /// Answers driver-level queries by writing into data, except cdsciLogMessage, where data brings
    /// the host's log provider in; the result is true unless the code is unsupported or the
    /// provider has the wrong type.
    /// </summary>
    public bool ControlDriver(NcDeviceDriverControlSelectionCodeInfo selCode, ref object data)
    {
      LastErrorCode = NcDeviceDriverError.errOK;
      LastErrorMessage = String.Empty;

      if (this.m_eventLogAccess != null)
        this.m_eventLogAccess.AddDebugMessage(this, this.GetType().Name + ": ControlDriver called with selection code '" + selCode.ToString() + "'.");

      switch (selCode)
      {
        case NcDeviceDriverControlSelectionCodeInfo.cdsciDriverVersion:
          // The driver version is that of this assembly.
          data = Assembly.GetExecutingAssembly().GetName().Version;
          break;

        case NcDeviceDriverControlSelectionCodeInfo.cdsciLogoImageRGB32:
          data = Properties.Resources.NeuroCheck_MV_Logo2;
          break;

        case NcDeviceDriverControlSelectionCodeInfo.cdsciLogoImageMono32:
          data = Properties.Resources.NeuroCheck_MV_Logo;
          break;

        case NcDeviceDriverControlSelectionCodeInfo.cdsciLogoImageMono8:
          data = null;
          break;

        case NcDeviceDriverControlSelectionCodeInfo.cdsciLogMessage:
          // A value of any other type leaves logging off and reports errNoProvider with the actual
          // type name, or "null" when nothing was passed.
          this.m_eventLogAccess = data as INcDeviceEventLogAccess;
          if (this.m_eventLogAccess == null)
          {
            LastErrorCode = NcDeviceDriverError.errNoProvider;
            LastErrorMessage = String.Format("Event log access is of type {0} where {1} is exspected.", data == null ? "null" : data.GetType().Name, typeof(INcDeviceEventLogAccess).Name);
          }
          break;

        case NcDeviceDriverControlSelectionCodeInfo.cdsciRegistryAccessPrefix:
          // The registry prefix is reported as 0.
          data = 0;
          break;

        // These codes succeed without touching data, so the caller gets back whatever it passed
        // in.
        case NcDeviceDriverControlSelectionCodeInfo.cdsciVendorName:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciDriverDescription:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciRegistryAccessKey:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciRegistryAccessPath:
          break;

        case NcDeviceDriverControlSelectionCodeInfo.cdsciDeviceFreeSettingString_01:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciDeviceFreeSettingString_02:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciDeviceFreeSettingString_03:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciDeviceFreeSettingString_04:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciDeviceFreeSettingString_05:
          break;

        case NcDeviceDriverControlSelectionCodeInfo.cdsciSubDeviceCount:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciSubDeviceSelection:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciSubDeviceName:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciSubDeviceAlias:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciSubDeviceSerial:
        case NcDeviceDriverControlSelectionCodeInfo.cdsciSubDeviceSignalType:
        // Sub-device codes share the default branch: sub devices are not supported, so they fail
        // with errNotConstructed and log a warning.
        default:
          LastErrorCode = NcDeviceDriverError.errNotConstructed;
          LastErrorMessage = "ControlDriver doesn't support the selection code \"" + selCode.ToString() + "\".";
          if (this.m_eventLogAccess != null)
            this.m_eventLogAccess.AddWarning(this, this.GetType().Name + ": " + LastErrorMessage);
          break;
      }

      if (this.m_eventLogAccess != null && m_LastErrorCode == NcDeviceDriverError.errOK)
        this.m_eventLogAccess.AddDebugMessage(this, GetType().Name + ": ControlDriver excecuted successfully eith selection code '" + selCode.ToString() + "'.");

      return (m_LastErrorCode == NcDeviceDriverError.errOK);
    }

    #endregion // ControlDriver

    #region GetDeviceCount

    /// <summary>
    /// Refreshes the ellevo.acquire device list before reading its count; OpenDevice and
    /// GetDeviceInfo index into that list without refreshing it, so the devices they see are those
    /// found by the latest call here.
    /// </summary>
    public bool GetDeviceCount(out int deviceCount)
    {
      LastErrorCode = NcDeviceDriverError.errOK;
      LastErrorMessage = String.Empty;
      deviceCount = 0;

      mv.DeviceManager.updateDeviceList();
      deviceCount = mv.DeviceManager.deviceCount;

      WriteLog(TStatusText.Debug, "GetDeviceCount() == " + deviceCount.ToString()
               + "\nChanged count == " + mv.DeviceManager.changedCount.ToString()
               + "\nDeviceList count == " + mv.DeviceManager.deviceList.Count.ToString());

      return (m_LastErrorCode == NcDeviceDriverError.errOK);
    }

    #endregion // GetDeviceCount

    #region GetDeviceInfo

    /// <summary>
    /// Reads product and serial of the device at index from the manager's list; any exception while
    /// reading empties all three outputs, logs a warning and returns false with errDriver.
    /// </summary>
    public bool GetDeviceInfo(int index, out String alias, out String deviceName, out String serialNumber)
    {
      LastErrorCode = NcDeviceDriverError.errOK;
      LastErrorMessage = String.Empty;

      try
      {
        // Do not expect that you'll get all information while this function is called!

        mv.Device mvDevice = mv.DeviceManager.getDevice(index);

        deviceName = mvDevice.product.readS();
        serialNumber = mvDevice.serial.readS();
        // The alias is the serial number as well, which lets OpenDevice find the device again by
        // searching the alias for its serial.
        alias = mvDevice.serial.readS();
        if (!mvDevice.isOpen)
          mvDevice.close();
      }
      catch (Exception exc)
      {
        LastErrorCode = NcDeviceDriverError.errDriver;
        LastErrorMessage = "Error \"" + exc.Message + "\" accessing driver.";
        if (this.m_eventLogAccess != null)
          this.m_eventLogAccess.AddWarning(this, this.GetType().Name + ": GetDeviceInfo: " + LastErrorMessage);
        alias = String.Empty;
        deviceName = String.Empty;
        serialNumber = String.Empty;
        return false;
      }
      return (m_LastErrorCode == NcDeviceDriverError.errOK);
    }

    #endregion // GetDeviceInfo

    #region OpenDevice

    /// <summary>
    /// Finds the device whose serial appears in the alias, wraps it and returns a new temporary ID;
    /// if none matches, it returns false with errDeviceNotAvailable and an ID of -1.
    /// </summary>
    public bool OpenDevice(String alias, out int tempDeviceId)
    {
      LastErrorCode = NcDeviceDriverError.errOK;
      LastErrorMessage = String.Empty;

      mv.Device tmpDevice = null;
      int index;

      // With zero devices the loop does not run and tmpDevice stays null, which leads to the
      // not-available branch.
      for (index = 0; index < mv.DeviceManager.deviceCount; index++)
      {
        tmpDevice = mv.DeviceManager.getDevice(index);

        // Check for alias if someone (e.g. one us) sets gobal alias; a serial that is only part of
        // another camera's serial found in the alias does not count
        string serial = tmpDevice.serial.readS();
        // A serial matches only if the alias contains it and no longer serial that contains it
        // also appears in the alias. Example: serials "F1234" and "F12345" with alias "F12345":
        // "F1234" is rejected because "F12345" contains it and is in the alias, so "F12345" is
        // chosen.
        if (alias.Contains(serial) && !mv.DeviceManager.deviceList.Select(d => d.serial.readS()).Any(s => s != serial && s.Contains(serial) && alias.Contains(s)))
        {
          // Found device
          break;
        }
        // Reset unless device isn't found
        tmpDevice = null;
      }

      if (tmpDevice == null)
      {
        LastErrorCode = NcDeviceDriverError.errDeviceNotAvailable;
        LastErrorMessage = "The device with the alias \"" + alias + "\" is unavailable.";
        if (this.m_eventLogAccess != null)
          this.m_eventLogAccess.AddWarning(this, this.GetType().Name + ": OpenDevice: " + LastErrorMessage);
        tempDeviceId = -1;
        return false;
      }
      // All devices opened by the ellevo.acquire framework are opened in shared mode, this means even if
      // a device is already open it can be opened again from NeuroCheck.
      this.m_temporaryDeviceID = this.m_temporaryDeviceID + 1;

      // The wrapper gets the log provider and the new ID, and it is added to the open collection
      // so later calls can find it by that ID.
      Device device = new Device(ref m_eventLogAccess, alias, this.m_temporaryDeviceID, ref tmpDevice);
      m_colOpenDevices.Add(device);
      tempDeviceId = m_temporaryDeviceID;

      return m_LastErrorCode == NcDeviceDriverError.errOK;
    }

    #endregion // OpenDevice

    #region CloseDevice

    /// <summary>
    /// Closes and removes the wrapper with this ID; an unknown ID changes nothing and still returns
    /// true.
    /// </summary>
    public bool CloseDevice(int tempDeviceId)
    {
      LastErrorCode = NcDeviceDriverError.errOK;
      LastErrorMessage = String.Empty;

      Device device = null;
      foreach (Device openDevice in m_colOpenDevices)
      {
        if (openDevice.TempDeviceId == tempDeviceId)
        {
          device = openDevice;
          break;
        }
      }
      if (device != null)
      {
        device.Close();
        m_colOpenDevices.Remove(device);
      }
      return (m_LastErrorCode == NcDeviceDriverError.errOK);

    }

    #endregion // CloseDevice

    #region ControlDevice

    /// <summary>
    /// Resolves the ID to an open wrapper and dispatches on the selection code, writing results
    /// into data; any exception from the device becomes errUnknown with its message and makes the
    /// call return false.
    /// </summary>
    public bool ControlDevice(int tempDeviceId, NcDeviceControlSelectionCodeInfo selCode, ref object data, ref object dataEx)
    {
      LastErrorCode = NcDeviceDriverError.errOK;
      LastErrorMessage = String.Empty;

      try
      {
        device = null;
        foreach (Device tempDevice in m_colOpenDevices)
        {
          if (tempDevice.TempDeviceId == tempDeviceId)
          {
            device = tempDevice;
            break;
          }
        }
        if (device != null)
        {
          switch (selCode)
          {
            case NcDeviceControlSelectionCodeInfo.cdscOpen:
              // Open, Reset, synchronous acquisition and frame fetch return the wrapper's own
              // result directly, bypassing the error-code check at the end.
              return device.Open();

            case NcDeviceControlSelectionCodeInfo.cdscReset:
              return device.Reset();

            case NcDeviceControlSelectionCodeInfo.cdscDisplayString:
              data = String.Empty;
              break;

            case NcDeviceControlSelectionCodeInfo.cdscDisplayStatisticsData:
              data = String.Empty;
              break;

            case NcDeviceControlSelectionCodeInfo.cdscFrameSizeX:
              data = device.FrameSizeX();
              break;

            case NcDeviceControlSelectionCodeInfo.cdscFrameSizeY:
              data = device.FrameSizeY();
              break;

            case NcDeviceControlSelectionCodeInfo.cdscCameraScanType:
              data = device.GetScanType();
              break;

            case NcDeviceControlSelectionCodeInfo.cdscPixelDataType:
              data = this.device.GetPixelDataType();
              break;

            case NcDeviceControlSelectionCodeInfo.cdscColorType:
              data = this.device.GetColorType();
              break;

            case NcDeviceControlSelectionCodeInfo.cdscDeviceBusType:
              data = device.GetBusType();
              break;

            case NcDeviceControlSelectionCodeInfo.cdscDeviceClockMode:
              // The clock mode is reported as the constant 1.
              data = 1;
              break;

            case NcDeviceControlSelectionCodeInfo.cdscDeviceCommunicationIdentifier:
              data = device.GetCommunicationIdentifier();
              break;

            case NcDeviceControlSelectionCodeInfo.cdscImageFrameAcquire:
              return device.DigitizeSynchronous();

            case NcDeviceControlSelectionCodeInfo.cdscGetImageFrame:
              return device.GetImageFrame(ref data);

            case NcDeviceControlSelectionCodeInfo.cdscImageFrameWaitPossible:
              // Tells the host that it may wait for a frame.
              data = true;
              break;

            case NcDeviceControlSelectionCodeInfo.cdscFreeRunAcquisitionState:
              data = device.ReturnAsynAcquisitionState();
              break;

            case NcDeviceControlSelectionCodeInfo.cdscImageFreeRunAcquisitionStart:
              device.BeginAsynchronousAcquisition();
              break;

            case NcDeviceControlSelectionCodeInfo.cdscImageFreeRunAcquisitionStop:
              device.CompleteAsynchronousAcquisition();
              break;

            case NcDeviceControlSelectionCodeInfo.cdscFreeRunAcquisitionAbort:
              device.AbortAsynchronousAcquisition();
              break;
          }
        }
      }
      catch (Exception exc)
      {
        LastErrorCode = NcDeviceDriverError.errUnknown;
        m_LastErrorMessage = exc.Message;
      }

      return (m_LastErrorCode == NcDeviceDriverError.errOK);

    #endregion // ControlDevice

    }

    #region GetLastError

    /// <summary>
    /// Returns true only when an error is stored, handing out the code and message and also logging
    /// them as an error if a provider is set; it does not clear them.
    /// </summary>
    public bool GetLastError(out NcDeviceDriverError err, out String errMsg)
    {
      err = m_LastErrorCode;
      errMsg = m_LastErrorMessage;
      if (this.m_eventLogAccess != null && err != NcDeviceDriverError.errOK)
        this.m_eventLogAccess.AddError(this, this.GetType().Name + ": " + errMsg + ".");

      return m_LastErrorCode != NcDeviceDriverError.errOK;
    }

    #endregion // GetLastError

    #region ShowDevicePropertyDialog

    /// <summary>
    /// Shows the property grid modally for the device's ellevo.acquire object, then makes the
    /// wrapper request its information again; the dialog is always reported as not cancelled, and
    /// an unknown ID returns false with cancelled set.
    /// </summary>
    public bool ShowDevicePropertyDialog(int tempDeviceId, int subDeviceIndex, out bool isDialogCancelled)
    {
      LastErrorCode = NcDeviceDriverError.errOK;
      LastErrorMessage = String.Empty;

      mv.Device mvDevice;
      if (GetMvDeviceByID(tempDeviceId, out mvDevice))
      {
        Property.FDevicePropertyGrid propertyGrid = new NeuroCheck.Property.FDevicePropertyGrid();
        propertyGrid.SetDevice(ref mvDevice);
        propertyGrid.ShowDialog();
        propertyGrid.Dispose();
        Device device;
        if (GetDeviceByID(tempDeviceId, out device))
          device.GetRequestInfo(); // Request Information without showing to simuate normal grab
        isDialogCancelled = false;
        return true;
      }
      else
      {
        isDialogCancelled = true;
        return false;
      }
    }

    #endregion // ShowDevicePropertyDialog

    #region ShowDeviceTestDialog

    /// <summary>
    /// Opens the wrapper's test dialog; an unknown ID sets errDeviceNotOpen and returns false.
    /// </summary>
    public bool ShowDeviceTestDialog(int tempDeviceId, int subDeviceIndex)
    {
      LastErrorCode = NcDeviceDriverError.errOK;
      LastErrorMessage = String.Empty;

      Device device = null;

      if (GetDeviceByID(tempDeviceId, out device))
      {
        device.GetTestDialog();
      }
      else
      {
        LastErrorCode = NcDeviceDriverError.errDeviceNotOpen;
      }

      return m_LastErrorCode == NcDeviceDriverError.errOK;
    }

    #endregion // ShowDeviceTestDialog

    #region ShowDriverAboutDialog

    /// <summary>
    /// Shows the assembly name and version in a message box.
    /// </summary>
    public void ShowDriverAboutDialog()
    {
      LastErrorCode = NcDeviceDriverError.errOK;
      LastErrorMessage = String.Empty;

      AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
      System.Windows.Forms.MessageBox.Show(assemblyName.Name + " " + assemblyName.Version, "About " + assemblyName.Name);
    }

    #endregion // ShowDriverAboutDialog

    #region ControlSubDevice

    /// <summary>
    /// Sub devices are not supported, so this always fails with errDeviceFunction and sets the
    /// static fields directly, without resetting them first.
    /// </summary>
    public bool ControlSubDevice(int tempDeviceId, int subDeviceIndex, NcDeviceControlSelectionCodeInfo selCode, ref object data, ref object dataEx)
    {
      m_LastErrorCode = NcDeviceDriverError.errDeviceFunction;
      m_LastErrorMessage = "The method 'ControlSubDevice' is not supported by this driver.";
      return false;
    }

    #endregion // ControlSubDevice

    #region Dispose

    /// <summary>
    /// Closes every open wrapper and then empties the collection; the shared instance stays usable
    /// with no devices open.
    /// </summary>
    public void Dispose()
    {
      LastErrorCode = NcDeviceDriverError.errOK;
      LastErrorMessage = String.Empty;

      foreach (Device openDevice in this.m_colOpenDevices)
      {
        openDevice.Close();
      }
      m_colOpenDevices.Clear();
    }

    #endregion // Dispose

    #endregion // IDeviceDriver Members

    #region non IDeviceDriver members : public

    /// <summary>
    /// Returns the ellevo.acquire device of the first wrapper with this ID, or null and false if
    /// none is open.
    /// </summary>
    public bool GetMvDeviceByID(int id, out mv.Device device)
    {
      foreach (Device openDevice in m_colOpenDevices)
      {
        if (openDevice.TempDeviceId == id)
        {
          device = openDevice.mvDevice;
          return true;
        }
      }
      device = null;
      return false;
    }

    /// <summary>
    /// Same lookup as GetMvDeviceByID, but it returns the wrapper itself.
    /// </summary>
    public bool GetDeviceByID(int id, out Device device)
    {
      foreach (Device openDevice in m_colOpenDevices)
      {
        if (openDevice.TempDeviceId == id)
        {
          device = openDevice;
          return true;
        }
      }
      device = null;
      return false;
    }
    #endregion // non IDeviceDriver members : public

    #region non IDeviceDriver members : private

    /// <summary>
    /// Maps the severity onto the matching provider method; without a provider, or for any other
    /// status, nothing is written.
    /// </summary>
    private void WriteLog(TStatusText status, string text)
    {
      if (this.m_eventLogAccess != null)
        switch (status)
        {
          case TStatusText.Error: this.m_eventLogAccess.AddError(this, text); break;
          case TStatusText.Warning: this.m_eventLogAccess.AddWarning(this, text); break;
          case TStatusText.Info: this.m_eventLogAccess.AddInformation(this, text); break;
          case TStatusText.Debug: this.m_eventLogAccess.AddDebugMessage(this, text); break;
        }
    }

    # endregion //  non IDeviceDriver members : private

  }
}
