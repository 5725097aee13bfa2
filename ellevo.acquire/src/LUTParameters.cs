using System.Linq;

namespace ellevo.acquire
{
    /// <summary>
    /// Lookup table (LUT) related properties.
    /// </summary>
    public sealed class LUTParameters : ComponentList
    {
        /// <summary>
        /// The value of the constant gamma.
        /// </summary>
        public readonly PropertyF gamma;
        /// <summary>
        /// The value of the constant alpha (linear constant).
        /// </summary>
        public readonly PropertyF gammaAlpha;
        /// <summary>
        /// The fields without doc comments are plain handles to the same-named driver properties in
        /// the LUT list.
        /// </summary>
        public readonly PropertyI gammaStartThreshold;
        public readonly EnumPropertyI<LUTGammaMode> gammaMode;
        /// <summary>
        /// Defines the number of supporting values used for LUT. Write 0 to disable the LUT.
        /// </summary>
        public readonly PropertyI valueCount;
        public readonly PropertyI inputValues;
        public readonly PropertyI outputValues;
        public readonly PropertyI directValues;

        internal LUTParameters(int hList)
            : base(hList)
        {
            // Each property is looked up by name in the given list, so the names must match the
            // driver's names exactly.
            gamma = new PropertyF(hList, "Gamma");
            gammaAlpha = new PropertyF(hList, "GammaAlpha");
            gammaMode = new EnumPropertyI<LUTGammaMode>(hList, "GammaMode");
            gammaStartThreshold = new PropertyI(hList, "GammaStartThreshold");
            valueCount = new PropertyI(hList, "ValueCount");
            inputValues = new PropertyI(hList, "InputValues");
            outputValues = new PropertyI(hList, "OutputValues");
            directValues = new PropertyI(hList, "DirectValues");
        }
    }
}
