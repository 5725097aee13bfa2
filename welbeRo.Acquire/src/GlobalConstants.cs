/*
 * Declares global-namespace enumerations for acquisition mode, device property categories, error
 * codes, status severity, and test state and step; they carry no logic, only named integer values.
 */
using System.Diagnostics;
using System.Windows.Forms;
using NeuroCheck.BaseTypes;
using ellevo.acquire;
using welbeRo.Acquire.NeuroCheck.Properties;

// *****************************************************************
//      Global Constants
// *****************************************************************

public enum DeviceAcquisitionState
{
    Synchronous = 0,
    Asynchronous = 1
}

public enum PSMvDevicePropertyList
{
    // property lists (categories)
    Device = 0,
    /// <summary>
    /// Setting through Statistics count on from Device = 0 as 1 to 5, and SystemSettings becomes 6.
    /// </summary>
    Setting,
    Info,
    ImageRequestControls,
    Requests,
    Statistics,

    // additional lists = PS parent
    SystemSettings
}

public enum TErrorCode
{
    No_Error = 0,
    Error_DeviceInit,
    Error_DeviceInfo,
    Error_InvalidProperty,
    Error_Unknown
}

//---- TStatusText Types
public enum TStatusText
{
    Debug = 0,
    Info = 1,
    Warning = 2,
    Error = 3,
    NotSet = -1
}


//---- Test Color State
public enum TTestState
{
    Idle = 0,
    Successful = 1,
    Failed = 2
}

//---- Test Steps
public enum TTestStep
{
    Mono08 = 0,
    RGBx888Planar = 1
}
