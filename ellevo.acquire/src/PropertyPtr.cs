using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
    /// <summary>
    /// Encapsulates pointer reading.
    /// </summary>
    public class PropertyPtr : Property
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyPtr"/> class.
        /// </summary>
        /// <param name="hProp">The hardware handle for accessing this particular object.</param>
        public PropertyPtr(int hProp)
            : base(hProp, ComponentType.propPtr)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyPtr"/> class.
        /// </summary>
        /// <param name="componentList">Container holding the component looked for.</param>
        /// <param name="name">Name of the component looked for.</param>
        public PropertyPtr(ComponentList componentList, string name)
            : this(componentList.hObj, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyPtr"/> class.
        /// </summary>
        /// <param name="hList">The hardwarehandle of the container holding the component looked for.</param>
        /// <param name="name">Name of the component looked for.</param>
        public PropertyPtr(int hList, string name)
            : this(ComponentSearchMode.searchProperties.findComponent(hList, name))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyPtr"/> class.
        /// </summary>
        /// <param name="device">The device containing the list holding device looked up.</param>
        /// <param name="deviceListType">Type containing the container looked up.</param>
        /// <param name="name">Name of the component looked for.</param>
        public PropertyPtr(Device device, DeviceListType deviceListType, string name)
            : this(deviceListType.findList(device), name)
        {
        }

        /// <summary>
        /// Performs a read access on the value at index 0.
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public static implicit operator IntPtr(PropertyPtr prop)
        {
            // An implicit conversion that performs a driver read; it throws on a read error and on
            // a null reference.
            return prop.read(0);
        }

        [DllImport("mvDeviceManager.dll")]
        unsafe private static extern PropHandlingError OBJ_GetP(int hProp, IntPtr* pVal, int index);
        [DllImport("mvDeviceManager.dll")]
        private static extern PropHandlingError OBJ_SetP(int hProp, IntPtr val, int index);

        /// <summary>
        /// Reads the value at index 0.
        /// </summary>
        /// <returns></returns>
        public IntPtr read()
        {
            return read(0);
        }

        /// <summary>
        /// Reads the value at the specified index.
        /// </summary>
        /// <param name="index">Specifies which index should be read.</param>
        /// <returns></returns>
        unsafe public IntPtr read(int index)
        {
            IntPtr val;
            // Negative error codes become exceptions; the out pointer is filled only on success.
            PropHandlingError err = OBJ_GetP(hObj, &val, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_GetP");
            }
            return val;
        }

        /// <summary>
        /// Reads the whole list.
        /// </summary>
        /// <param name="sequence">List to be filled.</param>
        public void read(List<System.IntPtr> sequence)
        {
            read(sequence, 0, END_OF_LIST);
        }

        /// <summary>
        /// Reads from list.
        /// </summary>
        /// <param name="sequence">List to be filled.</param>
        /// <param name="start">Start of part being read.</param>
        public void read(List<System.IntPtr> sequence, int start)
        {
            read(sequence, start, END_OF_LIST);
        }

        /// <summary>
        /// Reads from list.
        /// </summary>
        /// <param name="sequence">List to be filled.</param>
        /// <param name="start">Start of part being read.</param>
        /// <param name="end">End of part being read.</param>
        public void read(List<System.IntPtr> sequence, int start, int end)
        {
            // valuesToRead turns start and end into a count, with -1 meaning up to the last value.
            // The list is cleared first, so it ends up holding only this range.
            int cnt = valuesToRead(start, end);
            sequence.Clear();
            for (int i = 0; i < cnt; i++)
            {
                sequence.Add(read(i + start));
            }
        }

        /// <summary>
        /// Writes a value at index 0.
        /// </summary>
        /// <param name="value">The value to be written.</param>
        /// <returns></returns>
        public PropertyPtr write(IntPtr value)
        {
            return write(value, 0);
        }

        /// <summary>
        /// Writes a value at the specified index.
        /// </summary>
        /// <param name="value">The value to be written.</param>
        /// <param name="index">Specifies which index should be written.</param>
        /// <returns></returns>
        public PropertyPtr write(IntPtr value, Int32 index)
        {
            PropHandlingError err = OBJ_SetP(hObj, value, index);
            if (err < 0)
            {
                throw new AcquirePropHandlingException(err, hObj, "OBJ_SetP");
            }
            return this;
        }

        /// <summary>
        /// Writes a list.
        /// </summary>
        /// <param name="sequence">List to be written.</param>
        /// <returns></returns>
        public PropertyPtr write(List<System.IntPtr> sequence)
        {
            return write(sequence, 0);
        }

        /// <summary>
        /// Writes to list.
        /// </summary>
        /// <param name="sequence">List to be written.</param>
        /// <param name="start">Start of part begin written.</param>
        /// <returns></returns>
        public PropertyPtr write(List<System.IntPtr> sequence, int start)
        {
            // Writes element by element, so a failure partway leaves earlier indices already
            // written on the device.
            for (int i = 0; i < sequence.Count; i++)
            {
                write(sequence[i], i + start);
            }
            return this;
        }
    }
}
