namespace ellevo.acquire
{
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
}
