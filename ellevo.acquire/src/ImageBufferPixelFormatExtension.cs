/*
 * Maps a buffer pixel format to related enums in two pure switch statements with no device access.
 * One mapping goes to the destination pixel format of the same name. The other goes to the virtual
 * device test mode that produces images in that format. The first throws for any value it does not
 * list; the second falls back to a mono ramp.
 */
namespace ellevo.acquire
{
	public static class ImageBufferPixelFormatExtension
	{
		/// <summary>
		/// Each listed value maps one-to-one to the destination value with the same name.
		/// </summary>
		public static ImageDestinationPixelFormat asImageDestinationPixelFormat(this ImageBufferPixelFormat imageBufferPixelFormat)
		{
			switch (imageBufferPixelFormat)
			{
				case ImageBufferPixelFormat.auto: return ImageDestinationPixelFormat.auto;
				case ImageBufferPixelFormat.raw: return ImageDestinationPixelFormat.raw;
				case ImageBufferPixelFormat.mono8: return ImageDestinationPixelFormat.mono8;
				case ImageBufferPixelFormat.RGBx888Packed: return ImageDestinationPixelFormat.RGBx888Packed;
				case ImageBufferPixelFormat.YUV422Packed: return ImageDestinationPixelFormat.YUV422Packed;
				case ImageBufferPixelFormat.RGBx888Planar: return ImageDestinationPixelFormat.RGBx888Planar;
				case ImageBufferPixelFormat.mono10: return ImageDestinationPixelFormat.mono10;
				case ImageBufferPixelFormat.mono12: return ImageDestinationPixelFormat.mono12;
				case ImageBufferPixelFormat.mono14: return ImageDestinationPixelFormat.mono14;
				case ImageBufferPixelFormat.mono16: return ImageDestinationPixelFormat.mono16;
				case ImageBufferPixelFormat.RGB888Packed: return ImageDestinationPixelFormat.RGB888Packed;
				case ImageBufferPixelFormat.YUV422Planar: return ImageDestinationPixelFormat.YUV422Planar;
				case ImageBufferPixelFormat.RGB101010Packed: return ImageDestinationPixelFormat.RGB101010Packed;
				case ImageBufferPixelFormat.RGB121212Packed: return ImageDestinationPixelFormat.RGB121212Packed;
				case ImageBufferPixelFormat.RGB141414Packed: return ImageDestinationPixelFormat.RGB141414Packed;
				case ImageBufferPixelFormat.RGB161616Packed: return ImageDestinationPixelFormat.RGB161616Packed;
				case ImageBufferPixelFormat.YUV422_UYVYPacked: return ImageDestinationPixelFormat.YUV422_UYVYPacked;
				case ImageBufferPixelFormat.mono12Packed_V2: return ImageDestinationPixelFormat.mono12Packed_V2;
				case ImageBufferPixelFormat.YUV422_10Packed: return ImageDestinationPixelFormat.YUV422_10Packed;
				case ImageBufferPixelFormat.YUV422_UYVY_10Packed: return ImageDestinationPixelFormat.YUV422_UYVY_10Packed;
				case ImageBufferPixelFormat.BGR888Packed: return ImageDestinationPixelFormat.BGR888Packed;
				case ImageBufferPixelFormat.BGR101010Packed_V2: return ImageDestinationPixelFormat.BGR101010Packed_V2;
				case ImageBufferPixelFormat.YUV444_UYVPacked: return ImageDestinationPixelFormat.YUV444_UYVPacked;
				case ImageBufferPixelFormat.YUV444_UYV_10Packed: return ImageDestinationPixelFormat.YUV444_UYV_10Packed;
				case ImageBufferPixelFormat.YUV444Packed: return ImageDestinationPixelFormat.YUV444Packed;
				case ImageBufferPixelFormat.YUV444_10Packed: return ImageDestinationPixelFormat.YUV444_10Packed;
				// This is reached by any value not listed above, for example an integer cast to
				// the enum that matches none of these names.
				default:
					throw new System.ArgumentException("Unknown ImageBufferPixelFormat passed");
			}
		}

