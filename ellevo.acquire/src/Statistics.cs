/*
 * Binds the counters, timers and rates of a device's statistics list, but only when that list is
 * found; otherwise every field stays null. reset calls the native reset method when it is
 * available. Otherwise it traces and returns DMR_FEATURE_NOT_AVAILABLE, so callers get an int
 * status in every case and no exception.
 */
#define TRACE

using System.Diagnostics;

namespace ellevo.acquire
{
	public class Statistics : ComponentList
	{
		private readonly Method resetStatistics;
		public readonly PropertyF captureTime_s;
		public readonly PropertyI errorCount;
		public readonly PropertyI abortedRequestsCount;
		public readonly PropertyI timedOutRequestsCount;
		public readonly PropertyF framesPerSecond;
		public readonly PropertyI frameCount;
		public readonly PropertyF imageProcTime_s;
		public readonly PropertyF queueTime_s;
		public readonly PropertyI lostImagesCount;
		public readonly PropertyI framesIncompleteCount;
		public readonly PropertyF missingDataAverage_pc;
		public readonly PropertyI retransmitCount;

		public Statistics(Device device) : base(device, DeviceListType.statistics)
		{
			if (isOK)
			{
				resetStatistics = new Method(hObj, "ResetStatistics@i");
				captureTime_s = new PropertyF(hObj, "CaptureTime_s");
				errorCount = new PropertyI(hObj, "ErrorCount");
				abortedRequestsCount = new PropertyI(hObj, "AbortedRequestsCount");
				timedOutRequestsCount = new PropertyI(hObj, "TimedOutRequestsCount");
				framesPerSecond = new PropertyF(hObj, "FramesPerSecond");
				frameCount = new PropertyI(hObj, "FrameCount");
				imageProcTime_s = new PropertyF(hObj, "ImageProcTime_s");
				queueTime_s = new PropertyF(hObj, "QueueTime_s");
				lostImagesCount = new PropertyI(hObj, "LostImagesCount");
				framesIncompleteCount = new PropertyI(hObj, "FramesIncompleteCount");
				missingDataAverage_pc = new PropertyF(hObj, "MissingDataAverage_pc");
				retransmitCount = new PropertyI(hObj, "RetransmitCount");
			}
		}

		/// <summary>
		/// When the list was not found resetStatistics is null; then, as for a missing method, this
		/// returns DMR_FEATURE_NOT_AVAILABLE as an int.
		/// </summary>
		public int reset()
		{
			// The isOK test also covers a method object that was created but does not refer to a
			// usable native method.
			if (resetStatistics != null && resetStatistics.isOK)
			{
				// The native method's int result is returned unchanged.
				return resetStatistics.call();
			}
			Trace.TraceError("Error{0}: calling 'reset()' returned {1})", componentName, DevMgrError.DMR_FEATURE_NOT_AVAILABLE);
			return (int)DevMgrError.DMR_FEATURE_NOT_AVAILABLE;
		}
	}
}
