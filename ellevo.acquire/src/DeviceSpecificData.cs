/*
 * Opens a device's device-specific data component list and binds the string properties
 * DefectiveFilterParameter, FlatFieldFilterParameter and DarkCurrentFilterParameter by name.
 */
namespace ellevo.acquire
{
    /// <summary>
    /// This class provides access to all DeviceSpecificData-ComponentList
    /// </summary>

    public class DeviceSpecificData : ComponentList
    {
        public readonly PropertyS defectiveFilterParameter;

        public readonly PropertyS flatFieldFilterParameter;

        public readonly PropertyS darkCurrentFilterParameter;

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="device">Device object</param>
        public DeviceSpecificData(Device device)
            : base(device, DeviceListType.deviceSpecificData)
        {
            // Properties are looked up only when the base list was found; otherwise all three
            // fields stay null.
            if (isOK == true)
            {
                defectiveFilterParameter = new PropertyS(hObj, "DefectiveFilterParameter");
                flatFieldFilterParameter = new PropertyS(hObj, "FlatFieldFilterParameter");
                darkCurrentFilterParameter = new PropertyS(hObj, "DarkCurrentFilterParameter");
            }
        }
    }
}
