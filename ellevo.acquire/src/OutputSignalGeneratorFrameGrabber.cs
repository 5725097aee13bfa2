using System;
using System.Collections.Generic;

namespace ellevo.acquire
{
    /// <summary>
    /// Promise class for an output signal generator.
    /// </summary>
    public class OutputSignalGeneratorFrameGrabber : ComponentList
    {
        private sealed class OutputProperties : ComponentList
        {
            internal readonly EnumPropertyI<DeviceDigitalOutputMode> mode;
            internal readonly PropertyI polarity;
            internal readonly PropertyI delay_us;
            internal readonly PropertyI width_us;
            internal readonly PropertyI width_pclk;
            internal readonly PropertyI startLevel;
            internal readonly PropertyI polaritySwitchAfter_us;
            internal readonly EnumPropertyI<DigitalSignal> digitalSignal;
            internal readonly PropertyI pulseStartConfiguration;

            internal OutputProperties(int hList)
                : base(hList)
            {
                mode = new EnumPropertyI<DeviceDigitalOutputMode>(hList, "Mode");
                polarity = new PropertyI(hList, "Polarity");
                delay_us = new PropertyI(hList, "Delay_us");
                width_us = new PropertyI(hList, "Width_us");
                width_pclk = new PropertyI(hList, "Width_pclk");
                startLevel = new PropertyI(hList, "StartLevel");
                polaritySwitchAfter_us = new PropertyI(hList, "PolaritySwitchAfter_us");
                digitalSignal = new EnumPropertyI<DigitalSignal>(hList, "DigitalSignal");
                pulseStartConfiguration = new PropertyI(hList, "PulseStartConfiguration");
            }
        }

        readonly Dictionary<string, OutputProperties> mOutputs = new Dictionary<string, OutputProperties>();

        private OutputProperties getOutputProperties(DigitalOutput output)
        {
            OutputProperties ret;
            if (mOutputs.TryGetValue(output.description, out ret))
            {
                return ret;
            }
            System.Diagnostics.Trace.TraceError("Error{0}: no key '{1}' in output property map", componentName, output.description);
            return null;
        }

