using System.Collections.Generic;

namespace ellevo.acquire
{
	//-----------------------------------------------------------------------------
	public abstract class IOSubSystem : ComponentList
	//-----------------------------------------------------------------------------
	{
		protected readonly int hDrv;

		///<summary>
		/// Read input port value
		///</summary>
		/// <group name="category.IOSubSystem.Register">Reading/writing registers</group>
		/// <returns></returns>
		public abstract uint readInputRegister();///<param group="category.IOSubSystem.Register"></param>
		///<summary>
		/// Read output port value
		///</summary>
		/// <returns></returns>
		public abstract uint readOutputRegister();

		///<summary>
		/// Write the output port value.
		///</summary>
		/// <param name="value"></param>
		/// <param name="mask"></param>
		public abstract void writeOutputRegister(uint value, uint mask);

		///<summary>
		/// Retrieve the number of digital inputs.
		///</summary>
		public int inputCount
		{
			get { return this.vInputs.Count; }
		}

		///<summary>
		/// Retrieve the number of digital outputs.
		///</summary>
		public int outputCount
		{
			get { return this.vOutputs.Count; }
		}

		// if several hardware real time controllers are present, each one is enumerated
		// as a list which afterwards can be obtained using a similar call to RTCtrProgram as to the digital inputs.
		public int RTCtrProgramCount
		{
			get { return this.RTCtrPrograms.Count; }
		}

		///<summary>
		/// Retrieve the number of configurations that allow for triggering a pulse internally (if supported by hardware).
		///</summary>
		/// <group name="category.IOSubSystem.InternalTrigger">Internal trigger mode of BlueFOX</group>
		public int pulseStartConfigurationCount	///<param group="category.IOSubSystem.InternalTrigger"></param>
		{
			get { return this.pulseStartConfigurations.Count; }
		}

		protected readonly List<DigitalInput> vInputs = new List<DigitalInput>();
		protected readonly List<DigitalOutput> vOutputs = new List<DigitalOutput>();
		protected readonly List<SyncOutput> vHDOutputs = new List<SyncOutput>();
		protected readonly List<SyncOutput> vVDOutputs = new List<SyncOutput>();
		protected readonly List<RTCtrProgram> RTCtrPrograms = new List<RTCtrProgram>();
		protected readonly List<PulseStartConfiguration> pulseStartConfigurations = new List<PulseStartConfiguration>();

		protected IOSubSystem(Device device) : base(device, DeviceListType.IOSubSystem)
		{
			// The driver handle is cached because the digital input and RT controller wrappers
			// need it.
			hDrv = device.hDrv;
		}

		protected void registerDigitalInput(PropertyBool reg)
		{
			// Inputs registered this way all get number 0 and use the property name as their
			// description.
			vInputs.Add(new DigitalInput(hDrv, reg, 0, reg.name));
		}

		protected void registerDigitalInput(PropertyBool reg, int nr, string desc)
		{
			vInputs.Add(new DigitalInput(hDrv, reg, nr, desc));
		}

		protected void registerDigitalOutput(PropertyBool reg, int nr, string desc)
		{
			vOutputs.Add(new DigitalOutput(reg, nr, desc));
		}

		protected void registerHDOutput(int hList)
		{
			vHDOutputs.Add(new SyncOutput(hList));
		}

		protected void registerVDOutput(int hList)
		{
			vVDOutputs.Add(new SyncOutput(hList));
		}

		protected void registerRTCtrProgram(int hList)
		{
			RTCtrPrograms.Add(new RTCtrProgram(hDrv, hList));
		}

		protected void registerPulseStartConfiguration(int hList)
		{
			// The index passed is the position this configuration will take in the list.
			pulseStartConfigurations.Add(new PulseStartConfiguration(hList, pulseStartConfigurations.Count));
		}

		/// <group name="category.IOSubSystem.RTCtrProgram">Information about the real-time controller(s)</group>
		protected void registerAllRTCtrPrograms(int cnt)
		{
			int hList;
			// Probes the indices 0 to cnt-1. A missing index leaves a gap in the numbering but not
			// in the RTCtrPrograms list, so a list position does not have to equal the controller
			// index.
			for (uint i = 0; i < cnt; i++)
			{
				if (DeviceListType.RTCtr.hasList(hDrv, i, out hList))
				{
					registerRTCtrProgram(hList);
				}
			}
		}

		/// <summary>
		/// Return the n-th available configuration that allow for triggering a pulse internally (if supported by hardware).
		/// </summary>
		/// <param name="nr">The number of the configuration to return.</param>
		/// <returns></returns>
		/// <group name="category.IOSubSystem.InternalTrigger">Internal trigger mode of BlueFOX</group>
		public PulseStartConfiguration pulseStartConfiguration(int nr)
		{
			return pulseStartConfigurations[nr];
		}

		/// <summary>
		/// Return the n-th hardware real time controller.
		/// </summary>
		/// <param name="nr"></param>
		/// <returns></returns>
		/// <group name="category.IOSubSystem.RTCtrProgram">Information about the real-time controller(s)</group>
		public RTCtrProgram RTCtrProgram(int nr)
		{
			return RTCtrPrograms[nr];
		}

		/// <summary>
		/// Return the n-th digital input.
		/// </summary>
		/// <param name="nr">The number of the digital input to return.</param>
		/// <returns>The n-th digital input.</returns>
		public DigitalInput input(int nr)
		{
			return vInputs[nr];
		}

		/// <summary>
		/// Return the n-th digital output.
		/// </summary>
		/// <param name="nr">The number of the digital output to return.</param>
		/// <returns>The n-th digital output.</returns>
		public DigitalOutput output(int nr)
		{
			return vOutputs[nr];
		}

		/// <group name="category.IOSubSystem.Register">Reading/writing registers</group>
		/// <param name="value"></param>
		public virtual void writeOutputRegister(uint value)
		{
			// Writes every output; equivalent to passing a mask with all 32 bits set.
			writeOutputRegister(value, 0xFFFFffff);
		}
	} // class IOSubSystem
}
