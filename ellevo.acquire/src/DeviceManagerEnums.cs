using System;

namespace ellevo.acquire
{
    public enum DeviceAccessMode
    {
        unknown		= 0,
        none		= 1,
        read		= 2,
        control		= 3,
        exclusive	= 4
    }

    public enum DeviceState
    {
        absent			= 0,
        present			= 1,
        initializing	= 2,
        unreachable		= 3,
        powerDown		= 4
    }

    public enum DeviceClass
    {
        generic				= 0,
        camera				= 1,
        intelligentCamera	= 2,
        frameGrabber		= 3
    }

    public enum DeviceTriggerInterface
    {
        standard	= 0,
        advanced	= 1
    }

    public enum DeviceTriggerMode
    {
        off					= 0, /* free-running */
        on					= 1, /* high level pulse width, falling edge starts exposure */
        fallingEdge			= 2, /* falling edge pulse width, falling edge starts exposure */
        risingEdge 			= 3, /* rising edge pulse width, falling edge stops exposure */
        periodically 		= 4,
        onDemand 			= 5, /* exposure starts by a call to API (Acquire) function, DMR_ImageRequestSingle() or DMR_ImageRequestRead() */
        startRisingStopFalling = 6, /* level high	pulse width, rising	edge starts exposure, falling edge stops exposure */
        startFallingStopRising = 7, /* level low	pulse width, falling edge starts exposure, rising	edge stops exposure */
        levelHigh				= 8, /* level high	pulse width, rising	edge starts exposure, falling edge stops exposure, high level keeps sensor in reset, insensitive to light */
        levelLow				= 9  /* level low	pulse width, falling edge starts exposure, rising	edge stops exposure, low 	level keeps sensor in reset, insensitive to light */
    }

    /// <summary>
    /// The underlying type is long, unlike the neighbouring enums, so a value converts to int only
    /// through an explicit cast and is marshalled as an eight-byte value.
    /// </summary>
    public enum DeviceTriggerOverlap : long
    {
        off 				= 0,
        readOut 			= 1,
        previousFrame 		= 2
    }

    public enum DeviceEventMode
    {
        ignore = 0,
        notify = 1
    }

    /// <summary>
    /// all is the OR of the four single-bit events (0x1 | 0x2 | 0x4 | 0x8 = 0xF). A new event bit
    /// must also be added to all, or all stops covering every event.
    /// </summary>
    [Flags]
    public enum DeviceEventType : uint
    {
        none		= 0x00000000,	///< no device events are generated or monitored
        PnPArrival 	= 0x00000001,	///< Plug&Play device arrival event
        PnPRemoval 	= 0x00000002,	///< Plug&Play device removal event
        frameStart 	= 0x00000004,	///< data acquisition (frame) start event
        histogramReady = 0x00000008,	///< histogram completion event
        all			= 0x0000000F	///< all supported device events
    }
    	  
    public enum DeviceInterfaceLayout
    {
        generic = 0,///< mvBlueFOX, mvBlueCOUGAR, etc.
        deviceSpecific = 1,
        GenICam = 2///< mvBlueCOUGAR-X
    }

    /// <summary>
    /// Here on is 0 and off is 1, the reverse of Power and the other on/off enums. Casting a value
    /// from one of those, or from a bool-derived 0/1, turns on into off.
    /// </summary>
    public enum DevicePowerMode
    {
        on  = 0,
        off  = 1
    }

    public enum DigitalOutputControlMode
    {
        software		= 0,
        RTC				= 1
    }

    public enum ImageRequestControlMode
    {
        manual			= 0,
        live			= 1,
        counting		= 2,
        trial			= 3,
        updateBufferLayout = 4 // only valid in combination with @b DMR_loadDefaultRequestSetting @sa welbeRo::acquire::ImageRequestControl::updateBufferLayout
    }


    public enum AcquisitionMode
    {
        continuous = 1,
        multiFrame = 2,
        singleFrame = 3
    }

    /// <summary>
    /// auto is zero and carries no bit, so HasFlag(auto) is true for every value and auto must be
    /// tested with ==. any is odd | even = 0x3.
    /// </summary>
    [Flags]
    public enum AcquisitionField : uint
    {
        auto = 0x0,
        odd = 0x1,
        even = 0x2,
        any = odd | even
    }

