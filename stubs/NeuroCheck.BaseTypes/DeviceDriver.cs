// Stand-in for the host program's types: only the interfaces and enum members the plug-in (welbeRo.Acquire) names.
using System;

namespace NeuroCheck.BaseTypes.DeviceDriver
{
  /// <summary>The calls the host makes on a device driver.</summary>
  public interface INcDeviceDriver
  {
    bool ControlDriver(NcDeviceDriverControlSelectionCodeInfo selCode, ref object data);
    bool GetDeviceCount(out int deviceCount);
    bool GetDeviceInfo(int index, out String alias, out String deviceName, out String serialNumber);
    bool OpenDevice(String alias, out int tempDeviceId);
    bool CloseDevice(int tempDeviceId);
    bool ControlDevice(int tempDeviceId, NcDeviceControlSelectionCodeInfo selCode, ref object data, ref object dataEx);
    bool GetLastError(out NcDeviceDriverError err, out String errMsg);
    bool ShowDevicePropertyDialog(int tempDeviceId, int subDeviceIndex, out bool isDialogCancelled);
    bool ShowDeviceTestDialog(int tempDeviceId, int subDeviceIndex);
    void ShowDriverAboutDialog();
    bool ControlSubDevice(int tempDeviceId, int subDeviceIndex, NcDeviceControlSelectionCodeInfo selCode, ref object data, ref object dataEx);
  }

  /// <summary>The host's event log, handed to the driver with cdsciLogMessage.</summary>
  public interface INcDeviceEventLogAccess
  {
    void AddDebugMessage(object sender, string message);
    void AddInformation(object sender, string message);
    void AddWarning(object sender, string message);
    void AddError(object sender, string message);
  }

  public enum NcDeviceDriverError
  {
    errOK,
    errNoProvider,
    errNotConstructed,
    errDriver,
    errDeviceNotAvailable,
    errDeviceNotOpen,
    errDeviceFunction,
    errUnknown
  }

  public enum NcDeviceDriverControlSelectionCodeInfo
  {
    cdsciDriverVersion,
    cdsciDriverDescription,
    cdsciVendorName,
    cdsciLogoImageRGB32,
    cdsciLogoImageMono32,
    cdsciLogoImageMono8,
    cdsciLogMessage,
    cdsciRegistryAccessPrefix,
    cdsciRegistryAccessKey,
    cdsciRegistryAccessPath,
    cdsciDeviceFreeSettingString_01,
    cdsciDeviceFreeSettingString_02,
    cdsciDeviceFreeSettingString_03,
    cdsciDeviceFreeSettingString_04,
    cdsciDeviceFreeSettingString_05,
    cdsciSubDeviceCount,
    cdsciSubDeviceSelection,
    cdsciSubDeviceName,
    cdsciSubDeviceAlias,
    cdsciSubDeviceSerial,
    cdsciSubDeviceSignalType
  }

  public enum NcDeviceControlSelectionCodeInfo
  {
    cdscOpen,
    cdscReset,
    cdscDisplayString,
    cdscDisplayStatisticsData,
    cdscFrameSizeX,
    cdscFrameSizeY,
    cdscCameraScanType,
    cdscPixelDataType,
    cdscColorType,
    cdscDeviceBusType,
    cdscDeviceClockMode,
    cdscDeviceCommunicationIdentifier,
    cdscImageFrameAcquire,
    cdscGetImageFrame,
    cdscImageFrameWaitPossible,
    cdscImageFreeRunAcquisitionStart,
    cdscFreeRunAcquisitionState,
    cdscImageFreeRunAcquisitionStop,
    cdscFreeRunAcquisitionAbort
  }

  public enum NcCameraDevicePixelDataTypeInfo
  {
    Unsigned8BitData
  }

  public enum NcCameraDeviceColorTypeInfo
  {
    Gray,
    Color_RGB24,
    Color_Planar
  }

  public enum NcCameraDeviceScanTypeInfo
  {
    NotSpecified
  }

  public enum NcCameraDeviceBusTypeInfo
  {
    Special,
    USB,
    GigaEthernet
  }

  public enum NcCameraDeviceDigitizeAsynchronousStateInfo
  {
    NoAcquisition,
    AsynchronousAcquisitionStarted,
    AsynchronousAcquisitionInProgress
  }
}
