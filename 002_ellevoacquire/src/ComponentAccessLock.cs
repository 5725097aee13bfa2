using System;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
    public abstract class ComponentAccessLock : IDisposable
    {
        [DllImport("mvPropHandling.dll")]
        private static extern void mvLockCompAccess(LockMode mode);

        [DllImport("mvPropHandling.dll")]
        private static extern void mvUnlockCompAccess();
        /// <summary>
        /// Both counts are per thread, so nesting is tracked per thread, and the native lock is
        /// taken only on a thread's first read or first write lock.
        /// </summary>
        [ThreadStatic]
        private static int readLockCount;
        [ThreadStatic]
        private static int writeLockCount;
        private LockMode lockMode;
        private bool disposed;

        internal ComponentAccessLock(LockMode lockMode)
        {
            this.lockMode = lockMode;
            this.disposed = false;

            if (lockMode == LockMode.read)
            {
                if (ComponentAccessLock.readLockCount == 0)
                {
                    mvLockCompAccess(lockMode);
                }
                ComponentAccessLock.readLockCount++;
            }
            else
            {
                if (ComponentAccessLock.writeLockCount == 0)
                {
                    mvLockCompAccess(lockMode);
                }
                ComponentAccessLock.writeLockCount++;
            }
        }

        public void Dispose()
        {
            if (!disposed)
            {
                if (this.lockMode == LockMode.read)
                {
                    if (ComponentAccessLock.readLockCount > 0)
                    {
                        ComponentAccessLock.readLockCount--;
                    }
                }
                else
                {
                    if (ComponentAccessLock.writeLockCount > 0)
                    {
                        ComponentAccessLock.writeLockCount--;
                    }
                }

                // Releases the native lock only once this thread holds no read and no write locks,
                // so nested instances keep it held.
                if ((ComponentAccessLock.readLockCount == 0) && (ComponentAccessLock.writeLockCount == 0))
                {
                    mvUnlockCompAccess();
                }

                // Set after the count changes so a second Dispose or the finalizer does not
                // decrement again.
                this.disposed = true;
            }
        }

        ~ComponentAccessLock()
        {
            Dispose();
        }
    }
}
