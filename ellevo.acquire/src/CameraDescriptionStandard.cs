/*
 * Wraps camera descriptions of the standard and non-standard families, which the description
 * manager builds for descriptors starting with 'S' and 'N'. The non-standard class derives from
 * the standard one. Its constructor therefore binds, in order, the shared name, output, interlace
 * and AOI properties, then the standard video, scan and start-field properties, then its own sync,
 * field-gate and clamp properties, all on the same list handle. Even so, the manager keeps the two
 * families in separate lists, so a non-standard description is found only through the non-standard
 * lookups.
 */
namespace ellevo.acquire
{
  //=============================================================================
  //================= public classes ============================================
  //=============================================================================

  //-----------------------------------------------------------------------------
  public class CameraDescriptionStandard : CameraDescription
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    public readonly EnumPropertyI<VideoStandard> videoStandard;
    public readonly EnumPropertyI<ScanStandard> scanStandard;
    /// <summary>
    /// The property name gives the scan rate's unit as kHz.
    /// </summary>
    public readonly PropertyI scanRate_kHz;
    public readonly EnumPropertyI<AcquisitionField> startField;

    //-----------------------------------------------------------------------------
    internal CameraDescriptionStandard(int hDrv, int hList)
      : base(hDrv, hList)
    //-----------------------------------------------------------------------------
    {
      // Bound after the base constructor has set hObj to this description's list handle.
      videoStandard = new EnumPropertyI<VideoStandard>(hObj, "VideoStandard");
      scanStandard = new EnumPropertyI<ScanStandard>(hObj, "ScanStandard");
      scanRate_kHz = new PropertyI(hObj, "ScanRate_kHz");
      startField = new EnumPropertyI<AcquisitionField>(hObj, "StartField");
    }
  }

  //-----------------------------------------------------------------------------
  public sealed class CameraDescriptionNonStandard : CameraDescriptionStandard
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    public readonly PropertyI lineFrequency_Hz;
    /// <summary>
    /// The VD, HD and pixel clock outputs use the edge enum that the digital family uses for its
    /// sync fields; syncOutput has its own enum.
    /// </summary>
    public readonly EnumPropertyI<CameraExternalSyncEdge> VDOutput;
    public readonly EnumPropertyI<CameraExternalSyncEdge> HDOutput;
    public readonly EnumPropertyI<CameraExternalSyncOutput> syncOutput;
    public readonly EnumPropertyI<CameraExternalSyncEdge> pixelClockOutput;
    //-----------------------------------------------------------------------------
    public readonly EnumPropertyI<FieldGateMode> fieldGateMode;
    /// <summary>
    /// Gate start and width are plain integers that go with fieldGateMode.
    /// </summary>
    public readonly PropertyI fieldGateStart;
    public readonly PropertyI fieldGateWidth;
    //-----------------------------------------------------------------------------
    public readonly EnumPropertyI<ClampMode> clampMode;
    /// <summary>
    /// The property name gives the clamp start's unit as microseconds.
    /// </summary>
    public readonly PropertyI clampStart_us;

    //-----------------------------------------------------------------------------
    internal CameraDescriptionNonStandard(int hDrv, int hList)
      : base(hDrv, hList)
    //-----------------------------------------------------------------------------
    {
      // Runs after both base constructors, so the standard properties are already bound when these
      // are added.
      lineFrequency_Hz = new PropertyI(hObj, "LineFrequency_Hz");
      VDOutput = new EnumPropertyI<CameraExternalSyncEdge>(hObj, "VDOutput");
      HDOutput = new EnumPropertyI<CameraExternalSyncEdge>(hObj, "HDOutput");
      syncOutput = new EnumPropertyI<CameraExternalSyncOutput>(hObj, "SyncOutput");
      pixelClockOutput = new EnumPropertyI<CameraExternalSyncEdge>(hObj, "PixelClockOutput");
      //-----------------------------------------------------------------------------
      fieldGateMode = new EnumPropertyI<FieldGateMode>(hObj, "FieldGateMode");
      fieldGateStart = new PropertyI(hObj, "FieldGateStart");
      fieldGateWidth = new PropertyI(hObj, "FieldGateWidth");
      //-----------------------------------------------------------------------------
      clampMode = new EnumPropertyI<ClampMode>(hObj, "ClampMode");
      // Last binding; no sublist is looked up for this family.
      clampStart_us = new PropertyI(hObj, "ClampStart_us");
    }
  }
}