		//-----------------------------------------------------------------------------
		public static VirtualDeviceTestMode virtualDeviceTestMode(this ImageBufferPixelFormat imageBufferPixelFormat)
		//-----------------------------------------------------------------------------
		{
			// Several formats share one mode, so this mapping cannot be reversed.
			switch (imageBufferPixelFormat)
			{
				// Raw data is generated as a moving Bayer ramp.
				case ImageBufferPixelFormat.raw: return VirtualDeviceTestMode.movingBayerDataRamp;
				case ImageBufferPixelFormat.RGB888Packed: return VirtualDeviceTestMode.movingRGB888PackedImage;
				case ImageBufferPixelFormat.RGBx888Packed: return VirtualDeviceTestMode.movingRGBx888PackedImage;
				case ImageBufferPixelFormat.RGBx888Planar: return VirtualDeviceTestMode.movingRGBx888PlanarImage;
				case ImageBufferPixelFormat.YUV422Packed: return VirtualDeviceTestMode.movingYUV422PackedRamp;
				// The 10-bit packed YUV422 format uses the same test mode as the 8-bit one.
				case ImageBufferPixelFormat.YUV422_10Packed: return VirtualDeviceTestMode.movingYUV422PackedRamp;
				case ImageBufferPixelFormat.YUV422Planar: return VirtualDeviceTestMode.movingYUV422PlanarRamp;

				case ImageBufferPixelFormat.RGB101010Packed: return VirtualDeviceTestMode.movingRGB101010PackedImage;
				case ImageBufferPixelFormat.RGB121212Packed: return VirtualDeviceTestMode.movingRGB121212PackedImage;
				case ImageBufferPixelFormat.RGB141414Packed: return VirtualDeviceTestMode.movingRGB141414PackedImage;
				case ImageBufferPixelFormat.RGB161616Packed: return VirtualDeviceTestMode.movingRGB161616PackedImage;

				case ImageBufferPixelFormat.YUV422_UYVYPacked: return VirtualDeviceTestMode.movingYUV422_UYVYPackedRamp;
				// The 10-bit UYVY variant also shares the 8-bit UYVY ramp.
				case ImageBufferPixelFormat.YUV422_UYVY_10Packed: return VirtualDeviceTestMode.movingYUV422_UYVYPackedRamp;

				// This is the only listed format whose mode is a horizontal ramp rather than a
				// moving pattern.
				case ImageBufferPixelFormat.mono12Packed_V2: return VirtualDeviceTestMode.horizontalMono12Packed_V2Ramp;

				case ImageBufferPixelFormat.BGR888Packed: return VirtualDeviceTestMode.movingBGR888PackedImage;
				// BGR101010Packed_V2 maps to the BGR packed V2 image mode.
				case ImageBufferPixelFormat.BGR101010Packed_V2: return VirtualDeviceTestMode.movingBGRPacked_V2Image;

				case ImageBufferPixelFormat.YUV444_UYVPacked: return VirtualDeviceTestMode.movingYUV444_UYVPackedRamp;
				// The 10-bit UYV 4:4:4 format shares the 8-bit UYV ramp.
				case ImageBufferPixelFormat.YUV444_UYV_10Packed: return VirtualDeviceTestMode.movingYUV444_UYVPackedRamp;
				case ImageBufferPixelFormat.YUV444Packed: return VirtualDeviceTestMode.movingYUV444PackedRamp;
				// The 10-bit YUV444 packed format shares the 8-bit YUV444 ramp.
				case ImageBufferPixelFormat.YUV444_10Packed: return VirtualDeviceTestMode.movingYUV444PackedRamp;

				// Every unlisted value lands here, including auto, mono8, mono10, mono12, mono14
				// and mono16. For example, mono12 gives movingMonoRamp.
				default: return VirtualDeviceTestMode.movingMonoRamp;
			}
		}
	} // class ImageBufferPixelFormatExtension
}
