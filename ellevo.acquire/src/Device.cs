/*
 * Wraps one device handle. Its identity properties are bound at construction and are readable
 * without opening the device. The driver handle is not stored: hDrv queries it again on each
 * access, so isOpen, close and every setting operation see the current open state. The part
 * accessors read the Family string, and where relevant DeviceClass, on each call to pick a
 * family-specific subclass. The setting operations pass hDrv, which is -1 on a closed device, and
 * throw AcquireDevMgrException for any negative result.
 */
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	/// <summary>
	/// One device of the device manager's list. Its identity is readable at once; the setting,
	/// request and other lists become available once the device is open.
	/// </summary>
	public sealed class Device
	{
		//----------------------------------------------------	Properties

		public readonly int hDev;

		/// <summary>
		/// These five are bound by name under hDev in the constructor, so they work before open()
		/// is called.
		/// </summary>
		public readonly PropertyS serial;
		public readonly PropertyS product;
		public readonly PropertyS family;
		public readonly EnumPropertyI<DeviceClass> deviceClass;
		public readonly EnumPropertyI<DeviceInterfaceLayout> interfaceLayout;

		/// <summary>
		/// The driver handle of the open device, or -1 while it is closed.
		/// </summary>
		public int hDrv
		{
			// This makes a native call each time with no caching. Any negative result is reported
			// as -1, which the rest of the class treats as "closed".
			get
			{
				int result;
				if (DMR_GetDriverHandle(hDev, out result) < 0)
				{
					return -1;
				}
				return result;
			}
		}

		/// <summary>
		/// Each call re-queries the driver handle.
		/// </summary>
		public bool isOpen { get { return hDrv != -1; } }

		/// <summary>
		/// This is an ordinal, case-sensitive comparison of the Family string, which is read from
		/// the device on every call.
		/// </summary>
		public bool isGigEDevice { get { return family.readS() == "mvBlueCOUGAR"; } }

		/// <summary>
		/// Frame grabbers are recognised by device class, not by family, and this is checked before
		/// the family switch in the accessors below.
		/// </summary>
		private bool isFrameGrabber { get { return (DeviceClass)deviceClass == DeviceClass.frameGrabber; } }

		/// <summary>
		/// Builds a new wrapper on each access from a search of lists below hDev at any depth. If
		/// nothing is found, the handle is -1 and an error is traced.
		/// </summary>
		public UserData userData { get { return new UserData(hDev, ComponentSearchMode.searchLists.findComponent(hDev, "UserData")); } }

		//----------------------------------------------------	Constructors

		internal Device(int hDev)
		{
			this.hDev = hDev;
			serial = new PropertyS(hDev, "Serial");
			product = new PropertyS(hDev, "Product");
			family = new PropertyS(hDev, "Family");
			deviceClass = new EnumPropertyI<DeviceClass>(hDev, "DeviceClass");
			interfaceLayout = new EnumPropertyI<DeviceInterfaceLayout>(hDev, "InterfaceLayout");
		}

		//----------------------------------------------------	Methods

		public void open()
		{
			// The returned driver handle is discarded; later calls obtain it again through hDrv.
			int hDrvNew;
			DevMgrError result = DMR_OpenDevice(hDev, out hDrvNew);
			if (result < 0) throw new AcquireDevMgrException(result, "DMR_OpenDevice", this);
		}

		public void close()
		{
			// The handle is read once so the check and the close use the same value. A device that
			// is already closed returns without a native call.
			int hDrvOpen = hDrv;
			if (hDrvOpen == -1) return;
			DevMgrError result = DMR_CloseDevice(hDrvOpen, hDev);
			if (result < 0) throw new AcquireDevMgrException(result, "DMR_CloseDevice", this);
		}

		// the parts of an open device; the family's class is chosen where there is one

		public FunctionInterface getFunctionInterface() { return new FunctionInterface(this); }

		public ImageRequestControl getImageRequestControl() { return new ImageRequestControl(this); }

		public ImageRequestControl getImageRequestControl(string name) { return new ImageRequestControl(this, name); }

		public ImageDestination getImageDestination() { return new ImageDestination(this); }

		public ImageDestination getImageDestination(string settingName) { return new ImageDestination(this, settingName); }

		public ImageProcessing getImageProcessing() { return new ImageProcessing(this); }

		public ImageProcessing getImageProcessing(string settingName) { return new ImageProcessing(this, settingName); }

		/// <summary>
		/// "Base" is the setting used when no name is given.
		/// </summary>
		public CameraSettings getCameraSettings() { return getCameraSettings("Base"); }

		public CameraSettings getCameraSettings(string settingName)
		{
			// Because the device class is tested first, a frame grabber gets the grabber settings
			// whatever its family string. For example, a frame grabber whose family is "mvBlueFOX"
			// still returns CameraSettingsFrameGrabber.
			if (isFrameGrabber) return new CameraSettingsFrameGrabber(this, settingName);
			// Any family not listed falls through to the plain CameraSettings class.
			switch (family.readS())
			{
				case "mvBlueFOX": return new CameraSettingsBlueFOX(this, settingName);
				case "mvBlueCOUGAR": return new CameraSettingsBlueCOUGAR(this, settingName);
				case "mvBlueLYNX": return new CameraSettingsBlueLYNX(this, settingName);
				case "mvVirtualDevice": return new CameraSettingsVirtualDevice(this, settingName);
				default: return new CameraSettings(this, settingName);
			}
		}

		/// <summary>
		/// Unlike the camera settings and IO accessors, this one has no frame-grabber check and
		/// selects by family alone.
		/// </summary>
		public SystemSettings getSystemSettings()
		{
			switch (family.readS())
			{
				case "mvBlueFOX": return new SystemBlueFOX(this);
				case "mvBlueCOUGAR": return new SystemBlueCOUGAR(this);
				default: return new SystemSettings(this);
			}
		}

		public IOSubSystem getIOSubSystem()
		{
			// The same order as getCameraSettings applies: device class first, then family, then
			// IOSubSystemCommon as the fallback.
			if (isFrameGrabber) return new IOSubSystemFrameGrabber(this);
			switch (family.readS())
			{
				case "mvBlueFOX": return new IOSubSystemBlueFOX(this);
				case "mvBlueCOUGAR": return new IOSubSystemBlueCOUGAR(this);
				default: return new IOSubSystemCommon(this);
			}
		}

		/// <summary>
		/// Creates a setting that starts as a copy of parent and returns its list handle.
		/// </summary>
		public int createSetting(string name, string parent)
		{
			int hList;
			// On a closed device hDrv is -1, and a negative result from the native call throws.
			DevMgrError result = DMR_CreateSetting(hDrv, name, parent, out hList);
			if (result < 0) throw new AcquireDevMgrException(result, "DMR_CreateSetting", this);
			return hList;
		}

		public ImageRequestControl createImageRequestControl(string name, string parent)
		{
			int hList, requestCtrl;
			DevMgrError result = DMR_CreateRequestControl(hDrv, name, parent, out hList, out requestCtrl);
			if (result < 0) throw new AcquireDevMgrException(result, "DMR_CreateRequestControl", this);
			// The request control number from the native call is discarded; the wrapper is built
			// from the list handle only.
			return new ImageRequestControl(hList);
		}

		/// <summary>
		/// The overload chains fill in XMLdefault and then Scope.user. The save overloads below
		/// follow the same pattern.
		/// </summary>
		public void loadSetting(string name) { loadSetting(name, StorageFlag.XMLdefault); }

		public void loadSetting(string name, StorageFlag storageflags) { loadSetting(name, storageflags, Scope.user); }

		public void loadSetting(string name, StorageFlag storageflags, Scope scope)
		{
			DevMgrError result = DMR_LoadSetting(hDrv, name, storageflags, scope);
			if (result < 0) throw new AcquireDevMgrException(result, "DMR_LoadSetting", this);
		}

		public void loadSettingFromDefault() { loadSettingFromDefault(Scope.user); }

		public void loadSettingFromDefault(Scope scope)
		{
			DevMgrError result = DMR_LoadSettingFromDefault(hDrv, scope);
			if (result < 0) throw new AcquireDevMgrException(result, "DMR_LoadSettingFromDefault", this);
		}

		public void saveSetting(string name) { saveSetting(name, StorageFlag.XMLdefault); }

		public void saveSetting(string name, StorageFlag storageflags) { saveSetting(name, storageflags, Scope.user); }

		public void saveSetting(string name, StorageFlag storageflags, Scope scope)
		{
			DevMgrError result = DMR_SaveSetting(hDrv, name, storageflags, scope);
			if (result < 0) throw new AcquireDevMgrException(result, "DMR_SaveSetting", this);
		}

		public void saveSettingToDefault() { saveSettingToDefault(Scope.user); }

		public void saveSettingToDefault(Scope scope)
		{
			DevMgrError result = DMR_SaveSettingToDefault(hDrv, scope);
			if (result < 0) throw new AcquireDevMgrException(result, "DMR_SaveSettingToDefault", this);
		}

		public void saveSystemToDefault() { saveSystemToDefault(Scope.user); }

		public void saveSystemToDefault(Scope scope)
		{
			DevMgrError result = DMR_SaveSystemToDefault(hDrv, scope);
			if (result < 0) throw new AcquireDevMgrException(result, "DMR_SaveSystemToDefault", this);
		}

		#region DllImport methods

		/// <summary>
		/// Each import returns a DevMgrError, and the methods above treat any negative value as
		/// failure.
		/// </summary>
		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_OpenDevice(int hDev, out int phDrv);

		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_CloseDevice(int hDrv, int hDev);

		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_GetDriverHandle(int hDev, out int phDrv);

		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_CreateSetting(int hDrv, string name, string parent, out int phList);

		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_CreateRequestControl(int hDrv, string name, string parent, out int phList, out int pRequestCtrl);

		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_LoadSetting(int hDrv, string name, StorageFlag storageFlags, Scope scope);

		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_SaveSetting(int hDrv, string name, StorageFlag storageFlags, Scope scope);

		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_LoadSettingFromDefault(int hDrv, Scope scope);

		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_SaveSettingToDefault(int hDrv, Scope scope);

		[DllImport("mvDeviceManager.dll")]
		private static extern DevMgrError DMR_SaveSystemToDefault(int hDrv, Scope scope);

		#endregion DllImport methods
	}
}
