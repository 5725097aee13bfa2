/*
 * Wraps one pulse generator's settings list: it binds its trigger, signal, divider, frequency and
 * trigger-moment properties by name and keeps the generator's number, which the frame grabber's
 * definePulse methods write into an output's PulseStartConfiguration.
 */
namespace ellevo.acquire
{
    /// <summary>
    /// Settings for a pulse generator.
    /// </summary>
    public sealed class PulseStartConfiguration : ComponentList
    {
        /// <summary>
        /// Defines the input for the pulse generator.
        /// </summary>
        public readonly EnumPropertyI<PulseStartTrigger> pulseStartTrigger;
        public readonly EnumPropertyI<DigitalSignal> digitalSignal;
        public readonly PropertyI divider;
        public readonly PropertyF frequency_Hz;
        public readonly EnumPropertyI<TriggerMoment> triggerMoment;
        /// <summary>
        /// Comes from the caller's nr, not from the device, and is written as is by definePulse and
        /// definePulseSequence.
        /// </summary>
        public readonly int number;

        internal PulseStartConfiguration(int hList, int nr)
            : base(hList)
        {
            pulseStartTrigger = new EnumPropertyI<PulseStartTrigger>(hObj, "PulseStartTrigger");
            digitalSignal = new EnumPropertyI<DigitalSignal>(hObj, "DigitalSignal");
            divider = new PropertyI(hObj, "Divider");
            frequency_Hz = new PropertyF(hObj, "Frequency_Hz");
            triggerMoment = new EnumPropertyI<TriggerMoment>(hObj, "TriggerMoment");
            number = nr;
        }
    }
}
