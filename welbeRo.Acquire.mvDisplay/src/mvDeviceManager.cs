/*
 * Declares the managed side of the native mvDeviceManager library: numeric enums for its result
 * codes, modes and flags, and static extern P/Invoke entry points that the runtime binds on first
 * call. Every function returns a TDMR_ERROR and hands results back through ref parameters, and the
 * ints filled this way go back in as inputs on later calls. Devices, drivers, lists, properties
 * and requests therefore travel between calls as 32-bit integers. Text crosses the boundary as
 * ANSI through VBByRefStr strings, which the marshaler copies back after each call so native
 * writes become visible. Raw data crosses as ref byte pointing into a caller's array, and the
 * class itself keeps no state, since everything lives in the native library behind those handles.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.InteropServices;

namespace welbeRo.Acquire.mvDisplay
{
    /// <summary>
    /// StandardModuleAttribute marks the class as a Visual Basic module, so VB callers can use the
    /// enums and functions without the class prefix; C# callers still write mvDeviceManager.Name.
    /// All members are static or nested types, so no instance is ever needed.
    /// </summary>
    [StandardModule()]
    public sealed class mvDeviceManager
    {
        /// <summary>
        /// Result codes of the device-manager calls. Zero means success, and every failure is
        /// negative, in the band -2100 to -2136. Every extern below is declared to return this
        /// type, so a code outside the listed members still arrives unchanged as an unnamed value;
        /// test against DMR_NO_ERROR instead of relying on a switch over the names alone.
        /// </summary>
        public enum TDMR_ERROR : int
        {
            DMR_NO_ERROR =  0,
            DMR_DEV_NOT_FOUND = -2100,
            DMR_INIT_FAILED = -2101,
            DMR_DRV_ALREADY_IN_USE = -2102,
            DMR_DEV_CANNOT_OPEN = -2103,
            DMR_NOT_INITIALIZED = -2104,
            DMR_DRV_CANNOT_OPEN = -2105,
            DMR_DEV_REQUEST_QUEUE_EMPTY = -2106,
            DMR_DEV_REQUEST_CREATION_FAILED = -2107,
            DMR_INVALID_PARAMETER = -2108,
            DMR_EXPORTED_SYMBOL_NOT_FOUND = -2109,
            DEV_UNKNOWN_ERROR = -2110,
            DEV_HANDLE_INVALID = -2111,
            DEV_INPUT_PARAM_INVALID = -2112,
            DEV_WRONG_INPUT_PARAM_COUNT = -2113,
            DEV_CREATE_SETTING_FAILED = -2114,
            DEV_REQUEST_CANT_UNLOCKED = -2115,
            DEV_INVALID_REQUEST_NUMBER = -2116,
            DEV_LOCKED_REQUEST_IN_QUEUE = -2117,
            DEV_NO_FREE_REQUEST_AVAILABLE = -2118,
            DEV_WAIT_FOR_REQUEST_FAILED = -2119,
            DEV_UNSUPPORTED_PARAMETER = -2120,
            DEV_INVALID_RTC_NUMBER = -2121,
            DMR_INTERNAL_ERROR = -2122,
            DMR_INPUT_BUFFER_TOO_SMALL = -2123,
            DEV_INTERNAL_ERROR = -2124,
            DMR_LIBRARY_NOT_FOUND = -2125,
            DMR_FUNCTION_NOT_IMPLEMENTED = -2126,
            /// <summary>
            /// -2127 has no member, so a native return of that value prints as the bare number when
            /// this enum is formatted.
            /// </summary>
            DMR_EXECUTION_PROHIBITED = -2128,
            DMR_FILE_NOT_FOUND = -2129,
            DMR_INVALID_LICENCE = -2130,
            DEV_SENSOR_TYPE_ERROR = -2131,
            DMR_CAMERA_DESCRIPTION_INVALID = -2132,
            DMR_NEWER_LIBRARY_REQUIRED = -2133,
            DMR_TIMEOUT = -2134,
            DMR_WAIT_ABANDONED = -2135,
            DMR_EXECUTION_FAILED = -2136
        }
        /// <summary>
        /// Selects how DMR_GetDevice matches its search string. The first three values are small
        /// codes, while dmdsmUseDevID is the single bit 0x8000, above all of them, so it can be
        /// OR-ed onto one: dmdsmSerial | dmdsmUseDevID is 1 + 32768 = 32769, and masking that with
        /// 0x7FFF gives back 1.
        /// </summary>
        public enum TDMR_DeviceSearchMode : int
        {
            dmdsmSerial = 1,
            dmdsmFamily = 2,
            dmdsmProduct = 3,
            dmdsmUseDevID = 32768
        }
        /// <summary>
        /// Kinds of list passed as listType to DMR_FindList and DMR_DeleteList. dmltUndefined is -1
        /// and the defined kinds run without gaps from 0 to 12, so code that indexes an array by
        /// this value must handle -1 separately.
        /// </summary>
        public enum TDMR_ListType : int
        {
            dmltUndefined = -1,
            dmltSetting = 0,
            dmltRequest = 1,
            dmltRequestCtrl = 2,
            dmltInfo = 3,
            dmltStatistics = 4,
            dmltSystemSettings = 5,
            dmltIOSubSystem = 6,
            dmltRTCtr = 7,
            dmltCameraDescriptions = 8,
            dmltDeviceSpecificData = 9,
            dmltEventSubSystemSettings = 10,
            dmltEventSubSystemResults = 11,
            dmltImageMemoryManager = 12
        }
        /// <summary>
        /// Bit flags for both the mask and the result of DMR_EventWaitFor. Each event owns one bit
        /// (1, 2, 4), detAll is their union 1 | 2 | 4 = 7, and detNone is zero, so test a result
        /// with (result &amp; detFrameStart) != 0, which still works when several bits are set.
        /// </summary>
        public enum TDeviceEventType : int
        {
            detNone = 0,
            detPnPArrival = 1,
            detPnPRemoval = 2,
            detFrameStart = 4,
            detAll = 7
        }
        /// <summary>
        /// Pixel layouts reported through the pixelFormat parameter of
        /// DMR_GetImageRequestBufferData. These are codes, not bit flags, and they are not ordered
        /// by depth: ibpfMono10 is 6, after the packed and planar colour formats, so do not compare
        /// them with &lt; or &gt;.
        /// </summary>
        public enum TImageBufferPixelFormat : int
        {
            ibpfRaw = 0,
            ibpfMono8 = 1,
            ibpfMono16 = 2,
            ibpfRGBx888Packed = 3,
            ibpfYUV422Packed = 4,
            ibpfRGBx888Planar = 5,
            ibpfMono10 = 6,
            ibpfMono12 = 7,
            ibpfMono14 = 8,
            ibpfRGB888Packed = 9,
            ibpfYUV444Planar = 10,
            ibpfMono32 = 11,
            ibpfYUV422Planar = 12
        }
        /// <summary>
        /// Mode argument of OBJ_CheckHandle; the outcome of the check arrives as that call's
        /// TDMR_ERROR result, not through an output parameter.
        /// </summary>
        public enum TOBJ_HandleCheckMode : int
        {
            hcmOwnerList = 0,
            hcmFull = 1
        }
        /// <summary>
        /// Result codes of the property layer, in the band -2000 to -2038 just below the TDMR_ERROR
        /// band. No extern here is declared to return this type, so a value from this band reaches
        /// managed code typed as TDMR_ERROR. Casting with (TPROPHANDLING_ERROR)(int)result recovers
        /// the name; for example, -2004 becomes PROPHANDLING_NO_WRITE_RIGHTS.
        /// </summary>
        public enum TPROPHANDLING_ERROR : int
        {
            PROPHANDLING_NO_ERROR = 0,
            PROPHANDLING_NOT_A_LIST = -2000,
            PROPHANDLING_NOT_A_PROPERTY = -2001,
            PROPHANDLING_NOT_A_METHOD = -2002,
            PROPHANDLING_NO_READ_RIGHTS = -2003,
            PROPHANDLING_NO_WRITE_RIGHTS = -2004,
            PROPHANDLING_NO_MODIFY_SIZE_RIGHTS = -2005,
            PROPHANDLING_INCOMPATIBLE_COMPONENTS = -2006,
            PROPHANDLING_NO_USER_ALLOCATED_MEMORY = -2007,
            PROPHANDLING_UNSUPPORTED_PARAMETER = -2008,
            PROPHANDLING_SIZE_MISMATCH = -2009,
            PROPHANDLING_IMPLEMENTATION_MISSING = -2010,
            PROPHANDLING_ACCESSTOKEN_CREATION_FAILED = -2011,
            PROPHANDLING_INVALID_PROP_VALUE = -2012,
            PROPHANDLING_PROP_TRANSLATION_TABLE_CORRUPTED = -2013,
            PROPHANDLING_PROP_VAL_ID_OUT_OF_BOUNDS = -2014,
            PROPHANDLING_PROP_TRANSLATION_TABLE_NOT_DEFINED = -2015,
            PROPHANDLING_INVALID_PROP_VALUE_TYPE = -2016,
            PROPHANDLING_PROP_VAL_TOO_LARGE = -2017,
            PROPHANDLING_PROP_VAL_TOO_SMALL = -2018,
            PROPHANDLING_COMPONENT_NOT_FOUND = -2019,
            PROPHANDLING_LIST_ID_INVALID = -2020,
            PROPHANDLING_COMPONENT_ID_INVALID = -2021,
            PROPHANDLING_LIST_ENTRY_OCCUPIED = -2022,
            PROPHANDLING_COMPONENT_HAS_OWNER_ALREADY = -2023,
            PROPHANDLING_COMPONENT_ALREADY_REGISTERED = -2024,
            PROPHANDLING_LIST_CANT_ACCESS_DATA = -2025,
            PROPHANDLING_METHOD_PTR_INVALID = -2026,
            PROPHANDLING_METHOD_INVALID_PARAM_LIST = -2027,
            PROPHANDLING_SWIG_ERROR = -2028,
            PROPHANDLING_INVALID_INPUT_PARAMETER = -2029,
            PROPHANDLING_COMPONENT_NO_CALLBACK_REGISTERED = -2030,
            PROPHANDLING_INPUT_BUFFER_TOO_SMALL = -2031,
            PROPHANDLING_WRONG_PARAM_COUNT = -2032,
            PROPHANDLING_UNSUPPORTED_OPERATION = -2033,
            PROPHANDLING_CANT_SERIALIZE_DATA = -2034,
            PROPHANDLING_INVALID_FILE_CONTENT = -2035,
            PROPHANDLING_CANT_ALLOCATE_LIST = -2036,
            PROPHANDLING_CANT_REGISTER_COMPONENT = -2037,
            PROPHANDLING_PROP_VALIDATION_FAILED = -2038
        }
        /// <summary>
        /// plValue is zero and the other three are -1, -2 and -3. No signature in this class takes
        /// this enum, so it has to be cast to int before it can go into any int parameter.
        /// </summary>
        public enum TPropertyLimits : int
        {
            plValue = 0,
            plMaxValue = -1,
            plMinValue = -2,
            plStepWidth = -3
        }
        /// <summary>
        /// Scope argument of the setting load and save calls; only two values exist, 0 and 1.
        /// </summary>
        public enum TScope : int
        {
            sGlobal = 0,
            sUser = 1
        }
        /// <summary>
        /// Flags for DMR_LoadSetting and DMR_SaveSetting. sfDefault is zero and every other member
        /// is a distinct power of two from 1 to 4096, so flags are combined with |: sfRaw |
        /// sfVolatile is 2 + 4 = 6, and each set of flags gives its own unique sum.
        /// </summary>
        public enum TStorageFlag : int
        {
            sfDefault = 0,
            sfNative = 1,
            sfRaw = 2,
            sfVolatile = 4,
            sfProcessPropTranslationDict = 8,
            sfCreateMissingEntries = 16,
            sfProcessReadOnlyComponents = 32,
            sfIgnorePropData = 64,
            sfProcessDocString = 128,
            sfProcessPropConstantsDict = 256,
            sfProcessInheritance = 512,
            sfIgnoreBasicData = 1024,
            sfIgnoreInvisible = 2048,
            sfFile = 4096
        }
        /// <summary>
        /// Attribute bits received by OBJ_GetFlags. Every member except cfUndefined and cfRWAccess
        /// is a single power of two from 1 to 2048. Test a bit with (flags &amp; cfWriteAccess) !=
        /// 0 rather than ==, because other bits are usually set alongside it.
        /// </summary>
        public enum TComponentFlag : int
        {
            cfUndefined = 0,
            cfReadAccess = 1,
            cfWriteAccess = 2,
            /// <summary>
            /// cfRWAccess is not its own bit but cfReadAccess | cfWriteAccess, 1 + 2 = 3. (flags
            /// &amp; cfRWAccess) == cfRWAccess requires both bits, while != 0 accepts either one.
            /// </summary>
            cfRWAccess = 3,
            cfFixedSize = 4,
            cfUserAllocatedMemory = 8,
            cfInvisible = 16,
            cfAllowValueCombinations = 32,
            cfShouldBeDisplayedAsList = 64,
            cfDisallowSerialize = 128,
            cfAlwaysForceClone = 256,
            cfNotAvailable = 512,
            cfNotImplemented = 1024,
            cfContainsBinaryData = 2048
        }
        /// <summary>
        /// Component kinds received by OBJ_GetType. The high bits separate properties (0x10000),
        /// lists (0x20000) and methods (0x40000), and each property kind is ctProp plus 1 to 5 in
        /// the low bits. So (type &amp; ctProp) != 0 holds for every property kind: ctPropFloat is
        /// 65538, and 65538 &amp; 65536 = 65536, while ctList &amp; ctProp is 0.
        /// </summary>
        public enum TComponentType : int
        {
            ctProp = 65536,
            ctPropInt = 65537,
            ctPropFloat = 65538,
            ctPropString = 65539,
            ctPropPtr = 65540,
            ctPropInt64 = 65541,
            ctList = 131072,
            ctMeth = 262144
        }

        /// <summary>
        /// Every import in this class shares these settings. The runtime looks up exactly the named
        /// export, with no A/W suffix probing, marshals strings and chars as ANSI, and saves the
        /// thread's last Win32 error so Marshal.GetLastWin32Error can read it afterwards. The
        /// library is bound on the first call, so if it cannot be found, DllNotFoundException is
        /// thrown then and not at startup. DMR_Init fills hdmr in place.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_Init", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_Init(ref int hdmr);

        /// <summary>
        /// Fills hDev according to searchMode, the search string and devNr. CharSet.Ansi makes the
        /// char wildcard travel as a single ANSI byte. The VBByRefStr string is sent as a writable
        /// ANSI copy and copied back into pSearchString after the call, so the caller's variable
        /// can come back altered.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_GetDevice", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_GetDevice(ref int hDev, TDMR_DeviceSearchMode searchMode, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pSearchString, int devNr, char wildcard);

        /// <summary>
        /// Takes one handle by value and writes a second one into hDrv. By parameter name, the
        /// later calls taking hDrv expect this second value and those taking hDev the first, so the
        /// two ints must be kept apart.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_OpenDevice", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_OpenDevice(int hDev, ref int hDrv);

        /// <summary>
        /// Takes both handles back, driver handle first and device handle second; swapping them
        /// compiles without complaint because both are plain int.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_CloseDevice", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_CloseDevice(int hDrv, int hDev);

        /// <summary>
        /// Takes no arguments, so the handle DMR_Init wrote into hdmr is never passed back here.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_Close", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_Close();

        /// <summary>
        /// With ref int the native side receives the address of the caller's variable, so pDevCnt
        /// is updated in place.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_GetDeviceCount", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_GetDeviceCount(ref int pDevCnt);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_GetDriverHandle", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_GetDriverHandle(int hDev, ref int pHDrv);

        /// <summary>
        /// Both names travel as ANSI VBByRefStr strings, and an id comes back through pNewID.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_CreateSetting", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_CreateSetting(int hDrv, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pParentName, ref int pNewID);

        /// <summary>
        /// Same inputs as DMR_CreateSetting plus a second output, pRequestCtrl; by name, that is
        /// the requestCtrl argument taken by DMR_ImageRequestSingle and DMR_ImageRequestReset.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_CreateRequestControl", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_CreateRequestControl(int hDrv, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pParentName, ref int pNewID, ref int pRequestCtrl);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_DeleteList", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_DeleteList(int hDrv, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pName, TDMR_ListType listType);

        /// <summary>
        /// Looks up a list by name and listType and writes its handle into phDevList. By parameter
        /// name, that handle is the hList input of OBJ_GetHandle and OBJ_GetElementCount.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_FindList", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_FindList(int hDrv, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pName, TDMR_ListType listType, int flags, ref int phDevList);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_ImageRequestReset", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_ImageRequestReset(int hDrv, int requestCtrl, int mode);

        /// <summary>
        /// Starts a request on requestCtrl and writes the request number used into pRequestUsed. By
        /// parameter name, the image calls form a cycle: DMR_ImageRequestWaitFor yields a
        /// requestNr, the buffer queries read that number, and DMR_ImageRequestUnlock takes it
        /// back.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_ImageRequestSingle", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_ImageRequestSingle(int hDev, int requestCtrl, ref int pRequestUsed);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_ImageRequestUnlock", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_ImageRequestUnlock(int hDev, int requestNr);

        /// <summary>
        /// Waits at most timeout_ms milliseconds on queueNr and writes a request number into
        /// requestNr. A timeout or failure shows only in the returned TDMR_ERROR, so check that
        /// result before using requestNr.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_ImageRequestWaitFor", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_ImageRequestWaitFor(int hDev, int timeout_ms, int queueNr, ref int requestNr);

        /// <summary>
        /// Returns the buffer layout through seven ref parameters in one call. pData is declared as
        /// a 32-bit int rather than IntPtr, so only four bytes are received for it.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_GetImageRequestBufferData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_GetImageRequestBufferData(int hDev, int requestNr, ref int bytesPerPixel, ref int channelCount, ref int height, ref int width, ref int size, ref TImageBufferPixelFormat pixelFormat, ref int pData);

        /// <summary>
        /// Channel offset and pitches come back through ref ints. channelDesc is written as ANSI
        /// text into the marshaled copy of the string and copied back, so pass a string at least
        /// channelDescSize characters long, for example new string(' ', 256) together with 256.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_GetImageRequestBufferChannelData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_GetImageRequestBufferChannelData(int hDev, int requestNr, int channelNr, ref int channelOffset, ref int linePitch, ref int pixelPitch, [MarshalAs(UnmanagedType.VBByRefStr)] ref string channelDesc, int channelDescSize);

        /// <summary>
        /// Copies a width × height region starting at xOff, yOff into buffer. Pass ref array[0] of
        /// a byte array: byte is blittable, so the marshaler pins the array for the call and the
        /// native side gets the address of that element. bufSize says how many bytes may be used
        /// from there, and nothing on the managed side checks it against the array length, so the
        /// two must agree.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_GetImageRequestBufferImageData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_GetImageRequestBufferImageData(int hDev, int requestNr, int xOff, int yOff, int width, int height, ref byte buffer, int bufSize);

        /// <summary>
        /// Counterpart of the previous call that reads from buffer instead of filling it; the same
        /// pinning rule and bufSize agreement apply.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_SetImageRequestBufferImageData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_SetImageRequestBufferImageData(int hDev, int requestNr, int xOff, int yOff, int width, int height, ref byte buffer, int bufSize);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_LoadRTCtrProgram", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_LoadRTCtrProgram(int hDrv, int hRTCtrList);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_SaveRTCtrProgram", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_SaveRTCtrProgram(int hDrv, int hRTCtrList);

        /// <summary>
        /// The setting name travels as an ANSI VBByRefStr. storageflags may be any | combination of
        /// TStorageFlag, and scope is sGlobal or sUser.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_LoadSetting", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_LoadSetting(int hDrv, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pName, TStorageFlag storageflags, TScope scope);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_SaveSetting", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_SaveSetting(int hDrv, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pName, TStorageFlag storageflags, TScope scope);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_LoadSettingFromDefault", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_LoadSettingFromDefault(int hDrv, TScope scope);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_SaveSettingToDefault", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_SaveSettingToDefault(int hDrv, TScope scope);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_SaveSystemToDefault", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_SaveSystemToDefault(int hDrv, TScope scope);

        /// <summary>
        /// The camera-description calls take a list handle as a plain int;
        /// DMR_CopyCameraDescription also takes the new name as an ANSI VBByRefStr.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_ExportCameraDescription", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_ExportCameraDescription(int hDrv, int hCameraDescList);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_ImportCameraDescription", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_ImportCameraDescription(int hDrv, int hCameraDescList);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_CopyCameraDescription", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_CopyCameraDescription(int hDrv, int hCameraDescList, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pNewName);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_SetDeviceID", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_SetDeviceID(int hDev, int newID);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_UpdateFirmware", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_UpdateFirmware(int hDev);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_UpdateDigitalInputs", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_UpdateDigitalInputs(int hDrv);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_UpgradeDeviceFeatures", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_UpgradeDeviceFeatures(int hDev, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pLicenceFilename, int reserved, int reserved2);

        /// <summary>
        /// Writes an entry handle into pEntry; by name, that int is the entry argument of
        /// DMR_DeleteUserDataEntry.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_CreateUserDataEntry", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_CreateUserDataEntry(int hDev, ref int pEntry);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_DeleteUserDataEntry", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_DeleteUserDataEntry(int hDev, int entry);

        [DllImport("mvDeviceManager", EntryPoint = "DMR_WriteUserDataToHardware", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_WriteUserDataToHardware(int hDev);

        /// <summary>
        /// Waits up to timeout_ms for an event in mask, which can be a bit combination such as
        /// detPnPArrival | detPnPRemoval = 3, and writes the event kind into pResultType. Since the
        /// enum is int-based, it marshals as a 32-bit integer in both directions.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "DMR_EventWaitFor", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR DMR_EventWaitFor(int hDrv, int timeout_ms, TDeviceEventType mask, int reserved, int reserved2, ref TDeviceEventType pResultType);

        /// <summary>
        /// No output parameter exists, so the result of checking hObj is the returned TDMR_ERROR
        /// itself; mode picks hcmOwnerList or hcmFull.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_CheckHandle", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_CheckHandle(int hObj, TOBJ_HandleCheckMode mode);

        /// <summary>
        /// Both counter calls write a single int in place; comparing two readings taken at
        /// different times shows whether the value changed between them.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetChangedCounter", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetChangedCounter(int hObj, ref int pChangedCounter);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetChangedCounterAttr", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetChangedCounterAttr(int hObj, ref int pChangedCounter);

        /// <summary>
        /// This call and the other text getters share one pattern. bufSize tells the native side
        /// how many ANSI characters it may write, and the VBByRefStr marshaler passes a copy of
        /// pBuf and copies it back afterwards. So pBuf should already be at least bufSize
        /// characters long, for example new string('\0', 256) with bufSize 256, and the text is
        /// read up to its first null character.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetContentDesc", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetContentDesc(int hList, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pBuf, int bufSize);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetDocString", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetDocString(int hObj, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pBuf, int bufSize);

        /// <summary>
        /// The bits land directly in the int-based TComponentFlag through the ref parameter.
        /// OBJ_GetFlagsS is the text form, with the separator passed in as its own ANSI string.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetFlags", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetFlags(int hObj, ref TComponentFlag pFlags);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetFlagsS", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetFlagsS(int hObj, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pSeparator, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pBuf, int bufSize);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetName", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetName(int hObj, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pBuf, int bufSize);

        /// <summary>
        /// The value parameter types line up with TComponentType: OBJ_GetI and OBJ_SetI use int,
        /// OBJ_GetF and OBJ_SetF use double, and OBJ_GetS and OBJ_SetS use string, matching
        /// ctPropInt, ctPropFloat and ctPropString.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetType", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetType(int hObj, ref TComponentType pType);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetTypeS", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetTypeS(int hObj, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pBuf, int bufSize);

        /// <summary>
        /// OBJ_IsDefault reports through an int pResult rather than a bool, so test it against
        /// zero; OBJ_RestoreDefault takes only the handle.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_IsDefault", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_IsDefault(int hObj, ref int pResult);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_RestoreDefault", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_RestoreDefault(int hObj);

        /// <summary>
        /// Resolves a path-and-name string relative to hList into a component handle written to
        /// phObj; OBJ_GetHandleEx adds a search mode and a depth limit.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetHandle", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetHandle(int hList, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pPathAndObjName, ref int phObj);

        /// <summary>
        /// The sibling, child and parent calls each map one handle to another through a ref int, so
        /// walking the tree is a loop of these calls. Failure is visible only in the returned
        /// TDMR_ERROR, so check it on each step before using the written handle.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetFirstSibling", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetFirstSibling(int hObj, ref int pFirstSibling);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetNextSibling", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetNextSibling(int hObj, ref int pNextSibling);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetFirstChild", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetFirstChild(int hObj, ref int pFirstChild);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetParent", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetParent(int hObj, ref int pParent);

        /// <summary>
        /// Value counts are read and written as plain ints; the index arguments of the typed
        /// getters and setters below select one value of a property.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetMaxValCount", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetMaxValCount(int hProp, ref int pValCount);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetValCount", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetValCount(int hProp, ref int pValCount);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_SetValCount", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_SetValCount(int hProp, int valCount);

        /// <summary>
        /// Binary values use the same ref byte convention as the image calls, ref array[0] with
        /// bufSize bytes. OBJ_GetBinaryBufferSize fills pBufSize for the same index, which lets the
        /// caller size the array before calling OBJ_GetBinary.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetBinary", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetBinary(int hProp, ref byte pBuf, int bufSize, int index);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_SetBinary", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_SetBinary(int hProp, ref byte pBuf, int bufSize, int index);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetBinaryBufferSize", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetBinaryBufferSize(int hProp, ref int pBufSize, int index);

        /// <summary>
        /// double is blittable, so pVal is passed as the address of the caller's variable and
        /// updated in place; index picks one value of the property.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetF", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetF(int hProp, ref double pVal, int index);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_SetF", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_SetF(int hProp, double val, int index);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetFDictEntry", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetFDictEntry(int hProp, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pTranslationString, int translationStringBufSize, ref double pValue, int index);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetI", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetI(int hProp, ref int pVal, int index);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_SetI", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_SetI(int hProp, int val, int index);

        /// <summary>
        /// Besides the int value, this also writes an ANSI translation string into a buffer holding
        /// translationStringBufSize characters, under the same pre-sizing rule as the other text
        /// getters.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetIDictEntry", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetIDictEntry(int hProp, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pTranslationString, int translationStringBufSize, ref int pValue, int index);

        /// <summary>
        /// Reads the value at index as text into pVal, with the same pre-sized string rule tied to
        /// bufSize.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetS", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetS(int hProp, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pVal, int bufSize, int index);

        /// <summary>
        /// There is no size argument here: the native side receives the marshaled ANSI copy of
        /// pVal, so the string's own length decides what is passed.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_SetS", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_SetS(int hProp, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pVal, int index);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetSFormatted", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetSFormatted(int hProp, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pBuf, int bufSize, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pFormat, int index);

        /// <summary>
        /// Writes the values from startIndex to endIndex as one ANSI string, using pFormat and
        /// pDelimiters, into pBuf. pBuf needs the same pre-sizing to bufSize as the other text
        /// getters.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetSArrayFormatted", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetSArrayFormatted(int hProp, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pBuf, int bufSize, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pFormat, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pDelimiters, int startIndex, int endIndex, int mode);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_RemoveVal", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_RemoveVal(int hProp, int index);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_IsConstantDefined", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_IsConstantDefined(int hProp, int constant, ref int pResult);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetDictSize", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetDictSize(int hProp, ref int dictSize);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetFormatString", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetFormatString(int hProp, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pBuf, int bufSize);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetElementCount", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetElementCount(int hList, ref int pElementCount);

        /// <summary>
        /// Parameters travel as one ANSI string alongside pDelimiters. pResult receives an int that
        /// is separate from the TDMR_ERROR the call returns, so both need checking.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_Execute", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_Execute(int hMeth, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pCallParams, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pDelimiters, ref int pResult);

        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetSParamList", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetSParamList(int hMeth, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pBuf, int bufSize);

        /// <summary>
        /// searchmode and maxSearchDepth are plain ints with no enum in this class, and the handle
        /// found is written into phObj.
        /// </summary>
        [DllImport("mvDeviceManager", EntryPoint = "OBJ_GetHandleEx", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern TDMR_ERROR OBJ_GetHandleEx(int hList, [MarshalAs(UnmanagedType.VBByRefStr)] ref string pObjName, ref int phObj, int searchmode, int maxSearchDepth);
    }
}
