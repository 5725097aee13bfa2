using System;

namespace ellevo.acquire
{
    // documentation for this enum can be found in the native catglue_defs.h file!!
    [Flags]
    public enum StorageFlag : uint
    {
        /// <summary>
        /// This value has no bits set, so HasFlag(XMLdefault) is always true. Test it with value ==
        /// XMLdefault instead.
        /// </summary>
        XMLdefault = 0,
        native = 0x1,
        raw = 0x2,
        volatileRegistryKey = 0x4,

        processPropTranslationDict = 0x8,
        createMissingEntries = 0x10,
        processReadOnlyComponents = 0x20,
        ignorePropData = 0x40,

        processDocString = 0x80,
        processPropConstantsDict = 0x100,
        processInheritance = 0x200,
        ignoreBasicData = 0x400,

        ignoreInvisible = 0x800,
        file = 0x1000,
        processDisplayName = 0x2000,

        /// <summary>
        /// Members combine bitwise, so a new member needs its own single unused bit.
        /// </summary>
        reserved1 = 0x8000
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum PropHandlingError
    {
        PROPHANDLING_NO_ERROR = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ 0,

        /// <summary>
        /// This has the same value as PROPHANDLING_NOT_A_LIST. Enum.ToString() on -2000 may return
        /// either name, so compare numeric values rather than names.
        /// </summary>
        PROPHANDLING_FIRST_ERROR_CODE = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2000,
        PROPHANDLING_NOT_A_LIST = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2000,
        PROPHANDLING_NOT_A_PROPERTY = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2001,
        PROPHANDLING_NOT_A_METHOD = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2002,
        PROPHANDLING_NO_READ_RIGHTS = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2003,
        PROPHANDLING_NO_WRITE_RIGHTS = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2004,
        PROPHANDLING_NO_MODIFY_SIZE_RIGHTS = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2005,
        PROPHANDLING_INCOMPATIBLE_COMPONENTS = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2006,
        PROPHANDLING_NO_USER_ALLOCATED_MEMORY = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2007,
        PROPHANDLING_UNSUPPORTED_PARAMETER = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2008,
        PROPHANDLING_SIZE_MISMATCH = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2009,
        PROPHANDLING_IMPLEMENTATION_MISSING = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2010,
        PROPHANDLING_ACCESSTOKEN_CREATION_FAILED = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2011,
        PROPHANDLING_INVALID_PROP_VALUE = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2012,
        PROPHANDLING_PROP_TRANSLATION_TABLE_CORRUPTED = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2013,
        PROPHANDLING_PROP_VAL_ID_OUT_OF_BOUNDS = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2014,
        PROPHANDLING_PROP_TRANSLATION_TABLE_NOT_DEFINED = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2015,
        PROPHANDLING_INVALID_PROP_VALUE_TYPE = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2016,
        PROPHANDLING_PROP_VAL_TOO_LARGE = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2017,
        PROPHANDLING_PROP_VAL_TOO_SMALL = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2018,
        PROPHANDLING_COMPONENT_NOT_FOUND = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2019,
        PROPHANDLING_LIST_ID_INVALID = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2020,
        PROPHANDLING_COMPONENT_ID_INVALID = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2021,
        PROPHANDLING_LIST_ENTRY_OCCUPIED = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2022,
        PROPHANDLING_COMPONENT_HAS_OWNER_ALREADY = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2023,
        PROPHANDLING_COMPONENT_ALREADY_REGISTERED = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2024,
        PROPHANDLING_LIST_CANT_ACCESS_DATA = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2025,
        PROPHANDLING_METHOD_PTR_INVALID = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2026,
        PROPHANDLING_METHOD_INVALID_PARAM_LIST = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2027,
        PROPHANDLING_SWIG_ERROR = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2028,
        PROPHANDLING_INVALID_INPUT_PARAMETER = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2029,
        PROPHANDLING_COMPONENT_NO_CALLBACK_REGISTERED = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2030,
        PROPHANDLING_INPUT_BUFFER_TOO_SMALL = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2031,
        PROPHANDLING_WRONG_PARAM_COUNT = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2032,
        PROPHANDLING_UNSUPPORTED_OPERATION = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2033,
        PROPHANDLING_CANT_SERIALIZE_DATA = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2034,
        PROPHANDLING_INVALID_FILE_CONTENT = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2035,
        PROPHANDLING_CANT_ALLOCATE_LIST = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2036,
        PROPHANDLING_CANT_REGISTER_COMPONENT = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2037,
        PROPHANDLING_PROP_VALIDATION_FAILED = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2038,
        /// <summary>
        /// The codes count downward from -2000, so a value is in this range when it is at most
        /// FIRST_ERROR_CODE and at least LAST_VALID_ERROR_CODE. The bound of -2099 leaves room
        /// below the last named code, so new codes can be added without moving it.
        /// </summary>
        PROPHANDLING_LAST_VALID_ERROR_CODE = /*PROPHANDLING_ERROR_BASE_ADDRESS*/ -2099 /* we have a nice round number now which is later very usefull, we can ignore the rest...*/
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum RequestResult : uint
    {
        OK = /*PROPHANDLING_NO_ERROR*/0,
        timeout = 1,
        error = 2,
        requestAborted = 3,
        frameIncomplete = 4,
        deviceAccessLost = 5,
        inconsistentBufferContent = 6,
        frameCorrupt = 7,

        /// <summary>
        /// The high bit marks the request as one that could not be processed. Test it with (value
        /// &amp; 0x80000000) != 0. The underlying type is uint because 0x80000000 does not fit in
        /// int.
        /// </summary>
        unprocessibleRequest = 0x80000000,
        /// <summary>
        /// This is the base value plus an offset, for example 0x80000000 + 1 = 0x80000001. It still
        /// has the high bit set.
        /// </summary>
        noBufferAvailable = /*unprocessibleRequest*/ 0x80000000 + 1,
        notEnoughMemory = /*unprocessibleRequest*/ 0x80000000 + 2,
        /// <summary>
        /// The offsets 3 and 4 are skipped, so these values are not contiguous. Do not iterate over
        /// them by range.
        /// </summary>
        cameraNotSupported = /*unprocessibleRequest*/ 0x80000000 + 5
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    internal enum WaitResult
    {
        /// <summary>
        /// These explicit numbers must stay as they are. Each one matches the constant named in the
        /// trailing comment.
        /// </summary>
        abandoned = 0, // bWaitAbandoned
        signaled = 1, // bSignaled
        timeout = 2, // bTimeout
        featureUnsupported = 3, // bFeatureUnsupported
        invalidParameter = 4
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum RequestImageMemoryMode
    {
        /// <summary>
        /// The values here are implied by position, starting at 0. Reordering or inserting members
        /// changes the numbers of every later member.
        /// </summary>
        auto,
        user
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum Scope
    {
        global,
        user
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    [Flags]
    public enum UserDataAccessRight : uint
    {
        read = 0x1,
        write = 0x2,
        /// <summary>
        /// This is read | write, which is 3.
        /// </summary>
        RW = /*read |*/ /*write*/ 0x1 | 0x2,
        password = 0x4,
        /// <summary>
        /// This is read | write | password, which is 7. Checking for full requires all three bits.
        /// </summary>
        full = /*RW |*/ /*password*/ 0x1 | 0x2 | 0x4
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum UserDataReconnectBehaviour
    {
        keepCachedData,
        updateFromDeviceData
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum StartWaitOfFrameEdge
    {
        startOfFrame,
        endOfFrame
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum ScalerInterpolationMode
    {
        nearestNeighbor,
        linear,
        cubic
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum RequestState
    {
        /// <summary>
        /// The states are numbered 0 to 4 by position. Inserting a member shifts every later state.
        /// </summary>
        idle,
        waiting,
        capturing,
        ready,
        beingConfigured
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum VideoStandard
    {
        /// <summary>
        /// The values are positional, starting at 0, so a new standard must be appended at the end.
        /// </summary>
        CCIR,
        RS170,
        PALBGH,
        NTSCM,
        SDI480i,
        SDI576i,
        SDI720p,
        SDI1080i,
        SDI1080p
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum ThreadPriority
    {
        /// <summary>
        /// These are numbered 0 to 6 by position. The numbers are not the values of
        /// System.Threading.ThreadPriority, and this type has the same name as that one.
        /// </summary>
        idle,
        lowest,
        belowNormal,
        normal,
        aboveNormal,
        highest,
        timeCritical
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum ScalerMode
    {
        off,
        on
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum SaturationMode
    {
        off,
        on
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    internal enum ValueType
    {
        /// <summary>
        /// Numbering starts at 1, so default(ValueType), which is 0, matches no named member.
        /// </summary>
        vtInt = 1,
        vtFloat = 2,
        vtPtr = 3,
        vtString = 4,
        vtInt64 = 5
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum TriggerMoment
    {
        onFallingEdge,
        onRisingEdge
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum TriggerControlMode : long
    {
        /// <summary>
        /// The underlying type is long, so casting to or from int needs an explicit conversion.
        /// </summary>
        off = 0,
        on = 1
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum WhiteBalanceParameter
    {
        /// <summary>
        /// The presets are positional, from tungsten at 0 to user4 at 9.
        /// </summary>
        tungsten,
        halogen,
        fluorescent,
        daylight,
        photoFlash,
        blueSky,
        user1,
        user2,
        user3,
        user4
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum WhiteBalanceCalibrationMode
    {
        /** \sa TWhiteBalanceCalibrationMode::wbcmOFF */
        off,
        /** \sa TWhiteBalanceCalibrationMode::wbcmNEXT_FRAME */
        nextFrame,
        /** \sa TWhiteBalanceCalibrationMode::wbcmCONTINUOUS */
        continuous
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum PulseStartTrigger
    {
        digitalSignal,
        periodically,
        rotaryDecoder
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum RTCtrlModes
    {
        /*! \brief Stops the program on the real-time controller.
            \sa TRTCtrlMode::rtcmSTOP
        */
        stop,
        /*! \brief Runs the program on the real-time controller.
            \sa TRTCtrlMode::rtcmRUN
        */
        run,
        /*! \brief Runs the program on the real-time controller by stopping and restarting the last active program.
            \sa TRTCtrlMode::rtcmRUN_BUT_RESTART
        */
        runRestart
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum RTProgOpCodes
    {
        /// <summary>
        /// The opcode numbers are positional, so NOP is 0 and registerSub is 14. Reordering changes
        /// the opcode of every later instruction.
        /// </summary>
        NOP,
        setDigout,
        waitDigin,
        waitClocks,
        jumpLoc,
        triggerSet,
        triggerReset,
        exposeSet,
        exposeReset,
        frameNrReset,
        jumpLocOnZero,
        jumpLocOnNotZero,
        registerSet,
        registerAdd,
        registerSub
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum VirtualDeviceTestMode
    {
        /// <summary>
        /// Each mode number is its position in this list. New modes go at the end so existing
        /// numbers keep their meaning.
        /// </summary>
        movingRGBx888PackedImage,
        movingRGB888PackedImage,
        movingRGBx888PlanarImage,
        movingMonoRamp,
        movingYUV422PackedRamp,
        movingYUV422PlanarRamp,
        movingRGB101010PackedImage,
        movingRGB121212PackedImage,
        movingRGB141414PackedImage,
        movingRGB161616PackedImage,
        movingBayerDataRamp,
        bayerWhiteBalanceTestImage,
        imageDirectory,
        leakyPixelTestImageMono8Bayer,
        movingYUV422_UYVYPackedRamp,
        horizontalMonoRamp,
        verticalMonoRamp,
        movingVerticalMonoRamp,
        horizontalMono12Packed_V2Ramp,
        movingBGR888PackedImage,
        movingYUV444PackedRamp,
        movingYUV444_UYVPackedRamp,
        movingBGRPacked_V2Image
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum VirtualDeviceImageType
    {
        all,
        BMP
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum ScanStandard
    {
        ITU601,
        square,
        user
    }

    // documentation for this enum can be found in the native catglue_defs.h file!!
    public enum ScanClock
    {
        auto,
        analogue,
        digital
    }

    /// <summary>
    /// This enum has no reference to the native definitions. Its values are positional, from
    /// objName at 0 to objDisplayName at 6.
    /// </summary>
    internal enum StringQuery
    {
        objName,
        objDocString,
        listContentDescriptor,
        propVal,
        propFormatString,
        methParamString,
        objDisplayName
    }
}
