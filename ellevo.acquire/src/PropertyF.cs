namespace ellevo.acquire
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class EnumPropertyF : Property
    {
        [System.Runtime.InteropServices.DllImport("mvDeviceManager.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private static unsafe extern PropHandlingError OBJ_GetFDictEntries(int hProp, byte** pTranslationArray, int sizePerTranslationBuf, double* pValArray, int arraySizes);
        [System.Runtime.InteropServices.DllImport("mvDeviceManager.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private static extern PropHandlingError OBJ_GetFDictEntry(int hProp, [System.Runtime.InteropServices.Out] StringBuilder translationString, int translationStringBufSize, int _leaveAtZero_, int index);
        [System.Runtime.InteropServices.DllImport("mvDeviceManager.dll")]
        private static unsafe extern PropHandlingError OBJ_GetFDictEntry(int hProp, int _leaveAtZero_1, int _leaveAtZero_2, double* pValue, int index);

        [System.Runtime.InteropServices.DllImport("mvDeviceManager.dll")]
        private static unsafe extern PropHandlingError OBJ_GetF(int hProp, double* pVal, int index);
        [System.Runtime.InteropServices.DllImport("mvDeviceManager.dll")]
        private static extern PropHandlingError OBJ_SetF(int hProp, double val, int index);
        [System.Runtime.InteropServices.DllImport("mvDeviceManager.dll")]
        private static unsafe extern PropHandlingError OBJ_GetFArray(int hProp, double* pVal, int valCount, int index);
        [System.Runtime.InteropServices.DllImport("mvDeviceManager.dll")]
        private static unsafe extern PropHandlingError OBJ_SetFArray(int hProp, double* pVal, int valCount, int index);

        internal EnumPropertyF(int hProp)
            : base(hProp, ComponentType.propFloat) { ;}

        /// <summary>
        /// Implicit conversion to double.
        /// </summary>
        public static implicit operator double(EnumPropertyF prop)
        {
            return prop.read();
        }
        /// <summary>
        /// Implicit conversion to string.
        /// </summary>
        public static implicit operator String(EnumPropertyF prop)
        {
            return prop.ToString();
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="componentList">ComponentList-object</param>
        /// <param name="name">Property name</param>
        public EnumPropertyF(ComponentList componentList, string name)
            : this(componentList.hObj, name) { ;}

        internal EnumPropertyF(int hList, string name)
            : this(ComponentSearchModeExtension.findComponent(ComponentSearchMode.searchProperties, hList, name)) { ;}

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="device">Device object</param>
        /// <param name="deviceListType">FunctionInterface type</param>
        /// <param name="name">Property name</param>
        public EnumPropertyF(Device device, DeviceListType deviceListType, string name)
            : this(DeviceListTypeExtension.findList(deviceListType, device), name) { ;}

        /// <summary>
        /// Appends to sequence without clearing it. Each entry is read through a 128-byte buffer,
        /// so longer names arrive cut short. Two stack buffers hold dictSize entries.
        /// </summary>
        public unsafe void getTranslationDict(List<KeyValuePair<string, double>> sequence)
        {
            PropHandlingError result;
            int valCount = dictSize;
            double* pValArray = stackalloc double[valCount];
            byte** pStrArray = stackalloc byte*[valCount];
            {
                const int stringSize = 128;
                // One block of 128-byte slots, one slot per entry; pinning it keeps the pointers
                // in pStrArray valid during the native call.
                var stringBuffers = new byte[stringSize * valCount];// array will be discarded after elements are copyed
                fixed (byte* ptr = stringBuffers)
                {
                    for (int i = 0; i < valCount; i++)
                    {
                        // Slot i starts at ptr + i*128; for example, entry 2 begins at byte 256.
                        pStrArray[i] = (ptr + i * stringSize);
                    }
                    result = OBJ_GetFDictEntries(hObj, pStrArray, stringSize, pValArray, valCount);
                    if (result < 0)
                        throw new AcquirePropHandlingException(result, hObj, "OBJ_GetFDictEntries");
                    char* buf = stackalloc char[stringSize];
                    for (int i = 0; i < valCount; i++)
                    {
                        // Decodes all 128 bytes, so buf gets trailing NUL characters after the
                        // text, and new string(buf) carries them into the key.
                        Encoding.UTF8.GetChars(pStrArray[i], stringSize, buf, stringSize);
                        sequence.Add(new KeyValuePair<string, double>(new string(buf), pValArray[i]));
                    }
                }
            }
        }

        public string getTranslationDictString()
        {
            return getTranslationDictString(0);
        }

        public string getTranslationDictString(int index)
        {
            const int stringSize = 128;
            var buffer = new StringBuilder(stringSize);
            // The buffer capacity tells the native side the maximum string length; the trailing
            // two arguments select a string entry at index.
            PropHandlingError result = OBJ_GetFDictEntry(hObj, buffer, buffer.Capacity, 0, index);
            if (result < 0) throw new AcquirePropHandlingException(result, hObj, "OBJ_GetFDictEntry");
            return buffer.ToString();
        }

        public double getTranslationDictValue()
        {
            return getTranslationDictValue(0);
        }

        public unsafe double getTranslationDictValue(int index)
        {
            double dblVal;
            // Both middle zeros select the value variant rather than the string variant of
            // OBJ_GetFDictEntry.
            PropHandlingError result = OBJ_GetFDictEntry(hObj, 0, 0, &dblVal, index);
            if (result < 0) throw new AcquirePropHandlingException(result, hObj, "OBJ_GetFDictEntry");
            return dblVal;
        }

        /// <summary>
        /// Read property value & comvert to string (Format: f2).
        /// </summary>
        public override String ToString()
        {
            // "f2" formats with the current culture, so the decimal separator depends on locale.
            return read().ToString("f2");
        }

        /// <summary>
        /// Read and return property value.
        /// </summary>
        public double read()
        {
            return read(0);
        }

        /// <summary>
        /// Read and return property value at position "index".
        /// </summary>
        /// <param name="index"></param>
        public unsafe double read(int index)
        {
            double dblVal;
            PropHandlingError result = OBJ_GetF(hObj, &dblVal, index);
            if (result < 0) throw new AcquirePropHandlingException(result, hObj, "OBJ_GetF");
            return dblVal;
        }

        /// <summary>
        /// True if the property owns a const "Max".
        /// </summary>
        public bool hasMaxVal
        {
            // Negative indices name constants rather than elements: -1 is Max, -2 is Min and -3 is
            // StepWidth.
            get { return isConstDefined(PROP_MAX_VAL); }
        }

        /// <summary>
        /// True if the property owns a const "Min".
        /// </summary>
        public bool hasMinVal
        {
            get { return isConstDefined(PROP_MIN_VAL); }
        }

        /// <summary>
        /// True if the property owns a const "StepWidth".
        /// </summary>
        public bool hasStepWidth
        {
            get { return isConstDefined(PROP_STEP_WIDTH); }
        }

        /// <summary>
        /// Property's maximum value.
        /// </summary>
        public double maxVal
        {
            get { return read(PROP_MAX_VAL); }
        }

        /// <summary>
        /// Property's minimum value.
        /// </summary>
        public double minVal
        {
            get { return read(PROP_MIN_VAL); }
        }

        /// <summary>
        /// Property's stepwidth value.
        /// </summary>
        public double stepWidth
        {
            get { return read(PROP_STEP_WIDTH); }
        }

        /// <summary>
        /// Read double sequence into "sequence".
        /// </summary>
        /// <param name="sequence">Value output sequence</param>
        public void read(List<double> sequence)
        {
            read(sequence, 0, END_OF_LIST);
        }

        /// <summary>
        /// Read double sequence from "start" into "sequence".
        /// </summary>
        /// <param name="sequence">Value output sequence</param>
        /// <param name="start">First position to read</param>
        public void read(List<double> sequence, int start)
        {
            read(sequence, start, END_OF_LIST);
        }

        /// <summary>
        /// Read double sequence from "start" to "end" into "sequence".
        /// </summary>
        /// <param name="sequence"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void read(List<double> sequence, int start, int end)
        {
            // Clears the list before filling it, so any earlier contents are replaced, not
            // appended to.
            sequence.Clear();
            double[] values = read(start, end);
            sequence.AddRange(values);
        }

        /// <summary>
        /// Read double sequence from "start" to "end" into an array.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public unsafe double[] read(int start, int end)
        {
            // An end of -1 stands for the end of the sequence, as readAll uses it.
            int numValues = valuesToRead(start, end);
            double[] values = new double[numValues];
            PropHandlingError result;
            fixed (double* ptr = values)
            {
                result = OBJ_GetFArray(hObj, ptr, numValues, start);
            }
            if (result < 0) throw new AcquirePropHandlingException(result, hObj, "OBJ_GetFArray");
            return values;
        }

        /// <summary>
        /// Read all doubles from the beginning to the end of the sequence and write them into an array.
        /// </summary>
        public double[] readAll()
        {
            return read(0, END_OF_LIST);
        }

        /// <summary>
        /// Convenience function to write a single value.
        /// </summary>
        /// <param name="value">Value to write</param>
        public EnumPropertyF write(double value)
        {
            return write(value, 0);
        }

        /// <summary>
        /// Write a single value at position "index" into the seuence.
        /// </summary>
        /// <param name="value">Value to write</param>
        /// <param name="index">Sequence-Position to write</param>
        public EnumPropertyF write(double value, int index)
        {
            PropHandlingError result = OBJ_SetF(hObj, value, index);
            if (result < 0)
            {
                string msg = "OBJ_SetF with attempted value " + value;
                // Building the message can itself fail; the catch ensures the original write error
                // is still thrown.
                try
                {
                    switch (result)
                    {
                        case PropHandlingError.PROPHANDLING_PROP_VAL_TOO_SMALL:
                            if (hasMinVal) msg += " and minimum value " + minVal;
                            break;
                        case PropHandlingError.PROPHANDLING_PROP_VAL_TOO_LARGE:
                            if (hasMaxVal) msg += " and maximum value " + maxVal;
                            break;
                    }
                }
                catch
                { }
                // The thrown message is built from the value and the bounds above rather than the
                // bare function name.
                throw new AcquirePropHandlingException(result, hObj, msg);
            }

            return this;
        }

        /// <summary>
        /// Write double sequence from "sequence".
        /// </summary>
        /// <param name="sequence">Value sequence</param>
        public EnumPropertyF write(List<double> sequence)
        {
            return write(sequence, 0);
        }

        /// <summary>
        /// Write double sequence from "sequence" starting at "start".
        /// </summary>
        /// <param name="sequence">Value sequence</param>
        /// <param name="start">First sequence position to use</param>
        public EnumPropertyF write(List<double> sequence, int start)
        {
            return write(sequence.ToArray(), start);
        }

        /// <summary>
        /// Write double sequence from array.
        /// </summary>
        /// <param name="values">Value array</param>
        public void write(double[] values)
        {
            // Unlike the other write overloads, this one returns nothing, so calls cannot be
            // chained.
            write(values, 0);
        }

        /// <summary>
        /// Write double sequence from array.
        /// </summary>
        /// <param name="values">Value array</param>
        /// <param name="start">First sequence position to write</param>
        public unsafe EnumPropertyF write(double[] values, int start)
        {
            PropHandlingError result;
            fixed (double* ptr = values)
            {
                // Writes values.Length elements starting at start; values must not be null.
                result = OBJ_SetFArray(hObj, ptr, values.Length, start);
            }
            if (result < 0) throw new AcquirePropHandlingException(result, hObj, "OBJ_SetFArray");
            return this;
        }
    }

    public class PropertyF : EnumPropertyF
    {
        public static double operator +(PropertyF a, PropertyF b)
        {
            // Reads both properties and adds the numbers; the result is a plain double, not a
            // property.
            return a.read() + b.read();
        }

        public string translationDictStringFromValue
        {
            get
            {
                if (hasDict)
                {
                    var dicVector = new List<KeyValuePair<string, double>>();
                    getTranslationDict(dicVector);
                    foreach (var dic in dicVector)
                    {
                        // Exact floating-point equality, and read() is called again on every loop
                        // pass, which can be costly. Returns the first matching key.
                        if (dic.Value == read()) return dic.Key;
                    }
                }
                // Empty when there is no dictionary or no entry exactly equals the current value.
                return string.Empty;
            }
        }

        internal PropertyF(int hProp)
            : base(hProp) { ;}

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="componentList">ComponentList-object</param>
        /// <param name="name">Property name</param>
        public PropertyF(ComponentList componentList, string name)
            : this(componentList.hObj, name) { ;}

        internal PropertyF(int hList, string name)
            : this(ComponentSearchModeExtension.findComponent(ComponentSearchMode.searchProperties, hList, name)) { ;}

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="device">Device object</param>
        /// <param name="deviceListType">FunctionInterface type</param>
        /// <param name="name">Property name</param>
        public PropertyF(Device device, DeviceListType deviceListType, string name)
            : this(DeviceListTypeExtension.findList(deviceListType, device), name) { ;}
    }
}
