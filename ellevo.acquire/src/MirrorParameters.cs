namespace ellevo.acquire
{
    /// <summary>
    /// Properties related to mirror the image.
    /// </summary>
    public sealed class MirrorParameters : ComponentList
    {
        /// <summary>
        /// The mirror mode is looked up by name "MirrorMode" in the list passed to the constructor.
        /// </summary>
        public readonly EnumPropertyI<MirrorMode> mirrorMode;

        internal MirrorParameters(int hList)
            : base(hList)
        {
            mirrorMode = new EnumPropertyI<MirrorMode>(hList, "MirrorMode");
        }
    }
}
