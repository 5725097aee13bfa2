/*
 * Wraps a native real-time controller program list, exposing its mode, file name, state and size
 * properties and mirroring its child step list as RTCtrProgramStep wrappers. The step cache is
 * brought in line with the native list when the object is built, after each size write and before
 * each step lookup, so a caller always indexes the current native count. load and save pass the
 * driver handle and this list's handle to native calls. They trace a negative result and return it
 * rather than throwing.
 */
#define TRACE

using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	public sealed class RTCtrProgram : ComponentList
	{
		public readonly EnumPropertyI<RTCtrlModes> mode;
		public readonly PropertyS fileName;
		public readonly PropertyS programState;
		private readonly int hDrv;
		private readonly PropertyI _programSize;
		private readonly ComponentList programStepList;

		[DllImport("mvDeviceManager.dll", EntryPoint = "DMR_LoadRTCtrProgram")]
		private static extern DevMgrError DMR_LoadRTCtrProgram(int hDrv, int hRTCtrList);

		[DllImport("mvDeviceManager.dll", EntryPoint = "DMR_SaveRTCtrProgram")]
		private static extern DevMgrError DMR_SaveRTCtrProgram(int hDrv, int hRTCtrList);

		public int programSize
		{
			get
			{
				return (int)_programSize;
			}
		}

		/// <summary>
		/// Matches the programSteps cache to the native child count. Equal counts leave the cache
		/// alone, and a smaller native count cuts off the tail. A larger native count skips the
		/// handles already wrapped and wraps the rest: with 3 cached and 5 native, the first 3
		/// handles are skipped and 2 wrappers are appended. Existing wrappers are kept by position.
		/// If the native list is not OK, the cache is left unchanged.
		/// </summary>
		private void updateProgram()
		{
			if (programStepList.isOK)
			{
				int currentCount = programSteps.Count;
				int newCount = programStepList.size;
				if (newCount == currentCount)
				{
					return;
				}
				if (newCount < currentCount)
				{
					programSteps.RemoveRange(newCount, currentCount - newCount);
					programSteps.TrimExcess();
					return;
				}
				int toSkip = currentCount;
				// Enumeration order of the native list decides which handle lands at which index.
				foreach (int hStep in programStepList)
				{
					if (toSkip > 0)
					{
						toSkip--;
						continue;
					}
					programSteps.Add(new RTCtrProgramStep(hStep));
				}
			}
		}

		private readonly List<RTCtrProgramStep> programSteps = new List<RTCtrProgramStep>();

		internal RTCtrProgram(int hDrv, int hList) : base(hList)
		{
			this.hDrv = hDrv;
			_programSize = new PropertyI(hList, "ProgramSize");
			mode = new EnumPropertyI<RTCtrlModes>(hList, "Mode");
			fileName = new PropertyS(hList, "Filename");
			programState = new PropertyS(hList, "ProgramState");
			programStepList = new ComponentList(hList, "RTCtrProgram");
			updateProgram();
		}

		public void setProgramSize(int newSize)
		{
			// The write comes first so that the refresh sees the step count the native side
			// reports after the resize.
			_programSize.write(newSize);
			updateProgram();
		}

		public RTCtrProgramStep programStep(int nr)
		{
			updateProgram();
			// nr is not checked here, so an index outside the refreshed count throws from the List
			// indexer.
			return programSteps[nr];
		}

		public DevMgrError load()
		{
			DevMgrError result = DMR_LoadRTCtrProgram(hDrv, hObj);
			// Negative DevMgrError values mean failure. The code is still returned to the caller
			// after tracing.
			if (result < 0)
			{
				Trace.TraceError("Error{0}: (DMR_LoadRTCtrProgram returned {1})", componentName, result);
			}
			return result;
		}

		public DevMgrError save()
		{
			DevMgrError result = DMR_SaveRTCtrProgram(hDrv, hObj);
			if (result < 0)
			{
				Trace.TraceError("Error{0}: (DMR_SaveRTCtrProgram returned {1})", componentName, result);
			}
			return result;
		}
	}

	public sealed class RTCtrProgramStep : ComponentList
	{
		public readonly PropertyI address;
		public readonly PropertyI frameID;
		public readonly PropertyI clocks_us;
		public readonly EnumPropertyI<DigIOState> digitalInputs;
		public readonly EnumPropertyI<DigIOState> digitalOutputs;
		public readonly EnumPropertyI<DigIOState> sensorHeads;
		public readonly EnumPropertyI<RTProgOpCodes> opCode;
		public readonly PropertyI controllerRegister;
		public readonly PropertyI registerValue;

		internal RTCtrProgramStep(int hObj) : base(hObj)
		{
			address = new PropertyI(hObj, "Address");
			frameID = new PropertyI(hObj, "FrameID");
			clocks_us = new PropertyI(hObj, "Clocks_us");
			digitalInputs = new EnumPropertyI<DigIOState>(hObj, "DigitalInputs");
			digitalOutputs = new EnumPropertyI<DigIOState>(hObj, "DigitalOutputs");
			sensorHeads = new EnumPropertyI<DigIOState>(hObj, "SensorHeads");
			opCode = new EnumPropertyI<RTProgOpCodes>(hObj, "OpCode");
			controllerRegister = new PropertyI(hObj, "ControllerRegister");
			registerValue = new PropertyI(hObj, "RegisterValue");
		}
	}
}
