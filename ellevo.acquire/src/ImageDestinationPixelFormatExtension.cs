/*
 * Extension methods on ImageDestinationPixelFormat that turn a format into a bit or byte size, a
 * mono flag, a virtual device test pattern, the matching ImageBufferPixelFormat, or a substitute
 * format for GDI display. Each method is a stateless switch over the enum, so the methods can be
 * called in any order. bytesPerPixel is the only one that depends on another: it is derived from
 * bitsPerPixel, so a format added there also gets a byte size. Formats a method does not list fall
 * to its default: -1, false, the mono ramp, or the input itself. asImageBufferPixelFormat is the
 * exception, because it throws instead.
 */
using System;

namespace ellevo.acquire
{
    /// <summary>
    /// Callers use these as instance-style calls on an enum value, for example
    /// format.bytesPerPixel(), because each method takes the enum as a this parameter.
    /// </summary>
    public static class ImageDestinationPixelFormatExtension
    {

        /// <summary>
        /// Returns the bit count of one pixel. Packed formats are not rounded to whole bytes, so
        /// mono10 gives 10 and RGB101010Packed gives 30. Callers must treat -1 as no fixed size
        /// rather than as a number.
        /// </summary>
        public static int bitsPerPixel(this ImageDestinationPixelFormat imageDestinationPixelFormat)
        {
            switch (imageDestinationPixelFormat)
            {
                case ImageDestinationPixelFormat.mono8:
                    return 8;
                case ImageDestinationPixelFormat.mono10:
                    return 10;
                case ImageDestinationPixelFormat.mono12:
                // mono12Packed_V2 reports the same 12 bits as mono12, so the packed variant cannot
                // be told apart by this value.
                case ImageDestinationPixelFormat.mono12Packed_V2:
                    return 12;
                case ImageDestinationPixelFormat.mono14:
                    return 14;
                case ImageDestinationPixelFormat.mono16:
                // The three 8-bit YUV422 layouts share 16 bits with mono16, so this value alone
                // does not separate mono from color formats. Use isMono for that.
                case ImageDestinationPixelFormat.YUV422Packed: //Y:U:Y:V
                case ImageDestinationPixelFormat.YUV422Planar:
                case ImageDestinationPixelFormat.YUV422_UYVYPacked: //U:Y:V:Y
                    return 16;
                case ImageDestinationPixelFormat.RGBx888Packed:
                case ImageDestinationPixelFormat.RGBx888Planar:
                // The 10-bit YUV422 layouts give 32, which is twice the 16 of their 8-bit
                // counterparts above.
                case ImageDestinationPixelFormat.YUV422_10Packed: //Y-U:Y-V
                case ImageDestinationPixelFormat.YUV422_UYVY_10Packed:
                    return 32;
                case ImageDestinationPixelFormat.RGB888Packed:
                case ImageDestinationPixelFormat.BGR888Packed:
                case ImageDestinationPixelFormat.YUV444_UYVPacked:
                case ImageDestinationPixelFormat.YUV444Packed:
                    return 24;
                case ImageDestinationPixelFormat.RGB101010Packed:
                case ImageDestinationPixelFormat.BGR101010Packed_V2:
                // All four 30-bit formats land on 4 bytes in bytesPerPixel, because (30 + 7) / 8 =
                // 4.
                case ImageDestinationPixelFormat.YUV444_UYV_10Packed:
                case ImageDestinationPixelFormat.YUV444_10Packed:
                    return 30;
                case ImageDestinationPixelFormat.RGB121212Packed:
                    return 36;
                case ImageDestinationPixelFormat.RGB141414Packed:
                    return 42;
                case ImageDestinationPixelFormat.RGB161616Packed:
                    return 48;
                // auto and raw are listed only for clarity. They share the default branch, so any
                // value without a case, including one added to the enum later, also yields -1.
                case ImageDestinationPixelFormat.auto:
                case ImageDestinationPixelFormat.raw:
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns the whole number of bytes that holds bitsPerPixel bits, rounded up, or -1 when
        /// the bit count is unknown.
        /// </summary>
        public static int bytesPerPixel(this ImageDestinationPixelFormat imageDestinationPixelFormat)
        {
            int iBitsPerPixel = bitsPerPixel(imageDestinationPixelFormat);
            // This check is needed because without it -1 would pass into the formula as (-1 + 7) /
            // 8 = 0. An unknown format would then report zero bytes instead of -1.
            if (iBitsPerPixel == -1)
            {
                return -1;
            }
            // Integer division rounds up here. mono8 gives (8 + 7) / 8 = 1, mono10 gives 17 / 8 =
            // 2, RGB121212Packed gives 43 / 8 = 5, and RGB161616Packed gives 55 / 8 = 6.
            return ((iBitsPerPixel + 7) / 8);
        }

        /// <summary>
        /// True only for the six mono formats listed. raw and auto return false even though raw
        /// maps to mono8 in asGDICompatibleImageDestinationPixelFormat.
        /// </summary>
        public static bool isMono(this ImageDestinationPixelFormat imageDestinationPixelFormat)
        {
            switch (imageDestinationPixelFormat)
            {
                case ImageDestinationPixelFormat.mono8:
                case ImageDestinationPixelFormat.mono10:
                case ImageDestinationPixelFormat.mono12:
                case ImageDestinationPixelFormat.mono12Packed_V2:
                case ImageDestinationPixelFormat.mono14:
                case ImageDestinationPixelFormat.mono16:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Picks a moving test pattern whose layout matches the format. Several 10-bit formats
        /// reuse the pattern of their 8-bit layout, so the mapping does not run both ways.
        /// </summary>
        public static VirtualDeviceTestMode virtualDeviceTestMode(this ImageDestinationPixelFormat imageDestinationPixelFormat)
        {
            switch (imageDestinationPixelFormat)
            {
                // raw is the only format mapped to a Bayer ramp.
                case ImageDestinationPixelFormat.raw:
                    return VirtualDeviceTestMode.movingBayerDataRamp;
                case ImageDestinationPixelFormat.RGB888Packed:
                    return VirtualDeviceTestMode.movingRGB888PackedImage;
                case ImageDestinationPixelFormat.RGBx888Packed:
                    return VirtualDeviceTestMode.movingRGBx888PackedImage;
                case ImageDestinationPixelFormat.RGBx888Planar:
                    return VirtualDeviceTestMode.movingRGBx888PlanarImage;
                case ImageDestinationPixelFormat.YUV422Packed:
                    return VirtualDeviceTestMode.movingYUV422PackedRamp;
                // YUV422_10Packed shares the 8-bit YUV422Packed ramp. YUV422_UYVY_10Packed,
                // YUV444_UYV_10Packed and YUV444_10Packed below follow the same pairing.
                case ImageDestinationPixelFormat.YUV422_10Packed:
                    return VirtualDeviceTestMode.movingYUV422PackedRamp;
                case ImageDestinationPixelFormat.YUV422Planar:
                    return VirtualDeviceTestMode.movingYUV422PlanarRamp;
                case ImageDestinationPixelFormat.RGB101010Packed:
                    return VirtualDeviceTestMode.movingRGB101010PackedImage;
                case ImageDestinationPixelFormat.RGB121212Packed:
                    return VirtualDeviceTestMode.movingRGB121212PackedImage;
                case ImageDestinationPixelFormat.RGB141414Packed:
                    return VirtualDeviceTestMode.movingRGB141414PackedImage;
                case ImageDestinationPixelFormat.RGB161616Packed:
                    return VirtualDeviceTestMode.movingRGB161616PackedImage;
                case ImageDestinationPixelFormat.YUV422_UYVYPacked:
                    return VirtualDeviceTestMode.movingYUV422_UYVYPackedRamp;
                case ImageDestinationPixelFormat.YUV422_UYVY_10Packed:
                    return VirtualDeviceTestMode.movingYUV422_UYVYPackedRamp;
                // mono12Packed_V2 is the only mono format with a pattern of its own. The other
                // mono formats fall to movingMonoRamp.
                case ImageDestinationPixelFormat.mono12Packed_V2:
                    return VirtualDeviceTestMode.horizontalMono12Packed_V2Ramp;
                case ImageDestinationPixelFormat.BGR888Packed:
                    return VirtualDeviceTestMode.movingBGR888PackedImage;
                case ImageDestinationPixelFormat.BGR101010Packed_V2:
                    return VirtualDeviceTestMode.movingBGRPacked_V2Image;
                case ImageDestinationPixelFormat.YUV444_UYVPacked:
                    return VirtualDeviceTestMode.movingYUV444_UYVPackedRamp;
                case ImageDestinationPixelFormat.YUV444_UYV_10Packed:
                    return VirtualDeviceTestMode.movingYUV444_UYVPackedRamp;
                case ImageDestinationPixelFormat.YUV444Packed:
                    return VirtualDeviceTestMode.movingYUV444PackedRamp;
                case ImageDestinationPixelFormat.YUV444_10Packed:
                    return VirtualDeviceTestMode.movingYUV444PackedRamp;
                // auto and all unlisted values share the default, so an unknown format quietly
                // gets movingMonoRamp instead of an error.
                case ImageDestinationPixelFormat.auto:
                case ImageDestinationPixelFormat.mono8:
                case ImageDestinationPixelFormat.mono16:
                case ImageDestinationPixelFormat.mono10:
                case ImageDestinationPixelFormat.mono12:
                case ImageDestinationPixelFormat.mono14:
                default:
                    return VirtualDeviceTestMode.movingMonoRamp;
            }
        }

        /// <summary>
        /// Maps each known format to the ImageBufferPixelFormat member of the same name, one to
        /// one. Unlike the other methods, it throws for an unlisted value. A new enum member must
        /// therefore be added here before it can be converted.
        /// </summary>
        public static ImageBufferPixelFormat asImageBufferPixelFormat(this ImageDestinationPixelFormat imageDestinationPixelFormat)
        {
            switch (imageDestinationPixelFormat)
            {
                case ImageDestinationPixelFormat.auto: return ImageBufferPixelFormat.auto;
                case ImageDestinationPixelFormat.raw: return ImageBufferPixelFormat.raw;
                case ImageDestinationPixelFormat.mono8: return ImageBufferPixelFormat.mono8;
                case ImageDestinationPixelFormat.RGBx888Packed: return ImageBufferPixelFormat.RGBx888Packed;
                case ImageDestinationPixelFormat.YUV422Packed: return ImageBufferPixelFormat.YUV422Packed;
                case ImageDestinationPixelFormat.RGBx888Planar: return ImageBufferPixelFormat.RGBx888Planar;
                case ImageDestinationPixelFormat.mono10: return ImageBufferPixelFormat.mono10;
                case ImageDestinationPixelFormat.mono12: return ImageBufferPixelFormat.mono12;
                case ImageDestinationPixelFormat.mono14: return ImageBufferPixelFormat.mono14;
                case ImageDestinationPixelFormat.mono16: return ImageBufferPixelFormat.mono16;
                case ImageDestinationPixelFormat.RGB888Packed: return ImageBufferPixelFormat.RGB888Packed;
                case ImageDestinationPixelFormat.YUV422Planar: return ImageBufferPixelFormat.YUV422Planar;
                case ImageDestinationPixelFormat.RGB101010Packed: return ImageBufferPixelFormat.RGB101010Packed;
                case ImageDestinationPixelFormat.RGB121212Packed: return ImageBufferPixelFormat.RGB121212Packed;
                case ImageDestinationPixelFormat.RGB141414Packed: return ImageBufferPixelFormat.RGB141414Packed;
                case ImageDestinationPixelFormat.RGB161616Packed: return ImageBufferPixelFormat.RGB161616Packed;
                case ImageDestinationPixelFormat.YUV422_UYVYPacked: return ImageBufferPixelFormat.YUV422_UYVYPacked;
                case ImageDestinationPixelFormat.mono12Packed_V2: return ImageBufferPixelFormat.mono12Packed_V2;
                case ImageDestinationPixelFormat.YUV422_10Packed: return ImageBufferPixelFormat.YUV422_10Packed;
                case ImageDestinationPixelFormat.YUV422_UYVY_10Packed: return ImageBufferPixelFormat.YUV422_UYVY_10Packed;
                case ImageDestinationPixelFormat.BGR888Packed: return ImageBufferPixelFormat.BGR888Packed;
                case ImageDestinationPixelFormat.BGR101010Packed_V2: return ImageBufferPixelFormat.BGR101010Packed_V2;
                case ImageDestinationPixelFormat.YUV444_UYVPacked: return ImageBufferPixelFormat.YUV444_UYVPacked;
                case ImageDestinationPixelFormat.YUV444_UYV_10Packed: return ImageBufferPixelFormat.YUV444_UYV_10Packed;
                case ImageDestinationPixelFormat.YUV444Packed: return ImageBufferPixelFormat.YUV444Packed;
                case ImageDestinationPixelFormat.YUV444_10Packed: return ImageBufferPixelFormat.YUV444_10Packed;
                default:
                    // Reached by any value without a case, including a new enum member or an
                    // integer cast to the enum.
                    throw new ArgumentException("Unknown ImageDestinationPixelFormat passed");
            }
        }

        /// <summary>
        /// Reduces each format to one of mono8, RGB888Packed or RGB101010Packed where a case is
        /// listed. Every other value is passed through as it is.
        /// </summary>
        public static ImageDestinationPixelFormat asGDICompatibleImageDestinationPixelFormat(this ImageDestinationPixelFormat imageDestinationPixelFormat)
        {
            switch (imageDestinationPixelFormat)
            {
                // raw is grouped with the mono formats, so raw data is shown as 8-bit grey, not as
                // color.
                case ImageDestinationPixelFormat.raw:
                case ImageDestinationPixelFormat.mono8:
                case ImageDestinationPixelFormat.mono10:
                case ImageDestinationPixelFormat.mono12:
                case ImageDestinationPixelFormat.mono12Packed_V2:
                case ImageDestinationPixelFormat.mono14:
                case ImageDestinationPixelFormat.mono16:
                    return ImageDestinationPixelFormat.mono8;
                case ImageDestinationPixelFormat.BGR888Packed:
                case ImageDestinationPixelFormat.RGBx888Packed:
                case ImageDestinationPixelFormat.RGBx888Planar:
                    return ImageDestinationPixelFormat.RGB888Packed;
                // Only the two 10-bit YUV422 layouts keep a 10-bit RGB target. The 10-bit YUV444
                // formats and BGR101010Packed_V2 below drop to RGB888Packed.
                case ImageDestinationPixelFormat.YUV422_10Packed:
                case ImageDestinationPixelFormat.YUV422_UYVY_10Packed:
                    return ImageDestinationPixelFormat.RGB101010Packed;
                case ImageDestinationPixelFormat.YUV422_UYVYPacked:
                case ImageDestinationPixelFormat.YUV422Packed:
                case ImageDestinationPixelFormat.YUV422Planar:
                case ImageDestinationPixelFormat.BGR101010Packed_V2:
                case ImageDestinationPixelFormat.YUV444_UYVPacked:
                case ImageDestinationPixelFormat.YUV444_UYV_10Packed:
                case ImageDestinationPixelFormat.YUV444Packed:
                case ImageDestinationPixelFormat.YUV444_10Packed:
                    return ImageDestinationPixelFormat.RGB888Packed;
                // This branch returns the input for RGB888Packed, RGB101010Packed,
                // RGB121212Packed, RGB141414Packed, RGB161616Packed and auto, and for any value
                // without a case.
                default:
                    return imageDestinationPixelFormat;
            }
        }
    }
}
