namespace ellevo.acquire
{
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
}
