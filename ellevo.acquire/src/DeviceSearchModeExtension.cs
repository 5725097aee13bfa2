/*
 * Wraps the native DMR_GetDevice lookup as an extension on DeviceSearchMode. Any negative error
 * code is turned into -1 instead of an exception, and callers treat -1 as "not found".
 */
namespace ellevo.acquire
{
    internal static class DeviceSearchModeExtension
    {
        [System.Runtime.InteropServices.DllImport("mvDeviceManager.dll")]
        private static unsafe extern DevMgrError DMR_GetDevice(int* handle, DeviceSearchMode searchMode, string searchString, int devNr, char wildchar);

        internal static unsafe int tryGetDevice(this DeviceSearchMode dsm, string searchString, int devNr, char wildcard)
        {
            int ret;
            DevMgrError result = DMR_GetDevice(&ret, dsm, searchString, devNr, wildcard);
            if (result < 0) return -1;
            return ret;
        }
    }
}
