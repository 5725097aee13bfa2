using System;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
    public partial struct ImageBuffer
    {
        /// <summary>
        /// Copies the description of the request's image; data and channels still point to the
        /// driver's memory, which stays valid until the request is unlocked.
        /// </summary>
        internal ImageBuffer(int hDrv, int requestNr)
        {
            IntPtr pBuffer = IntPtr.Zero;
            DevMgrError result = DMR_GetImageRequestBuffer(hDrv, requestNr, ref pBuffer);
            if (result < 0)
            {
                throw new AcquireDevMgrException(result, "DMR_GetImageRequestBuffer", Component.getParentHandle(hDrv));
            }
            this = (ImageBuffer)Marshal.PtrToStructure(pBuffer, typeof(ImageBuffer));
        }
    }
}
