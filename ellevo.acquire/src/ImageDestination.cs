namespace ellevo.acquire
{
	//-----------------------------------------------------------------------------
	public sealed class ImageDestination : ComponentCollection
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// Specifies the pixel format of the destination image.
		/// Changing the value of this feature changes the data type of <b>ImageBuffer.pData</b> for requests. Possible values are listed in section <i>Destination Image Pixel Formats</i> in <i>welbeRo_Acquire API.chm</i>.
		/// </summary>
		/// <group name="category.ImageDestination.Format">Overview of supported pixel formats and their availability: <link status.PIXELFORMAT>Pixel Formats</link></group>
		public readonly EnumPropertyI<ImageDestinationPixelFormat> pixelFormat;	///<param group="category.ImageDestination.Format">format of the destination image</param>
		/// <summary>
		/// This property is used to set the scaler mode.
		/// The ScalerInterpolationMode property is used to set the scaler interpolation mode.
		/// </summary>
		/// <group name="category.ImageDestination.Interpolation">Property to control scaler interpolation</group>
		public readonly EnumPropertyI<ScalerMode> scalerMode;	///<param group="category.ImageDestination.Interpolation">scaler mode after demosaicing</param>
		/// <summary>
		/// This property is used to set the scaler interpolation mode.
		/// The ScalerMode property is used to set the scaler mode.
		/// </summary>
		/// <group name="category.ImageDestination.Interpolation">Property to control scaler interpolation</group>
		public readonly EnumPropertyI<ScalerInterpolationMode> scalerInterpolationMode;	///<param group="category.ImageDestination.Interpolation">algorithm for scale-up or scale-down</param>
		/// <summary>
		/// A value of this property is a numeric value. The unit is Pixel. Changing the value of this feature changes the property <b>ImageBuffer.iWidth</b> for requests.
		/// This feature is part of the setting lists <i>[ImageDestination]</i> and <i>[ImageDestination]<b>Preview</b></i>.
		/// </summary>
		public readonly PropertyI imageWidth;	///<param group="category.ImageDestination.HeightWidth">width of the destination image</param>
		/// <summary>
		/// A value of this property is a numeric value. The unit is Pixel. Changing the value of this feature changes the property <b>ImageBuffer.iHeight</b> for requests.
		/// This feature is part of the setting lists <i>[ImageDestination]</i> and <i>[ImageDestination]<b>Preview</b></i>.
		/// </summary>
		public readonly PropertyI imageHeight;	///<param group="category.ImageDestination.HeightWidth">height of the destination image</param>

		/// <summary>
		/// Binds to the "Base" setting; the other constructor selects a named setting.
		/// </summary>
		internal ImageDestination(Device device) : this(device, "Base") {}
		internal ImageDestination(Device device, string settingName) : base(device, settingName, "ImageDestination")
		{
			pixelFormat = new EnumPropertyI<ImageDestinationPixelFormat>(hObj, "PixelFormat");
			scalerInterpolationMode = new EnumPropertyI<ScalerInterpolationMode>(hObj, "ScalerInterpolationMode");
			scalerMode = new EnumPropertyI<ScalerMode>(hObj, "ScalerMode");
			imageWidth = new PropertyI(hObj, "ImageWidth");
			imageHeight = new PropertyI(hObj, "ImageHeight");
		}
	}
}