    public enum DeviceScanRateMode
    {
        auto		= 0,
        user 		= 1
    }

    public enum DeviceDigitalOutputMode
    {
        manual					= 0, /* state(HIGH,LOW) back after requestDelete */
        pulse					= 1,
        user					= 2, /* state(HIGH,LOW) */
        exposureActive			= 3, /* HIGH when exposure was active */
        digitalSignalPassThrough = 4,  /* digital signals on input will be forwarded to output */
        digitalSignalPassThroughInv = 5,  /* inverted input is forwarded to output */
        internalVD				= 6,
        realTimeController		= 7, /* realtime controller */
        exposureAndAcquisitionActive = 8,
        temperatureOutOfRange	= 9  /* HIGH when temperature is out of range, LOW when temperature is in specified range */
    }

    /// <summary>
    /// Each signalN is bit N-1, so signal1 | signal3 = 0x5 and signal16 = 0x8000. Only the low 16
    /// of the 32 bits are named.
    /// </summary>
    [Flags]
    public enum DigitalSignal : uint
    {
        none = 0,	// no signal
        signal1 = (1 << 0),	// signal no. 1
        signal2 = (1 << 1),	// signal no. 2
        signal3 = (1 << 2),	// signal no. 3
        signal4 = (1 << 3),	// signal no. 4
        signal5 = (1 << 4),	// signal no. 5
        signal6 = (1 << 5),	// signal no. 6
        signal7 = (1 << 6),	// signal no. 7
        signal8 = (1 << 7),	// signal no. 8
        signal9 = (1 << 8),	// signal no. 9
        signal10 = (1 << 9),	// signal no. 10
        signal11 = (1 << 10),	// signal no. 11
        signal12 = (1 << 11),	// signal no. 12
        signal13 = (1 << 12),	// signal no. 13
        signal14 = (1 << 13),	// signal no. 14
        signal15 = (1 << 14),	// signal no. 15
        signal16 = (1 << 15)	// signal no. 16
    }

    public enum DeviceSignalOutputStartEvent
    {
        frame = 0,
        trigger = 1,
        frameAfterTrigger = 2,	// the signal will start at a frame start in case a trigger has been received
        syncInRisingEdge = 3,
        syncInFallingEdge = 4,
        syncInPassThrough = 5,
        syncInPassThroughInv = 6,
        periodically = 7,	// the signal will start after a configurable time
        triggerInPassThrough = 8,		// the TTLIN0 signal will be passed through
        triggerInPassThroughInv = 9,		// the inverted TTLIN0 signal will be passed through
        fVALPassThrough = 10,	// the FVAL signal will be passed through
        fVALPassThroughInv = 11,	// the inverted FVAL signal will be passed through
        fVALRisingEdge = 12		// begin at a pixel clock following next rising edge of FVAL
    }


    public enum DigIOState
    {
        off		=   0,		// output will be low
        on		=   1,		// output will be high
        ignore	=   2,		// output won't be controlled
        keep	= 	3		// output state won't be altered
    }

    
    public enum DeviceImageTrigger
    {
        immediately			= 0,	// an image record will be started as soon as the exposure of the current one is completed
        afterDigOutSignals	= 1		// an image record will be started after the current digout states have been sent to the remote device
    }

    public enum DeviceSyncOutMode
    {
        off					= 0, /* DigOut fixed LOW	*/
        nonInterlaced		= 1, /* non interlaced image right in front of the DVAL signals are asserted */
        interlaced			= 2  /* interlaced image right when an VD signal is generated */
    }

