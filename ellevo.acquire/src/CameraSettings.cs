/*
 * Exposes a device's camera settings as typed properties, with one class per device family.
 * ComponentCollection finds a named setting of the device and binds to its Camera sublist. Every
 * family class passes that setting name up, using "Base" by default, then binds its own properties
 * by name on the same handle. Optional sublists (AOI, auto control parameters, HDR control,
 * trigger controls) are wrapped only when hasList finds them; otherwise the fields stay null or
 * the collections empty. Frame grabber settings also reach the camera description selected by
 * their Type property, creating a new description manager on each access to resolve it.
 */
using System;
using System.Collections.Generic;

namespace ellevo.acquire
{
  //-----------------------------------------------------------------------------
  public abstract class ComponentCollection : ComponentList
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    protected ComponentCollection(Device device, string settingName, string listName)
      : base(DeviceListType.setting.findList(device, settingName), listName)
    //-----------------------------------------------------------------------------
    {
    }
  //-----------------------------------------------------------------------------
  }

  //-----------------------------------------------------------------------------
  public class CameraSettings : ComponentCollection
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    public readonly PropertyI imageRequestTimeout_ms;
    /// <summary>
    /// Bound on the Camera list itself, like imageRequestTimeout_ms.
    /// </summary>
    public readonly EnumPropertyI<ImageBufferPixelFormat> pixelFormat;
    
    /// <summary>
    /// The four AOI properties are null when the setting has no Aoi sublist.
    /// </summary>
    public readonly PropertyI aoiStartX;
    public readonly PropertyI aoiStartY;
    public readonly PropertyI aoiWidth;
    public readonly PropertyI aoiHeight;

    /// <summary>
    /// Kept for derived classes that reach the device, for the frame grabber's description lookups
    /// and the trigger-control error message.
    /// </summary>
    protected readonly Device device;

    /// <summary>
    /// Virtual so the frame grabber family can route width through the selected camera description;
    /// here it simply reads and writes the setting's own AOI width.
    /// </summary>
    public virtual int width
    //-----------------------------------------------------------------------------
    {
      // Reads the current value through PropertyI's conversion to int.
      get { return aoiWidth; }
      set { aoiWidth.write(value); }
    }

    /// <summary>
    /// Same pattern as width, for the AOI height.
    /// </summary>
    public virtual int height
    //-----------------------------------------------------------------------------
    {
      get { return aoiHeight; }
      set { aoiHeight.write(value); }
    }

    //-----------------------------------------------------------------------------
    internal CameraSettings(Device device) : this(device, "Base") { }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    internal CameraSettings(Device device, string settingName)
      : base(device, settingName, "Camera")
    //-----------------------------------------------------------------------------
    {
      this.device = device;

      // Bound on hObj, the Camera list, before the optional AOI sublist is looked for.
      imageRequestTimeout_ms = new PropertyI(hObj, "ImageRequestTimeout_ms");
      pixelFormat = new EnumPropertyI<ImageBufferPixelFormat>(hObj, "PixelFormat");

      int hList;
      // hasList returns the Aoi sublist handle in hList; X, Y, W and H are looked up on that
      // sublist, not on hObj.
      if (hasList("Aoi", out hList))
      //-----------------------------------------------------------------------------
      {
        aoiStartX = new PropertyI(hList, "X");
        aoiStartY = new PropertyI(hList, "Y");

        aoiWidth = new PropertyI(hList, "W");
        aoiHeight = new PropertyI(hList, "H");
      }
    }
  }

  //-----------------------------------------------------------------------------
  public class CameraSettingsBlueDevice : CameraSettings
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    public readonly EnumPropertyI<AutoGainControl> autoGainControl;
    public readonly EnumPropertyI<AutoExposureControl> autoExposeControl;

    /// <summary>
    /// Gain and offset are float properties; the other exposure and trigger controls are integers
    /// or enums.
    /// </summary>
    public readonly PropertyF gain_dB;
    public readonly PropertyF offset_pc;
    public readonly EnumPropertyI<CameraPixelClock> pixelClock_KHz;
    public readonly EnumPropertyI<CameraExposeMode> exposeMode;
    public readonly PropertyI expose_us;
    public readonly EnumPropertyI<CameraBinningMode> binningMode;
    public readonly EnumPropertyI<CameraTestMode> testMode;
    public readonly EnumPropertyI<CameraTriggerMode> triggerMode;
    public readonly PropertyI frameDelay_us;
    

    /// <summary>
    /// Null when the setting has no AutoControlParameters sublist; hasAutoControlParameters tests
    /// exactly that.
    /// </summary>
    public readonly AutoControlParameters autoControlParameters;
    public bool hasAutoControlParameters
    //-----------------------------------------------------------------------------
    {
      get { return autoControlParameters != null; }
    }

    //-----------------------------------------------------------------------------
    internal CameraSettingsBlueDevice(Device device) : this(device, "Base") { }
    /// <summary>
    /// Binds the auto-control sublist first and then the device properties on the Camera list.
    /// </summary>
    internal CameraSettingsBlueDevice(Device device, string settingName)
      : base(device, settingName)
    //-----------------------------------------------------------------------------
    {
      int hList;
      // The conditional lets construction succeed on settings that lack this sublist.
      autoControlParameters = hasList("AutoControlParameters", out hList) ? new AutoControlParameters(hList) : null;

      autoGainControl = new EnumPropertyI<AutoGainControl>(hObj, "AutoGainControl");
      autoExposeControl = new EnumPropertyI<AutoExposureControl>(hObj, "AutoExposeControl");

      gain_dB = new PropertyF(hObj, "Gain_dB");
      offset_pc = new PropertyF(hObj, "Offset_pc");
      pixelClock_KHz = new EnumPropertyI<CameraPixelClock>(hObj, "PixelClock_KHz");
      exposeMode = new EnumPropertyI<CameraExposeMode>(hObj, "ExposeMode");
      expose_us = new PropertyI(hObj, "Expose_us");
      binningMode = new EnumPropertyI<CameraBinningMode>(hObj, "BinningMode");
      testMode = new EnumPropertyI<CameraTestMode>(hObj, "TestMode");
      triggerMode = new EnumPropertyI<CameraTriggerMode>(hObj, "TriggerMode");
      frameDelay_us = new PropertyI(hObj, "FrameDelay_us");
    }
  }

  //-----------------------------------------------------------------------------
  public sealed class CameraSettingsBlueCOUGAR : CameraSettingsBlueDevice
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    private readonly List<TriggerControl> triggerControls = new List<TriggerControl>();

    //-----------------------------------------------------------------------------
    public readonly PropertyF frameRate_Hz;
    /// <summary>
    /// Frame rate is a float property and partial scan a boolean.
    /// </summary>
    public readonly PropertyBool partialScanMode;

    /// <summary>
    /// Triggering on this family is set by an interface choice plus a source.
    /// </summary>
    public readonly EnumPropertyI<DeviceTriggerInterface> triggerInterface;
    public readonly EnumPropertyI<CameraTriggerSource> triggerSource;

    /// <summary>
    /// Size of the snapshot taken at construction; changes to the native trigger list later do not
    /// show here.
    /// </summary>
    public int triggerControlCount { get { return triggerControls.Count; } }

    //-----------------------------------------------------------------------------
    internal CameraSettingsBlueCOUGAR(Device device) : this(device, "Base") { }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    internal CameraSettingsBlueCOUGAR(Device device, string settingName)
      : base(device, settingName)
    //-----------------------------------------------------------------------------
    {
      frameRate_Hz = new PropertyF(hObj, "FrameRate_Hz");
      partialScanMode = new PropertyBool(hObj, "PartialScanMode");
      triggerInterface = new EnumPropertyI<DeviceTriggerInterface>(hObj, "TriggerInterface");
      triggerSource = new EnumPropertyI<CameraTriggerSource>(hObj, "TriggerSource");

      int hList;
      // A missing TriggerControls sublist leaves the list empty, so triggerControlCount is 0.
      if (hasList("TriggerControls", out hList))
      {
        // Enumerating a ComponentList yields child handles; each becomes one TriggerControl in
        // list order, which is the order triggerControl(int) indexes.
        foreach (int hTriggerControl in new ComponentList(hList)) { triggerControls.Add(new TriggerControl(hTriggerControl)); }
      }
    }

    //-----------------------------------------------------------------------------
    public TriggerControl triggerControl(int nr) { return triggerControls[nr]; }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    public TriggerControl triggerControl(string name)
    //-----------------------------------------------------------------------------
    {
      // Linear search that returns the first control whose description equals name; with no match,
      // the ArgumentException names the device.
      foreach (TriggerControl tc in triggerControls) { if (tc.description == name) { return tc; } }
      throw new ArgumentException("No TriggerControl with name '" + name + "' for device '" + device + "'");
    }
  //-----------------------------------------------------------------------------
  }

  //-----------------------------------------------------------------------------
  public sealed class CameraSettingsBlueFOX : CameraSettingsBlueDevice
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    public readonly EnumPropertyI<AutoOffsetCalibration> offsetAutoCalibration;
    public readonly PropertyI offsetAutoBlackLevel;
    public readonly EnumPropertyI<BlueFOXOffsetAutoBlackSpeed> offsetAutoBlackSpeed;
    public readonly PropertyI lineDelay_clk;
    public readonly EnumPropertyI<DeviceAdvancedOptions> advancedOptions;
    public readonly PropertyI flashToExposeDelay_us;
    public readonly EnumPropertyI<CameraFlashMode> flashMode;
    public readonly EnumPropertyI<CameraFlashType> flashType;
    public readonly EnumPropertyI<CameraShutterMode> shutterMode;
    
    /// <summary>
    /// Declared separately here and on the BlueCOUGAR class, since the two share only the
    /// BlueDevice base.
    /// </summary>
    public readonly EnumPropertyI<CameraTriggerSource> triggerSource;
    public readonly EnumPropertyI<BlueFOXSensorTiming> sensorTimingMode;
    
    /// <summary>
    /// Null when the setting has no HDRControl sublist; no has-property reports this, so callers
    /// test for null.
    /// </summary>
    public readonly HDRControl hdrControl;

    //-----------------------------------------------------------------------------
    internal CameraSettingsBlueFOX(Device device) : this(device, "Base") { }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    internal CameraSettingsBlueFOX(Device device, string settingName)
      : base(device, settingName)
    //-----------------------------------------------------------------------------
    {
      int hList;
      // Bound before the other properties; a missing HDRControl sublist is not an error.
      hdrControl = hasList("HDRControl", out hList) ? new HDRControl(hList) : null;

      offsetAutoCalibration = new EnumPropertyI<AutoOffsetCalibration>(hObj, "OffsetAutoCalibration");
      offsetAutoBlackLevel = new PropertyI(hObj, "OffsetAutoBlackLevel");
      offsetAutoBlackSpeed = new EnumPropertyI<BlueFOXOffsetAutoBlackSpeed>(hObj, "OffsetAutoBlackSpeed");
      lineDelay_clk = new PropertyI(hObj, "LineDelay_clk");
      advancedOptions = new EnumPropertyI<DeviceAdvancedOptions>(hObj, "AdvancedOptions");
      flashToExposeDelay_us = new PropertyI(hObj, "FlashToExposeDelay_us");
      flashMode = new EnumPropertyI<CameraFlashMode>(hObj, "FlashMode");
      flashType = new EnumPropertyI<CameraFlashType>(hObj, "FlashType");
      shutterMode = new EnumPropertyI<CameraShutterMode>(hObj, "ShutterMode");
      triggerSource = new EnumPropertyI<CameraTriggerSource>(hObj, "TriggerSource");
      sensorTimingMode = new EnumPropertyI<BlueFOXSensorTiming>(hObj, "SensorTimingMode");
    }
  //-----------------------------------------------------------------------------
  }

  //-----------------------------------------------------------------------------
  public sealed class CameraSettingsBlueLYNX : CameraSettings
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    public readonly EnumPropertyI<AutoOffsetCalibration> offsetAutoCalibration;
    /// <summary>
    /// This class derives straight from CameraSettings, so it has none of the blue device gain,
    /// exposure or trigger fields.
    /// </summary>
    public readonly PropertyI lineDelay_clk;
    public readonly EnumPropertyI<BlueLYNXCameraFlashMode> flashMode;
    public readonly PropertyI flashOutputMask;
    public readonly EnumPropertyI<BlueLYNXCameraDataClipMode> dataClipMode;
    public readonly PropertyI preFlashMode;
    public readonly PropertyI flashTime_lines;
    public readonly PropertyI preExposeErase;
    public readonly PropertyI inputThreshold_mV;

    //-----------------------------------------------------------------------------
    internal CameraSettingsBlueLYNX(Device device) : this(device, "Base") { }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    internal CameraSettingsBlueLYNX(Device device, string settingName)
      : base(device, settingName)
    //-----------------------------------------------------------------------------
    {
      offsetAutoCalibration = new EnumPropertyI<AutoOffsetCalibration>(hObj, "OffsetAutoCalibration");
      lineDelay_clk = new PropertyI(hObj, "LineDelay_clk");
      // The flash mode field is bound to the property named "Flash".
      flashMode = new EnumPropertyI<BlueLYNXCameraFlashMode>(hObj, "Flash");
      flashOutputMask = new PropertyI(hObj, "FlashOutputMask");
      dataClipMode = new EnumPropertyI<BlueLYNXCameraDataClipMode>(hObj, "DataClipMode");
      preFlashMode = new PropertyI(hObj, "PreFlashMode");
      flashTime_lines = new PropertyI(hObj, "FlashTime_lines");
      preExposeErase = new PropertyI(hObj, "PreExposeErase");
      inputThreshold_mV = new PropertyI(hObj, "InputThreshold_mV");
    }
  //-----------------------------------------------------------------------------
  }

  //-----------------------------------------------------------------------------
  public class CameraSettingsFrameGrabberCommon : CameraSettings
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    public readonly PropertyI type;
    /// <summary>
    /// aoiMode decides where width and height live: the setting's own AOI in user mode, otherwise
    /// the selected camera description's active-video AOI.
    /// </summary>
    public readonly EnumPropertyI<CameraAoiMode> aoiMode;

    /// <summary>
    /// Sealed, so every frame grabber subclass keeps this routing.
    /// </summary>
    public sealed override int width
    //-----------------------------------------------------------------------------
    {
      get
      {
        // The cast reads the enum property's current value.
        if ((CameraAoiMode)aoiMode == CameraAoiMode.user)
        {
          return aoiWidth;
        }
        // Any exception while resolving the description or reading its AOI, such as
        // getDescription's ArgumentException for an unmatched Type, falls back to the setting's
        // own width.
        try
        {
          return cameraDescription.aoiWidth;
        }
        catch
        {
          return aoiWidth;
        }
      }
      set
      {
        // In user mode this writes aoiWidth alone; other modes write the description and fall back
        // on aoiWidth.
        if ((CameraAoiMode)aoiMode == CameraAoiMode.user)
        {
          // In user mode the description is never touched.
          aoiWidth.write(value);
          return;
        }
        try
        {
          // The value is stored in the setting's own AOI only if this write throws.
          cameraDescription.aoiWidth.write(value);
        }
        catch
        {
          aoiWidth.write(value);
        }
      }
    }

    /// <summary>
    /// Mirrors width for the AOI height, with the same mode check and fallback.
    /// </summary>
    public sealed override int height
    //-----------------------------------------------------------------------------
    {
      get
      {
        if ((CameraAoiMode)aoiMode == CameraAoiMode.user)
        {
          return aoiHeight;
        }
        try
        {
          return cameraDescription.aoiHeight;
        }
        catch
        {
          return aoiHeight;
        }
      }
      set
      {
        // As with width, user mode writes aoiHeight alone.
        if ((CameraAoiMode)aoiMode == CameraAoiMode.user)
        {
          aoiHeight.write(value);
          return;
        }
        try
        {
          cameraDescription.aoiHeight.write(value);
        }
        catch
        {
          aoiHeight.write(value);
        }
      }
    }

    /// <summary>
    /// Each read builds a new CameraDescriptionManager, which wraps the whole description list
    /// again, then resolves the Type property's string value through getDescription, whose prefix
    /// check throws for an unknown family.
    /// </summary>
    public CameraDescription cameraDescription
    //-----------------------------------------------------------------------------
    {
      get
      {
        CameraDescriptionManager cdm = new CameraDescriptionManager(device);
        return cdm.getDescription(type.readS());
      }
    }

    /// <summary>
    /// Selects a description by key. The key must be one of Type's translation strings; its integer
    /// value is written to Type before the lookup, so the setting switches to that description as a
    /// side effect.
    /// </summary>
    public CameraDescription getCameraDescription(string key)
    //-----------------------------------------------------------------------------
    {
      CameraDescriptionManager cdm = new CameraDescriptionManager(device);

      List<KeyValuePair<string, int>> dict = new List<KeyValuePair<string, int>>();
      // getTranslationDict fills the list with string/value pairs; the loop stops at the first
      // pair whose string equals key.
      type.getTranslationDict(dict);
      foreach (KeyValuePair<string, int> iter in dict)
      {
        if (iter.Key == key)
        {
          type.write(iter.Value);
          // getDescription can still throw here, for an unknown prefix or a missing description,
          // after Type has already been written.
          return cdm.getDescription(key);
        }
      }
      // Reached when no translation string matches; Type is left unchanged.
      throw new ArgumentException("No key '" + key + "' found in dict");
    }

    //-----------------------------------------------------------------------------
    internal CameraSettingsFrameGrabberCommon(Device device) : this(device, "Base") { }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    internal CameraSettingsFrameGrabberCommon(Device device, string settingName)
      : base(device, settingName)
    //-----------------------------------------------------------------------------
    {
      // Type holds the selected description as an integer whose translation string is the
      // description name used by cameraDescription.
      type = new PropertyI(hObj, "Type");
      aoiMode = new EnumPropertyI<CameraAoiMode>(hObj, "AoiMode");
    }
  //-----------------------------------------------------------------------------
  }

  //-----------------------------------------------------------------------------
  public sealed class CameraSettingsFrameGrabber : CameraSettingsFrameGrabberCommon
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    private readonly List<TriggerControl> triggerControls = new List<TriggerControl>();

    /// <summary>
    /// Gain is a float property; offset is an integer in mV, and luminance, saturation, hue and
    /// contrast are integer percentages.
    /// </summary>
    public readonly PropertyF gain_dB;
    public readonly PropertyI offset_mV;
    public readonly EnumPropertyI<ScanClock> scanClock;
    public readonly EnumPropertyI<DeviceTriggerMode> triggerMode;
    public readonly PropertyI softwareTriggerPeriod_ms;
    public readonly EnumPropertyI<CameraSerialPortBaudRate> serialPortBaudrate;
    public readonly EnumPropertyI<InterlacedMode> interlacedMode;
    public readonly EnumPropertyI<AcquisitionField> acquisitionField;
    public readonly EnumPropertyI<DeviceScanRateMode> scanRateMode;
    public readonly PropertyI scanRate_kHz;
    public readonly PropertyI luminance_pc;
    public readonly PropertyI saturation_pc;
    public readonly PropertyI hue_pc;
    public readonly PropertyI contrast_pc;
    public readonly EnumPropertyI<LineCounter> lineCounter;

    /// <summary>
    /// Fixed at construction, as on the BlueCOUGAR class.
    /// </summary>
    public int triggerControlCount { get { return triggerControls.Count; } }

    //-----------------------------------------------------------------------------
    internal CameraSettingsFrameGrabber(Device device) : this(device, "Base") { }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    internal CameraSettingsFrameGrabber(Device device, string settingName)
      : base(device, settingName)
    //-----------------------------------------------------------------------------
    {
      gain_dB = new PropertyF(hObj, "Gain_dB");
      offset_mV = new PropertyI(hObj, "Offset_mV");
      scanClock = new EnumPropertyI<ScanClock>(hObj, "ScanClock");
      triggerMode = new EnumPropertyI<DeviceTriggerMode>(hObj, "TriggerMode");
      softwareTriggerPeriod_ms = new PropertyI(hObj, "SoftwareTriggerPeriod_ms");
      serialPortBaudrate = new EnumPropertyI<CameraSerialPortBaudRate>(hObj, "SerialPortBaudRate");
      interlacedMode = new EnumPropertyI<InterlacedMode>(hObj, "InterlacedMode");
      acquisitionField = new EnumPropertyI<AcquisitionField>(hObj, "AcquisitionField");
      scanRateMode = new EnumPropertyI<DeviceScanRateMode>(hObj, "ScanRateMode");
      scanRate_kHz = new PropertyI(hObj, "ScanRate_kHz");
      luminance_pc = new PropertyI(hObj, "Luminance_pc");
      saturation_pc = new PropertyI(hObj, "Saturation_pc");
      hue_pc = new PropertyI(hObj, "Hue_pc");
      contrast_pc = new PropertyI(hObj, "Contrast_pc");
      lineCounter = new EnumPropertyI<LineCounter>(hObj, "LineCounter");

      int hList;
      if (hasList("TriggerControls", out hList))
      {
        // Same snapshot as on the BlueCOUGAR class: one wrapper per child handle, in list order.
        foreach (int hTriggerControl in new ComponentList(hList)) { triggerControls.Add(new TriggerControl(hTriggerControl)); }
      }
    }

    //-----------------------------------------------------------------------------
    public TriggerControl triggerControl(int nr) { return triggerControls[nr]; }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    public TriggerControl triggerControl(string name)
    //-----------------------------------------------------------------------------
    {
      // First match on description wins; otherwise ArgumentException.
      foreach (TriggerControl tc in triggerControls) { if (tc.description == name) { return tc; } }
      throw new ArgumentException("No TriggerControl with name '" + name + "' for device '" + device + "'");
    }
  //-----------------------------------------------------------------------------
  }

  //-----------------------------------------------------------------------------
  public sealed class CameraSettingsVirtualDevice : CameraSettings
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    public readonly PropertyF gain_dB;
    public readonly PropertyI frameDelay_us;
    public readonly EnumPropertyI<VirtualDeviceTestMode> testMode;
    public readonly EnumPropertyI<BayerMosaicParity> bayerMosaicParity; 
    public readonly PropertyI channelBitDepth;
    public readonly PropertyS imageDirectory;
    public readonly EnumPropertyI<VirtualDeviceImageType> imageType;
    public readonly PropertyI testImageBarWidth;
    public readonly PropertyS userData;

    /// <summary>
    /// Number of test-image bars across the AOI width, derived from testImageBarWidth rather than
    /// stored.
    /// </summary>
    public int barCount
    //-----------------------------------------------------------------------------
    {
      get
      {
        // Ceiling division: width 640 with bar width 100 gives 6 full bars and a remainder of 40,
        // so the result is 7.
        var bc = aoiWidth / testImageBarWidth;
        return aoiWidth % testImageBarWidth == 0 ? bc : bc + 1;
      }
      set
      {
        // maxVal is the largest bar width the property allows.
        var maxBarWidth = testImageBarWidth.maxVal;
        // A count of 0 asks for the widest bars; otherwise the width is split evenly, e.g. 640 / 7
        // = 91.
        var barWidth = value == 0 ? maxBarWidth : aoiWidth / value;
        // The result is clamped to [1, maxBarWidth], so asking for more bars than there are pixels
        // still gives bars 1 pixel wide.
        testImageBarWidth.write(barWidth > maxBarWidth ? maxBarWidth : barWidth < 1 ? 1 : barWidth);
      }
    }

    //-----------------------------------------------------------------------------
    internal CameraSettingsVirtualDevice(Device device) : this(device, "Base") { }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    internal CameraSettingsVirtualDevice(Device device, string settingName)
      : base(device, settingName)
    //-----------------------------------------------------------------------------
    {
      // All properties are bound on the Camera list of the chosen setting; the AOI that barCount
      // uses comes from the base constructor.
      gain_dB = new PropertyF(hObj, "Gain_dB");
      frameDelay_us = new PropertyI(hObj, "FrameDelay_us");
      testMode = new EnumPropertyI<VirtualDeviceTestMode>(hObj, "TestMode");
      bayerMosaicParity = new EnumPropertyI<BayerMosaicParity>(hObj, "BayerMosaicParity");
      channelBitDepth = new PropertyI(hObj, "ChannelBitDepth");
      imageDirectory = new PropertyS(hObj, "ImageDirectory");
      imageType = new EnumPropertyI<VirtualDeviceImageType>(hObj, "ImageType");
      testImageBarWidth = new PropertyI(hObj, "TestImageBarWidth");
      userData = new PropertyS(hObj, "UserData");
    }
  //-----------------------------------------------------------------------------
  }
//-----------------------------------------------------------------------------
}
