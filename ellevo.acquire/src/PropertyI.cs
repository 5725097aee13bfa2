using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ellevo.acquire
{
    /// <summary>
    /// 32-bit integer property with T = Int32, so intToT and Convert.ToInt32 pass values through
    /// unchanged.
    /// </summary>
    public class PropertyI : EnumPropertyI<Int32>
    {
        public static Int32 operator+(PropertyI a, PropertyI b){
            // Reads both properties from the device on each use and returns a plain Int32, not a
            // property.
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
                // Without a dictionary there is nothing to look up, and the result is
                // String.Empty.
                if (hasDict)
                {
                    var translationDictList = new List<KeyValuePair<string, int>>();
                    getTranslationDict(translationDictList);

                    foreach (var pair in translationDictList)
                    {
                        // Reads the current value again for each entry. If the value changes
                        // during the loop, the match may come from either reading.
                        if (pair.Value == this.read())
                        {
                            return pair.Key;
                        }
                    }
                }

                return String.Empty;
            }
        }

        protected override void checkWrite(int value)
        {
            // The device may round the request to its step width. Reading back shows what was
            // actually stored.
            if (hasStepWidth && this.read() != value)
            {
                string name = this.name;
                string error = "asked for " + name + " " + value
                               + " but got " + name + " " + this.read()
                               + " as this device only allows " + name + " changes in steps of " + stepWidth;
                // Only a trace warning. The write has already succeeded and is not rolled back.
                Trace.TraceWarning(error);
            }
        }


        internal PropertyI(int hProp)
            : base(hProp)
        {
        }


        /// <summary>
        /// Initializes a property in the specified component list.
        /// </summary>
        /// <param name="componentList">The target component list.</param>
        /// <param name="name">The name of the property.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        public PropertyI(ComponentList componentList, string name)
            : this(componentList.hObj, name)
        {
        }

        internal PropertyI(int hList, string name)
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
        public PropertyI(Device device, DeviceListType deviceListType, string name)
            : this(deviceListType.findList(device), name)
        {
        }
    }
}