    /// <summary>
    /// <b> Settings that contains general information about a systems, driver, or a requests condition. </b>
    /// </summary>
    public enum DeviceListType
    {
        /// <summary>
        /// From setting on, members without an explicit value count up by one: request = 1,
        /// requestCtrl = 2, info = 3, up to eventSubSystemResults = 11. Inserting a member shifts
        /// every later one.
        /// </summary>
        undefined = -1,///< undefined, error case
        /// <summary>
        /// <b> Settings that control the way the driver/device behaves during or concerning certain operations. </b>
        /// <para>
        /// Driver settings are listed here e.g. if a property contains the information about the some kind of system parameter used for image acquisition.
        /// </para>
        /// </summary>
        setting = 0,
        /// <summary>
        /// <b> Information about a request and the result of an image acquisition. </b>
        /// <para>
        /// E.g. if a property contains the height of the last acquired image it would be listed here.
        /// </para>
        /// </summary>
        request,
        /// <summary>
        /// <b> Setup for the current image acquisition process. </b>
        /// <para>
        /// This list is specially for the request control and acquisition setup. It is only available once an device has been
        /// opened with control access mode.
        /// </para>
        /// </summary>
        requestCtrl,
        /// <summary>
        /// <b> Static information about the system, driver or request. </b>
        /// <para>
        /// Information that won't change even if another image is acquired e.g. the used driver version is listed here.
        /// </para>
        /// </summary>
        info ,
        /// <summary>
        /// <b> Statistical information about the system, driver or device. </b>
        /// <para>
        /// E.g. a property containing information about how man times an image could not be acquired because a hardware error has occurred would be listed here.
        /// </para>
        /// </summary>
        statistics,
        /// <summary>
        /// <b> Internal settings for a system. </b>
        /// </summary>
        systemSettings,
        /// <summary>
        /// <b> Settings and status of possible available digital I/O's. </b>
        /// <para>
        /// These lists are only valid if the device in fact contains some IO hardware.
        /// </para>
        /// </summary>
        IOSubSystem,
        /// <summary>
        /// <b> Settings and status of possible available realt-time controllers. </b>
        /// <para>
        /// These lists are only valid if the device in fact contains some real-time controller.
        /// </para>
        /// </summary>
        RTCtr,
        /// <summary>
        /// <b> Information about all known device-driver combinations. </b>
        /// </summary>
        cameraDescriptions,
        /// <summary>
        /// <b> This list will be empty if the device does not contain any user memory or no memory layout has been defined yet. </b>
        /// </summary>
        deviceSpecificData,
        eventSubSystemSettings, ///< @ingroup EventHandling
        /// <summary>
        /// <b> Contains an event log if monitoring of one or more events can be activated. </b>
        /// <para>
        /// This list will be generated only for those events, the user enabled by setting the corresponding bit in @b Settings->EventSubSystem->State->EventsToMonitor. Otherwise it will be empty!
        /// </para>
        /// </summary>
        eventSubSystemResults, ///< @ingroup EventHandling
        /// <summary>
        /// last becomes 12 by the implicit count, the same number given to imageMemoryManager. The
        /// two compare equal, and a value of 12 may print as either name.
        /// </summary>
        last,
        /// <summary>
        /// <b> Settings and status of the image memory manager. </b>
        /// </summary>
        imageMemoryManager = 12
    }

    public enum DeviceLoadSettings
    {
        auto   = 0,
        noLoad = 1
    }

    /// <summary>
    /// Single-bit capabilities that a device reports in combination. Test each one with a mask or
    /// HasFlag, not with ==.
    /// </summary>
    [Flags]
    public enum DeviceCapability : uint
    {
        none = 0x00000000,
        hotplugable = 0x00000001,
        selectableVideoInputs = 0x00000002,
        nonVolatileUserMemory = 0x00000004,
        cameraDescriptionSupport = 0x00000008,
        eventSupport = 0x00000010 ///< @ingroup EventHandling
    }

    public enum ImageProcessingFilter
    {
        off		= 0,
        sharpen	= 1
    }

    public enum MirrorOperationMode
    {
        global = 0,
        channelBased = 1
    }

    /// <summary>
    /// topDownAndLeftRight = 0x1 | 0x2 = 0x3. off is zero, so HasFlag(off) is true for any value
    /// and off must be tested with ==.
    /// </summary>
    [Flags]
    public enum MirrorMode : uint
    {
        off				= 0x00000000,
        topDown			= 0x00000001,
        leftRight		= 0x00000002,
        topDownAndLeftRight = topDown | leftRight
    }

