using System;
using System.Collections.Generic;

namespace ellevo.acquire
{
    /// <summary>
    /// Simple I/O subsystem - BlueFOX.
    /// </summary>
    public class IOSubSystemBlueFOX : IOSubSystem
    {
        readonly PropertyBool inputRegister;
        readonly PropertyBool outputRegister;
        /// <summary>
        /// Set or read the threshold voltage level.
        /// </summary>
        public readonly EnumPropertyI<BlueFOXDigitalInputThreshold> digitalInputThreshold;

        /// <summary>
        /// Initializes a new instance of the <see cref="IOSubSystemBlueFOX"/> class.
        /// </summary>
        /// <param name="device">The device containing device looked up.</param>
        internal IOSubSystemBlueFOX(Device device)
            : base(device)
        {
            // Every property and pin is created only when the base constructor found the I/O list;
            // otherwise all fields stay null and later register calls will fail.
            if (isOK)
            {
                inputRegister = new PropertyBool(hObj, "DigitalInputs");
                outputRegister = new PropertyBool(hObj, "DigitalOutputs");
                digitalInputThreshold = new EnumPropertyI<BlueFOXDigitalInputThreshold>(hObj, "DigitalInputThreshold");

                // One pin is registered per value of the register property, so the pin index i
                // matches bit i of the packed register value.
                if (inputRegister.isOK)
                {
                    var nCount = inputRegister.valCount;
                    for (int i = 0; i < nCount; i++)
                    {
                        registerDigitalInput(inputRegister, i, "DigitialInput" + i);
                    }
                }
                if (outputRegister.isOK)
                {
                    var nCount = outputRegister.valCount;
                    for (int i = 0; i < nCount; i++)
                    {
                        registerDigitalOutput(outputRegister, i, "DigitalOutput" + i);
                    }
                }
                // Each real-time controller program in the list gets registered, counted by the
                // list's size.
                int hList;
                if (hasList("HardwareRealTimeController", out hList))
                {
                    registerAllRTCtrPrograms(new ComponentList(hList).size);
                }
            }
        }

        /// <summary>
        /// Reads the current value of the inputregister.
        /// </summary>
        /// <returns></returns>
        public sealed override UInt32 readInputRegister()
        {
            // Pins are refreshed before the register is read, so the packed value reflects current
            // input levels.
            DigitalInput.updateAllPins(hDrv);
            return readRegister(inputRegister);
        }

        /// <summary>
        /// Reads the current value of the output register.
        /// </summary>
        /// <returns></returns>
        public sealed override UInt32 readOutputRegister()
        {
            return readRegister(outputRegister);
        }

        /// <summary>
        /// Writes a value to the output register.
        /// </summary>
        /// <param name="value"></param>
        public sealed override void writeOutputRegister(UInt32 value)
        {
            writeOutputRegister(value, UInt32.MaxValue);
        }

        /// <summary>
        /// Writes a value to the output register considering a write mask.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="mask">A bit-wise mask which determines which bits are updated.</param>
        public sealed override void writeOutputRegister(UInt32 value, UInt32 mask)
        {
            // Read-modify-write: bits outside the mask keep their current value. For reg 0b1010,
            // value 0b0101 and mask 0b0011, the result is 0b1001.
            UInt32 reg = readRegister(outputRegister);
            UInt32 val = (reg & ~mask) | (mask & value);
            // Only as many bits as registered outputs are written; higher bits of the value are
            // dropped.
            int valueCount = vOutputs.Count;
            int[] vals = new int[valueCount];

            for (int i = 0; i < valueCount; i++)
            {
                vals[i] = (int)((val >> i) & 1);
            }
            outputRegister.write(vals);
        }

        /// <summary>
        /// Packs the boolean list into a UInt32 with element i as bit i. For {true, false, true}
        /// the result is 5. Only the first 32 elements can land in distinct bits.
        /// </summary>
        private UInt32 readRegister(PropertyBool reg)
        {
            List<bool> vals = new List<bool>();
            reg.read(vals);
            int valCount = vals.Count;
            UInt32 val = 0;
            for (int i = 0; i < valCount; i++)
            {
                val |= (UInt32)((vals[i] ? 1 : 0) << i);
            }
            return val;
        }
    }
}
