namespace ellevo.acquire
{
    /// <summary>
    /// Simple I/O subsystem - FrameGrabber.
    /// </summary>
    public class IOSubSystemFrameGrabber : IOSubSystemCommon
    {
        /// <summary>
        /// Defines the output mode of the frame grabbers.
        /// </summary>
        public readonly EnumPropertyI<DeviceSyncOutMode> syncOutputMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="IOSubSystemFrameGrabber"/> class.
        /// </summary>
        /// <param name="device">The device containing device looked up.</param>
        public IOSubSystemFrameGrabber(Device device)
            : base(device)
        {
            if (isOK)
            {
                syncOutputMode = new EnumPropertyI<DeviceSyncOutMode>(hObj, "Mode");

                int hList;
                // Each sync output is classified by the first three characters of its object name.
                // Names shorter than three characters make Substring throw.
                if (ComponentSearchMode.searchLists.hasComponent(hObj, "SyncOutputs", out hList, 1))
                {
                    var syncOutputs = new ComponentList(hList);
                    foreach (int handle in syncOutputs)
                    {
                        var prefix = StringQuery.objName.getStr(handle).Substring(0, 3);
                        // Outputs whose prefix is neither "VD-" nor "HD-" are ignored.
                        if (prefix == "VD-")
                        {
                            registerVDOutput(handle);
                        }
                        else if (prefix == "HD-")
                        {
                            registerHDOutput(handle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The total amount of horizontal sync outputs.
        /// </summary>
        public int HDOutputCount
        {
            get { return vHDOutputs.Count; }
        }

        /// <summary>
        /// The total amount of vertical sync outputs.
        /// </summary>
        public int VDOutputCount
        {
            get { return vVDOutputs.Count; }
        }

        /// <summary>
        /// Returns the requested horizontal sync output.
        /// </summary>
        /// <param name="nr">The requested horizontal sync output.</param>
        /// <returns></returns>
        public SyncOutput HDOutput(int nr)
        {
            // nr must be below HDOutputCount, otherwise the list indexer throws.
            return vHDOutputs[nr];
        }

        /// <summary>
        /// Returns the requested vertical sync output.
        /// </summary>
        /// <param name="nr">The requested vertical sync output.</param>
        /// <returns></returns>
        public SyncOutput VDOutput(int nr)
        {
            return vVDOutputs[nr];
        }
    }
}