    /// <summary>
    /// <b> Information about the result of calling the <i>mvDeviceConfigure</i> program. </b>
    /// </summary>
    public enum HWUpdateResult
    {
        noUpdatePerformed		= 0,
        updateFW				= 1,
        updateFWError			= 2,
        devAlreadyInUse			= 3,
        updateFWOK				= 4,
        setDevID				= 5,
        setDevIDError			= 6,
        setDevIDInvalidID		= 7,
        setDevIDOK				= 8,
        setUserDataSizeError	= 9,
        setUserDataWriteError	= 10,
        setUserDataWriteOK		= 11,
        getUserDataReadError	= 12,
        verifyFWError			= 13,
        verifyFWOK				= 14
    }

    internal enum AdvancedImageInfo
    {
        off			= 0,
        statistics	= 1
    }

    [Flags]
    public enum DeviceAdvancedOptions : uint
    {
        off				= 0x00000000,
        lowLight			= 0x00000001,
        embeddedImageInfo	= 0x00000002,
        imageAverage		= 0x00000004
    }

    public enum FieldGateMode
    {
        auto	= 0,
        user	= 1
    }

    public enum CameraScanMode
    {
        area	= 0,
        line	= 1
    }

    public enum CameraTestMode
    {
        off			= 0,
        greyRamp	= 1,
        movingColor	= 2,
        WBTest		= 3
    }

    public enum CameraShutterMode
    {
        frameShutter = 0,
        electronicRollingShutter = 1,
        globalResetRelease = 2,
        frameShutterWithFastCenterReadout = 3
    }

    /// <summary>
    /// The underlying type is uint so that packed, the top bit 0x80000000, fits. packed is ORed
    /// onto a conversion method: linearPacked = 0 | 0x80000000 = 0x80000000. adaptiveEdgeSensing |
    /// packed gives 0x80000001, which has no name of its own.
    /// </summary>
    public enum BayerConversionMode : uint
    {
        linearInterpolation = 0,
        adaptiveEdgeSensing = 1,
        packed = 0x80000000,
        linearPacked = linearInterpolation | packed
    }

    /// <summary>
    /// GR is 0 and the following members count up implicitly (RG = 1, BG = 2, GB = 3), so the order
    /// of these lines fixes their values.
    /// </summary>
    public enum BayerMosaicParity
    {
        undefined = -1,
        GR = 0,
        RG,
        BG,
        GB
    }

    public enum CameraExposeMode
    {
        standard = 0,
        overlapped = 1,
        noShutter = 2
    }

    public enum CameraTapsYGeometry
    {
        yg1Y	= 0,
        yg1Y2	= 1,
        yg2YE	= 2
    }

    /// <summary>
    /// <b> Available white balance results. </b>
    ///
    /// <para>
    /// If the AEC/AGC Alorithm fails for example because a white balance result is too dark,
    /// the reason for the failure can be found using this enumeration.
    /// </para>
    /// </summary>
    public enum BayerWhiteBalanceResult
    {
        unknown	= 0,
        OK		= 1,
        errorUnknown = 2,
        errorTooDark = 3,
        errorTooBright = 4
    }

    public enum BlueFOXDigitalInputThreshold
    {
        /// <summary>
        /// Names start with an underscore because identifiers cannot begin with a digit. Each value
        /// is the number in its name.
        /// </summary>
        _2V		= 2,
        _10V	= 10
    }

    /// <summary>
    /// Values are byte counts: _64B = 64 and _512B = 512, with off as 0.
    /// </summary>
    public enum BlueFOXFooterMode
    {
        off		= 0,
        _64B	= 64,
        _512B	= 512
    }

    /// <summary>
    /// No member has the value 5, so verySlow is 6 and slowest is 7. Code that steps through speeds
    /// by adding one will reach an unnamed value.
    /// </summary>
    public enum BlueFOXOffsetAutoBlackSpeed
    {
        fastest		= 0,
        veryFast	= 1,
        fast		= 2,
        medium		= 3,
        slow		= 4,
        verySlow	= 6,
        slowest		= 7
    }

    public enum BlueFOXSensorTiming
    {
        standard			= 0,
        fastLineSkip		= 1,
        lowSmearLineSkip	= 2
    }

