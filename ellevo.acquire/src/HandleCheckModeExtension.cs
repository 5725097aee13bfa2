using System.Runtime.InteropServices;

namespace ellevo.acquire
{
    /// <summary>
    /// These are extension methods so that a HandleCheckMode value can validate a handle directly.
    /// </summary>
    static class HandleCheckModeExtension
    {
        /// <summary>
        /// access to 'C'-method 'OBJ_CheckHandle', checks if handle of object <paramref name="hObj"/> is included
        /// in list of the kind specified by <paramref name="mode"/>.
        /// </summary>
        /// <param name="hObj">handle of object</param>
        /// <param name="mode">determines what is checked</param>
        [DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_CheckHandle")]
        private static extern PropHandlingError OBJ_CheckHandle(int hObj, HandleCheckMode mode);

        internal static bool silentCheck(this HandleCheckMode handleCheckMode, int hObj)
        {
            // This never throws. Any code other than PROPHANDLING_NO_ERROR yields false, including
            // non-negative warnings.
            return OBJ_CheckHandle(hObj, handleCheckMode) == PropHandlingError.PROPHANDLING_NO_ERROR;
        }

        internal static bool check(this HandleCheckMode handleCheckMode, int hObj)
        {
            PropHandlingError res;
            // Only negative codes are treated as failure. A non-negative non-zero code still
            // returns true, unlike silentCheck.
            if ((res = OBJ_CheckHandle(hObj, handleCheckMode)) < 0)
            {
                throw new AcquirePropHandlingException(res, hObj, "OBJ_CheckHandle");
            }
            // This returns only true. Failure is always reported by the exception.
            return true;
        }

    }
}
