/*
 * Result codes returned by the device manager's native calls, stored as int. Zero means success
 * and each named error is negative, lying between -2100 and -2199, so callers can treat any value
 * below zero as a failure.
 */
using System;

namespace ellevo.acquire
{
    public enum DevMgrError : int
    {
        DMR_NO_ERROR = 0,
        DMR_FIRST_ERROR_CODE			= -2100,///< all driver manager errors are less than -2100
        /// <summary>
        /// Shares the value -2100 with DMR_FIRST_ERROR_CODE, so turning -2100 back into a name may
        /// yield either member.
        /// </summary>
        DMR_DEV_NOT_FOUND				= DMR_FIRST_ERROR_CODE,
        DMR_INIT_FAILED					= -2101,
        DMR_DRV_ALREADY_IN_USE			= -2102,
        DMR_DEV_CANNOT_OPEN				= -2103,
        DMR_NOT_INITIALIZED				= -2104,
        DMR_DRV_CANNOT_OPEN				= -2105,
        DMR_DEV_REQUEST_QUEUE_EMPTY		= -2106,
        DMR_DEV_REQUEST_CREATION_FAILED	= -2107,
        DMR_INVALID_PARAMETER			= -2108,
        DMR_EXPORTED_SYMBOL_NOT_FOUND	= -2109,
        DEV_UNKNOWN_ERROR				= -2110,
        DEV_HANDLE_INVALID				= -2111,
        DEV_INPUT_PARAM_INVALID			= -2112,
        DEV_WRONG_INPUT_PARAM_COUNT		= -2113,
        DEV_CREATE_SETTING_FAILED		= -2114,
        DEV_REQUEST_CANT_BE_UNLOCKED	= -2115,
        /// <summary>
        /// This alias keeps the value -2115, but the true flag on Obsolete makes any use of the old
        /// name a compile error rather than a warning.
        /// </summary>
        [Obsolete("Use DevMgrError.DEV_REQUEST_CANT_BE_UNLOCKED instead", true)]
        DEV_REQUEST_CANT_UNLOCKED       = DEV_REQUEST_CANT_BE_UNLOCKED,
        DEV_INVALID_REQUEST_NUMBER		= -2116,
        DEV_LOCKED_REQUEST_IN_QUEUE		= -2117,
        DEV_NO_FREE_REQUEST_AVAILABLE	= -2118,
        DEV_WAIT_FOR_REQUEST_FAILED		= -2119,
        DEV_UNSUPPORTED_PARAMETER		= -2120,
        DEV_INVALID_RTC_NUMBER			= -2121,
        DMR_INTERNAL_ERROR				= -2122,
        DMR_INPUT_BUFFER_TOO_SMALL		= -2123,
        DEV_INTERNAL_ERROR				= -2124,
        DMR_LIBRARY_NOT_FOUND			= -2125,
        DMR_FUNCTION_NOT_IMPLEMENTED	= -2126,
        DMR_FEATURE_NOT_AVAILABLE		= -2127,
        DMR_EXECUTION_PROHIBITED		= -2128,
        DMR_FILE_NOT_FOUND				= -2129,
        DMR_INVALID_LICENCE				= -2130,
        DEV_SENSOR_TYPE_ERROR			= -2131,
        DMR_CAMERA_DESCRIPTION_INVALID	= -2132,
        DMR_NEWER_LIBRARY_REQUIRED  	= -2133,
        DMR_TIMEOUT					    = -2134,
        DMR_WAIT_ABANDONED			    = -2135,
        DMR_EXECUTION_FAILED		    = -2136,
        DEV_REQUEST_ALREADY_IN_USE  	= -2137,
        DEV_REQUEST_BUFFER_INVALID      = -2138,
        DEV_REQUEST_BUFFER_MISALIGNED   = -2139,
        DEV_ACCESS_DENIED               = -2140,
        DMR_PRELOAD_CHECK_FAILED        = -2141,
        DMR_CAMERA_DESCRIPTION_INVALID_PARAMETER = -2142,
        DMR_FILE_ACCESS_ERROR           = -2143,
        DMR_INVALID_QUEUE_SELECTION     = -2144,
        /// <summary>
        /// Marks the lower end of the range; values from -2145 down to -2198 have no name, so
        /// casting one of them gives an unnamed DevMgrError.
        /// </summary>
        DMR_LAST_VALID_ERROR_CODE		= -2199
    }
}
