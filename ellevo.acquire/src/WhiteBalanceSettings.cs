namespace ellevo
{
    namespace acquire
    {
        /// <summary>
        /// <b> The white balance parameters that have been determined automatically or that have been used to create an image. </b>
        /// </summary>
        public sealed class WhiteBalanceSettings : ComponentList
        {
            public readonly PropertyF totalGain;///< @brief a global factor applied to all channels
            public readonly PropertyF redGain;///< @brief a factor applied to red channel
            public readonly PropertyF greenGain;///< @brief a factor applied to green channel
            public readonly PropertyF blueGain;///< @brief a factor applied to blue channel
            public readonly EnumPropertyI<BayerWhiteBalanceResult> WBresult;///< @brief information about the result of the auto white balance process
            public readonly EnumPropertyI<AoiMode> WBAoiMode;///< @brief the area of interest for the current white balance run
            /// <summary>
            /// aoiStartX through aoiHeight stay null unless the WBAoi sub-list exists, so check
            /// them for null before reading.
            /// </summary>
            public readonly PropertyI aoiStartX;///< @brief the \f$x\f$ offset of the area of interest
            public readonly PropertyI aoiStartY;///< @brief the \f$y\f$ offset of the area of interest
            public readonly PropertyI aoiWidth;///< @brief the width of the area of interest for the current white balance run
            public readonly PropertyI aoiHeight;///< @brief the height of the area of interest for the current white balance run

            internal WhiteBalanceSettings(int hList) : base(hList)
            {
                totalGain = new PropertyF(hList, "TotalGain");
                redGain = new PropertyF(hList, "RedGain");
                greenGain = new PropertyF(hList, "GreenGain");
                blueGain = new PropertyF(hList, "BlueGain");
                WBresult = new EnumPropertyI<BayerWhiteBalanceResult>(hList, "WBResult");
                WBAoiMode = new EnumPropertyI<AoiMode>(hList, "WBAoiMode");
                int hAoi;
                // Without a WBAoi list the four area fields keep their default null. The gains,
                // result and mode are always created.
                if (hasList("WBAoi", out hAoi))
                {
                    aoiStartX = new PropertyI(hAoi, "X");
                    aoiStartY = new PropertyI(hAoi, "Y");
                    aoiWidth = new PropertyI(hAoi, "W");
                    aoiHeight = new PropertyI(hAoi, "H");
                }
            }
        }
    }
}
