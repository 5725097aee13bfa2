using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace ellevo.acquire
{
    /// <summary>
    ///     Provides access to the value of a generic, enumerable, 64-bit (signed) integer property.
    /// </summary>
    /// <typeparam name="T"><see cref="Int64"/> or <see cref="enum"/></typeparam>
    /// <seealso cref="PropertyI"/>
    /// <seealso cref="PropertyBool"/>
    public class EnumPropertyI64<T> : Property
        where T : struct, IConvertible
    {
        /// <summary>
        /// Same as EnumPropertyI but with 64-bit native values, so enums and Int64 keep the full
        /// range.
        /// </summary>
        internal EnumPropertyI64(int hProp)
            : base(hProp, ComponentType.propInt64)
        {
        }


        /// <summary>
        /// Initializes a property in the specified component list.
        /// </summary>
        /// <param name="componentList">The target component list.</param>
        /// <param name="name">The name of the property.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        public EnumPropertyI64(ComponentList componentList, string name)
            : this(componentList.hObj, name)
        {
        }

        internal EnumPropertyI64(int hList, string name)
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
        public EnumPropertyI64(Device device, DeviceListType deviceListType, string name)
            : this(deviceListType.findList(device), name)
        {
        }

        /// <summary>
        /// Implicitly converts a value type to its equivalent value type.
        /// </summary>
        /// <param name="prop">The property to convert.</param>
        /// <returns>The value corresponding to the argument.</returns>
        /// <remarks>This is a shortcut for <see cref="read()"/> to increase readability of code.</remarks>
        /// <exception cref="AcquirePropHandlingException"/>
        public static implicit operator T(EnumPropertyI64<T> prop)
        {
            return prop.read(0);
        }

        /// <summary>
        /// Implicitly converts a value type to a string.
        /// </summary>
        /// <param name="prop">The property to convert.</param>
        /// <returns>The value corresponding to the argument.</returns>
        /// <remarks>This is a shortcut for <see cref="ToString()"/> to increase readability of code.</remarks>
        /// <exception cref="AcquirePropHandlingException"/>
        public static implicit operator string(EnumPropertyI64<T> prop)
        {
            return prop.ToString();
        }


        /// <summary>
        /// 64-bit counterpart of intToT. For an enum, values without a member still convert without
        /// an exception.
        /// </summary>
        private static T longToT(long i)
        {
            if (typeof(T).IsEnum)
            {
                return (T)Enum.ToObject(typeof(T), i);
            }
            else
            {
                // Used for non-enum T such as Int64, where the value is unchanged.
                return (T)Convert.ChangeType(i, typeof(T));
            }
        }


        /// <summary>
        /// Returns the list of valid values for this property.
        /// </summary>
        /// <exception cref="AcquirePropHandlingException"/>
        public unsafe ReadOnlyCollection<T> listOfValidValues
        {
            get
            {
                List<T> values = new List<T>();
                var size = this.dictSize;
                // One long slot per dictionary entry, sized from dictSize at the time of the call.
                var valueArray = stackalloc long[size];
                // A null string table requests values only. The exception text names the 32-bit
                // call.
                var err = OBJ_GetI64DictEntries(hObj, null, 128, valueArray, size);
                if (err < 0)
                {
                    throw new AcquirePropHandlingException(err, hObj, "OBJ_GetIDictEntries");
                }


                for (int i = 0; i < size; ++i)
                {
                    values.Add(longToT(valueArray[i]));
                }

                return values.AsReadOnly();
            }
        }



        /// <summary>
        /// Hook run after a successful single-element write. PropertyI64 overrides it.
        /// </summary>
        protected virtual void checkWrite(T value)
        {

        }


        /// <summary>
        /// Diagnostic console message when the driver dictionary has entries missing from T. The
        /// ignore list is empty, so every missing name counts.
        /// </summary>
        private void testEnum()
        {
            if (typeof (T).IsEnum)
            {
                var enums = Enum.GetNames(typeof (T));
                // The full dictionary is fetched only when the driver reports more entries than T
                // has names.
                if (dictSize > enums.Length)
                {
                    var ignore = new List<string>(new string[]{})
                        .AsReadOnly();
                    var missing = String.Empty;
                    var translationDict = new List<KeyValuePair<string, T>>();
                    getTranslationDict(translationDict);

                    foreach (var pair in translationDict)
                    {
                        if (!Enum.IsDefined(typeof (T), pair.Value)
                            && !ignore.Contains(pair.Key))
                        {
                            missing += " " + pair.Key;
                        }
                    }

                    if (missing.Length == 0)
                    {
                        return;
                    }

                    Console.WriteLine(Environment.NewLine + "'" + typeof (T).Name + "' enum has " + enums.Length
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
            var size = this.dictSize;
            var valueArray = stackalloc long[size];
            var cstrings = stackalloc byte*[size];

            // One pinned block of 128 bytes per entry. For example, 4 entries use 512 bytes.
            fixed (byte* fixedBuffer = new byte[size*128])
            {
                for (int i = 0; i < size; ++i)
                {
                    // Entry i's name starts at byte i*128.
                    cstrings[i] = fixedBuffer + i*128;
                }

                // The slot pointers are valid only inside the fixed block, so the decoding below
                // must stay inside it too.
                var err = OBJ_GetI64DictEntries(hObj, cstrings, 128, valueArray, size);
                if (err < 0)
                {
                    throw new AcquirePropHandlingException(err, hObj, "OBJ_GetI64DictEntries");
                }

                fixed (char* cSharpBuffer = new char[128])
                {
                    for (int i = 0; i < size; ++i)
                    {
                        // Reuses one char buffer. Each name is copied out by new string before the
                        // next entry is decoded.
                        Encoding.UTF8.GetChars(cstrings[i], 128, cSharpBuffer, 128);
                        // new string(char*) ends at the first null char.
                        sequence.Add(new KeyValuePair<string, T>(new string(cSharpBuffer), longToT(valueArray[i])));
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
            var buffer = new StringBuilder(128);

            // A null value pointer (0) requests only the name. The capacity of 128 matches the
            // slot size.
            var err = OBJ_GetI64DictEntry(hObj, buffer, buffer.Capacity, 0, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_GetI64DictEntry");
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
            long result;
            // Passing 0 for the name buffer requests only the value of the entry.
            var err = OBJ_GetI64DictEntry(hObj, 0, 0, out result, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_GetI64DictEntry");
            }

            return longToT(result);
        }


        /// <summary>
        /// Gets the string representation of the value.
        /// </summary>
        /// <returns>The string representation of the value of this instance of <see cref="Property"/>.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        public override string ToString()
        {
            return read(0).ToString();
        }


        /// <summary>
        /// Returns the value of the property at index position 0.
        /// </summary>
        /// <returns>The value.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        /// <remarks>Can also be achieved by implicitly converting a value type to a value type. See <see cref="EnumPropertyI64{T}.operator T(EnumPropertyI64{T})"/>.</remarks>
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
            long value;

            // Negative indexes read the limits: -1 is the maximum, -2 the minimum and -3 the step.
            var err = OBJ_GetI64(this.hObj, out value, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, this.hObj, "OBJ_GetI64");
            }

            return longToT(value);
        }


        /// <summary>
        /// Returns a value indicating whether the property has a maximum value.
        /// </summary>
        public bool hasMaxVal
        {
            get
            {
                return isConstDefined(PROP_MAX_VAL);
            }
        }

        /// <summary>
        /// Returns a value indicating whether the property has a minimum value.
        /// </summary>
        public bool hasMinVal
        {
            get
            {
                return isConstDefined(PROP_MIN_VAL);
            }
        }

        /// <summary>
        /// Returns a value indicating whether the property has a step width.
        /// </summary>
        public bool hasStepWidth
        {
            get
            {
                return isConstDefined(PROP_STEP_WIDTH);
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
                // Check hasMaxVal before relying on this value.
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
            // Cleared first, so a failing read leaves the list empty.
            sequence.Clear();
            var values = this.read(start, end);
            foreach (var value in values)
            {
                sequence.Add(longToT(value));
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
        public unsafe long[] read(int start, int end)
        {
            // The count from valuesToRead sizes both the array and the native call.
            int numValues = this.valuesToRead(start, end);

            PropHandlingError err;
            var values = new long[numValues];

            // Pinned only for the duration of the call.
            fixed (long* fixedBuf = values)
            {
                err = OBJ_GetI64Array(this.hObj, fixedBuf, numValues, start);
            }

            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, this.hObj, "OBJ_GetI64Array");
            }

            return values;
        }

        /// <summary>
        /// Returns the array of all values of the property.
        /// </summary>
        /// <returns>The whole array of <see cref="T"/> values.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        public long[] readAll()
        {
            return this.read(0, END_OF_LIST);
        }

        /// <summary>
        /// Sets the specified value to index position 0.
        /// </summary>
        /// <param name="value">The to <see cref="T"/> value.</param>
        /// <returns>This instance.</returns>
        public EnumPropertyI64<T> write(T value)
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
        public EnumPropertyI64<T> write(T value, int index)
        {
            // Convert.ToInt64 handles enum, bool and Int64 values. The extra cast has no effect.
            var err = OBJ_SetI64(this.hObj, (Int64)Convert.ToInt64(value), index );
            if (err < 0)
            {
                string errorMessage = "OBJ_SetI64 with attempted value " + value;
                // Failures while collecting details are swallowed, so the original error code is
                // always the one thrown.
                try
                {
                    switch (err)
                    {
                        // Case label order does not matter in C#. This branch lists valid values
                        // only for an invalid value and adds nothing for other codes.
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
                        case PropHandlingError.PROPHANDLING_PROP_VAL_TOO_SMALL:
                            if (this.hasMinVal)
                            {
                                errorMessage += " and minimum value " + this.minVal;
                            }
                            break;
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
            // Reached only after the driver accepted the write.
            checkWrite(value);
            return this;
        }

        /// <summary>
        /// Writes a list of values of type <see cref="T"/> to the property.
        /// </summary>
        /// <param name="sequence">The source list.</param>
        /// <returns></returns>
        /// <exception cref="AcquirePropHandlingException"/>
        public EnumPropertyI64<T> write(List<T> sequence)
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
        public EnumPropertyI64<T> write(List<T> sequence, int start)
        {
            // One write per element. It stops at the first failure, and the preceding elements
            // remain written.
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
        public void write(long[] values)
        {
            this.write(values, 0);
        }

        /// <summary>
        /// Writes an array of values of type <see cref="T"/> to the property.
        /// </summary>
        /// <param name="values">The source array.</param>
        /// <param name="start">The index at which to start writing.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        public unsafe void write(long[] values, int start)
        {
            PropHandlingError err;

            // A single array call, with no per-element checkWrite and no detailed error message.
            fixed (long* fixedBuf = values)
            {
                err = OBJ_SetI64Array(this.hObj, fixedBuf, values.Length, start);
            }

            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, this.hObj, "OBJ_SetI64Array");
            }
        }
    }
}
