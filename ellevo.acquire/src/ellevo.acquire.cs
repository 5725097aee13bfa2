using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace ellevo.acquire
{
	public static class ImageBufferPixelFormatExtension
	{
		public static ImageDestinationPixelFormat asImageDestinationPixelFormat(this ImageBufferPixelFormat imageBufferPixelFormat)
		{
			// This is a one-to-one mapping by name. A buffer format with no destination equivalent
			// throws ArgumentException, so a new enum value needs a case added here.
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
				default:
					throw new System.ArgumentException("Unknown ImageBufferPixelFormat passed");
			}
		}

		//-----------------------------------------------------------------------------
		public static VirtualDeviceTestMode virtualDeviceTestMode(this ImageBufferPixelFormat imageBufferPixelFormat)
		//-----------------------------------------------------------------------------
		{
			// Formats without a dedicated test pattern, including auto and all mono formats except
			// mono12Packed_V2, fall back to movingMonoRamp. The 10-bit YUV formats share the
			// pattern of their 8-bit counterparts.
			switch (imageBufferPixelFormat)
			{
				case ImageBufferPixelFormat.raw: return VirtualDeviceTestMode.movingBayerDataRamp;
				case ImageBufferPixelFormat.RGB888Packed: return VirtualDeviceTestMode.movingRGB888PackedImage;
				case ImageBufferPixelFormat.RGBx888Packed: return VirtualDeviceTestMode.movingRGBx888PackedImage;
				case ImageBufferPixelFormat.RGBx888Planar: return VirtualDeviceTestMode.movingRGBx888PlanarImage;
				case ImageBufferPixelFormat.YUV422Packed: return VirtualDeviceTestMode.movingYUV422PackedRamp;
				case ImageBufferPixelFormat.YUV422_10Packed: return VirtualDeviceTestMode.movingYUV422PackedRamp;
				case ImageBufferPixelFormat.YUV422Planar: return VirtualDeviceTestMode.movingYUV422PlanarRamp;

				case ImageBufferPixelFormat.RGB101010Packed: return VirtualDeviceTestMode.movingRGB101010PackedImage;
				case ImageBufferPixelFormat.RGB121212Packed: return VirtualDeviceTestMode.movingRGB121212PackedImage;
				case ImageBufferPixelFormat.RGB141414Packed: return VirtualDeviceTestMode.movingRGB141414PackedImage;
				case ImageBufferPixelFormat.RGB161616Packed: return VirtualDeviceTestMode.movingRGB161616PackedImage;

				case ImageBufferPixelFormat.YUV422_UYVYPacked: return VirtualDeviceTestMode.movingYUV422_UYVYPackedRamp;
				case ImageBufferPixelFormat.YUV422_UYVY_10Packed: return VirtualDeviceTestMode.movingYUV422_UYVYPackedRamp;

				case ImageBufferPixelFormat.mono12Packed_V2: return VirtualDeviceTestMode.horizontalMono12Packed_V2Ramp;

				case ImageBufferPixelFormat.BGR888Packed: return VirtualDeviceTestMode.movingBGR888PackedImage;
				case ImageBufferPixelFormat.BGR101010Packed_V2: return VirtualDeviceTestMode.movingBGRPacked_V2Image;

				case ImageBufferPixelFormat.YUV444_UYVPacked: return VirtualDeviceTestMode.movingYUV444_UYVPackedRamp;
				case ImageBufferPixelFormat.YUV444_UYV_10Packed: return VirtualDeviceTestMode.movingYUV444_UYVPackedRamp;
				case ImageBufferPixelFormat.YUV444Packed: return VirtualDeviceTestMode.movingYUV444PackedRamp;
				case ImageBufferPixelFormat.YUV444_10Packed: return VirtualDeviceTestMode.movingYUV444PackedRamp;

				default: return VirtualDeviceTestMode.movingMonoRamp;
			}
		}
	} // class ImageBufferPixelFormatExtension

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

	//-----------------------------------------------------------------------------
	public class ImageMemoryManager : ComponentList
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// Selects the mode that is used for allocating capture buffer memory for a device.
		/// </summary>
		/// <group name="category.ImageMemoryManager.Overview">Overview on memory usage</group>
		public readonly EnumPropertyI<MemoryManagerMode> mode;	///<param group="category.ImageMemoryManager.Overview">strategy how capture buffer memory is managed</param>
		/// <summary>
		/// [ro] Returns the amount of DMA capable system memory that has been allocated during the driver's internal memory management for both image and ancillary data.
		/// This consists of memory allocated by the driver in static pools, immediately when a device is initialized, and memory allocated on demand (e.g. the sequence detector).
		/// Please note that under some circumstances this value will be an estimate only (<b>ImageMemoryManager.Mode</b> is set to <i>default</i>
		/// and <b>ImageRequestControl.Mode</b> is set to <i>Manual</i> only for instance). 
		/// Memory allocated for static pools will not be deallocated while the driver is running but memory allocated on demand can be deallocated again in certain situations (e.g. when multi-part data acquisition is disabled again).
		/// This information is exclusively for debugging purposes. To retrieve information regarding DMA memory usage the property <b>ImageMemoryManagerModeDefault.DMAMemoryGoal_kB</b> can be used.
		/// </summary>
		public readonly PropertyI allocatedDMAMemory_bytes;	///<param group="category.ImageMemoryManager.DMAMemory">currently allocated DMA memory</param>
		/// <summary>
		/// [ro] Returns the amount of DMA capable system memory currently in use by the driver.
		/// This is the driver's own memory management. The amount of memory owned by the bm library may or may not be larger.
		/// The value provided by this property can only be an estimate (<b>ImageRequestControl.Mode</b> is set to <i>Manual</i> only for instance).
		/// To retrieve information regarding DMA memory usage the property <b>ImageMemoryManagerModeDefault.DMAMemoryGoal_kB</b> can be used.
		/// </summary>
		public readonly PropertyI usedDMAMemory_bytes;	///<param group="category.ImageMemoryManager.DMAMemory">currently used DMA memory</param>
		public readonly PropertyI usedBlocks;	///<param>number of blocks that are currently in use</param>
		/// <summary>
		/// Selects handling of capture buffers allocated for the pool. The pool is just used to get a pseudo realtime behavior. However, it's capacity is limited. Thus image acquisition may stop, if this limitation is reached.
		/// </summary>
		/// <group name="category.ImageMemoryManager.DMAPool">Advanced memory management: DMA pool</group>
		public readonly EnumPropertyI<MemoryManagerPoolMode> poolMode;	///<param group="category.ImageMemoryManager.DMAPool">pool handling mode</param>
		/// <summary>
		/// Selects the size of a block queued for <i>PoolMode</i> <i>Auto</i> and <i>Manual</i>.
		/// </summary>
		/// <group name="category.ImageMemoryManager.DMAPool">Advanced memory management: DMA pool</group>
		public readonly PropertyI poolBlockSize_bytes;	///<param group="category.ImageMemoryManager.DMAPool">pool block size</param>
		/// <summary>
		/// [ro] Shows the number of blocks used for this purpose. This property is automatically calculated by the driver based on the needs and size of previews queued and either the <i>kB</i> value of <i>PoolQueue_kB</i> and/or <i>PoolSize_kB</i> depending on the current configuration.
		/// </summary>
		/// <group name="category.ImageMemoryManager.DMAPool">Advanced memory management: DMA pool</group>
		public readonly PropertyI poolBlockCount;	///<param group="category.ImageMemoryManager.DMAPool">optimal pool block count</param>

		public ImageMemoryManager(Device device) : base(device, DeviceListType.last)
		{
			// If the memory manager list could not be found, every property here stays null.
			if (isOK)
			{
				mode = new EnumPropertyI<MemoryManagerMode>(hObj, "Mode");
				allocatedDMAMemory_bytes = new PropertyI(hObj, "AllocatedDMAMemory_bytes");
				usedDMAMemory_bytes = new PropertyI(hObj, "UsedDMAMemory_bytes");
				usedBlocks = new PropertyI(hObj, "UsedBlocks");
				poolMode = new EnumPropertyI<MemoryManagerPoolMode>(hObj, "PoolMode");
				poolBlockSize_bytes = new PropertyI(hObj, "PoolBlockSize_bytes");
				poolBlockCount = new PropertyI(hObj, "PoolBlockCount");
			}
		}
	} // class ImageMemoryManager

	//-----------------------------------------------------------------------------
	public sealed class ImageProcessing : ComponentCollection
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// For each image, this defines the kind of on-board bayer algorithm applied on raw images to convert these images to RGB format.
		/// On devices not able to offer raw images, this property is not provided anyway. This is the case for all monochrome devices for instance.
		/// </summary>
		/// <group name="category.ImageProcessing.Color">Types of color algorithms that a device can implement</group>
		public readonly EnumPropertyI<BayerConversionMode> bayerConversionMode;	///<param group="category.ImageProcessing.Color">Mode for converting raw images to RGB images</param>
		/// <summary>
		/// Configuration mode for the modules white balance, correction matrix, color space conversion, YUV->RGB conversion.
		/// </summary>
		public readonly EnumPropertyI<ColorProcessingMode> colorProcessing;	///<param>Configuration mode for the modules white balance, correction matrix, color space conversion, YUV->RGB conversion</param>
		/// <summary>
		/// This property is used to control the white balance parameters and related data. For information about the possible values to assign to this property and details in which device class such a supporting modules normally is available, or how to trigger auto white balance, see the detailed description of this property.
		/// </summary>
		public readonly EnumPropertyI<WhiteBalanceParameter> whiteBalance;	///<param>Control the white balance parameters and related data</param>
		public readonly EnumPropertyI<WhiteBalanceCalibrationMode> whiteBalanceCalibration;	///<param></param>
		public readonly EnumPropertyI<ImageProcessingFilter> filter;	///<param></param>
		/// <summary>
		/// Sets the operational mode of the mirror operation. Possible values are: <i>Global</i> where the mode is picked from MirrorModeGlobal, and <i>Per-Channel</i> where Mode from MirrorParameters is used.
		/// </summary>
		/// <group name="category.ImageProcessing.Mirror">Mirroring effect module</group>
		public readonly EnumPropertyI<MirrorOperationMode> mirrorOperationMode;	///<param group="category.ImageProcessing.Mirror">Operational mode of the mirror operation</param>
		/// <summary>
		/// Controls the global mirror mode.
		/// </summary>
		public readonly EnumPropertyI<MirrorMode> mirrorModeGlobal;	///<param>Global mirror mode (needs MirrorOperationMode set to Global)</param>
		/// <summary>
		/// Specifies the mode of operation for the defective pixels filter (if implemented). If in <i>Automatic</i> mode, DefectivePixelsFilterLeakyPixelDeviation_ADCLimit and DefectivePixelsFilterColdPixelDeviation_pc are used.
		/// </summary>
		/// <group name="category.ImageProcessing.DefectivePixelFilter">Defective Pixel Filter settings</group>
		public readonly EnumPropertyI<DefectivePixelsFilterMode> defectivePixelsFilterMode;	///<param group="category.ImageProcessing.DefectivePixelFilter">Defective Pixel Filter mode of operation</param>
		/// <summary>
		/// Used to control the detection threshold. This is achieved by applying a percentage deviation within the specified ADC codes towards the value 0, e.g. value 10 for a deviation of 10% of 4096 ADC codes = 409.6 ADC codes.
		/// </summary>
		public readonly PropertyI defectivePixelsFilterLeakyPixelDeviation_ADCLimit;	///<param></param>
		/// <summary>
		/// Used to control the detection threshold. This is achieved by applying a percentage deviation within the specified number of ADC codes towards the value 4000, e.g. for a deviation of 20% of 4096 ADC codes = 819.2 ADC codes.
		/// </summary>
		public readonly PropertyI defectivePixelsFilterColdPixelDeviation_pc;	///<param></param>
		/// <summary>
		/// Specifies the mode of operation for the FlatField filter (if implemented). If in <i>Automatic</i> mode, the property FlatFieldFilterCalibrationImageCount is used.
		/// </summary>
		public readonly EnumPropertyI<FlatFieldFilterMode> flatFieldFilterMode;	///<param></param>
		/// <summary>
		/// Used to control the number of calibration images the filter should be calculated from.
		/// </summary>
		public readonly PropertyI flatFieldFilterCalibrationImageCount;	///<param></param>
		/// <summary>
		/// Specifies the mode of operation for the DarkCurrent filter (if implemented). If in <i>Automatic</i> mode, the property DarkCurrentFilterCalibrationImageCount is used.
		/// </summary>
		public readonly EnumPropertyI<DarkCurrentFilterMode> darkCurrentFilterMode;	///<param></param>
		/// <summary>
		/// Used to control the number of calibration images the filter should be calculated from.
		/// </summary>
		public readonly PropertyI darkCurrentFilterCalibrationImageCount;	///<param></param>
		/// <summary>
		/// This property enables or disables the gain, offset and knee hot pixel, raw data module.
		/// </summary>
		/// <group name="category.ImageProcessing.GainOffsetKnee">Hot pixel, raw data module (gain, offset, knee) settings</group>
		public readonly PropertyBool gainOffsetKneeEnable;	///<param group="category.ImageProcessing.GainOffsetKnee">This property enables or disables the gain, offset and knee hot pixel, raw data module</param>
		/// <summary>
		/// This property is used to control black level offset for the gain, offset and knee hot pixel, raw data module when the RGB value is calculated.
		/// </summary>
		public readonly PropertyF gainOffsetKneeMasterOffset_pc;	///<param>Control black level offset for the gain, offset and knee hot pixel, raw data module</param>
		/// <summary>
		/// Sets the mode how the saturation value is determined. In <i>Parameter</i> mode, Saturation is used. In <i>Automatic</i> mode, the saturation value is determined by the current device sensor configuration.
		/// </summary>
		/// <group name="category.ImageProcessing.Saturation">Saturation control</group>
		public readonly EnumPropertyI<SaturationMode> saturationMode;	///<param group="category.ImageProcessing.Saturation">saturation operational mode</param>
		/// <summary>
		/// Saturation value to be applied in <i>Parameter</i> mode.
		/// </summary>
		public readonly PropertyI saturation_pc;	///<param></param>
		/// <summary>
		/// Factor for the weighting of the UV component.
		/// </summary>
		public readonly PropertyF uvWeighting;	///<param></param>
		/// <summary>
		/// Controls if the LUT module is bypassed.
		/// </summary>
		public readonly PropertyBool lutEnable;	///<param></param>
		/// <summary>
		/// Determines which LUTParameters are used.
		/// </summary>
		public readonly EnumPropertyI<LUTMode> lutMode;	///<param></param>
		/// <summary>
		/// Selects the implementation used if an operation domain is a software LUT.
		/// </summary>
		public readonly EnumPropertyI<LUTInterpolationMode> lutInterpolationMode;	///<param></param>
		/// <summary>
		/// Specifies the implementation used when calculating the LUT mapping on the driver (if available). This feature allows a user to specify if the LUT operations should be executed by the hardware or the driver (by means of up to later PC hardware specific optimized parts). Users might experience lower CPU usage when executing in hardware, but the mapping on the driver might offer more mapping values. Please note that this feature has no impact if LUTMode is set to <i>Delta</i>.
		/// </summary>
		public readonly EnumPropertyI<LUTImplementation> lutImplementation;	///<param></param>
		/// <summary>
		/// [ro] Specifies the implementation used when calculating the LUT mapping on the device hardware.
		/// </summary>
		public readonly EnumPropertyI<LUTMapping> lutMappingHardware;	///<param></param>
		/// <summary>
		/// [ro] Specifies the implementation used when calculating the LUT mapping on the driver.
		/// </summary>
		public readonly EnumPropertyI<LUTMapping> lutMappingSoftware;	///<param></param>
		/// <summary>
		/// Controls the tap sort filter module.
		/// </summary>
		/// <group name="category.ImageProcessing.TapSort">Tap sort settings</group>
		public readonly PropertyBool tapSortEnable;	///<param group="category.ImageProcessing.TapSort"></param>
		public readonly ReadOnlyCollection<GainOffsetKneeChannelParameters> gainOffsetKneeParameters;	///<param>A readonly collection containing all hot pixel, raw data module (gain, offset, knee) channel structures.</param>
		public readonly ReadOnlyCollection<MirrorParameters> mirrorParameters;	///<param>A readonly collection containing all mirror parameter structures.</param>
		public readonly ReadOnlyCollection<LUTParameters> lutParameters;	///<param>A readonly collection containing all lut parameter structures.</param>
		public readonly ReadOnlyCollection<WhiteBalanceSettings> whiteBalanceSettings;	///<param>A readonly collection containing all white balance settings structures.</param>

		/// <summary>
		/// [ro] returns the number of hot pixel, raw data module (gain, offset, knee) channel structure.
		/// </summary>
		/// <group name="category.ImageProcessing.GainOffsetKnee">Hot pixel, raw data module (gain, offset, knee) settings</group>
		public int GainOffsetKneeParameterCount
		{
			get { return this.gainOffsetKneeParameters.Count; }
		}

		/// <summary>
		/// [ro] returns the number of available LUT structures.
		/// </summary>
		public int LUTParameterCount
		{
			get { return this.lutParameters.Count; }
		}

		/// <summary>
		/// [ro] Returns the number available white balance setting structures (WhiteBalanceSettings).
		/// </summary>
		public int WBUserSettingCount
		{
			get { return this.whiteBalanceSettings.Count; }
		}

		internal ImageProcessing(Device device) : this(device, "Base") {}
		internal ImageProcessing(Device device, string settingName) : base(device, settingName, "ImageProcessing")
		{
			bayerConversionMode = new EnumPropertyI<BayerConversionMode>(hObj, "BayerConversionMode");
			colorProcessing = new EnumPropertyI<ColorProcessingMode>(hObj, "ColorProcessing");
			whiteBalance = new EnumPropertyI<WhiteBalanceParameter>(hObj, "WhiteBalance");
			whiteBalanceCalibration = new EnumPropertyI<WhiteBalanceCalibrationMode>(hObj, "WhiteBalanceCalibration");
			filter = new EnumPropertyI<ImageProcessingFilter>(hObj, "Filter");

			// do not call to EnumPropertyI.read anywhere in this constructor as it might be impossible to read the underlying value already
			// as saving these settings as the default might not have been done yet for instance
			int subhModeObj;
			if (this.hasList("DefectivePixelsFilter", out subhModeObj))
			{
				// All filter, mirror, saturation, LUT and tap-sort handles stay null when their
				// list is missing on the device. Check for null before use.
				this.defectivePixelsFilterMode = new EnumPropertyI<DefectivePixelsFilterMode>(subhModeObj, "Mode");
				this.defectivePixelsFilterLeakyPixelDeviation_ADCLimit = new PropertyI(subhModeObj, "LeakyPixelDeviation_ADCLimit");
				this.defectivePixelsFilterColdPixelDeviation_pc = new PropertyI(subhModeObj, "ColdPixelDeviation_pc");
			}

			if (this.hasList("FlatFieldFilter", out subhModeObj))
			{
				this.flatFieldFilterMode = new EnumPropertyI<FlatFieldFilterMode>(subhModeObj, "Mode");
				this.flatFieldFilterCalibrationImageCount = new PropertyI(subhModeObj, "CalibrationImageCount");
			}

			if (this.hasList("DarkCurrentFilter", out subhModeObj))
			{
				this.darkCurrentFilterMode = new EnumPropertyI<DarkCurrentFilterMode>(subhModeObj, "Mode");
				this.darkCurrentFilterCalibrationImageCount = new PropertyI(subhModeObj, "CalibrationImageCount");
			}

			int subhObj;
			ComponentList subList;
			int i;
			List<GainOffsetKneeChannelParameters> gainOffsetKneeParameters;
			if (this.hasList("GainOffsetKnee", out subhModeObj))
			{
				this.gainOffsetKneeEnable = new PropertyBool(subhModeObj, "GainOffsetKneeEnable");
				this.gainOffsetKneeMasterOffset_pc = new PropertyF(subhModeObj, "GainOffsetKneeMasterOffset_pc");

				if (ComponentSearchMode.searchLists.hasComponent(subhModeObj, "GainOffsetKneeChannels", out subhObj))
				{
					subList = new ComponentList(subhObj);
					i = 0;
					gainOffsetKneeParameters = new List<GainOffsetKneeChannelParameters>();
					// Channels are collected from Channel-0 upward and collection stops at the
					// first missing index, so a gap hides every later channel.
					while (subList.hasList("Channel-" + i, out subhObj))
					{
						gainOffsetKneeParameters.Add(new GainOffsetKneeChannelParameters(subhObj));
						++i;
					}
					// Only assigned when the GainOffsetKnee list and its channel list exist.
					// Otherwise this collection stays null, and GainOffsetKneeParameterCount
					// throws NullReferenceException.
					this.gainOffsetKneeParameters = gainOffsetKneeParameters.AsReadOnly();
				}
			}

			if (this.hasList("Mirror", out subhModeObj))
			{
				this.mirrorOperationMode = new EnumPropertyI<MirrorOperationMode>(subhModeObj, "MirrorOperationMode");
				this.mirrorModeGlobal = new EnumPropertyI<MirrorMode>(subhModeObj, "MirrorModeGlobal");
				if (ComponentSearchMode.searchLists.hasComponent(subhModeObj, "MirrorChannels", out subhObj))
				{
					subList = new ComponentList(subhObj);
					i = 0;
					List<MirrorParameters> mirrorParameters = new List<MirrorParameters>();
					while (subList.hasList("Channel-" + i, out subhObj))
					{
						mirrorParameters.Add(new MirrorParameters(subhObj));
						++i;
					}
					// Stays null when there is no Mirror list or no MirrorChannels list.
					this.mirrorParameters = mirrorParameters.AsReadOnly();
				}
			}

			if (this.hasList("Saturation", out subhModeObj))
			{
				this.saturationMode = new EnumPropertyI<SaturationMode>(subhModeObj, "Mode");
				this.saturation_pc = new PropertyI(subhModeObj, "Saturation_pc");
				this.uvWeighting = new PropertyF(subhModeObj, "UVWeighting");
			}

			if (this.hasList("LUTOperations", out subhModeObj))
			{
				this.lutEnable = new PropertyBool(subhModeObj, "LUTEnable");
				this.lutMode = new EnumPropertyI<LUTMode>(subhModeObj, "LUTMode");
				this.lutInterpolationMode = new EnumPropertyI<LUTInterpolationMode>(subhModeObj, "LUTInterpolationMode");
				this.lutImplementation = new EnumPropertyI<LUTImplementation>(subhModeObj, "LUTImplementation");
				this.lutMappingHardware = new EnumPropertyI<LUTMapping>(subhModeObj, "LUTMappingHardware");
				this.lutMappingSoftware = new EnumPropertyI<LUTMapping>(subhModeObj, "LUTMappingSoftware");

				if (ComponentSearchMode.searchLists.hasComponent(subhModeObj, "LUTs", out subhObj))
				{
					subList = new ComponentList(subhObj);
					i = 0;
					List<LUTParameters> lutParameters = new List<LUTParameters>();
					// LUTs are numbered from LUT-0 with no gaps allowed, the same as channels. If
					// this is never assigned, LUTParameterCount throws.
					while (subList.hasList("LUT-" + i, out subhObj))
					{
						lutParameters.Add(new LUTParameters(subhObj));
						++i;
					}
					this.lutParameters = lutParameters.AsReadOnly();
				}
			}

			if (this.hasList("TapSort", out subhModeObj))
			{
				this.tapSortEnable = new PropertyBool(subhModeObj, "TapSortEnable");
			}

			// check for user defined white balance entries
			i = 1;
			List<WhiteBalanceSettings> whiteBalanceSettings = new List<WhiteBalanceSettings>();
			while ((i < 5) && this.hasList("WhiteBalanceSettings-" + i, out subhModeObj))
			{
				whiteBalanceSettings.Add(new WhiteBalanceSettings(subhModeObj));
				++i;
			}
			// Unlike the other collections this one is always assigned, and it is empty when there
			// are no user sets, so WBUserSettingCount is never a null dereference.
			this.whiteBalanceSettings = whiteBalanceSettings.AsReadOnly();
		}
	} // class ImageProcessing

	//-----------------------------------------------------------------------------
	public class ImageRequestControl : ComponentList
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// Selects the mode that is used for requesting buffers for a device.
		/// </summary>
		/// <group name="category.ImageRequestControl.Overview">Overview about management modes of image requests</group>
		public readonly EnumPropertyI<ImageRequestControlMode> mode;	///<param group="category.ImageRequestControl.Overview">Manage media type: video or still images</param>
		/// <summary>
		/// [ro] Specifies the number of images that are actually available in the result queue.
		/// This is the total amount of images, belonging to different requests. So if one wants to get all requests currently in the result queue the first time an image has been captured, a significant number of images might actually be available for further processing.
		/// </summary>
		public readonly PropertyI imageCount;	///<param>Number of images currently available in the result queue</param>
		/// <summary>
		/// [ro] This feature returns the number of the setting that is currently in use.
		/// If a problem analysis is required, this number as well as the content of <i>devicesetting<number>.dsc</i> can be included in the report made to the dealer.
		/// </summary>
		public readonly PropertyI setting;	///<param>Returns the number of the setting that is currently in use</param>
		/// <summary>
		/// [ro] This feature returns the number of result queue.
		/// </summary>
		public readonly PropertyI resultQueue;	///<param></param>
		/// <summary>
		/// [ro] Defines the number of the request that in the result queue that should be returned to the user with a 'imageRequestWaitFor|getResult' call. If 'RequestToUse' is ImageRequestControlMode::ManualGet this value maps to the index of the buffer queue(s) which is(are) returned to the user.
		/// </summary>
		public readonly PropertyI requestToUse;	///<param></param>

		internal int maskedHObj
		{
			// Keeps only the low 16 bits of the handle, e.g. 0x00030005 becomes 0x0005.
			get { return hObj & 65535; }
		}

		internal ImageRequestControl(Device device) : this(device, "Base") { }
		internal ImageRequestControl(Device device, string name)
			: this(DeviceListType.requestCtrl.findList(device, name))
		{
		}

		internal ImageRequestControl(int hList)
			: base(hList)
		{
			mode = new EnumPropertyI<ImageRequestControlMode>(hObj, "Mode");
			imageCount = new PropertyI(hObj, "ImageCount");
			setting = new PropertyI(hObj, "Setting");
			resultQueue = new PropertyI(hObj, "ResultQueue");
			requestToUse = new PropertyI(hObj, "RequestToUse");
		}
	} // class ImageRequestControl

	//-----------------------------------------------------------------------------
	public static class ImageRequestParamExtension
	//-----------------------------------------------------------------------------
	{
		//-----------------------------------------------------------------------------
		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_GetImageRequestParamS(int hDrv, int requestNr, ImageRequestParam param, [Out] StringBuilder buf, int bufSize);

		//-----------------------------------------------------------------------------
		public static string asString(this ImageRequestParam param, Device device, int requestNr)
		//-----------------------------------------------------------------------------
		{
			// The string can be no longer than this 32-character capacity, since that is the size
			// passed to the native call. A negative return code raises an exception naming the
			// call and the device.
			StringBuilder sb = new StringBuilder(32);
			DevMgrError result = DMR_GetImageRequestParamS(device.hDrv, requestNr, param, sb, sb.Capacity);
			if (result < 0)
			{
				throw new AcquireDevMgrException(result, "DMR_GetImageRequestParamS", device);
			}
			return sb.ToString();
		}
	}

	//-----------------------------------------------------------------------------
	public class Info : ComponentList
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// Retrieves an internal version number.
		/// </summary>
		public readonly PropertyS deviceDriverVersion;	///<param></param>
		/// <summary>
		/// Retrieves the date the device driver was built.
		/// </summary>
		public readonly PropertyS driverDate;	///<param></param>
		/// <summary>
		/// Retrieves the device driver's version number.
		/// </summary>
		public readonly PropertyS driverVersion;	///<param></param>
		/// <summary>
		/// [ro] Returns whether the device can be opened and whether a connection to that device has been successfully established.
		/// </summary>
		public readonly EnumPropertyI<DeviceState> state;	///<param></param>
		/// <summary>
		/// [ro] Contains a list of the settings that are currently loaded for the device.
		/// </summary>
		public readonly PropertyS loadedSettings;	///<param></param>
		/// <summary>
		/// [ro] Retrieves the name of the file the device logs output into in case of driver mode <i>Direct</i>.
		/// </summary>
		public readonly PropertyS logFile;	///<param></param>
		/// <summary>
		/// [ro] Returns the device specific start/row address alignment required when providing custom buffers for an acquisition request (if supported by the device).
		/// </summary>
		public readonly PropertyI captureBufferAlignment;	///<param></param>

		public virtual string versionString
		{
			get { return "driver v. " + driverVersion; }
		}

		public virtual string sensorString
		{
			get { return string.Empty; }
		}

		public Info(Device device) : base(device, DeviceListType.info)
		{
			deviceDriverVersion = new PropertyS(hObj, "DeviceDriverVersion");
			driverDate = new PropertyS(hObj, "DriverDate");
			driverVersion = new PropertyS(hObj, "DriverVersion");
			state = new EnumPropertyI<DeviceState>(hObj, "State");
			loadedSettings = new PropertyS(hObj, "LoadedSettings");
			logFile = new PropertyS(hObj, "LogFile");
			captureBufferAlignment = new PropertyI(hObj, "CaptureBufferAlignment");
		}

		public override string ToString()
		{
			string result = versionString;
			string sensor = sensorString;
			// The "; " separator is only added when there is sensor text, e.g. "driver v. X" alone
			// for a non-camera, or "driver v. X; 1280x1024 ... sensor" for a camera.
			if (sensor != string.Empty)
			{
				result += "; " + sensor;
			}

			return result;
		}
	} // class Info

	//-----------------------------------------------------------------------------
	public class InfoBlueDevice : Info
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// [ro] Retrieves the maximum X resolution of the camera's sensor in pixels.
		/// </summary>
		/// <group name="category.Info.Sensor">Information about the device's control unit</group>
		public readonly PropertyI sensorXRes;	///<param group="category.Info.Sensor"></param>
		/// <summary>
		/// [ro] Retrieves the maximum Y resolution of the camera's sensor in pixels.
		/// </summary>
		public readonly PropertyI sensorYRes;	///<param></param>
		/// <summary>
		/// [ro] Retrieves whether the camera has a mono or a CFA sensor or is a trilinear camera.
		/// </summary>
		public readonly EnumPropertyI<InfoSensorColorMode> sensorColorMode;	///<param></param>
		/// <summary>
		/// [ro] Retrieves whether the camera has a line scan sensor or an area scan sensor.
		/// </summary>
		public readonly EnumPropertyI<InfoSensorType> sensorType;	///<param></param>

		public override string sensorString
		{
			get {
				// Null on devices that are not cameras or have no "Camera" list, and then no
				// sensor text is produced. The other sensor properties are created together with
				// it, so they are non-null whenever it is.
				if (sensorXRes == null)
				{
					return string.Empty;
				}
				string sensorTypeStr;

				// Converting sensorType to a string may fail, for example when the device does not
				// provide the value. The type is then left out instead of losing the whole sensor
				// string.
				try
				{
					sensorTypeStr = " " + sensorType;
				}
				catch
				{
					sensorTypeStr = string.Empty;
				}
				return sensorXRes + "x" + sensorYRes + " " + sensorColorMode + sensorTypeStr + " sensor";
			}
		}

		public InfoBlueDevice(Device device) : base(device)
		{
			// Sensor properties are only looked up when the base list was found.
			if (isOK)
			{
				DeviceClass deviceClass;

				deviceClass = (DeviceClass)device.deviceClass;
				// Sensor properties are only looked up for camera and intelligent camera device
				// classes; for all other classes they stay null.
				if ((deviceClass == DeviceClass.camera) || (deviceClass == DeviceClass.intelligentCamera))
				{
					int hObj;
					if (hasList("Camera", out hObj))
					{
						sensorXRes = new PropertyI(hObj, "SensorXRes");
						sensorYRes = new PropertyI(hObj, "SensorYRes");
						sensorColorMode = new EnumPropertyI<InfoSensorColorMode>(hObj, "SensorColorMode");
						sensorType = new EnumPropertyI<InfoSensorType>(hObj, "SensorType");
					}
				}
			}
		}
	} // class InfoBlueDevice

	//-----------------------------------------------------------------------------
	public class InfoBlueCOUGAR : InfoBlueDevice
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// [ro] The camera's boot loader version.
		/// </summary>
		/// <group name="category.Info.CO">Device level versions (mvBlueCOUGAR* only)</group>
		public readonly PropertyI64 deviceBootloaderVersion;	///<param group="category.Info.CO"></param>
		/// <summary>
		/// [ro] The camera's file system version.
		/// </summary>
		public readonly PropertyI64 deviceRFSVersion;	///<param></param>
		/// <summary>
		/// [ro] The camera's kernel version.
		/// </summary>
		public readonly PropertyI64 deviceKernelVersion;	///<param></param>
		/// <summary>
		/// [ro] The device's FPGA version.
		/// </summary>
		public readonly PropertyI64 deviceFPGAVersion;	///<param></param>
		/// <summary>
		/// [ro] The device's current status.
		/// </summary>
		public readonly PropertyI64 deviceStatus;	///<param></param>
		/// <summary>
		/// [ro] a device status message
		/// </summary>
		public readonly PropertyS deviceStatusMessage;	///<param></param>
		/// <summary>
		/// [ro] Retrieves the sensor revision the camera actually uses.
		/// </summary>
		public readonly PropertyI64 deviceSensorRevision;	///<param></param>
		/// <summary>
		/// Indicates the current TCP connection state between this user space driver and the device kernel level driver. The state can only be monitored and cannot be changed by the user Possible values are:  <ul><li>csUnknown: the connection state is currently unknown (this is a status that could occur if the user space driver has lost communication with the driver. A communication loss will definitely not happen with a harmless GUI but for instance when a user mode device removed call has been issued and the driver and returned accordingly)</li> <li>csDisconnected: no TCP connection to the device driver could be established (this normally indicates that the device driver is not running on the specified address. As the device itself is streaming already it is an indicator that the device is connected but the device driver isn’t so it might be accessed by a third party client as there is no way such third party accesses could be prevented (wrong address or port</li> <li>csTimedOut: No connection could be established as the connection attempt itself ran into a timeout. This normally indicates that there is a problem on the network itself.</li> <li>csConnected: The TCP connection between the device driver and this user space driver could be established without any problem</li> <li>csRefused: The TCP connection could not be established because the connection attempt has been refused by the server. Either there has been also a wrong port setting or this device (if using a lwIP device driver) has no network stream implementation but only a UDP implementation so TCP connections will always be refused (no TCP implementation within the device driver at all)</li> </ul> This feature is not available for BlueDevices.
		/// </summary>
		public readonly PropertyI clientConnectionState;	///<param></param>

		public override string versionString
		{
			get
			{
				// Null when the product check skipped version creation; only the driver version is
				// reported then.
				if (deviceKernelVersion == null)
				{
					return base.versionString;
				}
				return base.versionString + "; kernel v. " + deviceKernelVersion + "; bootloader v. " + deviceBootloaderVersion + "; file system v. " + deviceRFSVersion + "; fpga v. " + deviceFPGAVersion;
			}
		}

		public override string sensorString
		{
			get
			{
				if (deviceSensorRevision == null)
				{
					return base.sensorString;
				}
				return base.sensorString + " revision " + deviceSensorRevision;
			}
		}

		public InfoBlueCOUGAR(Device device) : base(device)
		{
			if (isOK)
			{
				string product = device.product;

				int hObj;
				if (hasList("Camera", out hObj))
				{
					// Versions are only attached for products that start with "mv" and whose
					// character at index 13 is not 'S'. The name must be at least 14 characters
					// long, otherwise the indexer throws. The version properties stay null in the
					// other case, and versionString and sensorString rely on that to fall back to
					// the base text.
					if (product.StartsWith("mv") && (product[13] != 'S'))
					{
						deviceBootloaderVersion = new PropertyI64(hObj, "DeviceBootloaderVersion");
						deviceRFSVersion = new PropertyI64(hObj, "DeviceRFSVersion");
						deviceKernelVersion = new PropertyI64(hObj, "DeviceKernelVersion");
						deviceFPGAVersion = new PropertyI64(hObj, "DeviceFPGAVersion");
						deviceStatus = new PropertyI64(hObj, "DeviceStatus");
						deviceStatusMessage = new PropertyS(hObj, "DeviceStatusMessage");
						deviceSensorRevision = new PropertyI64(hObj, "DeviceSensorRevision");
					}

					// Created whenever a "Camera" list exists, independent of the product check
					// above.
					clientConnectionState = new PropertyI(hObj, "ClientConnectionState");
				}
			}
		}
	} // class InfoBlueCOUGAR

	//-----------------------------------------------------------------------------
	public class InfoBlueFOX : InfoBlueDevice
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// The camera's firmware version.
		/// </summary>
		/// <group name="category.Info.FO">Device level versions (mvBlueFOX* only)</group>
		public readonly PropertyI firmwareVersion;	///<param group="category.Info.FO"></param>
		/// <summary>
		/// An FPGA is located on the imager board. It controls the exposure timings of the progressive scan sensor.
		/// </summary>
		public readonly PropertyI sensorFPGAVersion;	///<param></param>
		/// <summary>
		/// Retrieves the sensor capabilties
		/// </summary>
		public readonly EnumPropertyI<InfoSensorCapablities> sensorCaps;	///<param></param>

		public override string versionString
		{
			get {
				// firmwareVersion is always created when isOK is true, so it is not checked for
				// null here, unlike sensorFPGAVersion, which needs a "Camera" list.
				string versionString = base.versionString + "; firmware v. " + firmwareVersion;
				if (sensorFPGAVersion != null)
				{
					versionString += "; sensor fpga v. " + sensorFPGAVersion;
				}
				return versionString;
			}
		}

		public override string sensorString
		{
			get
			{
				if (sensorCaps != null)
				{
					InfoSensorCapablities sensorCapState = sensorCaps;
					// Both all bits set and zero are treated as carrying no capability
					// information, and the capabilities suffix is left off.
					if (sensorCapState != (InfoSensorCapablities)0xffffffff && sensorCapState != 0)
					{
						return base.sensorString + " with capabilities " + sensorCapState;
					}
				}
				return base.sensorString;
			}
		}

		public InfoBlueFOX(Device device) : base(device)
		{
			// firmwareVersion is read from the Info list itself; the sensor properties come from
			// its "Camera" sublist.
			if (isOK)
			{
				firmwareVersion = new PropertyI(hObj, "FirmwareVersion");
				int hCameraObj;
				if (hasList("Camera", out hCameraObj))
				{
					sensorFPGAVersion = new PropertyI(hCameraObj, "SensorFPGAVersion");
					sensorCaps = new EnumPropertyI<InfoSensorCapablities>(hCameraObj, "SensorCaps");
				}
			}
		}
	} // class InfoBlueFOX

	//-----------------------------------------------------------------------------
	public abstract class IOSubSystem : ComponentList
	//-----------------------------------------------------------------------------
	{
		protected readonly int hDrv;

		///<summary>
		/// Read input port value
		///</summary>
		/// <group name="category.IOSubSystem.Register">Reading/writing registers</group>
		/// <returns></returns>
		public abstract uint readInputRegister();///<param group="category.IOSubSystem.Register"></param>
		///<summary>
		/// Read output port value
		///</summary>
		/// <returns></returns>
		public abstract uint readOutputRegister();

		///<summary>
		/// Write the output port value.
		///</summary>
		/// <param name="value"></param>
		/// <param name="mask"></param>
		public abstract void writeOutputRegister(uint value, uint mask);

		///<summary>
		/// Retrieve the number of digital inputs.
		///</summary>
		public int inputCount
		{
			get { return this.vInputs.Count; }
		}

		///<summary>
		/// Retrieve the number of digital outputs.
		///</summary>
		public int outputCount
		{
			get { return this.vOutputs.Count; }
		}

		// if several hardware real time controllers are present, each one is enumerated
		// as a list which afterwards can be obtained using a similar call to RTCtrProgram as to the digital inputs.
		public int RTCtrProgramCount
		{
			get { return this.RTCtrPrograms.Count; }
		}

		///<summary>
		/// Retrieve the number of configurations that allow for triggering a pulse internally (if supported by hardware).
		///</summary>
		/// <group name="category.IOSubSystem.InternalTrigger">Internal trigger mode of BlueFOX</group>
		public int pulseStartConfigurationCount	///<param group="category.IOSubSystem.InternalTrigger"></param>
		{
			get { return this.pulseStartConfigurations.Count; }
		}

		protected readonly List<DigitalInput> vInputs = new List<DigitalInput>();
		protected readonly List<DigitalOutput> vOutputs = new List<DigitalOutput>();
		protected readonly List<SyncOutput> vHDOutputs = new List<SyncOutput>();
		protected readonly List<SyncOutput> vVDOutputs = new List<SyncOutput>();
		protected readonly List<RTCtrProgram> RTCtrPrograms = new List<RTCtrProgram>();
		protected readonly List<PulseStartConfiguration> pulseStartConfigurations = new List<PulseStartConfiguration>();

		protected IOSubSystem(Device device) : base(device, DeviceListType.IOSubSystem)
		{
			// The driver handle is cached because the digital input and RT controller wrappers
			// need it.
			hDrv = device.hDrv;
		}

		protected void registerDigitalInput(PropertyBool reg)
		{
			// Inputs registered this way all get number 0 and use the property name as their
			// description.
			vInputs.Add(new DigitalInput(hDrv, reg, 0, reg.name));
		}

		protected void registerDigitalInput(PropertyBool reg, int nr, string desc)
		{
			vInputs.Add(new DigitalInput(hDrv, reg, nr, desc));
		}

		protected void registerDigitalOutput(PropertyBool reg, int nr, string desc)
		{
			vOutputs.Add(new DigitalOutput(reg, nr, desc));
		}

		protected void registerHDOutput(int hList)
		{
			vHDOutputs.Add(new SyncOutput(hList));
		}

		protected void registerVDOutput(int hList)
		{
			vVDOutputs.Add(new SyncOutput(hList));
		}

		protected void registerRTCtrProgram(int hList)
		{
			RTCtrPrograms.Add(new RTCtrProgram(hDrv, hList));
		}

		protected void registerPulseStartConfiguration(int hList)
		{
			// The index passed is the position this configuration will take in the list.
			pulseStartConfigurations.Add(new PulseStartConfiguration(hList, pulseStartConfigurations.Count));
		}

		/// <group name="category.IOSubSystem.RTCtrProgram">Information about the real-time controller(s)</group>
		protected void registerAllRTCtrPrograms(int cnt)
		{
			int hObj;
			// Probes the indices 0 to cnt-1. A missing index leaves a gap in the numbering but not
			// in the RTCtrPrograms list, so a list position does not have to equal the controller
			// index.
			for (uint i = 0; i < cnt; i++)
			{
				if (DeviceListType.RTCtr.hasList(hDrv, i, out hObj))
				{
					registerRTCtrProgram(hObj);
				}
			}
		}

		/// <summary>
		/// Return the n-th available configuration that allow for triggering a pulse internally (if supported by hardware).
		/// </summary>
		/// <param name="nr">The number of the configuration to return.</param>
		/// <returns></returns>
		/// <group name="category.IOSubSystem.InternalTrigger">Internal trigger mode of BlueFOX</group>
		public PulseStartConfiguration pulseStartConfiguration(int nr)
		{
			return pulseStartConfigurations[nr];
		}

		/// <summary>
		/// Return the n-th hardware real time controller.
		/// </summary>
		/// <param name="nr"></param>
		/// <returns></returns>
		/// <group name="category.IOSubSystem.RTCtrProgram">Information about the real-time controller(s)</group>
		public RTCtrProgram RTCtrProgram(int nr)
		{
			return RTCtrPrograms[nr];
		}

		/// <summary>
		/// Return the n-th digital input.
		/// </summary>
		/// <param name="nr">The number of the digital input to return.</param>
		/// <returns>The n-th digital input.</returns>
		public DigitalInput input(int nr)
		{
			return vInputs[nr];
		}

		/// <summary>
		/// Return the n-th digital output.
		/// </summary>
		/// <param name="nr">The number of the digital output to return.</param>
		/// <returns>The n-th digital output.</returns>
		public DigitalOutput output(int nr)
		{
			return vOutputs[nr];
		}

		/// <group name="category.IOSubSystem.Register">Reading/writing registers</group>
		/// <param name="value"></param>
		public virtual void writeOutputRegister(uint value)
		{
			// Writes every output; equivalent to passing a mask with all 32 bits set.
			writeOutputRegister(value, 0xFFFFffff);
		}
	} // class IOSubSystem

	//-----------------------------------------------------------------------------
	public class IOSubSystemCommon : IOSubSystem
	//-----------------------------------------------------------------------------
	{
		ComponentList inputs;

		internal protected IOSubSystemCommon(Device device) : base(device)
		{
			if (isOK)
			{
				int hObj;

				if (this.hasList("PulseStartConfigurations", out hObj))
				{
					// Each configuration is numbered with the count registered before it, so
					// numbers match the indices used by pulseStartConfiguration(nr).
					foreach (int hConfiguration in new ComponentList(hObj))
					{
						registerPulseStartConfiguration(hConfiguration);
					}
				}

				if (this.hasList("DigitalInputs", out hObj))
				{
					this.inputs = new ComponentList(hObj);
					foreach (int hInput in this.inputs)
					{
						this.registerDigitalInput(new PropertyBool(hInput));
					}
				}

				if (this.hasList("DigitalOutputs", out hObj))
				{
					foreach (int hOutput in new ComponentList(hObj))
					{
						// Only list entries in DigitalOutputs count as outputs; any other
						// component there is skipped. Each output's level is its "State" property,
						// and its description is the list's own name.
						if (ComponentType.list.check(hOutput))
						{
							// All outputs are registered with number 0; they are told apart by
							// their position in vOutputs and by the name passed as description.
							this.registerDigitalOutput(new PropertyBool(hOutput, "State"), 0, StringQuery.objName.getStr(hOutput));
						}
					}
				}

				if (this.hasList("HardwareRealTimeController", out hObj))
				{
					// The list size is only used as the number of RT controller indices to probe;
					// indices without a matching list are skipped, so RTCtrProgramCount can be
					// smaller than this size.
					this.registerAllRTCtrPrograms(new ComponentList(hObj).size);
				}
			} // isOK
		} // IOSubSystemCommon(Device)

		public sealed override uint readInputRegister()
		{
			uint result = 0;
			// Stays null when the device has no DigitalInputs list; the register then reads as 0.
			if (this.inputs != null)
			{
				// Pin states are refreshed once for the whole register before the individual
				// properties are read, so every bit of the result comes from the same update.
				DigitalInput.updateAllPins(this.hDrv);
				int i = 0;
				foreach (int hInput in this.inputs)
				{
					// A new wrapper is built around each handle instead of reusing vInputs, so
					// each bit follows the order of the inputs list itself.
					PropertyBool prop = new PropertyBool(hInput);
					// Input bit i is the i-th entry of the DigitalInputs list in enumeration
					// order, e.g. inputs 0 and 2 high with input 1 low gives 0b101 = 5. The shift
					// is done on int, so input 31 lands in the sign bit before the cast and inputs
					// beyond 31 wrap around, since C# masks the shift count to 5 bits.
					result |= (uint)((prop.read() ? 1 : 0) << i);
					++i;
				}
			}
			return result;
		}

		public sealed override uint readOutputRegister()
		{
			uint result = 0;
			int i = 0;
			int size = this.vOutputs.Count;
			while (i < size)
			{
				// Output bit i maps to vOutputs[i], the registration order, which is the same
				// order writeOutputRegister uses. Reading a register and writing it back therefore
				// leaves the outputs unchanged.
				result |= (uint)((this.vOutputs[i].@get ? 1 : 0) << i);
				++i;
			}
			return result;
		}

		/// <group name="category.IOSubSystem.Register">Reading/writing registers</group>
		/// <param name="value"></param>
		public sealed override void writeOutputRegister(uint value)
		{
			// A full mask writes every registered output.
			writeOutputRegister(value, 0xffffffff);
		}

		/// <group name="category.IOSubSystem.Register">Reading/writing registers</group>
		/// <param name="value"></param>
		/// <param name="mask"></param>
		public sealed override void writeOutputRegister(uint value, uint mask)
		{
			int size = this.vOutputs.Count;
			for (int i = 0; i < size; ++i)
			{
				// Only outputs whose mask bit is set are touched, e.g. value 0b10 with mask 0b11
				// resets output 0 and sets output 1, while mask 0b10 leaves output 0 alone. Value
				// and mask bits at or above the output count are ignored.
				if ((mask & (1 << i)) != 0)
				{
					if ((value & (1 << i)) == 0)
					{
						this.vOutputs[i].reset();
					}
					else
					{
						this.vOutputs[i].set();
					}
				}
			}
		}
	} // class IOSubSystemCommon

	//-----------------------------------------------------------------------------
	public class IOSubSystemBlueCOUGAR : IOSubSystemCommon
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// This property monitors threshold voltage to indicate a high level for digital inputs. Hardware implementations might vary. If signal voltage levels should exceed 12 volts (up to 24 volts), the property <i>DigitalInputThreshold_mV</i> should be set to high (<i>2000 mV</i>).<br>
		/// This feature is part of the settings list <i>Camera<b>IOControl</b></i>.
		/// </summary>
		/// <group name="category.IOSubSystem.DigitalInputs">Digital inputs handling</group>
		public readonly PropertyI digitalInputThreshold_mV;	///<param group="category.IOSubSystem.DigitalInputs"></param>

		internal IOSubSystemBlueCOUGAR(Device device) : base(device)
		{
			// The threshold property stays null if the IOSubSystem list is missing.
			if (this.isOK)
			{
				this.digitalInputThreshold_mV = new PropertyI(this.hObj, "DigitalInputThreshold_mV");
			}
		}
	} // class IOSubSystemBlueCOUGAR
} // namespace ellevo.acquire