    /// <summary>
    /// Each value is the size in bytes and doubles from step to step: _16KB = 16 × 1024 = 16384,
    /// and _2048KB = 2048 × 1024 = 2097152.
    /// </summary>
    public enum BlueFOXTransferSize
    {
        _16KB	= 16384,
        _32KB	= 32768,
        _64KB	= 65536,
        _128KB	= 131072,
        _256KB	= 262144,
        _512KB	= 524288,
        _1024KB	= 1048576,
        _2048KB	= 2097152
    }

    public enum CameraAoiMode
    {
        full = 0,
        user = 1
    }

    public enum AoiMode
    {
        centered	= 0,
        full		= 1,
        useAoi		= 2,
    }

    public enum AutoOffsetCalibration
    {
        off = 0,
        on  = 1
    }

    public enum AutoControlSpeed
    {
        slow = 0,
        medium = 1,
        fast = 2,
        userDefined = 3
    }

    public enum LUTImplementation
    {
        hardware = 0,
        software = 1
    }

    public enum LUTInterpolationMode
    {
        threshold = 0,
        linear = 1,
        cubic = 2
    }

    public enum LUTGammaMode
    {
        LUTgmStandard = 0,
        LUTgmLinearStart = 1
    }

    /// <summary>
    /// Each value packs the input bit depth into the upper 16 bits and the output depth into the
    /// lower 16: map10To8 = (10 &lt;&lt; 16) | 8 = 0x000A0008. Read them back with value &gt;&gt;
    /// 16 and value &amp; 0xFFFF. These are whole codes, so compare them with ==. For example,
    /// map10To8.HasFlag(map8To8) is true, because 0xA0008 contains every bit of 0x80008.
    /// </summary>
    [Flags]
    public enum LUTMapping : uint
    {
        map8To8 = (8 << 16) | 8,
        map10To8 = (10 << 16) | 8,
        map10To10 = (10 << 16) | 10,
        map12To10 = (12 << 16) | 10,
        map12To12 = (12 << 16) | 12
    }

    public enum LUTMode
    {
        interpolated = 0,
        gamma = 1,
        direct = 2
    }

    public enum CameraFlashMode
    {
        off = 0,
        digout0 = 1,
        digout1 = 2
    }


    public enum CameraFlashType
    {
        standard = 0,
        rollingShutterFlash = 1
    }

    /// <summary>
    /// 0x1 and 0x2 select H and V, and 0x10 and 0x20 select 3H and 3V. 0x100 marks the Avg variants
    /// and 0x1000 the dropping variants, on top of those bits. For example, binningHVAvg = 0x100 |
    /// 0x3 = 0x103, and dropping3H3V = 0x1000 | 0x30 = 0x1030.
    /// </summary>
    [Flags]
    public enum CameraBinningMode : uint
    {
        off = 0,
        binningH = 0x0001,
        binningV = 0x0002,
        binningHV = binningH | binningV,
        binning3H = 0x0010,
        binning3V = 0x0020,
        binning3H3V = binning3H | binning3V,
        binningHAvg = 0x0100 | binningH,
        binningVAvg = 0x0100 | binningV,
        binningHVAvg = 0x0100 | binningHV,
        binning3HAvg = 0x0100 | binning3H,
        binning3VAvg = 0x0100 | binning3V,
        binning3H3VAvg = 0x0100 | binning3H3V,
        droppingH = 0x1000 | binningH,
        droppingV = 0x1000 | binningV,
        droppingHV = 0x1000 | binningHV,
        dropping3H = 0x1000 | binning3H,
        dropping3V = 0x1000 | binning3V,
        dropping3H3V = 0x1000 | binning3H3V
    }

    public enum CameraTriggerMode
    {
        continuous = 0,
        onDemand = 1,
        onLowLevel = 2,
        onHighLevel = 3,
        onFallingEdge = 4,
        onRisingEdge = 5,
        onHighExpose = 6,
        onLowExpose = 7,
        onAnyEdge = 8
    }

    public enum MemoryManagerMode
    {
        auto = 0,
        pool = 1
    }

    public enum MemoryManagerPoolMode
    {
        off = 0,
        manual = 1,
        auto = 2
    }

    public enum AutoExposureControl
    {
        off = 0,
        on = 1
    }

