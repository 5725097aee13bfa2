/*
 * Tests the pixel-format extension methods. Every destination format must convert to a buffer
 * format and back, and unknown values must throw. The theory rows give each format's size, colour
 * kind and display format.
 */
using System;
using ellevo.acquire;
using Xunit;

public class PixelFormatTests
{
	[Fact]
	public void EveryDestinationFormatMapsToABufferFormatAndBack()
	{
		// Enum.GetValues covers every member, so a new destination format without a buffer mapping
		// fails here.
		foreach (ImageDestinationPixelFormat format in Enum.GetValues(typeof(ImageDestinationPixelFormat)))
		{
			Assert.Equal(format, format.asImageBufferPixelFormat().asImageDestinationPixelFormat());
			Assert.Equal(format.virtualDeviceTestMode(), format.asImageBufferPixelFormat().virtualDeviceTestMode());
		}
	}

	[Fact]
	public void UnknownFormatsThrow()
	{
		// 999 is not a member of either enum, and both directions reject it with
		// ArgumentException.
		Assert.Throws<ArgumentException>(() => ((ImageDestinationPixelFormat)999).asImageBufferPixelFormat());
		Assert.Throws<ArgumentException>(() => ((ImageBufferPixelFormat)999).asImageDestinationPixelFormat());
	}

	[Theory]
	[InlineData(ImageDestinationPixelFormat.mono8, 1, true, ImageDestinationPixelFormat.mono8)]
	[InlineData(ImageDestinationPixelFormat.mono10, 2, true, ImageDestinationPixelFormat.mono8)]
	[InlineData(ImageDestinationPixelFormat.RGB101010Packed, 4, false, ImageDestinationPixelFormat.RGB101010Packed)]
	[InlineData(ImageDestinationPixelFormat.RGBx888Planar, 4, false, ImageDestinationPixelFormat.RGB888Packed)]
	[InlineData(ImageDestinationPixelFormat.YUV422_10Packed, 4, false, ImageDestinationPixelFormat.RGB101010Packed)]
	[InlineData(ImageDestinationPixelFormat.raw, -1, false, ImageDestinationPixelFormat.mono8)]
	[InlineData(ImageDestinationPixelFormat.auto, -1, false, ImageDestinationPixelFormat.auto)]
	public void SizeColourAndDisplayFormat(ImageDestinationPixelFormat format, int bytes, bool mono, ImageDestinationPixelFormat gdi)
	{
		Assert.Equal(bytes, format.bytesPerPixel());
		Assert.Equal(mono, format.isMono());
		Assert.Equal(gdi, format.asGDICompatibleImageDestinationPixelFormat());
	}
}
