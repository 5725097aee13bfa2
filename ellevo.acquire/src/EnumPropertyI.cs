using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace ellevo.acquire
{
    /// <summary>
    ///     Provides access to the value of a generic, enumerable, 32-bit (signed) integer property.
    /// </summary>
    /// <typeparam name="T">The type of enumerable values</typeparam>
    /// <seealso cref="PropertyI"/>
    /// <seealso cref="PropertyBool"/>
    public class EnumPropertyI<T> : Property
        where T : struct, IConvertible
    {


        internal EnumPropertyI(int hProp)
            : base(hProp, ComponentType.propInt)
        {
        }


        /// <summary>
        /// Initializes a property in the specified component list.
        /// </summary>
        /// <param name="componentList">The target component list.</param>
        /// <param name="name">The name of the property.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        public EnumPropertyI(ComponentList componentList, string name)
            : this(componentList.hObj, name)
        {
        }

        internal EnumPropertyI(int hList, string name)
            : this(ComponentSearchMode.searchProperties.findComponent(hList, name))
        {
        }

        /// <summary>
        /// Initializes a property in the specified component list of the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="deviceListType">The type of component list.</param>
        /// <param name="name">The name of the property.</param>
        /// <exception cref="ArgumentException"/>
        /// <exception cref="AcquirePropHandlingException"/>
        public EnumPropertyI(Device device, DeviceListType deviceListType, string name)
            : this(deviceListType.findList(device), name)
        {
        }

        /// <summary>
        /// Maps a raw 32-bit value to T. For an enum, Enum.ToObject accepts any number, so a value
        /// with no matching member still comes back without an exception.
        /// </summary>
        private static T intToT(int i)
        {
            if (typeof(T).IsEnum)
            {
                // Enum.ToObject works for enums of any underlying type. A direct cast from int to
                // T is not allowed for a generic T.
                return (T)Enum.ToObject(typeof(T), i);
            }
            else
            {
                // Used for the non-enum cases such as Int32 (unchanged) and bool (0 becomes false,
                // any other value becomes true).
                return (T)Convert.ChangeType(i, typeof(T));
            }
        }

        /// <summary>
        /// Implicitly converts a value type to its equivalent value type.
        /// </summary>
        /// <param name="prop">The property to convert.</param>
        /// <returns>The value corresponding to the argument.</returns>
        /// <remarks>This is a shortcut for <see cref="read()"/> to increase readability of code.</remarks>
        /// <exception cref="AcquirePropHandlingException"/>
        public static implicit operator T(EnumPropertyI<T> prop)
        {
            // Reads element 0 from the device every time the conversion happens. Nothing is
            // cached.
            return prop.read(0);
        }

        /// <summary>
        /// Implicitly converts a value type to a string.
        /// </summary>
        /// <param name="prop">The property to convert.</param>
        /// <returns>The value corresponding to the argument.</returns>
        /// <remarks>This is a shortcut for <see cref="ToString()"/> to increase readability of code.</remarks>
        /// <exception cref="AcquirePropHandlingException"/>
        public static implicit operator string(EnumPropertyI<T> prop)
        {
            // Reads element 0 from the device on every conversion, through ToString.
            return prop.ToString();
        }

        /// <summary>
        /// Returns the list of valid values for this property.
        /// </summary>
        /// <exception cref="AcquirePropHandlingException"/>
        public unsafe ReadOnlyCollection<T> listOfValidValues
        {
            get
            {
                // Collects only the values. Entry names are not fetched here; getTranslationDict
                // returns both.
                List<T> values = new List<T>();
                var size = this.dictSize;
                // One int slot per dictionary entry, sized from dictSize at the time of the call.
                var valueArray = stackalloc int[size];
                // A null string table asks the driver for values only. The 128 is the same
                // per-name length used by getTranslationDict.
                var err = OBJ_GetIDictEntries(hObj, null, 128, valueArray, size);
                if (err < 0)
                {
                    throw new AcquirePropHandlingException(err, hObj, "OBJ_GetIDictEntries");
                }


                for (int i = 0; i < size; ++i)
                {
                    values.Add(intToT(valueArray[i]));
                }

                // Read-only wrapper so callers cannot edit the returned snapshot.
                return values.AsReadOnly();
            }
        }



        /// <summary>
        /// Runs after a successful single-element write. Empty here; PropertyI and PropertyI64 use
        /// it to compare the read-back value.
        /// </summary>
        protected virtual void checkWrite(T value)
        {

        }


        /// <summary>
        /// Diagnostic only. It writes to the console when the driver's dictionary has entries that
        /// the managed enum T lacks.
        /// </summary>
        private void testEnum()
        {
            if (typeof(T).IsEnum)
            {
                var enums = Enum.GetNames(typeof(T));
                // Only when the driver reports more entries than T has names is it worth fetching
                // the full dictionary.
                if (this.dictSize > enums.Length)
                {
                    // Entry names in this list are never reported as missing, even if T has no
                    // member for them.
                    ReadOnlyCollection<string> ignore = new List<string>(new[] { "TransmitCorrectionData" })
                        .AsReadOnly();
                    string missing = String.Empty;
                    var translationDict = new List<KeyValuePair<string, T>>();
                    getTranslationDict(translationDict);

                    foreach (var pair in translationDict)
                    {
                        if (!Enum.IsDefined(typeof(T), pair.Value)
                            && !ignore.Contains(pair.Key))
                        {
                            missing += " " + pair.Key;
                        }
                    }

                    // Nothing is printed when every extra entry is either defined in T or ignored.
                    if (missing.Length == 0)
                    {
                        return;
                    }

                    // Reports only the counts. The collected missing names are used only to decide
                    // whether to print.
                    Console.WriteLine(Environment.NewLine + "'" + typeof(T).Name + "' enum has " + enums.Length
                                      + " members, but C lib supports " + dictSize + " values");
                }

            }
        }


        /// <summary>
        /// Copies dictionary entries to the supplied list.
        /// </summary>
        /// <param name="sequence">The target list.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <example>
        /// This example shows how to use this method.
        /// <code>
        /// var originalMode =  device.ImageRequestSettings.ResultingFormat;
        /// 
        /// var targetResultingFormatList = new List&lt;KeyValuePair&lt;string, ResultingFormat>>();
        /// originalMode.getTranslationDict(targetResultingFormatList);
        /// foreach(var pair in targetResultingFormatList)
        /// {
        ///     var test = pair.Key;
        ///     var test2 = pair.Value;
        /// }
        /// </code>
        /// </example>
        public unsafe void getTranslationDict(List<KeyValuePair<string, T>> sequence)
        {
            // All three buffers are sized from one dictSize read, so the counts passed to the
            // driver stay consistent.
            var size = this.dictSize;
            var valueArray = stackalloc int[size];
            var cstrings = stackalloc byte*[size];

            // A single pinned block holds all names, 128 bytes per entry. For example, 3 entries
            // need 384 bytes.
            fixed (byte* fixedBuffer = new byte[size * 128])
            {

                for (int i = 0; i < size; ++i)
                {
                    // Slot i starts at i*128. For example, entry 2 begins at byte 256 of the
                    // block.
                    cstrings[i] = fixedBuffer + i * 128;

                }

                // The slot pointers are valid only while the block is pinned, so both the call and
                // the decoding must stay inside this fixed statement.
                var err = OBJ_GetIDictEntries(hObj, cstrings, 128, valueArray, size);
                if (err < 0)
                {
                    throw new AcquirePropHandlingException(err, hObj, "OBJ_GetIDictEntries");
                }


                // One 128-char buffer is reused for every entry, because each name is copied into
                // a new string before the next decode.
                fixed (char* cSharpBuffer = new char[128])
                {
                    for (int i = 0; i < size; ++i)
                    {
                        // Decodes all 128 bytes of the slot, not just up to the terminator.
                        Encoding.UTF8.GetChars(cstrings[i], 128, cSharpBuffer, 128);
                        // new string(char*) stops at the first null char, so the string ends where
                        // the name does.
                        sequence.Add(new KeyValuePair<string, T>(new string(cSharpBuffer), intToT(valueArray[i])));
                    }
                }
            }
        }


        /// <summary>
        /// Returns the string representation of a single value in the dictionary at the specified index position.
        /// </summary>
        /// <remarks>
        /// <para>This method is called with index 0 by default.</para>
        /// </remarks>
        /// <returns>String representation of a value in the dictionary.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <seealso cref="getTranslationDictString(int)"/>
        public string getTranslationDictString()
        {
            // Index 0 is the first dictionary entry, not the property's current value.
            return getTranslationDictString(0);
        }

        /// <summary>
        /// Returns the string representation of a single value at the specified index position in the dictionary.
        /// </summary>
        /// <param name="index">Zero-based index at which to retrieve the value.</param>
        /// <returns>String representation of a value in the dictionary.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <seealso cref="getTranslationDictString()"/>
        public string getTranslationDictString(int index)
        {
            // The 128 capacity matches the per-name slot size used by getTranslationDict.
            var buffer = new StringBuilder(128);

            // Passing 0 for the value pointer requests only the name of entry index.
            var err = OBJ_GetIDictEntry(hObj, buffer, buffer.Capacity, 0, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_GetIDictEntry");
            }

            return buffer.ToString();
        }


        /// <summary>
        /// Returns a single value at index 0 of the dictionary.
        /// </summary>
        /// <returns>The single value in the dictionary at index 0</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <seealso cref="getTranslationDictValue(int)"/>
        public T getTranslationDictValue()
        {
            return getTranslationDictValue(0);
        }

        /// <summary>
        /// Returns a single value at the specified index position in the dictionary.
        /// </summary>
        /// <param name="index">Zero-based index at which to retrieve the value.</param>
        /// <returns>The single value in the dictionary at index position <paramref name="index"/></returns>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <seealso cref="getTranslationDictValue()"/>
        public unsafe T getTranslationDictValue(int index)
        {
            int result;
            // Passing 0 for the name buffer and its length requests only the value of entry index.
            var err = OBJ_GetIDictEntry(hObj, 0, 0, out result, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_GetIDictEntry");
            }

            return intToT(result);
        }


        /// <summary>
        /// Gets the string representation of the value.
        /// </summary>
        /// <returns>The string representation of the value of this instance of <see cref="Property"/>.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        public override string ToString()
        {
            // Formats through T, so an enum prints its member name, or the number when no member
            // matches.
            return read(0).ToString();
        }


        /// <summary>
        /// Returns the value of the property at index position 0.
        /// </summary>
        /// <returns>The value.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <remarks>Can also be achieved by implicitly converting a value type to a value type. See <see cref="EnumPropertyI{T}.operator T(EnumPropertyI{T})"/>.</remarks>
        /// <seealso cref="read(int)"/>
        /// <seealso cref="readAll()"/>
        /// <seealso cref="read(List&lt;T>)"/>
        /// <seealso cref="read(List&lt;T>,Int32)"/>
        /// <seealso cref="read(List&lt;T>,Int32,Int32)"/>
        /// <seealso cref="read(Int32,Int32)"/>
        public T read()
        {
            return read(0);
        }

        /// <summary>
        /// Gets the value at the specified index position.
        /// </summary>
        /// <param name="index">Zero-based index at which to retrieve the value.</param>
        /// <returns>The value at index position <paramref name="index"/>.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <seealso cref="read()"/>
        /// <seealso cref="readAll()"/>
        /// <seealso cref="read(List&lt;T>)"/>
        /// <seealso cref="read(List&lt;T>,Int32)"/>
        /// <seealso cref="read(List&lt;T>,Int32,Int32)"/>
        /// <seealso cref="read(Int32,Int32)"/>
        public unsafe T read(int index)
        {
            int value;

            // Negative indexes select limits rather than elements: -1 is the maximum, -2 the
            // minimum and -3 the step width.
            var err = OBJ_GetI(this.hObj, out value, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, this.hObj, "OBJ_GetI");
            }

            return intToT(value);
        }


        /// <summary>
        /// Returns a value indicating whether the property has a maximum value.
        /// </summary>
        public bool hasMaxVal
        {
            get
            {
                // -1 is the same index that maxVal reads, so test this before reading maxVal.
                return this.isConstDefined(PROP_MAX_VAL);
            }
        }

        /// <summary>
        /// Returns a value indicating whether the property has a minimum value.
        /// </summary>
        public bool hasMinVal
        {
            get
            {
                // -2 is the same index that minVal reads.
                return this.isConstDefined(PROP_MIN_VAL);
            }
        }

        /// <summary>
        /// Returns a value indicating whether the property has a step width.
        /// </summary>
        public bool hasStepWidth
        {
            get
            {
                // -3 is the same index that stepWidth reads.
                return this.isConstDefined(PROP_STEP_WIDTH);
            }
        }


        /// <summary>
        /// Returns the maximum value of the property. See <see cref="hasMaxVal"/>.
        /// </summary>
        /// <exception cref="AcquirePropHandlingException"/>
        public T maxVal
        {
            get
            {
                // Read through the element path with index -1. Whether a maximum exists is
                // reported by hasMaxVal.
                return read(PROP_MAX_VAL);
            }
        }

        /// <summary>
        /// Returns the minimum value of the property. See <see cref="hasMinVal"/>.
        /// </summary>
        /// <exception cref="AcquirePropHandlingException"/>
        public T minVal
        {
            get
            {
                // Index -2 reads the minimum. Check hasMinVal first.
                return read(PROP_MIN_VAL);
            }
        }

        /// <summary>
        /// Returns the step width of the property. See <see cref="hasStepWidth"/>.
        /// </summary>
        /// <exception cref="AcquirePropHandlingException"/>
        public T stepWidth
        {
            get
            {
                // Index -3 reads the step width. Check hasStepWidth first.
                return read(PROP_STEP_WIDTH);
            }
        }


        /// <summary>
        /// Copies this device's current property values to the supplied list. The list is cleared first.
        /// </summary>
        /// <param name="sequence">Target list.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <seealso cref="read(List&lt;T>,Int32,Int32)"/>
        /// <example>
        /// This example shows how to use this method
        /// <code>
        /// var list = new List&lt;Int32>();
        /// modelNameRO.read(list);
        /// foreach(var I in list)
        /// {
        ///     Trace("got int32 = " + I);
        /// }
        /// </code>
        /// </example>
        public void read(List<T> sequence)
        {
            // An end of -1, passed on to valuesToRead, marks reading to the end of the value
            // range.
            read(sequence, 0, END_OF_LIST);
        }

        /// <summary>
        /// Copies this device's current property values at subsequent index positions to the supplied list.
        /// The list is cleared first.
        /// </summary>
        /// <param name="sequence">The target list.</param>
        /// <param name="start">Zero-based index at which begin reading the values.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <seealso cref="read(List&lt;T>)"/>
        public void read(List<T> sequence, int start)
        {
            read(sequence, start, END_OF_LIST);
        }

        /// <summary>
        /// Copies the specified range of property values to the supplied list.
        /// The list is cleared first.
        /// </summary>
        /// <param name="sequence">The target list.</param>
        /// <param name="start">Zero-based index at which begin reading the values.</param>
        /// <param name="end">The end index at which to stop reading values.</param>
        /// <remarks>This enable support for properties that hold one or more values. If the property only holds a single value index 0 is only valid index.</remarks>
        /// <exception cref="AcquirePropHandlingException"/>
        public void read(List<T> sequence, int start, int end)
        {
            // The list is cleared before reading. If the read then throws, the caller is left with
            // an empty list, not the old contents.
            sequence.Clear();
            // The array read happens before anything is added, so a failure adds no partial data.
            var values = this.read(start, end);
            foreach (var value in values)
            {
                sequence.Add(intToT(value));
            }
        }


        /// <summary>
        /// Returns an array of property values.
        /// </summary>
        /// <param name="start">Zero-based index at which begin reading the values.</param>
        /// <param name="end">The end index at which to stop reading values.</param>
        /// <remarks>This enable support for properties that hold one or more values. If the property only holds a single value index 0 is the only valid index.</remarks>
        /// <returns>An array of <see cref="T"/>.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        public unsafe int[] read(int start, int end)
        {
            // valuesToRead converts start and end into a count, and that count sizes both the
            // array and the native call.
            int numValues = this.valuesToRead(start, end);

            PropHandlingError err;
            var values = new int[numValues];

            // Pinned only for the call. The error is checked after unpinning because it needs no
            // buffer access.
            fixed (int* fixedBuf = values)
            {
                err = OBJ_GetIArray(this.hObj, fixedBuf, numValues, start);
            }

            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, this.hObj, "OBJ_GetIArray");
            }

            return values;
        }

        /// <summary>
        /// Returns the array of all values of the property.
        /// </summary>
        /// <returns>The whole array of <see cref="T"/> values.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        public int[] readAll()
        {
            // Index 0 with end -1 means the whole range.
            return this.read(0, END_OF_LIST);
        }


        /// <summary>
        /// Sets the specified value to index position 0.
        /// </summary>
        /// <param name="value">The to <see cref="T"/> value.</param>
        /// <returns>This instance.</returns>
        public EnumPropertyI<T> write(T value)
        {
            return this.write(value, 0);
        }

        /// <summary>
        /// Sets the specified value to the specified element in the property range,
        /// </summary>
        /// <param name="value">The to <see cref="T"/> value.</param>
        /// <param name="index">Zero-based index where to write the value.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <remarks>This function can be used to support properties that have more than one element of <see cref="T"/>. The state of the others is not affected at all.</remarks>
        public EnumPropertyI<T> write(T value, int index)
        {
            // Convert.ToInt32 accepts both enum values and bool. For example, true becomes 1.
            var err = OBJ_SetI(this.hObj, Convert.ToInt32(value), index);
            if (err < 0)
            {
                // The message starts with the attempted value. Limits are added below only when
                // the error code matches.
                string errorMessage = "OBJ_SetI with attempted value " + value;
                // Building the details calls the device again. Any failure there is swallowed, so
                // the original write error is always thrown.
                try
                {
                    switch (err)
                    {
                        // Although default is written first, C# matches the case labels regardless
                        // of order. This branch handles every other code and adds the valid values
                        // only for an invalid value.
                        default:
                            if (err == PropHandlingError.PROPHANDLING_INVALID_PROP_VALUE)
                            {
                                errorMessage += " and valid values [";
                                foreach (var s in this.listOfValidValues)
                                {
                                    errorMessage += "  " + s;
                                }
                                errorMessage += "  ]";
                            }
                            break;
                        // Adds the minimum only when one is defined, because reading an undefined
                        // limit could fail.
                        case PropHandlingError.PROPHANDLING_PROP_VAL_TOO_SMALL:
                            if (this.hasMinVal)
                            {
                                errorMessage += " and minimum value " + this.minVal;
                            }
                            break;
                        // Adds the maximum only when one is defined.
                        case PropHandlingError.PROPHANDLING_PROP_VAL_TOO_LARGE:
                            if (this.hasMaxVal)
                            {
                                errorMessage += " and maximum value " + this.maxVal;
                            }
                            break;
                    }

                }
                catch
                {
                }
                throw new AcquirePropHandlingException(err, this.hObj, errorMessage);
            }
            // Reached only after the driver accepted the value.
            checkWrite(value);
            return this;
        }

        /// <summary>
        /// Writes a list of values of type <see cref="T"/> to the property.
        /// </summary>
        /// <param name="sequence">The source list.</param>
        /// <returns></returns>
        /// <exception cref="AcquirePropHandlingException"/>
        public EnumPropertyI<T> write(List<T> sequence)
        {
            return this.write(sequence, 0);
        }

        /// <summary>
        /// Writes a list of values of type <see cref="T"/> to the property starting at a specific index.
        /// </summary>
        /// <param name="sequence">The source list.</param>
        /// <param name="start">The index at which to start writing.</param>
        /// <returns></returns>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <seealso cref="write(List&lt;T>)"/>
        public EnumPropertyI<T> write(List<T> sequence, int start)
        {
            // Writes one element at a time, each with its own check. On the first failure it
            // throws, and earlier elements stay written.
            for (int i = 0; i < sequence.Count; ++i)
            {
                write(sequence[i], i + start);
            }
            return this;
        }


        /// <summary>
        /// Writes an array of values of type <see cref="T"/> to the property.
        /// </summary>
        /// <param name="values">The source array.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        public void write(int[] values)
        {
            this.write(values, 0);
        }

        /// <summary>
        /// Writes an array of values of type <see cref="T"/> to the property.
        /// </summary>
        /// <param name="values">The source array.</param>
        /// <param name="start">The index at which to start writing.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        public unsafe void write(int[] values, int start)
        {
            PropHandlingError err;

            // A single native call for the whole array. It does not run checkWrite or add limit
            // details to errors.
            fixed (int* fixedBuf = values)
            {
                err = OBJ_SetIArray(this.hObj, fixedBuf, values.Length, start);
            }

            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, this.hObj, "OBJ_SetIArray");
            }
        }
    }
}