    public enum AutoGainControl
    {
        off = 0,
        on = 1
    }

    public enum ClampMode
    {
        auto = 0,
        user = 1
    }

    public enum ColorProcessingMode
    {
        auto = 0,
        raw = 1,
        bayer = 2,
        bayerToMono = 3,
        rawToPlanes	= 4
    }

    public enum DarkCurrentFilterMode
    {
        off							= 0,
        on							= 1,
        calibrateDarkCurrent		= 2
    }

    public enum DefectivePixelsFilterMode
    {
        off						= 0,
        average3x1				= 1,
        median3x3				= 2,
        resetCalibration		= 3,
        calibrateLeakyPixel		= 4,
        calibrateColdPixel		= 5
    }

    public enum FlatFieldFilterMode
    {
        off						= 0,
        on						= 1,
        calibrateFlatField		= 2
    }

    public enum CameraTriggerSource
    {
        digIn0 = 0,
        digIn1 = 1,
        RTCtrl = 2,
        digOut0 = 3,
        digOut1 = 4,
        digOut2 = 5,
        digOut3 = 6
    }

    public enum InfoSensorColorMode
    {
        unknown	= 0,
        mono	= 1,
        bayer	= 2,
        color	= 3,
        NIR		= 4
    }

    public enum CameraTapsXGeometry
    {
        xg1X	= 0,
        xg1X2	= 1,
        xg2X	= 2,
        xg2XE	= 3,
        xg2XM	= 4,
        xg1X3	= 5,
        xg3X	= 6,
        xg1X4	= 7,
        xg4X	= 8,
        xg2X2	= 9,
        xg2X2E	= 10,
        xg2X2M	= 11,
        xg4XE	= 12,
        xg1X8	= 13,
        xg8X	= 14,
        xg4X2	= 15
    }

    public enum CameraOutput
    {
        undefined = -1,
        auto = 0,
        composite = 1,
        clBase = 2,
        digital = 3,
        SVideo = 4,
        clMedium = 5,
        RGB = 6,
        sync2xComposite = 7,
        sync3xComposite = 8,
        sync4xComposite = 9,
        clFull = 10,
        SDISD = 11,
        SDIHD = 12,
        SDI3G = 13,
    }

    /// <summary>
    /// Apart from standard (0) and highSpeed (1), each value is the frequency in kHz named by the
    /// member. For example, at24540KHz = 24540 kHz, or 24.54 MHz.
    /// </summary>
    public enum CameraPixelClock
    {
        standard = 0,
        highSpeed = 1,
        at6000KHz = 6000,
        at8000KHz = 8000,
        at10000KHz = 10000,
        at12000KHz = 12000,
        at13500KHz = 13500,
        at20000KHz = 20000,
        at24000KHz = 24000,
        at24540KHz = 24540,
        at27000KHz = 27000,
        at32000KHz = 32000,
        at37600KHz = 37600,
        at40000KHz = 40000,
        at50000KHz = 50000,
        at57600KHz = 57600
    }

    public enum CameraInterlacedType
    {
        none = 0,
        interlaced = 1,
        invertedInterlaced = 2
    }

    /// <summary>
    /// Here on is 0 and off is 1, the reverse of Power, AutoExposureControl and the other on/off
    /// enums, so a cast between them flips the meaning.
    /// </summary>
    public enum InterlacedMode
    {
        on = 0,
        off = 1
    }

    public enum CameraDataFormat
    {
        unknown = 0,
        mono = 1,
        bayer = 2,
        RGB = 3,
        YUV = 4
    }

    /// <summary>
    /// Each value is the baud rate itself, so the integer value of a member is the rate it names.
    /// </summary>
    public enum CameraSerialPortBaudRate
    {
        _9600 = 9600,
        _19200 = 19200,
        _38400 = 38400,
        _57600 = 57600,
        _115200 = 115200,
        _230400 = 230400,
        _460800 = 460800,
        _921600 = 921600
    }

    public enum CameraLinkDataValidMode
    {
        active = 0,
        inactive = 1
    }

