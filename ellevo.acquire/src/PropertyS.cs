using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ellevo.acquire
{
    /// <summary>
    /// Encapsulates string properties.
    /// </summary>
    public class PropertyS : Property
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyS"/> class.
        /// </summary>
        /// <param name="hProp">The hardware handle for accessing this particular object.</param>
        public PropertyS(int hProp)
            : base(hProp, ComponentType.propString)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyS"/> class.
        /// </summary>
        /// <param name="componentList">Container holding the component looked for.</param>
        /// <param name="name">Name of the component looked for.</param>
        public PropertyS(ComponentList componentList, string name)
            : this(componentList.hObj, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyS"/> class.
        /// </summary>
        /// <param name="hList">The hardwarehandle of the container holding the component looked for.</param>
        /// <param name="name">Name of the component looked for.</param>
        public PropertyS(int hList, string name)
            : this(ComponentSearchMode.searchProperties.findComponent(hList, name))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyS"/> class.
        /// </summary>
        /// <param name="device">The device containing the list holding device looked up.</param>
        /// <param name="deviceListType">Type containing the container looked up.</param>
        /// <param name="name">Name of the component looked for.</param>
        public PropertyS(Device device, DeviceListType deviceListType, string name)
            : this(deviceListType.findList(device), name)
        {
        }

        /// <summary>
        /// Performs a read access for index 0.
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public static implicit operator string(PropertyS prop)
        {
            // A collection yields a bracketed, space-separated form rather than just element 0.
            return prop.ToString();
        }

        /// <summary>
        /// Gets the character at position index
        /// </summary>
        /// <param name="index">Position of the character.</param>
        /// <returns></returns>
        new public char this[int index]
        {
            // Each indexed access re-reads the whole string at index 0 from the driver.
            get { return read()[index]; }
        }

        /// <summary>
        /// Returns the amount of bytes to be allocated for transferring binary data.
        /// </summary>
        /// <returns></returns>
        public int binaryDataBufferSize()
        {
            return binaryDataBufferSize(0);
        }

        /// <summary>
        /// Binary transfer is two steps: query the needed size, then fetch into a buffer of that
        /// size.
        /// </summary>
        [DllImport("mvDeviceManager.dll")]
        unsafe private static extern PropHandlingError OBJ_GetBinaryBufferSize(int hProp, int* pBufSize, int index);
        [DllImport("mvDeviceManager.dll", CharSet = CharSet.Ansi)]
        private static extern PropHandlingError OBJ_GetBinary(int hProp, [Out] StringBuilder buf, int bufSize, int index);
        [DllImport("mvDeviceManager.dll", CharSet = CharSet.Ansi)]
        private static extern PropHandlingError OBJ_SetBinary(int hProp, [In][MarshalAs(UnmanagedType.LPStr)] String buf, int bufSize, int index);

        /// <summary>
        /// Returns the amount of bytes to be allocated for transferring binary data.
        /// </summary>
        /// <param name="index">Used to get the buffer size of an element within a collection of properties.</param>
        /// <returns>The buffer size.</returns>
        unsafe public int binaryDataBufferSize(int index)
        {
            int res;
            PropHandlingError err = OBJ_GetBinaryBufferSize(hObj, &res, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_GetBinaryBufferSize");
            }
            return res;
        }

        /// <summary>
        /// Reads the value at index 0 by default except if the property is a collection in which case the result
        /// series separated with spaces is returned. Use read(i) to read from another position.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A single value is returned as is. Several values become "[ a b c ]", read with an
            // empty format and a space separator.
            if (valCount == 1)
            {
                return read(0);
            }
            return "[ " + readSArray(String.Empty, " ") + " ]";
        }

        /// <summary>
        /// Reads the value at index 0.
        /// </summary>
        /// <returns></returns>
        public string read()
        {
            return read(0);
        }

        /// <summary>
        /// Reads the value at the specified index.
        /// </summary>
        /// <param name="index">Specifies which index should be read.</param>
        /// <returns></returns>
        public string read(int index)
        {
            return StringQuery.propVal.getStr(hObj, index);
        }

        /// <summary>
        /// Reads the whole list.
        /// </summary>
        /// <param name="sequence">List to be filled.</param>
        public void read(List<String> sequence)
        {
            read(sequence, 0, END_OF_LIST);
        }

        /// <summary>
        /// Reads from list.
        /// </summary>
        /// <param name="sequence">List to be filled.</param>
        /// <param name="start">Start of part being read.</param>
        public void read(List<String> sequence, int start)
        {
            read(sequence, start, END_OF_LIST);
        }

        /// <summary>
        /// Reads from list.
        /// </summary>
        /// <param name="sequence">List to be filled.</param>
        /// <param name="start">Start of part being read.</param>
        /// <param name="end">End of part being read.</param>
        public void read(List<String> sequence, int start, int end)
        {
            int cnt = valuesToRead(start, end);
            sequence.Clear();
            for (int i = 0; i < cnt; i++)
            {
                sequence.Add(read(i + start));
            }
        }

        /// <summary>
        /// Reads in binary form (eg into a memory stream) at index 0.
        /// </summary>
        /// <returns></returns>
        public string readBinary()
        {
            return readBinary(0);
        }

        /// <summary>
        /// Reads in binary form (eg into a memory stream) at the specified index.
        /// </summary>
        /// <param name="index">Specifies which index should be read.</param>
        /// <returns></returns>
        public string readBinary(int index)
        {
            int bufSize = binaryDataBufferSize(index);
            // A zero or negative size gives an empty string without calling OBJ_GetBinary.
            if (bufSize <= 0)
            {
                return string.Empty;
            }
            // The StringBuilder's capacity is the size the driver reported, which is the size
            // passed to the native call.
            StringBuilder sb = new StringBuilder(bufSize);
            PropHandlingError err = OBJ_GetBinary(hObj, sb, bufSize, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_GetBinary");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes a value at index 0.
        /// </summary>
        /// <param name="value">The value to be written.</param>
        /// <returns></returns>
        public PropertyS write(string value)
        {
            return write(value, 0);
        }

        /// <summary>
        /// Writes a value at the specified index.
        /// </summary>
        /// <param name="value">The value to be written.</param>
        /// <param name="index">Specifies which index should be written.</param>
        /// <returns></returns>
        public PropertyS write(string value, int index)
        {
            writeS(value, index);
            return this;
        }

        /// <summary>
        /// Writes a list.
        /// </summary>
        /// <param name="sequence">List to be written.</param>
        /// <returns></returns>
        public PropertyS write(List<string> sequence)
        {
            return write(sequence, 0);
        }

        /// <summary>
        /// Writes to list.
        /// </summary>
        /// <param name="sequence">List to be written.</param>
        /// <param name="start">Start of part begin written.</param>
        /// <returns></returns>
        public PropertyS write(List<string> sequence, int start)
        {
            writeS(sequence, start);
            return this;
        }

        /// <summary>
        /// Writes at index 0.
        /// </summary>
        /// <param name="value">The value to be written.</param>
        /// <returns></returns>
        public PropertyS writeBinary(string value)
        {
            return writeBinary(value, 0);
        }

        /// <summary>
        /// Writes at the specified index.
        /// </summary>
        /// <param name="value">The value to be written.</param>
        /// <param name="index">Specifies which index should be written.</param>
        /// <returns></returns>
        public PropertyS writeBinary(string value, int index)
        {
            // The length passed is value.Length in characters, while the marshalled buffer is
            // ANSI. A null value throws here before the native call.
            PropHandlingError err = OBJ_SetBinary(hObj, value, value.Length, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_SetBinary");
            }
            return this;
        }
    }

}
