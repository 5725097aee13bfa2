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
                // This thread's count of this lock's mode after the release; stays -1 where the
                // thread holds none of that mode, as on the finalizer thread.
                int left = -1;
                if (this.lockMode == LockMode.read)
                {
                    if (ComponentAccessLock.readLockCount > 0)
                    {
                        left = --ComponentAccessLock.readLockCount;
                    }
                }
                else
                {
                    if (ComponentAccessLock.writeLockCount > 0)
                    {
                        left = --ComponentAccessLock.writeLockCount;
                    }
                }

                // Releases the native lock when this thread's last lock of this mode goes, as its
                // first lock of that mode took it, so nested instances keep it held.
                if (left == 0)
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
