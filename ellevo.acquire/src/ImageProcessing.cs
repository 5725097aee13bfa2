using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ellevo.acquire
{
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
}
