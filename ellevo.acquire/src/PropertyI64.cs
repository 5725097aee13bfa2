using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ellevo.acquire
{
    /// <summary>
    /// Provides access to the value of a generic, enumerable, signed 64-bit property.
    /// </summary>
    public class PropertyI64 : EnumPropertyI64<Int64>
    {
        public static Int64 operator+(PropertyI64 a, PropertyI64 b){
            // Reads both operands from the device and returns a plain Int64.
            return a.read() + b.read();
        }


        /// <summary>
        /// Returns the dictionary string belonging to the current value of the property
        /// or <see cref="String.Empty"/> if the list did not contain a string for that value.
        /// </summary>
        /// <returns>String representation of a value in the dictionary.</returns>
        /// <exception cref="AcquirePropHandlingException"/>
        public string translationDictStringFromValue
        {
            get
            {
                if (hasDict)
                {
                    var translationDictList = new List<KeyValuePair<string, Int64>>();
                    getTranslationDict(translationDictList);

                    foreach (var pair in translationDictList)
                    {
                        // Reads the device value again for each dictionary entry.
                        if (pair.Value == this.read())
                        {
                            return pair.Key;
                        }
                    }
                }

                return String.Empty;
            }
        }

        protected override void checkWrite(Int64 value)
        {
            // Compares against the value read back, because the device may snap the request to its
            // step width.
            if (hasStepWidth && this.read() != value)
            {
                string name = this.name;
                string error = "asked for " + name + " " + value
                               + " but got " + name + " " + this.read()
                               + " as this device only allows " + name + " changes in steps of " + stepWidth;
                // A warning only. The stored value is kept.
                Trace.TraceWarning(error);
            }
        }


        internal PropertyI64(int hProp)
            : base(hProp)
        {
        }


        /// <summary>
        /// Initializes a property in the specified component list.
        /// </summary>
        /// <param name="componentList">The target component list.</param>
        /// <param name="name">The name of the property.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        public PropertyI64(ComponentList componentList, string name)
            : this(componentList.hObj, name)
        {
        }

        internal PropertyI64(int hList, string name)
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
        public PropertyI64(Device device, DeviceListType deviceListType, string name)
            : this(deviceListType.findList(device), name)
        {
        }
    }
}
