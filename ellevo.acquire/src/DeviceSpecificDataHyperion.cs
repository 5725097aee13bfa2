/*
 * Extends the device-specific data list with two enum properties, VideoInDMAStartWaitOfFrameEdge
 * and PowerOverCameraLink, and two callable methods, all found by name.
 */
namespace ellevo.acquire
{
    /// <summary>
    /// This class provides access to all DeviceSpecificData-ComponentList for Hyperion
    /// </summary>

    public class DeviceSpecificDataHyperion : DeviceSpecificData
    {
        public readonly EnumPropertyI<StartWaitOfFrameEdge> videoInDMAStartWaitOfFrameEdge;

        public readonly EnumPropertyI<Power> powerOverCameraLink;

        public readonly Method onPowerOverCLChanged;

        public readonly Method resetChannelLink;

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="device">Device object</param>
        public DeviceSpecificDataHyperion(Device device)
            : base(device)
        {
            // The base constructor made the same isOK check; when it fails, these four fields stay
            // null along with the three inherited ones.
            if (isOK == true)
            {
                videoInDMAStartWaitOfFrameEdge = new EnumPropertyI<StartWaitOfFrameEdge>(hObj, "VideoInDMAStartWaitOfFrameEdge");
                powerOverCameraLink = new EnumPropertyI<Power>(hObj, "PowerOverCameraLink");
                // The "@v" suffix is part of the exact name the method is looked up by.
                onPowerOverCLChanged = new Method(hObj, "OnPowerOverCLChanged@v");
                resetChannelLink = new Method(hObj, "ResetChannelLink@v");
            }
        }
    }
}