    /// <summary>
    /// The fixed presets occupy 0 to 5 and user is 100. A new preset fits below 100 without
    /// touching user.
    /// </summary>
    public enum CameraHDRMode
    {
        fixed0 = 0,
        fixed1 = 1,
        fixed2 = 2,
        fixed3 = 3,
        fixed4 = 4,
        fixed5 = 5,
        user = 100
    }

    public enum CameraExternalSyncEdge
    {
        no = 0,
        fallingEdge = 1,
        risingEdge = 2
    }

    public enum CameraExternalSyncOutput
    {
        auto = 0,
        red = 1,
        green = 2,
        blue = 3,
        extrn = 4
    }

    public enum BlueLYNXCameraDataClipMode
    {
        off = 0,
        on  = 1
    }

    public enum BlueLYNXCameraFlashMode
    {
        off	= 0,
        on	= 1,
        software = 2
    }

    /// <summary>
    /// serial, family and product are alternative values, not bits: product (3) equals serial |
    /// family numerically. useDeviceID sits apart at 0x8000 so it can be ORed onto one of them,
    /// e.g. family | useDeviceID = 0x8002. Masking with ~useDeviceID gives the mode back.
    /// </summary>
    [Flags]
    internal enum DeviceSearchMode : uint
    {
        serial = 1,
        family = 2,
        product = 3,
        useDeviceID = 0x8000
    }

    /// <summary>
    /// rwAccess = 0x1 | 0x2 = 0x3. last and containsBinaryData share 0x800, so they compare equal
    /// and that bit may print as either name.
    /// </summary>
    [Flags]
    public enum ComponentFlag : uint
    {
        undefined				= 0x00000000,
        readAccess				= 0x00000001,
        writeAccess				= 0x00000002,
        rwAccess				= readAccess | writeAccess,
        fixedSize				= 0x00000004,
        userAllocatedMemory		= 0x00000008,
        invisible				= 0x00000010,
        allowValueCombinations	= 0x00000020,
        shouldBeDisplayedAsList	= 0x00000040,
        disallowSerialize		= 0x00000080,
        alwaysForceClone		= 0x00000100,
        notAvailable			= 0x00000200,
        notImplemented			= 0x00000400,
        last					= 0x00000800,
        containsBinaryData		= 0x00000800
    }

    /// <summary>
    /// Each search value sets the ignore bits for the other two kinds: searchLists = 4 | 8 = 0xC,
    /// searchMethods = 2 | 8 = 0xA, and searchProperties = 2 | 4 = 0x6. searchAll is zero, meaning
    /// nothing is ignored.
    /// </summary>
    [Flags]
    internal enum ComponentSearchMode : uint
    {
        searchAll			= 0,
        ignoreLists			= 2,
        ignoreMethods		= 4,
        ignoreProperties	= 8,
        searchLists			= ignoreMethods | ignoreProperties,
        searchMethods		= ignoreLists | ignoreProperties,
        searchProperties	= ignoreLists | ignoreMethods
    }

    /// <summary>
    /// The upper word gives the kind (prop 0x10000, list 0x20000, meth 0x40000). For properties,
    /// the low bits hold a type number, not flags, so property types must be tested with ==.
    /// propPtr (0x10003) and propInt64 (0x10005) both contain every bit of propInt (0x10001), so
    /// HasFlag(propInt) is true for them as well.
    /// </summary>
    [Flags]
    public enum ComponentType : uint
    {
        undefined	= 0x00000000,
        prop		= 0x00010000,
        list		= 0x00020000,
        meth		= 0x00040000,
        propInt		= prop | 0x1,
        propFloat	= prop | 0x2,
        propPtr		= prop | 0x3,
        propString	= prop | 0x4,
        propInt64	= prop | 0x5
    }

    public enum ComponentVisibility
    {
        beginner	= 0,
        expert		= 1,
        guru		= 2,
        invisible	= 3
    }

    [Flags]
    internal enum HandleCheckMode : uint
    {
        ownerList	= 1,
        full		= 2
    }

    internal enum LockMode
    {
        read	= 0,
        write	= 1
    }

    public enum InfoSensorType
    {
        unknown = 0, 
        CCD = 1, 
        CMOS = 2
    }

    public enum LineCounter
    {
        off = 0,///< no line counter available
        on = 1///< line counter operating
    }

