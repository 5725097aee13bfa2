using System;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
    /// <summary>
    /// Represents a method.
    /// </summary>
    public class Method : Component
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Method"/> class.
        /// </summary>
        /// <param name="hMeth">The hardwarehandle for accessing this particular object.</param>
        public Method(int hMeth)
            : base(hMeth, ComponentType.meth)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Method"/> class.
        /// </summary>
        /// <param name="componentList">Container holding the component looked for.</param>
        /// <param name="name">Name of the component looked for.</param>
        public Method(ComponentList componentList, string name)
            : this(componentList.hObj, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Method"/> class.
        /// </summary>
        /// <param name="hRoot">The hardwarehandle of the container holding the component looked for.</param>
        /// <param name="name">Name of the component looked for.</param>
        public Method(int hRoot, string name)
            : this(ComponentSearchMode.searchMethods.findComponent(hRoot, name))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Method"/> class.
        /// </summary>
        /// <param name="device">The device containing the list holding device looked up.</param>
        /// <param name="deviceListType">Type containing the container looked up.</param>
        /// <param name="name">Name of the component looked for.</param>
        public Method(Device device, DeviceListType deviceListType, string name)
            : this(deviceListType.findList(device), name)
        {
        }

        /// <summary>
        /// Returns a string defining all the parameters that this method expects.
        /// </summary>
        public string paramlist
        {
            get
            {
                // The parameter string is fetched from the driver on every access and is not
                // cached.
                return StringQuery.methParamString.getStr(hObj);
            }
        }

        /// <summary>
        /// Both imports bind the same native entry point. This one passes null pointers for a call
        /// that takes no parameters.
        /// </summary>
        [DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_Execute", CharSet = CharSet.Ansi)]
        unsafe private static extern PropHandlingError OBJ_ExecuteVoid(int hMeth, char* callParams, char* delimiter, int* pResult);
        [DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_Execute", CharSet = CharSet.Ansi)]
        unsafe private static extern PropHandlingError OBJ_Execute(int hMeth, [In] [MarshalAs(UnmanagedType.LPStr)] string callParams, [In] [MarshalAs(UnmanagedType.LPStr)] string delimiter, int* pResult);
        /// <summary>
        /// Calls the method without any parameters.
        /// </summary>
        /// <returns></returns>
        unsafe public int call()
        {
            int res;
            // Any negative error code is turned into an exception; zero and positive codes count
            // as success, and res holds the method's return value.
            PropHandlingError err = OBJ_ExecuteVoid(hObj, null, null, &res);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_ExecuteVoid");
            }
            return res;
        }

        /// <summary>
        /// Calls the method with parameters.
        /// </summary>
        /// <param name="callParams"></param>
        /// <returns></returns>
        public int call(string callParams)
        {
            // The default delimiter is a single space, so space-separated parameters are split
            // into separate arguments.
            return call(callParams, " ");
        }

        /// <summary>
        /// Calls the method with parameters.
        /// </summary>
        /// <param name="callParams"></param>
        /// <param name="delimeter"></param>
        /// <returns></returns>
        unsafe public int call(string callParams, string delimeter)
        {
            int res;
            // Both strings are marshalled as ANSI, so characters outside the ANSI code page may
            // not survive the call.
            PropHandlingError err = OBJ_Execute(hObj, callParams, delimeter, &res);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_Execute(" + callParams + ")");
            }
            return res;
        }
    }
}
