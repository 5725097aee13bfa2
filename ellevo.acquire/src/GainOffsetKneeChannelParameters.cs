namespace ellevo.acquire
{
    /// <summary>
    /// This structure holds Gain, Offset and information if the knee point feature has been enabled for a certain image channel.
    /// Please note: This list always contains four members no matter of the underlying camera model!
    /// </summary>
    /// <remarks>
    /// This structure is a subcomponent of <see cref="GainOffsetKneeModeControls"/>#channels.
    /// </remarks>
    public sealed class GainOffsetKneeChannelParameters : ComponentList
    {
        /// <summary>
        /// Gain in (dB).
        /// </summary>
        /// <remarks>
        /// The effective gain as it is applied with the current value of <see cref="GainOffsetKneeModeControls.kneeEnable()"/>
        /// is calculated separately for each channel. The maximum value of <see cref="gain"/> depends
        /// on the actual camera model and might be significantly different for color camera channels
        /// in knee point mode (see <see cref="GainOffsetKneeModeControls.kneeMode"/>).
        /// </remarks>
        public readonly PropertyF gain;

        /// <summary>
        /// Minimal increment in percent of full scale which will increase the pixel value of the resulting image by one.
        /// </summary>
        /// <remarks>
        /// The effective offset as it is applied with the current value of <see cref="GainOffsetKneeModeControls.kneeEnable"/>
        /// is calculated separately for each channel. The maximum absolute value of <see cref="offset_pc"/> depends
        /// on the actual camera model.
        /// </remarks>
        public readonly PropertyF offset_pc;

        /// <summary>
        /// Both properties are looked up by name inside this channel's list, "Gain" and
        /// "Offset_pc".
        /// </summary>
        internal GainOffsetKneeChannelParameters(int hList) : base(hList)
        {
            gain = new PropertyF(hList, "Gain");
            offset_pc = new PropertyF(hList, "Offset_pc");
        }
    }
}
