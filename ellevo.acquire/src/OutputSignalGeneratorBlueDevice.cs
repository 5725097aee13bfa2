using System.Collections.Generic;

namespace ellevo.acquire
{
    /// <summary>
    /// Promise class for an output signal generator.
    /// </summary>
    public sealed class OutputSignalGeneratorBlueDevice : ComponentList
    {
        /// <summary>
        /// Per-output view onto the output's mode and inverter properties, held in a map keyed by
        /// the output's object name.
        /// </summary>
        private sealed class OutputProperties : ComponentList
        {
            internal readonly EnumPropertyI<DeviceDigitalOutputMode> mode;
            internal readonly PropertyBool inverter;

            internal bool isExposeActive
            {
                get
                {
                    // Reading an invalid property would fail, so validity is checked first and an
                    // invalid mode counts as not exposure-active.
                    return mode.isValid && (DeviceDigitalOutputMode)mode == DeviceDigitalOutputMode.exposureActive;
                }
            }

            internal bool isInverted
            {
                get
                {
                    return inverter.isValid && inverter;
                }
            }

            internal OutputProperties(int hList)
                : base(hList)
            {
                mode = new EnumPropertyI<DeviceDigitalOutputMode>(hList, "Mode");
                inverter = new PropertyBool(hList, "Inverter");
            }
        }

        /// <summary>
        /// Keyed by the driver object name; lookups use DigitalOutput.description, so the two
        /// strings must match.
        /// </summary>
        readonly Dictionary<string, OutputProperties> mOutputs = new Dictionary<string, OutputProperties>();

        /// <summary>
        /// Returns false, without throwing, when the output is unknown or the device has no mode
        /// property.
        /// </summary>
        private bool setMode(DigitalOutput output, DeviceDigitalOutputMode ddom)
        {
            OutputProperties outProp = getOutputProperties(output);
            if (outProp == null || !outProp.mode.isValid)
            {
                return false;
            }
            outProp.mode.write(ddom);
            return true;
        }

        /// <summary>
        /// BlueFox constructor.
        /// </summary>
        /// <param name="device"></param>
        public OutputSignalGeneratorBlueDevice(Device device)
            : base(device, DeviceListType.IOSubSystem, "DigitalOutputs")
        {
            // Registers every child handle of the "DigitalOutputs" list. Duplicate names would
            // make Dictionary.Add throw.
            if (isOK)
            {
                foreach (int handle in this)
                {
                    addOutputProperty(handle);
                }
            }
        }

        private OutputProperties getOutputProperties(DigitalOutput output)
        {
            OutputProperties ret;
            if (mOutputs.TryGetValue(output.description, out ret))
            {
                return ret;
            }
            // A missing key is traced rather than thrown; callers get null and decide for
            // themselves.
            System.Diagnostics.Trace.TraceError("Error{0}: no key '{1}' in output property map", componentName, output.description);
            return null;
        }

        /// <summary>
        /// Undefines the output signal.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <returns></returns>
        public bool undefineSignal(DigitalOutput output)
        {
            return setMode(output, DeviceDigitalOutputMode.manual);
        }

        /// <summary>
        /// Defines an 'exposure active' output signal.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <returns></returns>
        public bool makeExposeActive(DigitalOutput output)
        {
            return setMode(output, DeviceDigitalOutputMode.exposureActive);
        }

        //******************** INTERFACE COMPLIANCE ********************
        /// <summary>
        /// Sets the output mode for a digital output signal.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="mode">The mode for the output.</param>
        /// <param name="inverted">Defines if the output line should be set inverted.</param>
        /// <returns></returns>
        public bool setOutputMode(DigitalOutput output, DeviceDigitalOutputMode mode, bool inverted)
        {
            OutputProperties outProp = getOutputProperties(output);
            if (outProp == null || !outProp.mode.isValid)
            {
                return false;
            }
            // The mode is written before the inverter check, so a false return for an unsupported
            // inversion still leaves the new mode applied.
            outProp.mode.write(mode);
            if (outProp.inverter.isValid)
            {
                outProp.inverter.write(inverted);
            }
            else if (inverted)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the current output mode of a digital output signal.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <returns></returns>
        public DeviceDigitalOutputMode getOutputMode(DigitalOutput output)
        {
            OutputProperties outProp = getOutputProperties(output);
            if (outProp == null)
            {
                // Unlike the boolean queries, reading the mode of an unknown output throws.
                throw new AcquireException("Error" + componentName + ": no key '" + output.description + "' in output property map", Component.getRootHandle(hObj));
            }
            outProp.mode.throwIfInvalid();
            return outProp.mode.read();
        }

        /// <summary>
        /// Indicates if the device is capable of generating an 'exposure active' signal.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <returns></returns>
        public bool canCreateExposeActiveSignal(DigitalOutput output)
        {
            OutputProperties outProp = getOutputProperties(output);
            if (outProp != null && outProp.mode.isValid)
            {
                // Scans the mode's translation dictionary for an exposure-active entry; this
                // reports capability regardless of the current mode.
                int valueCount = outProp.mode.dictSize;
                for (int i = 0; i < valueCount; i++)
                {
                    if (outProp.mode.getTranslationDictValue(i) == DeviceDigitalOutputMode.exposureActive)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Indicates if the device is capable of inverting the output signal.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <returns></returns>
        public bool canInvertSignal(DigitalOutput output)
        {
            OutputProperties outProp = getOutputProperties(output);
            return outProp == null ? false : outProp.inverter.isValid;
        }

        /// <summary>
        /// Indicates whether the given output is in the given mode.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="mode">Defines the mode which should be checked for.</param>
        /// <returns></returns>
        public bool isOutputModeActive(DigitalOutput output, DeviceDigitalOutputMode mode)
        {
            OutputProperties outProp = getOutputProperties(output);
            return outProp == null ? false : outProp.mode.isValid && (DeviceDigitalOutputMode)outProp.mode == mode;
        }

        /// <summary>
        /// Indicates is the signal is inverted.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <returns></returns>
        public bool isSignalInverted(DigitalOutput output)
        {
            OutputProperties outProp = getOutputProperties(output);
            // This also requires a valid mode, so an output with an inverter but no mode reports
            // not inverted.
            return outProp == null ? false : outProp.mode.isValid && outProp.isInverted;
        }

        private void addOutputProperty(int handle)
        {
            // Dictionary.Add throws on a duplicate name, which aborts construction.
            mOutputs.Add(StringQuery.objName.getStr(handle), new OutputProperties(handle));
        }
    }
}
