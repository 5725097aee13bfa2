/*
 * Holds a native global lock for one object's lifetime: the constructor waits up to a timeout
 * (5000 ms by default) and throws unless the wait ends signaled or abandoned, and Dispose or the
 * finalizer releases it once.
 */
using System;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
    public class CLibMutexLock : IDisposable
    {
        private bool disposed = false;

        [DllImport("mvPropHandling.dll")]
        private static extern WaitResult mvGlobalLock(UInt64 timeOut_ms);

        [DllImport("mvPropHandling.dll")]
        private static extern bool mvGlobalUnlock();

        public CLibMutexLock()
            : this(5000)
        {
        }

        public CLibMutexLock(UInt64 timeOut_ms)
        {
            WaitResult result = mvGlobalLock(timeOut_ms);
            // An abandoned wait still counts as acquired, so it must be unlocked like a signaled
            // one.
            if (result != WaitResult.signaled && result != WaitResult.abandoned)
            {
                // Not acquired: neither Dispose nor the finalizer may unlock it.
                disposed = true;
                throw new AcquireException("mvGlobalLock returned " + result);
            }
        }

        public void Dispose()
        {
            if (!disposed)
            {
                // Set from the unlock result, so a false return leaves the object undisposed and a
                // later Dispose or the finalizer tries again.
                disposed = mvGlobalUnlock();
            }
        }

        ~CLibMutexLock()
        {
            Dispose();
        }
    }
}
