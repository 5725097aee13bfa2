/*
 * Wraps one entry of a device's request list, found by the name "Entry " plus the request number,
 * for example "Entry 3". The constructor binds result and state, then properties from the Info
 * sublist, its optional ChunkData sublist and the Image sublist. Properties that a device may lack
 * are bound only when found, so they stay null otherwise. imageRequestConfigure and
 * imageRequestUnlock throw AcquireDevMgrException on a negative native result. RequestInfo and
 * RequestResultAndState instead get their data by having native calls fill the struct itself,
 * sized by Marshal.SizeOf.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	public sealed class Request : ComponentList
	{
		public readonly EnumPropertyI<RequestResult> requestResult;
		public readonly EnumPropertyI<RequestState> requestState;
		public readonly PropertyI infoFrameID;
		public readonly PropertyI infoFrameNr;
		public readonly PropertyI infoExposeStart_us;
		public readonly PropertyI infoExposeTime_us;
		public readonly PropertyI infoTransferDelay_us;
		public readonly PropertyF infoGain_dB;
		public readonly PropertyI64 infoTimeStamp_us;
		public readonly PropertyF infoImageAverage;
		public readonly PropertyI infoVideoChannel;
		public readonly EnumPropertyI<CameraOutput> infoCameraOutputUsed;
		public readonly PropertyI infoLineCounter;
		public readonly PropertyF infoMissingData_pc;
		public readonly PropertyI infoIOStatesAtExposureStart;
		public readonly PropertyI infoIOStatesAtExposureEnd;
		public readonly PropertyI64 chunkOffsetX;
		public readonly PropertyI64 chunkOffsetY;
		public readonly PropertyI64 chunkWidth;
		public readonly PropertyI64 chunkHeight;
		public readonly PropertyI64 chunkPixelFormat;
		public readonly PropertyI64 chunkDynamicRangeMin;
		public readonly PropertyI64 chunkDynamicRangeMax;
		public readonly PropertyI64 chunkTimestamp;
		public readonly PropertyI64 chunkLineStatusAll;
		public readonly EnumPropertyI<RequestImageMemoryMode> imageMemoryMode;
		public readonly EnumPropertyI<ImageBufferPixelFormat> imagePixelFormat;
		public readonly PropertyPtr imageData;
		public readonly PropertyI imageSize;
		public readonly PropertyI imageFooterSize;
		public readonly PropertyI imageChannelCount;
		public readonly PropertyS imageChannelDesc;
		public readonly PropertyI imageChannelOffset;
		public readonly PropertyI imageChannelBitDepth;
		public readonly PropertyI imageLinePitch;
		public readonly PropertyI imagePixelPitch;
		public readonly PropertyI imageBytesPerPixel;
		public readonly PropertyI imageOffsetX;
		public readonly PropertyI imageOffsetY;
		public readonly PropertyI imageWidth;
		public readonly PropertyI imageHeight;
		public readonly EnumPropertyI<BayerMosaicParity> imageBayerMosaicParity;
		private readonly ComponentList infoList;
		public readonly Device device;
		public readonly int requestNr;
		public readonly ReadOnlyCollection<PropertyI64> chunkCounters;
		public readonly ReadOnlyCollection<PropertyF> chunkTimers;

		[DllImport("mvDeviceManager.dll", EntryPoint = "DMR_ImageRequestConfigure")]
		private static extern unsafe DevMgrError DMR_ImageRequestConfigure(int hDrv, int requestNr, int reserved, void* pReserved);

		[DllImport("mvDeviceManager.dll", EntryPoint = "DMR_ImageRequestUnlock")]
		private static extern DevMgrError DMR_ImageRequestUnlock(int hDrv, int requestNr);

		/// <summary>
		/// This hides the base isOK rather than overriding it, so code holding a Request typed as
		/// ComponentList gets only the base check. The result check short-circuits, so
		/// requestResult, which is null when the base is not OK, is never read in that case.
		/// </summary>
		public new bool isOK
		{
			get
			{
				return base.isOK && (RequestResult)requestResult == RequestResult.OK;
			}
		}

		[Obsolete("Better use infoEnumerable", true)]
		public ComponentIterator infoIterator
		{
			get
			{
				return new ComponentIterator(infoList).firstChild;
			}
		}

		public IEnumerable<Component> infoEnumerable
		{
			get
			{
				return infoList.componentEnumerable;
			}
		}

		/// <summary>
		/// When the entry is not found, base.isOK is false and every property field stays null.
		/// </summary>
		internal Request(Device device, int requestNr) : base(device, DeviceListType.request, "Entry " + requestNr)
		{
			this.device = device;
			this.requestNr = requestNr;
			if (base.isOK)
			{
				requestResult = new EnumPropertyI<RequestResult>(hObj, "Result");
				requestState = new EnumPropertyI<RequestState>(hObj, "State");
				int hList;
				if (hasList("Info", out hList))
				{
					infoList = new ComponentList(hList);
					infoFrameID = new PropertyI(hList, "FrameID");
					infoFrameNr = new PropertyI(hList, "FrameNr");
					infoExposeStart_us = new PropertyI(hList, "ExposeStart_us");
					infoExposeTime_us = new PropertyI(hList, "ExposeTime_us");
					infoGain_dB = new PropertyF(hList, "Gain_dB");
					infoTimeStamp_us = new PropertyI64(hList, "TimeStamp_us");
					infoVideoChannel = new PropertyI(hList, "VideoChannel");
					infoMissingData_pc = new PropertyF(hList, "MissingData_pc");
					int hProp;
					// Optional Info properties are built from the handle found by the search. When
					// a name is absent, the field is left null, so callers must test for null.
					if (ComponentSearchModeExtension.hasComponent(ComponentSearchMode.searchProperties, hList, "TransferDelay_us", out hProp))
					{
						infoTransferDelay_us = new PropertyI(hProp);
					}
					if (ComponentSearchModeExtension.hasComponent(ComponentSearchMode.searchProperties, hList, "ImageAverage", out hProp))
					{
						infoImageAverage = new PropertyF(hProp);
					}
					if (ComponentSearchModeExtension.hasComponent(ComponentSearchMode.searchProperties, hList, "CameraOutputUsed", out hProp))
					{
						infoCameraOutputUsed = new EnumPropertyI<CameraOutput>(hProp);
					}
					if (ComponentSearchModeExtension.hasComponent(ComponentSearchMode.searchProperties, hList, "LineCounter", out hProp))
					{
						infoLineCounter = new PropertyI(hProp);
					}
					if (ComponentSearchModeExtension.hasComponent(ComponentSearchMode.searchProperties, hList, "IOStatesAtExposureStart", out hProp))
					{
						infoIOStatesAtExposureStart = new PropertyI(hProp);
					}
					if (ComponentSearchModeExtension.hasComponent(ComponentSearchMode.searchProperties, hList, "IOStatesAtExposureEnd", out hProp))
					{
						infoIOStatesAtExposureEnd = new PropertyI(hProp);
					}
					// hList is reused to hold the ChunkData handle. The Image lookup below
					// reassigns it through hasList on this object, so the reuse does not affect
					// that lookup. Without ChunkData, the chunk fields and both chunk collections
					// stay null.
					if (ComponentSearchModeExtension.hasComponent(ComponentSearchMode.searchLists, hList, "ChunkData", out hList))
					{
						chunkOffsetX = new PropertyI64(hList, "ChunkOffsetX");
						chunkOffsetY = new PropertyI64(hList, "ChunkOffsetY");
						chunkWidth = new PropertyI64(hList, "ChunkWidth");
						chunkHeight = new PropertyI64(hList, "ChunkHeight");
						chunkPixelFormat = new PropertyI64(hList, "ChunkPixelFormat");
						chunkDynamicRangeMin = new PropertyI64(hList, "ChunkDynamicRangeMin");
						chunkDynamicRangeMax = new PropertyI64(hList, "ChunkDynamicRangeMax");
						chunkTimestamp = new PropertyI64(hList, "ChunkTimestamp");
						chunkLineStatusAll = new PropertyI64(hList, "ChunkLineStatusAll");
						List<PropertyI64> counters = new List<PropertyI64>();
						List<PropertyF> timers = new List<PropertyF>();
						// Counters and timers are gathered into private lists and exposed only as
						// read-only wrappers.
						collectSelectedChunkFeatures(hList, counters, timers);
						chunkCounters = counters.AsReadOnly();
						chunkTimers = timers.AsReadOnly();
					}
				}
				if (hasList("Image", out hList))
				{
					imageMemoryMode = new EnumPropertyI<RequestImageMemoryMode>(hList, "MemoryMode");
					imagePixelFormat = new EnumPropertyI<ImageBufferPixelFormat>(hList, "PixelFormat");
					imageData = new PropertyPtr(hList, "Data");
					imageSize = new PropertyI(hList, "Size");
					imageFooterSize = new PropertyI(hList, "FooterSize");
					imageChannelCount = new PropertyI(hList, "ChannelCount");
					imageChannelDesc = new PropertyS(hList, "ChannelDesc");
					imageChannelOffset = new PropertyI(hList, "ChannelOffset");
					imageChannelBitDepth = new PropertyI(hList, "ChannelBitDepth");
					imageLinePitch = new PropertyI(hList, "LinePitch");
					imagePixelPitch = new PropertyI(hList, "PixelPitch");
					imageBytesPerPixel = new PropertyI(hList, "BytesPerPixel");
					imageOffsetX = new PropertyI(hList, "OffsetX");
					imageOffsetY = new PropertyI(hList, "OffsetY");
					imageWidth = new PropertyI(hList, "Width");
					imageHeight = new PropertyI(hList, "Height");
					imageBayerMosaicParity = new EnumPropertyI<BayerMosaicParity>(hList, "BayerMosaicParity");
				}
			}
		}

		/// <summary>
		/// Walks the list depth-first, recursing into every child list. It collects each Int64
		/// property named exactly ChunkCounter and each float property named exactly ChunkTimer, in
		/// enumeration order. Children of any other type are ignored.
		/// </summary>
		private static void collectSelectedChunkFeatures(int hList, List<PropertyI64> chunkCounters, List<PropertyF> chunkTimers)
		{
			foreach (int hChild in new ComponentList(hList))
			{
				switch (ComponentTypeExtension.getType(hChild))
				{
					case ComponentType.propInt64:
						if (StringQueryExtension.getStr(StringQuery.objName, hChild) == "ChunkCounter")
						{
							chunkCounters.Add(new PropertyI64(hChild));
						}
						break;
					case ComponentType.propFloat:
						if (StringQueryExtension.getStr(StringQuery.objName, hChild) == "ChunkTimer")
						{
							chunkTimers.Add(new PropertyF(hChild));
						}
						break;
					case ComponentType.list:
						collectSelectedChunkFeatures(hChild, chunkCounters, chunkTimers);
						break;
				}
			}
		}

		public unsafe void imageRequestConfigure()
		{
			// The reserved arguments are passed as zero and null.
			DevMgrError result = DMR_ImageRequestConfigure(device.hDrv, requestNr, 0, null);
			if (result < 0)
			{
				// The native function name and componentName are joined with no separator in the
				// exception text.
				throw new AcquireDevMgrException(result, "DMR_ImageRequestConfigure" + componentName, device);
			}
		}

		public void imageRequestUnlock()
		{
			DevMgrError result = DMR_ImageRequestUnlock(device.hDrv, requestNr);
			if (result < 0)
			{
				throw new AcquireDevMgrException(result, "DMR_ImageRequestUnlock" + componentName, device);
			}
		}
	}

	/// <summary>
	/// Filled directly by DMR_GetImageRequestInfoEx through an out reference to the struct. Its
	/// field order and types therefore set the memory layout the native side writes into, and
	/// reordering or retyping fields changes what lands where.
	/// </summary>
	public struct RequestInfo
	{
		public readonly int frameID;
		public readonly int frameNr;
		public readonly int exposeStart_us;
		public readonly int exposeTime_us;
		public readonly int transferDelay_us;
		public readonly double gain_dB;
		public readonly int timeStamp_us;
		public readonly double imageAverage;
		public readonly int videoChannel;
		public readonly CameraOutput cameraOutputUsed;
		public readonly int lineCounter;
		public readonly double missingData_pc;

		[DllImport("mvDeviceManager.dll", EntryPoint = "DMR_GetImageRequestInfoEx")]
		private static extern DevMgrError DMR_GetImageRequestInfoEx(int hDrv, int requestNr, [MarshalAs(UnmanagedType.Struct)] out RequestInfo info, int infoSize, int reserved, int reserved2);

		internal RequestInfo(int hDrv, int requestNr)
		{
			// The byte size of this struct is passed along with the reference, and the native call
			// assigns every field through out this.
			DevMgrError result = DMR_GetImageRequestInfoEx(hDrv, requestNr, out this, Marshal.SizeOf(typeof(RequestInfo)), 0, 0);
			if (result < 0)
			{
				// The exception gets the parent of the driver handle as its context object, not a
				// Device instance.
				throw new AcquireDevMgrException(result, "DMR_GetImageRequestInfoEx", Component.getParentHandle(hDrv));
			}
		}

		public RequestInfo(Device device, int requestNr) : this(device.hDrv, requestNr)
		{
		}
	}

	/// <summary>
	/// Same pattern as RequestInfo: the native call writes the result and state straight into this
	/// struct, so the two fields must keep their order and types.
	/// </summary>
	public struct RequestResultAndState
	{
		public readonly RequestResult result;
		public readonly RequestState state;

		[DllImport("mvDeviceManager.dll", EntryPoint = "DMR_GetImageRequestResultEx")]
		private static extern DevMgrError DMR_GetImageRequestResultEx(int hDrv, int requestNr, [MarshalAs(UnmanagedType.Struct)] out RequestResultAndState result, int resultSize, int reserved, int reserved2);

		internal RequestResultAndState(int hDrv, int requestNr)
		{
			DevMgrError error = DMR_GetImageRequestResultEx(hDrv, requestNr, out this, Marshal.SizeOf(typeof(RequestResultAndState)), 0, 0);
			if (error < 0)
			{
				throw new AcquireDevMgrException(error, "DMR_GetImageRequestResultEx", Component.getParentHandle(hDrv));
			}
		}

		public RequestResultAndState(Device device, int requestNr) : this(device.hDrv, requestNr)
		{
		}
	}
}
