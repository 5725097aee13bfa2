using System;
using System.Linq;

namespace ellevo.acquire
{
    /// <summary>
    /// Simple I/O subsystem - BlueFOX. Includes control over EFL lens supported by BlueFOX-Pro.
    /// </summary>
    public class IOSubSystemBlueFOXWithFocusControl : IOSubSystemBlueFOX
    {
        /// <summary>
        /// Command to send to focus controller.
        /// </summary>
        public readonly PropertyS focusControlCmd;
        /// <summary>
        /// Reply from focus controller.
        /// </summary>
        public readonly PropertyS focusControlReply;
        /// <summary>
        /// Method to send the focus control command.
        /// </summary>
        public readonly Method focusControlCmdWrite;

        /// <summary>
        /// Initializes a new instance of the <see cref="IOSubSystemBlueFOXWithFocusControl"/> class.
        /// </summary>
        /// <param name="device">The device containing device looked up.</param>
        public IOSubSystemBlueFOXWithFocusControl(Device device)
            : base(device)
        {
            int hList;
            // All three focus members stay null when the device has no "MotorFocusControl" list,
            // so callers must check them before use.
            if (isOK && hasList("MotorFocusControl", out hList))
            {
                System.Console.WriteLine("Found MotorFocusControl");
                focusControlCmd = new PropertyS(hList, "MotorFocusSendBuffer");
                focusControlReply = new PropertyS(hList, "MotorFocusReceiveBuffer");
                // The "@i" suffix is part of the name looked up in the method search.
                focusControlCmdWrite = new Method(hList, "MotorFocusSend@i");
            }
        }
    }
}
