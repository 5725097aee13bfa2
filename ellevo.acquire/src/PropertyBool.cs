using System;

namespace ellevo.acquire
{
    /// <summary>
    /// Provides access to the value of a generic, enumerable, Boolean property.
    /// </summary>
    public class PropertyBool : EnumPropertyI<bool>
    {
        /// <summary>
        /// T is bool, so reads map 0 to false and any other value to true, and writes send true as
        /// 1 and false as 0.
        /// </summary>
        internal PropertyBool(int hProp)
            : base(hProp)
        {
        }


        /// <summary>
        /// Initializes a property in the specified component list.
        /// </summary>
        /// <param name="componentList">The target component list.</param>
        /// <param name="name">The name of the property.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        public PropertyBool(ComponentList componentList, string name)
            : this(componentList.hObj, name)
        {
        }

        internal PropertyBool(int hList, string name)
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
        public PropertyBool(Device device, DeviceListType deviceListType, string name)
            : this(deviceListType.findList(device), name)
        {
        }
    }
}
