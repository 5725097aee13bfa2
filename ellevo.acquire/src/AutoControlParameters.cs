/*
 * Binds each readonly field to a named property under the given list handle, so the object reads
 * and writes the device's auto-control parameters. The constructor binds the top-level properties
 * directly. It then looks for the "Aoi" and "ControllerParameter" sub-lists and binds their
 * properties only when that sub-list exists. Fields of a missing sub-list stay null for the
 * object's lifetime, because readonly fields can only be set here.
 */
namespace ellevo.acquire
{
	/// <summary>
	/// All fields of this class refer to DeviceComponents inside AutoControlParameters.
	/// 
	/// <para>
	/// Returns the handle to the list 'AutoControlParameters' (sub-list of 'MvDeviceManager' or 'SystemSettings').
	/// The list contains the parameters needed to define the image acquisition related auto control feature.
	/// </para></summary>
	public sealed class AutoControlParameters : ComponentList
	{
		public readonly EnumPropertyI<AoiMode> aoiMode;
		public readonly PropertyI desiredAverageGreyValue;
		public readonly EnumPropertyI<AutoControlSpeed> controllerSpeed;
		public readonly PropertyI controllerDelay_Images;
		/// <summary>
		/// Bound only when the "ControllerParameter" sub-list exists, as are integralTime_ms and
		/// derivativeTime_ms; otherwise these three are null.
		/// </summary>
		public readonly PropertyF controllerGain;
		public readonly PropertyF integralTime_ms;
		public readonly PropertyF derivativeTime_ms;
		public readonly PropertyF gainLowerLimit_dB;
		public readonly PropertyF gainUpperLimit_dB;
		public readonly PropertyI exposeLowerLimit_us;
		public readonly PropertyI exposeUpperLimit_us;

		/// <summary>
		/// The four AOI fields are bound only when the "Aoi" sub-list exists, so callers must check
		/// for null before using them.
		/// </summary>
		public readonly PropertyI aoiStartX;
		public readonly PropertyI aoiStartY;
		public readonly PropertyI aoiWidth;
		public readonly PropertyI aoiHeight;

		#region constructors

		/// <summary>
		/// The base constructor receives the same handle first, so hasList below searches this
		/// list.
		/// </summary>
		internal AutoControlParameters(int hList) : base(hList)
		{
			aoiMode = new EnumPropertyI<AoiMode>(hList, "AoiMode");
			desiredAverageGreyValue = new PropertyI(hList, "DesiredAverageGreyValue");
			controllerSpeed = new EnumPropertyI<AutoControlSpeed>(hList, "ControllerSpeed");
			controllerDelay_Images = new PropertyI(hList, "ControllerDelay_Images");
			gainLowerLimit_dB = new PropertyF(hList, "GainLowerLimit_dB");
			gainUpperLimit_dB = new PropertyF(hList, "GainUpperLimit_dB");
			exposeLowerLimit_us = new PropertyI(hList, "ExposeLowerLimit_us");
			exposeUpperLimit_us = new PropertyI(hList, "ExposeUpperLimit_us");

			// sub lists
			int hSubList;
			// hSubList is reused for both lookups; each true result overwrites it before its
			// properties are bound.
			if (this.hasList("Aoi", out hSubList))
			{
				aoiStartX = new PropertyI(hSubList, "X");
				aoiStartY = new PropertyI(hSubList, "Y");
				aoiWidth = new PropertyI(hSubList, "W");
				aoiHeight = new PropertyI(hSubList, "H");
			}

			// This is independent of the Aoi lookup, so either group can be present without the
			// other.
			if (this.hasList("ControllerParameter", out hSubList))
			{
				controllerGain = new PropertyF(hSubList, "ControllerGain");
				integralTime_ms = new PropertyF(hSubList, "IntegralTime_ms");
				derivativeTime_ms = new PropertyF(hSubList, "DerivativeTime_ms");
			}
		}

		#endregion constructors
	}
}
