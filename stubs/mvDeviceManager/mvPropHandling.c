/* Stand-in for the camera maker's native property-handling library: only the locks that
 * ellevo.acquire's ComponentAccessLock and CLibMutexLock call (mvLockCompAccess/mvUnlockCompAccess,
 * mvGlobalLock/mvGlobalUnlock). Locks are counters under a mutex, so any thread (also a
 * finalizer) may release them. */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <time.h>

#define API __attribute__((visibility("default")))

static pthread_mutex_t mtx = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t cnd = PTHREAD_COND_INITIALIZER;
static int readers, writer, global;

/* mode 0 read (shared), 1 write (exclusive) */
API void mvLockCompAccess(int mode)
{
	pthread_mutex_lock(&mtx);
	while (writer || (mode == 1 && readers)) pthread_cond_wait(&cnd, &mtx);
	if (mode == 1) writer = 1; else readers++;
	pthread_mutex_unlock(&mtx);
}
API void mvUnlockCompAccess(void)
{
	pthread_mutex_lock(&mtx);
	if (writer) writer = 0; else if (readers) readers--;
	pthread_cond_broadcast(&cnd);
	pthread_mutex_unlock(&mtx);
}
/* WaitResult: 1 signaled, 2 timeout */
API int mvGlobalLock(uint64_t timeout_ms)
{
	struct timespec t;
	int r = 1;
	clock_gettime(CLOCK_REALTIME, &t);
	t.tv_sec += timeout_ms / 1000; t.tv_nsec += (long)(timeout_ms % 1000) * 1000000L;
	if (t.tv_nsec >= 1000000000L) { t.tv_sec++; t.tv_nsec -= 1000000000L; }
	pthread_mutex_lock(&mtx);
	while (global && r == 1)
		if (pthread_cond_timedwait(&cnd, &mtx, &t) == ETIMEDOUT && global) r = 2;
	if (r == 1) global = 1;
	pthread_mutex_unlock(&mtx);
	return r;
}
API int mvGlobalUnlock(void)
{
	pthread_mutex_lock(&mtx);
	int was = global;
	global = 0;
	pthread_cond_broadcast(&cnd);
	pthread_mutex_unlock(&mtx);
	return was;
}
