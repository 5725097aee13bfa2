/*
 * Wraps a camera description, a native list of properties that tells the driver how a camera
 * delivers its video, as typed property objects bound by name to the list handle. The abstract
 * base binds the properties every family shares, plus an active-video AOI when one exists. It also
 * forwards copy, import and export requests to the native device manager along with the driver
 * handle it keeps. Each subclass runs its base constructor first and then binds its own extra
 * properties on the same handle. Native calls report failure as a negative code, which is traced
 * and returned rather than thrown.
 */
using System;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	#region custom component classes

	/// <summary>
	/// Abstract with a protected constructor, so instances come only from family subclasses.
	/// </summary>
	public abstract class CameraDescription : ComponentList
	{
		/// <summary>
		/// Its value is the key under which the description manager files this description in its
		/// per-family name map.
		/// </summary>
		public readonly PropertyS name;
		public readonly EnumPropertyI<CameraOutput> videoOutput;
		public readonly EnumPropertyI<CameraInterlacedType> interlacedType;
		// ActiveVideoArea
		public readonly PropertyI aoiStartX;
		public readonly PropertyI aoiStartY;
		public readonly PropertyI aoiWidth;
		public readonly PropertyI aoiHeight;

		/// <summary>
		/// Driver handle, passed together with hObj to every native copy, import and export call.
		/// </summary>
		private readonly int hDrv;
		// helper functions

		//MYDEVMGR_RESULT DLL_MYDEVMGR_API DMR_CopyCameraDescription(HOBJ hDrv, HOBJ hCameraDescList, const char * newName);
		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_CopyCameraDescription(int hDrv, int hCameraDescList, String newName);

		//MYDEVMGR_RESULT DLL_MYDEVMGR_API DMR_ExportCameraDescription(HOBJ hDrv, HOBJ hCameraDescList);
		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_ExportCameraDescription(int hDrv, int hCameraDescList);

		//MYDEVMGR_RESULT DLL_MYDEVMGR_API DMR_ImportCameraDescription(HOBJ hDrv, HOBJ hCameraDescList);
		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_ImportCameraDescription(int hDrv, int hCameraDescList);

		/// <summary>
		/// The list's content descriptor; the description manager reads its first character (C, D,
		/// S or N) to pick the family class.
		/// </summary>
		public string className { get { return contentDescriptor; } }

		/// <summary>
		/// hList is this description's own list handle, which the base keeps as hObj; hDrv is only
		/// stored for the native calls.
		/// </summary>
		protected CameraDescription(int hDrv, int hList)
			: base(hList)
		{
			name = new PropertyS(hObj, "Name");
			videoOutput = new EnumPropertyI<CameraOutput>(hObj, "VideoOutput");
			interlacedType = new EnumPropertyI<CameraInterlacedType>(hObj, "InterlacedType");

			int hAoi;
			// hasList returns the sublist handle through hAoi when it exists; the AOI properties
			// are bound to that sublist, not to hObj.
			if (this.hasList("ActiveVideoAoi", out hAoi))
			{
				aoiStartX = new PropertyI(hAoi, "X");
				aoiStartY = new PropertyI(hAoi, "Y");
				aoiWidth = new PropertyI(hAoi, "W");
				aoiHeight = new PropertyI(hAoi, "H");
			}

			this.hDrv = hDrv;
		}

		/// <summary>
		/// Asks the driver to copy this description under newName; if the copy grows the
		/// description list, the manager's next update wraps it because the list size has changed.
		/// </summary>
		public DevMgrError copyDescription(string newName)
		{
			DevMgrError errorCode = DMR_CopyCameraDescription(this.hDrv, this.hObj, newName);
			// DevMgrError values below zero are failures; they are only traced, so the caller has
			// to inspect the returned code.
			if (errorCode < 0)
			{
				System.Diagnostics.Trace.TraceError("Error{0}: DMR_CopyCameraDescription({1}) returned {2}", this.componentName, newName, errorCode);
			}

			return errorCode;
		}

		/// <summary>
		/// Import and export follow the copy pattern: one native call on this description's handle,
		/// a trace on a negative code, and the code returned unchanged.
		/// </summary>
		public DevMgrError importDescription()
		{
			DevMgrError errorCode = DMR_ImportCameraDescription(this.hDrv, this.hObj);
			if (errorCode < 0)
			{
				System.Diagnostics.Trace.TraceError("Error{0}: DMR_ImportCameraDescription returned {1}", this.componentName, errorCode);
			}

			return errorCode;
		}

		public DevMgrError exportDescription()
		{
			DevMgrError errorCode = DMR_ExportCameraDescription(this.hDrv, this.hObj);
			if (errorCode < 0)
			{
				System.Diagnostics.Trace.TraceError("Error{0}: DMR_ExportCameraDescription returned {1}", this.componentName, errorCode);
			}

			return errorCode;
		}
	}

	/// <summary>
	/// Properties shared by the two digital families; they are bound after the base properties, on
	/// the same list handle.
	/// </summary>
	public abstract class CameraDescriptionDigitalBase : CameraDescription
	{
		public readonly PropertyI bitsPerPixel;
		public readonly PropertyI pixelsPerCycle;
		public readonly EnumPropertyI<CameraDataFormat> format;
		public readonly EnumPropertyI<BayerMosaicParity> bayerParity;
		public readonly EnumPropertyI<CameraScanMode> scanMode;

		protected CameraDescriptionDigitalBase(int hDrv, int hList)
			: base(hDrv, hList)

		{
			bitsPerPixel = new PropertyI(hObj, "BitsPerPixel");
			pixelsPerCycle = new PropertyI(hObj, "PixelsPerCycle");
			format = new EnumPropertyI<CameraDataFormat>(hObj, "Format");
			bayerParity = new EnumPropertyI<BayerMosaicParity>(hObj, "BayerParity");
			scanMode = new EnumPropertyI<CameraScanMode>(hObj, "ScanMode");
		}
	}

	/// <summary>
	/// Camera Link family, which the manager builds for descriptors starting with 'C'; it adds
	/// data-valid handling and tap geometry.
	/// </summary>
	public sealed class CameraDescriptionCameraLink : CameraDescriptionDigitalBase
	{
		public readonly EnumPropertyI<CameraLinkDataValidMode> dataValid;
		public readonly EnumPropertyI<CameraTapsXGeometry> tapsXGeometry;
		public readonly EnumPropertyI<CameraTapsYGeometry> tapsYGeometry;

		internal CameraDescriptionCameraLink(int hDrv, int hList)
			: base(hDrv, hList)

		{
			dataValid = new EnumPropertyI<CameraLinkDataValidMode>(hObj, "DataValid");
			tapsXGeometry = new EnumPropertyI<CameraTapsXGeometry>(hObj, "TapsXGeometry");
			tapsYGeometry = new EnumPropertyI<CameraTapsYGeometry>(hObj, "TapsYGeometry");
		}
	}

	/// <summary>
	/// The other digital family, built for descriptors starting with 'D'; it adds the edge used for
	/// frame, line and pixel clock sync.
	/// </summary>
	public sealed class CameraDescriptionDigital : CameraDescriptionDigitalBase
	{
		public readonly EnumPropertyI<CameraExternalSyncEdge> frameSync;
		public readonly EnumPropertyI<CameraExternalSyncEdge> lineSync;
		public readonly EnumPropertyI<CameraExternalSyncEdge> pixelClk;

		internal CameraDescriptionDigital(int hDrv, int hList)
			: base(hDrv, hList)

		{
			frameSync = new EnumPropertyI<CameraExternalSyncEdge>(hObj, "FrameSync");
			lineSync = new EnumPropertyI<CameraExternalSyncEdge>(hObj, "LineSync");
			pixelClk = new EnumPropertyI<CameraExternalSyncEdge>(hObj, "PixelClk");
		}
	}

	#endregion custom component classes
}
