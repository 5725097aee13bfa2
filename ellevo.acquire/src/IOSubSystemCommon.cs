/*
 * Builds the generic IO subsystem from the sub-lists of the device's IOSubSystem list: pulse start
 * configurations, digital inputs, digital outputs and real-time controllers. Each group is
 * registered only when the base list is OK and its sub-list exists. The register methods map pins
 * to bits by registration order, so bit i stands for the i-th input or output. Reading the input
 * register refreshes all pins in the driver before the values are read.
 */
namespace ellevo.acquire
{
	//-----------------------------------------------------------------------------
	public class IOSubSystemCommon : IOSubSystem
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// This is kept so readInputRegister can enumerate the inputs again; it stays null when
		/// there is no DigitalInputs list.
		/// </summary>
		ComponentList inputs;

		internal protected IOSubSystemCommon(Device device) : base(device)
		{
			if (isOK)
			{
				int hList;

				if (this.hasList("PulseStartConfigurations", out hList))
				{
					foreach (int hConfiguration in new ComponentList(hList))
					{
						registerPulseStartConfiguration(hConfiguration);
					}
				}

				if (this.hasList("DigitalInputs", out hList))
				{
					this.inputs = new ComponentList(hList);
					foreach (int hInput in this.inputs)
					{
						this.registerDigitalInput(new PropertyBool(hInput));
					}
				}

				if (this.hasList("DigitalOutputs", out hList))
				{
					foreach (int hOutput in new ComponentList(hList))
					{
						// Only child lists count as outputs. Each one is wrapped through its
						// "State" property and described by the list's own name.
						if (ComponentType.list.check(hOutput))
						{
							this.registerDigitalOutput(new PropertyBool(hOutput, "State"), 0, StringQuery.objName.getStr(hOutput));
						}
					}
				}

				if (this.hasList("HardwareRealTimeController", out hList))
				{
					// Only the child count is passed; registerAllRTCtrPrograms then looks up each
					// controller by index and skips any index it cannot find.
					this.registerAllRTCtrPrograms(new ComponentList(hList).size);
				}
			} // isOK
		} // IOSubSystemCommon(Device)

		public sealed override uint readInputRegister()
		{
			uint result = 0;
			if (this.inputs != null)
			{
				// The refresh has to come first, otherwise the reads below could return stale pin
				// states.
				DigitalInput.updateAllPins(this.hDrv);
				int i = 0;
				foreach (int hInput in this.inputs)
				{
					PropertyBool prop = new PropertyBool(hInput);
					// Input i sets bit i. For example, with three inputs reading high, low, high,
					// the result is 0b101 = 5.
					result |= (uint)((prop.read() ? 1 : 0) << i);
					++i;
				}
			}
			return result;
		}

		public sealed override uint readOutputRegister()
		{
			uint result = 0;
			int i = 0;
			int size = this.vOutputs.Count;
			while (i < size)
			{
				// Bits follow the order in which the outputs were registered.
				result |= (uint)((this.vOutputs[i].@get ? 1 : 0) << i);
				++i;
			}
			return result;
		}

		/// <group name="category.IOSubSystem.Register">Reading/writing registers</group>
		/// <param name="value"></param>
		public sealed override void writeOutputRegister(uint value)
		{
			// A full mask means every registered output is written from value.
			writeOutputRegister(value, 0xffffffff);
		}

		/// <group name="category.IOSubSystem.Register">Reading/writing registers</group>
		/// <param name="value"></param>
		/// <param name="mask"></param>
		public sealed override void writeOutputRegister(uint value, uint mask)
		{
			int size = this.vOutputs.Count;
			for (int i = 0; i < size; ++i)
			{
				// A mask bit selects which outputs change, and the matching value bit chooses set
				// or reset. For example, value 0b01 with mask 0b11 sets output 0 and resets output
				// 1, while mask 0b10 only resets output 1.
				if ((mask & (1 << i)) != 0)
				{
					if ((value & (1 << i)) == 0)
					{
						this.vOutputs[i].reset();
					}
					else
					{
						this.vOutputs[i].set();
					}
				}
			}
		}
	} // class IOSubSystemCommon
}