        /// <summary>
        /// Switches the output to pass-through, or inverted pass-through, before the delegate
        /// writes the signal selection. Outputs without a DigitalSignal property are rejected.
        /// </summary>
        private bool defineDigitalSignal(DigitalOutput output, Action<EnumPropertyI<DigitalSignal>> dlg, bool boInverted)
        {
            OutputProperties outProp = getOutputProperties(output);
            if (outProp != null && outProp.digitalSignal.isValid)
            {
                outProp.mode.write(boInverted ? DeviceDigitalOutputMode.digitalSignalPassThroughInv : DeviceDigitalOutputMode.digitalSignalPassThrough);
                dlg(outProp.digitalSignal);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputSignalGeneratorFrameGrabber"/> class.
        /// </summary>
        /// <param name="device">The device containing device looked up.</param>
        public OutputSignalGeneratorFrameGrabber(Device device)
            : base(device, DeviceListType.IOSubSystem, "DigitalOutputs")
        {
            if (isOK)
            {
                // These are looked up on the "DigitalOutputs" list itself, not per output. All of
                // them stay null if the list was not found.
                pulseStartEventLineScan = new EnumPropertyI<DeviceSignalOutputStartEvent>(hObj, "PulseStartEvent(LineScan)");
                softwareSignalPeriod_pclk = new PropertyI(hObj, "SoftwareSignalPeriod_pclk");
                output = new PropertyI(hObj, "Output");
                width_pclk = new PropertyI(hObj, "Width_pclk");
                polarity = new PropertyI(hObj, "Polarity");
                divider = new PropertyI(hObj, "Divider");
                controlMode = new EnumPropertyI<DigitalOutputControlMode>(hObj, "ControlMode");
                pulseStartEvent = new EnumPropertyI<DeviceSignalOutputStartEvent>(hObj, "PulseStartEvent");
                imageTrigger = new EnumPropertyI<DeviceImageTrigger>(hObj, "ImageTrigger");

                // Same key scheme as the BlueDevice generator: object name mapped to per-output
                // properties, with Add throwing on duplicate names.
                foreach (int handle in this)
                {
                    addOutputProperty(handle);
                }
            }
        }

        //**************************************************
        /// <summary>
        /// The behaviour of the expose signals in line scan mode.
        /// </summary>
        private readonly EnumPropertyI<DeviceSignalOutputStartEvent> pulseStartEventLineScan;

        private readonly PropertyI softwareSignalPeriod_pclk;

        private readonly PropertyI output;

        private readonly PropertyI width_pclk;

        /// <summary>
        /// Polarity (0=positive, 1=negative)
        /// </summary>
        private readonly PropertyI polarity;

        /// <summary>
        /// Divider
        /// </summary>
        private readonly PropertyI divider;

        /// <summary>
        /// Defines if the output signal is driven by the framegrabber being the clockmaster or if the clock comes from an external source (Slave).
        /// </summary>
        public readonly EnumPropertyI<DigitalOutputControlMode> controlMode;

        /// <summary>
        /// Defines the event that starts the pulse generator.
        /// </summary>
        public readonly EnumPropertyI<DeviceSignalOutputStartEvent> pulseStartEvent;

        /// <summary>
        /// Defines the type of image triggering.
        /// </summary>
        public readonly EnumPropertyI<DeviceImageTrigger> imageTrigger;

        //******************** INTERFACE COMPLIANCE ********************
        /// <summary>
        /// Defines a pulse for a digital output.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="polarity">Generates a negative pulse when set to 1. Generates a positive pulse when set 0.</param>
        /// <param name="delay">The delay in us of the pulse relative to the expose start.</param>
        /// <param name="width">The width of the pulse [us].</param>
        /// <returns></returns>
        public bool definePulse(DigitalOutput output, int polarity, int delay, int width)
        {
            return definePulse(output, polarity, delay, width, null);
        }

        /// <summary>
        /// Defines a pulse for a digital output.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="polarity">Generates a negative pulse when set to 1. Generates a positive pulse when set 0.</param>
        /// <param name="delay">The delay in us of the pulse relative to the expose start.</param>
        /// <param name="width">The width of the pulse [us].</param>
        /// <param name="pulseStartConfiguration">Defines the configuration number for the the defined digital output.</param>
        /// <returns></returns>
        public bool definePulse(DigitalOutput output, int polarity, int delay, int width, PulseStartConfiguration pulseStartConfiguration)
        {
            OutputProperties outProp = getOutputProperties(output);
            if (outProp == null)
            {
                return false;
            }
            // Mode goes first, then polarity, delay and width. None of them is validity-checked,
            // so a missing property surfaces as whatever its write does.
            outProp.mode.write(DeviceDigitalOutputMode.pulse);
            outProp.polarity.write(polarity);
            outProp.delay_us.write(delay);
            outProp.width_us.write(width);
            // A null configuration leaves the output's current PulseStartConfiguration unchanged.
            if (pulseStartConfiguration != null)
            {
                outProp.pulseStartConfiguration.write(pulseStartConfiguration.number);
            }
            return true;
        }

        /// <summary>
        /// Defines a signal sequence for a digital output.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="startLevel">The logical level (H or L) of the digital output when the generator is started.</param>
        /// <param name="sequence">A list containing a sequence of positive/negative pulses to switch levels between (L or H).</param>
        /// <returns></returns>
        public bool definePulseSequence(DigitalOutput output, int startLevel, List<int> sequence)
        {
            return definePulseSequence(output, startLevel, sequence, null);
        }

        /// <summary>
        /// Defines a signal sequence for a digital output.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="startLevel">The logical level (H or L) of the digital output when the generator is started.</param>
        /// <param name="sequence">A list containing a sequence of positive/negative pulses to switch levels between (L or H).</param>
        /// <param name="pulseStartConfiguration">Defines the configuration number for the the defined digital output.</param>
        /// <returns></returns>
        public bool definePulseSequence(DigitalOutput output, int startLevel, List<int> sequence, PulseStartConfiguration pulseStartConfiguration)
        {
            OutputProperties outProp = getOutputProperties(output);
            if (outProp == null)
            {
                return false;
            }
            // User mode takes the level sequence: the output starts at startLevel and toggles
            // after each entry of the sequence, in microseconds.
            outProp.mode.write(DeviceDigitalOutputMode.user);
            outProp.startLevel.write(startLevel);
            outProp.polaritySwitchAfter_us.write(sequence);
            if (pulseStartConfiguration != null)
            {
                outProp.pulseStartConfiguration.write(pulseStartConfiguration.number);
            }
            return true;
        }

        /// <summary>
        /// Returns a list with all valid signals that can be routed directly to output.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="sequence">A list containing all signals that can be assigned to the device's digital outputs in FPP-Mode.</param>
        /// <returns></returns>
        public bool getValidSignalsForPassThroughModes(DigitalOutput output, List<KeyValuePair<string, DigitalSignal>> sequence)
        {
            OutputProperties outProp = getOutputProperties(output);
            // Both a valid property and a translation dictionary are required; without a
            // dictionary there is nothing to enumerate.
            if (outProp != null && outProp.digitalSignal.isValid && outProp.digitalSignal.hasDict)
            {
                outProp.digitalSignal.getTranslationDict(sequence);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the number of valid signals that can be passed through to digital output.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <returns></returns>
        public int getValidPassThroughSignalCount(DigitalOutput output)
        {
            OutputProperties outProp = getOutputProperties(output);
            if (outProp != null && outProp.digitalSignal.isValid && outProp.digitalSignal.hasDict)
            {
                return outProp.digitalSignal.dictSize;
            }
            return 0;
        }

        /// <summary>
        /// Returns the signal value of a signal that can be routed directly to output.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <returns></returns>
        [Obsolete("getValidSignalsForPassThroughModes is often more efficient", false)]
        public DigitalSignal getValidPassThroughSignalValue(DigitalOutput output)
        {
            // The one-argument form always returns entry 0 of the translation dictionary.
            return getValidPassThroughSignalValue(output, 0);
        }

        /// <summary>
        /// Returns the signal value for a specified index of the list of signals that can be routed directly to output.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="index">Defines the index of the signal stored in the amount of possible signals.</param>
        /// <returns></returns>
        [Obsolete("getValidSignalsForPassThroughModes is often more efficient", false)]
        public DigitalSignal getValidPassThroughSignalValue(DigitalOutput output, int index)
        {
            OutputProperties outProp = getOutputProperties(output);
            if (outProp != null && outProp.digitalSignal.isValid && outProp.digitalSignal.hasDict)
            {
                return outProp.digitalSignal.getTranslationDictValue(index);
            }
            // Any of an unknown output, an invalid property or a missing dictionary ends up here.
            // An index out of range is left to the dictionary accessor.
            throw new ArgumentException("Could not find DigitalSignal for DigitalOutput=" + output + ", index=" + index + ")");
        }

        /// <summary>
        /// Returns the signal string of a signal that can be routed directly to output.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <returns></returns>
        [Obsolete("getValidSignalsForPassThroughModes is often more efficient", false)]
        public string getValidPassThroughSignalString(DigitalOutput output)
        {
            return getValidPassThroughSignalString(output, 0);
        }

        /// <summary>
        /// Returns the signal string for a specified index of the list of signals that can be routed directly to output.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="index">Defines the index of the signal stored in the amount of possible signals.</param>
        /// <returns></returns>
        [Obsolete("getValidSignalsForPassThroughModes is often more efficient", false)]
        public string getValidPassThroughSignalString(DigitalOutput output, int index)
        {
            OutputProperties outProp = getOutputProperties(output);
            if (outProp != null && outProp.digitalSignal.isValid && outProp.digitalSignal.hasDict)
            {
                return outProp.digitalSignal.getTranslationDictString(index);
            }
            throw new ArgumentException("Could not find DigitalSignal for DigitalOutput=" + output + ", index=" + index + ")");
        }

        /// <summary>
        /// Defines an output signal that relates to a defined digital output signal of the device.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="digitalSignal">The digital signal element.</param>
        /// <returns></returns>
        public bool definePassThroughSignal(DigitalOutput output, DigitalSignal digitalSignal)
        {
            return definePassThroughSignal(output, digitalSignal, false);
        }

        /// <summary>
        /// Defines an output signal that relates to a defined digital output signal of the device.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="digitalSignal">The digital signal value.</param>
        /// <param name="boInverted">Determines if the output pin should be low-active.</param>
        /// <returns></returns>
        public bool definePassThroughSignal(DigitalOutput output, DigitalSignal digitalSignal, bool boInverted)
        {
            // The delegate runs only after the mode switch, so the signal is written while the
            // output is already in pass-through mode.
            return defineDigitalSignal(output, delegate(EnumPropertyI<DigitalSignal> p)
            {
                p.write(digitalSignal);
            }, boInverted);
        }

        /// <summary>
        /// Defines an output signal that relates to a defined digital output signal of the device.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="digitalSignal">The digital signal element.</param>
        /// <returns></returns>
        public bool definePassThroughSignal(DigitalOutput output, string digitalSignal)
        {
            return definePassThroughSignal(output, digitalSignal, false);
        }

        /// <summary>
        /// Defines an output signal that relates to a defined digital output signal of the device.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <param name="digitalSignal">The digital signal value.</param>
        /// <param name="boInverted">Determines if the output pin should be low-active.</param>
        /// <returns></returns>
        public bool definePassThroughSignal(DigitalOutput output, string digitalSignal, bool boInverted)
        {
            return defineDigitalSignal(output, delegate(EnumPropertyI<DigitalSignal> p)
            {
                p.writeS(digitalSignal);
            }, boInverted);
        }

        /// <summary>
        /// Undefines the output signal.
        /// </summary>
        /// <param name="output">Defines which digital output the property is operating on.</param>
        /// <returns></returns>
        public bool undefineSignal(DigitalOutput output)
        {
            OutputProperties outProp = getOutputProperties(output);
            // This requires a valid mode, the one property it writes, not a valid DigitalSignal.
            if (outProp != null && outProp.mode.isValid)
            {
                outProp.mode.write(DeviceDigitalOutputMode.manual);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method to define line scan parameter.
        /// </summary>
        /// <param name="digitalOutput">Setting this the line scan pulses comes on the output accordingly.</param>
        /// <param name="pulseStartEvent">Defines the event that starts the pulse generator.</param>
        /// <param name="aSoftwareSignalPeriod_pclk">This parameter is only relevant for LineScanPulseStartEvent=periodically.</param>
        /// <param name="aWidth_pclk">This parameter is only relevant for LineScanPulseStartEvent=SyncInRisingEdge or LineScanPulseStartEvent=SyncInFallingEdge or LineScanPulseStartEvent=periodically.</param>
        /// <param name="aPolarity">Defines the signal polarity The setting value "0" is for positive polarity (no sign). The setting "1" is for negative polarity (-1). This parameter is only relevant for LineScanPulseStartEvent=SyncInRisingEdge or LineScanPulseStartEvent=SyncInFallingEdge or LineScanPulseStartEvent=periodically.</param>
        /// <param name="aDivider">Determines after how many input events the requested action shall be triggered. A parameter of 1 means that each input event generates an output. A value of 3 means that only each 3rd input event generates an output. This parameter is only relevant for LineScanPulseStartEvent=SyncInRisingEdge or LineScanPulseStartEvent=SyncInFallingEdge.</param>
        /// <returns></returns>
        public bool defineLineScanPulse(DigitalOutput digitalOutput, DeviceSignalOutputStartEvent pulseStartEvent, int aSoftwareSignalPeriod_pclk, int aWidth_pclk, int aPolarity, int aDivider)
        {
            if (getOutputProperties(digitalOutput) == null)
            {
                return false;
            }

            // These writes go to the shared generator properties, so one line-scan configuration
            // exists at a time. The output is chosen by writing its description as a string.
            pulseStartEventLineScan.write(pulseStartEvent);
            output.writeS(digitalOutput.description);
            // Only parameters that matter for the chosen start event are written; the rest keep
            // their previous device values. The divider applies only to the sync-in edges, the
            // period only to periodic starts.
            switch (pulseStartEvent)
            {
                case DeviceSignalOutputStartEvent.syncInRisingEdge:
                case DeviceSignalOutputStartEvent.syncInFallingEdge:
                    width_pclk.write(aWidth_pclk);
                    polarity.write(aPolarity);
                    divider.write(aDivider);
                    break;
                case DeviceSignalOutputStartEvent.periodically:
                    width_pclk.write(aWidth_pclk);
                    polarity.write(aPolarity);
                    softwareSignalPeriod_pclk.write(aSoftwareSignalPeriod_pclk);
                    break;
                default:
                    break;
            }
            return true;
        }

        private void addOutputProperty(int handle)
        {
            mOutputs.Add(StringQuery.objName.getStr(handle), new OutputProperties(handle));
        }
    }

}