    /// <summary>
    /// <b>Sensor Capabilities of devices by transmitting the CameraStatus.</b>
    /// </summary>
    [Flags]
    public enum InfoSensorCapablities : uint
    {
        none = 0x00000000,
        exp = 0x00000001,
        autoexp = 0x00000002,
        gain = 0x00000004,
        autogain = 0x00000008,
        offs = 0x00000010,
        autooffs = 0x00000020,
        binning = 0x00000040,
        trigger = 0x00000080,
        flash = 0x00000100,
        linetrigger = 0x00000200,
        shadingcorr = 0x00000400,
        overl_expose = 0x00000800,
        framedelay = 0x00001000,
        linedelay = 0x00002000,
    }

    /// <summary>
    /// <b>Allowed pixel formats for ImageBuffer.</b>
    ///
    /// <para>
    /// A pixel format specifies the layout of the samples in the image buffer
    /// </para>
    /// </summary>
    public enum ImageBufferPixelFormat
    {
        /// <summary>
        /// The same names carry different numbers in ImageDestinationPixelFormat below: mono8 is 1
        /// here and 2 there, and mono16 is 2 here and 9 there. Convert between the two by name,
        /// never by cast. No member here has the value 19.
        /// </summary>
        auto = -1,     /* channel count has to be equal to the channel count of destination, channel bit depth has no special meaning */
        raw = 0,     /* in this mode a linear conversion function (offset:0, scale:1 is used and the least significant part of the 16 bit data will be lost if the device supports a higher bit depth than 8 bit and the destination image buffer bit depth is 8) */
        mono8 = 1,     /* Each pixel has 1 channel of 8 bit size */
        mono16 = 2,
        RGBx888Packed = 3,
        YUV422Packed = 4,
        RGBx888Planar = 5,
        mono10 = 6,
        mono12 = 7,
        mono14 = 8,
        RGB888Packed = 9,
        YUV444Planar = 10,
        mono32 = 11,
        YUV422Planar = 12,
        RGB101010Packed = 13,
        RGB121212Packed = 14,
        RGB141414Packed = 15,
        RGB161616Packed = 16,
        YUV422_UYVYPacked = 17,
        mono12Packed_V2 = 18,
        YUV422_10Packed = 20,
        YUV422_UYVY_10Packed = 21,
        BGR888Packed = 22,
        BGR101010Packed_V2 = 23,
        YUV444_UYVPacked = 24,
        YUV444_UYV_10Packed = 25,
        YUV444Packed = 26,
        YUV444_10Packed = 27
    }

    /// <summary>
    /// auto is 0 here but -1 in ImageBufferPixelFormat. Values match between the two only from 20
    /// upward.
    /// </summary>
    public enum ImageDestinationPixelFormat
    {
        auto = 0,     /* channel count has to be equal to the channel count of destination, channel bit depth has no special meaning */
        raw = 1,     /* in this mode a linear conversion function (offset:0, scale:1 is used and the least significant part of the 16 bit data will be lost if the device supports a higher bit depth than 8 bit and the destination image buffer bit depth is 8) */
        mono8 = 2,     /* Each pixel has 1 channel of 8 bit size */
        RGBx888Packed = 3,
        YUV422Packed = 4,
        RGBx888Planar = 5,
        mono10 = 6,
        mono12 = 7,
        mono14 = 8,
        mono16 = 9,
        RGB888Packed = 10,
        YUV422Planar = 13,
        RGB101010Packed = 14,
        RGB121212Packed = 15,
        RGB141414Packed = 16,
        RGB161616Packed = 17,
        YUV422_UYVYPacked = 18,
        mono12Packed_V2 = 19,
        YUV422_10Packed = 20,
        YUV422_UYVY_10Packed = 21,
        BGR888Packed = 22,
        BGR101010Packed_V2 = 23,
        YUV444_UYVPacked = 24,
        YUV444_UYV_10Packed = 25,
        YUV444Packed = 26,
        YUV444_10Packed = 27
    }

    public enum ImageRequestParam
    {
        pixelFormat = 0,
        result = 1,
        state = 2,
        cameraOutputUsed = 3
    }

    public enum Power
    {
        off = 0,
        on = 1
    }
}
