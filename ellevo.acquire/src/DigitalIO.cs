/*
 * Models each digital pin as one bit of a boolean register property, and the base class reads or
 * writes that bit. Outputs add set, reset and flip on top of it. Inputs first refresh every input
 * of their driver handle through the native library, then read their bit.
 */
namespace ellevo.acquire
{
    using StringBuilder = System.Text.StringBuilder;

    /// <summary>
    /// This class manage all mvDevicemanager digital I/O component
    /// </summary>
    public abstract class DigitalIO
    {
        private readonly PropertyBool register;
        /// <summary>
        /// Several pins can share one register; bitNumber picks the bit this pin reads and writes.
        /// </summary>
        private readonly int bitNumber;

        public readonly string description;

        internal DigitalIO(PropertyBool reg, int bitNumber, string desc)
        {
            register = reg;
            this.bitNumber = bitNumber;
            description = desc;
        }

        internal bool state
        {
            get
            {
                return register.read(bitNumber);
            }
            set
            {
                register.write(value, bitNumber);
            }
        }

        /// <summary>
        /// True if value is settable.
        /// </summary>
        public bool isWritable
        {
            get { return register.isWritable; }
        }

        public override string ToString()
        {
            return description;
        }
    }

    /// <summary>
    /// This class handles a digital output
    /// </summary>
    public sealed class DigitalOutput : DigitalIO
    {
        internal DigitalOutput(PropertyBool reg, int bitNumber, string desc)
            : base(reg, bitNumber, desc) { ;}

        public bool get
        {
            get { return state; }
        }

        /// <summary>
        /// Reads and then writes in two separate calls and returns the state from before the
        /// change; for example, a pin that was true becomes false and flip returns true.
        /// </summary>
        public bool flip()
        {
            bool oldState = state;
            state = !oldState;
            return oldState;
        }

        public void set()
        {
            state = true;
        }

        public void reset()
        {
            state = false;
        }
    }

    /// <summary>
    /// This class handles a digital input
    /// </summary>
    public sealed class DigitalInput : DigitalIO
    {
        private readonly int hDrv;

        [System.Runtime.InteropServices.DllImport("mvDeviceManager.dll")]
        private static extern DevMgrError DMR_UpdateDigitalInputs(int hDrv);

        /// <summary>
        /// Refreshes all inputs of the driver at once; on failure the exception is given the
        /// driver's parent handle.
        /// </summary>
        internal static void updateAllPins(int hDrv)
        {
            DevMgrError result = DMR_UpdateDigitalInputs(hDrv);
            if (result < 0)
                throw new AcquireDevMgrException(result, "DMR_UpdateDigitalInputs", Component.getParentHandle(hDrv));
        }

        /// <summary>
        /// Every read triggers a full refresh of the driver's inputs, so reading several pins costs
        /// one native update per pin.
        /// </summary>
        public bool get
        {
            get
            {
                updateAllPins(hDrv);
                return state;
            }
        }

        internal DigitalInput(int hDrv, PropertyBool reg, int bitNumber, string desc)
            : base(reg, bitNumber, desc)
        {
            this.hDrv = hDrv;
        }
    }
}
