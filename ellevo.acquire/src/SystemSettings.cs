/*
 * Binds the request count and worker priority from a device's system settings list, and subclasses
 * add device-family properties read from the same list handle. Unlike Statistics, the properties
 * are created without first checking isOK. In SystemBlueFOX, transfer size and footer mode come
 * from a Camera sublist and stay null when it is absent. calculateImageAverage maps a bool onto
 * the statistics or off values of AdvancedImageInfo.
 */
namespace ellevo.acquire
{
	public class SystemSettings : ComponentList
	{
		public readonly PropertyI requestCount;
		public readonly EnumPropertyI<ThreadPriority> workerPriority;

		internal SystemSettings(Device device) : base(device, DeviceListType.systemSettings)
		{
			requestCount = new PropertyI(hObj, "RequestCount");
			workerPriority = new EnumPropertyI<ThreadPriority>(hObj, "WorkerPriority");
		}
	}

	public class SystemBlueCOUGAR : SystemSettings
	{
		public readonly EnumPropertyI<AcquisitionMode> acquisitionMode;

		internal SystemBlueCOUGAR(Device device) : base(device)
		{
			acquisitionMode = new EnumPropertyI<AcquisitionMode>(hObj, "AcquisitionMode");
		}
	}

	public class SystemBlueFOX : SystemSettings
	{
		internal readonly EnumPropertyI<AdvancedImageInfo> advancedImageInfo;
		public readonly EnumPropertyI<DevicePowerMode> powerMode;
		public readonly EnumPropertyI<BlueFOXTransferSize> transferSize;
		public readonly EnumPropertyI<BlueFOXFooterMode> footerMode;

		/// <summary>
		/// Reads false and writes nothing where the device has no AdvancedImageInfo property.
		/// </summary>
		public bool calculateImageAverage
		{
			get
			{
				return advancedImageInfo != null && advancedImageInfo.isOK && (AdvancedImageInfo)advancedImageInfo == AdvancedImageInfo.statistics;
			}
			set
			{
				if (advancedImageInfo != null && advancedImageInfo.isOK)
				{
					// true writes statistics and false writes off. Other enum values are never
					// written here, but on reading, any value other than statistics gives false.
					advancedImageInfo.write(value ? AdvancedImageInfo.statistics : AdvancedImageInfo.off);
				}
			}
		}

		internal SystemBlueFOX(Device device) : base(device)
		{
			advancedImageInfo = new EnumPropertyI<AdvancedImageInfo>(hObj, "AdvancedImageInfo");
			powerMode = new EnumPropertyI<DevicePowerMode>(hObj, "PowerMode");
			int hList;
			if (hasList("Camera", out hList))
			{
				transferSize = new EnumPropertyI<BlueFOXTransferSize>(hList, "TransferSize");
				footerMode = new EnumPropertyI<BlueFOXFooterMode>(hList, "FooterMode");
			}
		}
	}
}
