namespace ellevo.acquire
{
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
					int hCameraObj;
					if (hasList("Camera", out hCameraObj))
					{
						sensorXRes = new PropertyI(hCameraObj, "SensorXRes");
						sensorYRes = new PropertyI(hCameraObj, "SensorYRes");
						sensorColorMode = new EnumPropertyI<InfoSensorColorMode>(hCameraObj, "SensorColorMode");
						sensorType = new EnumPropertyI<InfoSensorType>(hCameraObj, "SensorType");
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

				int hCameraObj;
				if (hasList("Camera", out hCameraObj))
				{
					// Versions are only attached for products that start with "mv" and whose
					// character at index 13 is not 'S'. The name must be at least 14 characters
					// long, otherwise the indexer throws. The version properties stay null in the
					// other case, and versionString and sensorString rely on that to fall back to
					// the base text.
					if (product.StartsWith("mv") && (product[13] != 'S'))
					{
						deviceBootloaderVersion = new PropertyI64(hCameraObj, "DeviceBootloaderVersion");
						deviceRFSVersion = new PropertyI64(hCameraObj, "DeviceRFSVersion");
						deviceKernelVersion = new PropertyI64(hCameraObj, "DeviceKernelVersion");
						deviceFPGAVersion = new PropertyI64(hCameraObj, "DeviceFPGAVersion");
						deviceStatus = new PropertyI64(hCameraObj, "DeviceStatus");
						deviceStatusMessage = new PropertyS(hCameraObj, "DeviceStatusMessage");
						deviceSensorRevision = new PropertyI64(hCameraObj, "DeviceSensorRevision");
					}

					// Created whenever a "Camera" list exists, independent of the product check
					// above.
					clientConnectionState = new PropertyI(hCameraObj, "ClientConnectionState");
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
}
