/*
 * Enumerates property parent groups (device, image processing, info, statistics, GenICam
 * categories, stream lists and results) with implicit values counting up from Aoi = 0, so each
 * member's number depends on its position.
 */
using System.Windows;
using System.Windows.Forms;
using NeuroCheck.BaseTypes;
using ellevo.acquire;
using welbeRo.Acquire.NeuroCheck.Property;
using welbeRo.Acquire.NeuroCheck.Properties;

namespace welbeRo.Acquire.NeuroCheck
{
    namespace Property
    {
        public enum PropertyParent
        {
            // Device
            Aoi,    // GenICam catagory 
            Camera,
            PseudoFeatures,    // Camera
            ImageProcessing,

            /// <summary>
            /// The four white-balance entries and WBAoi take values 4 through 8.
            /// </summary>
            WhiteBalanceSettings_1, // ImageProcessing...
            WhiteBalanceSettings_2,
            WhiteBalanceSettings_3,
            WhiteBalanceSettings_4,
            WBAoi,

            ColorTwist,
            DarkCurrentFilter,
            DefectivePixelsFilter,
            FlatFieldFilter,
            GainOffsetKnee,
            Mirror,
            Saturation,
            TapSort,
            WatermarkGenerator,
            ChannelSplit,
            ImageDestination,
            RequestInfo,

            // Info
            Base,   // Device.Info...
            /// <summary>
            /// Info is 22 here but 2 in PSMvDevicePropertyList, so matching names across the two
            /// enums do not mean matching values.
            /// </summary>
            Info,

            // Statistics
            Statistics,

            // GenICam Features
            DeviceControl,  // GenICam catagory 
            ImageFormatControl,
            AcquisitionControl,
            CounterAndTimerControl,
            AnalogControl,
            mvLogicGateControl,
            ColorTransformationControl,
            mvFFCControl,
            ChunkDataControl,
            FileAccessControl,
            DigitalIOControl,
            LUTControl,
            TransportLayerControl,
            UserSetControl,

            // additional PS lists (sub lists, for multiple devices)
            Device,
            /// <summary>
            /// Device is 38, DataStream 39, mvPacketResend 40 and CurrentImageLayout 41.
            /// </summary>
            DataStream,
            mvPacketResend,

            // Results
            CurrentImageLayout
        };

    }

}
