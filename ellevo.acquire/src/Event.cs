/*
 * Wraps one entry of a device's event subsystem list by binding its Type, Mode and QueueDepth
 * properties by name from the list handle. Each read of data builds an EventData, which asks the
 * device manager library to fill count and timestamp fields for this event type and throws on a
 * negative error code.
 */
using System;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
    /// <summary>
    /// Represents a event in a <see cref="EventSubSystem">event subsystem</see>.
    /// </summary>
    public sealed class Event : ComponentList
    {
        public readonly EnumPropertyI<DeviceEventType> type;
        public readonly EnumPropertyI<DeviceEventMode> mode;
        public readonly PropertyI queueDepth;
        /// <summary>
        /// Driver handle used for DMR_EventGetData, kept apart from the list handle hObj.
        /// </summary>
        private readonly Int32 hDrv;
        private readonly DeviceEventType _type;





        /// <summary>
        /// Gets the last event data associated with this event.
        /// </summary>
        /// <exception cref="AcquireDevMgrException"/>
        /// <exception cref="InvalidOperationException"/>
        public EventData data { get
        {
            // Passing type converts implicitly through read(), so the device is queried afresh for
            // both type and data on every access.
            return new EventData(hDrv, type);
        }}


        internal Event(Int32 hDrv, Int32 hObj)
            : base(hObj)
        {
            this.hDrv = hDrv;
            this.type = new EnumPropertyI<DeviceEventType>(hObj, "Type");
            this.mode = new EnumPropertyI<DeviceEventMode>(hObj, "Mode");
            this.queueDepth = new PropertyI(hObj, "QueueDepth");
            // Implicit conversion reads the property once here.
            _type = type;
        }
    }



    /// <summary>
    /// Represents information relevant for a <see cref="Event"/> that just occurred.
    /// </summary>
    public struct EventData
    {
        public readonly UInt32 count;
        public readonly UInt32 timestamp_lowPart;
        public readonly UInt32 timestamp_highPart;


        [DllImport("mvDeviceManager.dll", CharSet = CharSet.Ansi)]
        private static extern DevMgrError DMR_EventGetData(Int32 hDrv,  DeviceEventType type, Int32 reserved, Int32 reserved2, [MarshalAs(UnmanagedType.Struct)] out EventData result, Int32 resultSize);


        internal EventData(Int32 hDrv, DeviceEventType deviceEventType)
        {
            // Native code fills this struct in place, so field order and types must match the
            // marshalled size passed.
            var err = DMR_EventGetData(hDrv, deviceEventType, 0, 0, out this, Marshal.SizeOf(typeof (EventData)));
            if (err < 0)
            {
                throw new AcquireDevMgrException(err, @"DMR_EventGetData event type '" + deviceEventType + "'",
                                                 Component.getParentHandle(hDrv));
            }
        }
    }
}
