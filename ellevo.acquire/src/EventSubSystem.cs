using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
    /// <summary>
    /// Represents the event subsystem of a device.
    /// </summary>
    public class EventSubSystem : ComponentList
    {
        private readonly Int32 hDrv;


        [DllImport("mvDeviceManager.dll", CharSet = CharSet.Ansi)]
        private static extern unsafe DevMgrError DMR_EventWaitFor(Int32 hDrv, Int32 timeout_ms, DeviceEventType mask, Int32 reserved, Int32 reserved2, DeviceEventType* pResultType);


        /// <summary>
        /// Returns the number of events.
        /// </summary>
        public int eventCount { get
        {
            return vEvents.Count;
        }}

        private readonly List<Event> vEvents = new List<Event>();
        private readonly Dictionary<DeviceEventType, Event> mTypeToEvent = new Dictionary<DeviceEventType, Event>();
        private readonly Dictionary<string, Event> mNameToEvent = new Dictionary<string, Event>();

        /// <summary>
        /// Initializes a new instance of the <see cref="EventSubSystem"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <exception cref="AcquirePropHandlingException"/>
        public EventSubSystem(Device device) : base(device, DeviceListType.eventSubSystemSettings)
        {
            // Kept so that events and waits talk to the same driver handle as the device.
            this.hDrv = device.hDrv;
            // An invalid list leaves all three collections empty, so eventCount is 0.
            if (this.isOK)
            {
                foreach (int hEv in this)
                {
                    var ev = new Event(hDrv, hEv);
                    // The Dictionary.Add calls throw ArgumentException if two events report the
                    // same type or name.
                    mTypeToEvent.Add(ev.type, ev);
                    // The type converts implicitly to its string form, so names are keys like the
                    // enum member name or, without a member, the number.
                    mNameToEvent.Add(ev.type, ev);
                    // Index order follows the component list enumeration.
                    vEvents.Add(ev);
                }
            }
        }

        /// <summary>
        /// Returns the event at the specified index position.
        /// </summary>
        /// <param name="index">Zero-based index at which to retrieve the event.</param>
        /// <returns>An <see cref="Event"/>.</returns>
        /// <exception cref="ArgumentException"/>
        /// <seealso cref="getEventByName(String)"/>
        /// <seealso cref="getEventByType(DeviceEventType)"/>
        public Event getEventByIndex(Int32 index)
        {
            // An out-of-range index throws from List, as ArgumentOutOfRangeException.
            return this.vEvents[index];
        }


        /// <summary>
        /// Returns the event with the specified type.
        /// </summary>
        /// <param name="type">A device event type.</param>
        /// <returns>An <see cref="Event"/>.</returns>
        /// <exception cref="KeyNotFoundException"/>
        /// <seealso cref="getEventByIndex(Int32)"/>
        /// <seealso cref="getEventByName(String)"/>
        public Event getEventByType(DeviceEventType type)
        {
            // An unknown type throws KeyNotFoundException.
            return this.mTypeToEvent[type];
        }
        /// <summary>
        /// Returns the event with the specified name.
        /// </summary>
        /// <param name="name">The name of a device event.</param>
        /// <returns>An <see cref="Event"/>.</returns>
        /// <exception cref="KeyNotFoundException"/>
        /// <seealso cref="getEventByIndex(Int32)"/>
        /// <seealso cref="getEventByType(DeviceEventType)"/>
        public Event getEventByName(string name)
        {
            // Names are the string forms of the types captured at construction. Lookups are
            // case-sensitive.
            return this.mNameToEvent[name];
        }

        /// <summary>
        /// Waits to receive an event with any of the specified types.
        /// </summary>
        /// <param name="timeout_ms">
        /// <para>Timeout for the waiting procedure in milliseconds. This can be one of the following values:</para>
        /// <list type="bullet">
        /// <item>
        /// <term TargetSite="AcquireManagedCS.TIMEOUT_NONE">This indicates that the call shall not wait at all but just checks
        /// if there are any events already waiting in queue.</term>
        /// </item>
        /// <item>
        /// <term TargetSite="AcquireManagedCS.TIMEOUT_INDEFINITE">This indicates that the call shall not return
        /// until an event is received.</term>
        /// </item>
        /// </list>
        /// </param>
        /// <param name="mask">This value specifies which DeviceEventType values should cause WaitForEvent() to
        /// return. The user can specify this either by a single value, e.G. DEVICE_EVENT_ACQ_BUFFER_DONE or
        /// a mask consisting of multiple bit-values by performing a binary OR operator on two or more 
        /// DEVICE_EVENT_ values.</param>
        /// <returns>An <see cref="EventWaitResults"/>.</returns>
        /// <exception cref="AcquireDevMgrException"/>
        public unsafe EventWaitResults waitFor(Int32  timeout_ms, DeviceEventType mask)
        {
            DeviceEventType resultType;
            // A wait failure or timeout does not throw. The code is returned in the result, so
            // callers must check errorCode.
            var err = DMR_EventWaitFor(hDrv, timeout_ms, mask, 0, 0, &resultType);

            // resultType is meaningful only when errorCode indicates success.
            return new EventWaitResults(err, mask, resultType);
        }
    }




    /// <summary>
    /// Containing information about <see cref="EventSubSystem.waitFor">waiting for events in the event subsystem</see>.
    /// </summary>
    public struct EventWaitResults
    {
        /// <summary>
        /// Represents a possible errorCode returned by the method performing the wait.
        /// </summary>
        public readonly DevMgrError errorCode;
        /// <summary>
        /// Represents the wait mask.
        /// </summary>
        public readonly DeviceEventType waitMask;
        /// <summary>
        /// Represents the mask of events that occurred during the wait.
        /// </summary>
        public readonly DeviceEventType resultMask;

        /// <summary>
        /// Plain value carrier. It does no validation or throwing.
        /// </summary>
        internal EventWaitResults(DevMgrError errorCode, DeviceEventType waitMask, DeviceEventType resultMask)
        {
            this.errorCode = errorCode;
            this.waitMask = waitMask;
            this.resultMask = resultMask;
        }
    }
}
