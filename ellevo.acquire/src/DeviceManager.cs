/*
 * Sets up the native device manager once in the static constructor, wraps the returned list
 * handle, and builds one Device for each handle that list enumerates. A handler registered on
 * process exit closes every cached device and then shuts the library down. The device cache only
 * grows. updateInfoVector compares the list's change counter with the last value it saw. When they
 * differ, it appends devices for indices from the cached count up to the native device count.
 * Public lookups sync the cache first, then either index it or ask the native search for a handle
 * and return the cached Device with that handle.
 */
namespace ellevo.acquire
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This static class provides access to all devices & specific device properties (without the need to instantiate a camera class)
    /// </summary>
    public static class DeviceManager
    {
        /// <summary>
        /// Cache of Device wrappers in enumeration order; entries are only appended, and the list
        /// is cleared only by the exit handler.
        /// </summary>
        static readonly List<Device> devVector = new List<Device>();
        /// <summary>
        /// Counter value at the last sync; updateInfoVector does nothing while the list's counter
        /// still equals it.
        /// </summary>
        static int lastChangedCounter = 0;

        /// <summary>
        /// List of base properties
        /// </summary>
        public static readonly ComponentList deviceBaseList;

        /// <summary>
        /// Read-only view over devVector, so devices appended later show up here without rebuilding
        /// it.
        /// </summary>
        public static readonly ReadOnlyCollection<Device> deviceList;

        [DllImport("mvDeviceManager.dll")]
        private static extern DevMgrError DMR_Close();
        [DllImport("mvDeviceManager.dll")]
        private static unsafe extern DevMgrError DMR_Init(int* handle);
        [DllImport("mvDeviceManager.dll")]
        private static unsafe extern DevMgrError DMR_GetDeviceCount(int* pDevCnt);
        [DllImport("mvDeviceManager.dll")]
        private static extern DevMgrError DMR_UpdateDeviceList(int reserved, int reserved2);

        static DeviceManager()
        {
            unsafe
            {
                int hList;
                DevMgrError result;
                result = DMR_Init(&hList);
                if (result < 0) throw new AcquireDevMgrException(result, "Could not initialize the DeviceManager; DMR_Init");

                deviceBaseList = new ComponentList(hList);
                // Storing the counter now means the first updateInfoVector call does no work
                // unless the counter has changed since.
                lastChangedCounter = changedCount;

                foreach (int hDev in deviceBaseList)
                {
                    devVector.Add(new Device(hDev));
                }

                deviceList = devVector.AsReadOnly();

                // Devices are closed before DMR_Close; a failing DMR_Close throws from inside this
                // exit handler.
                System.AppDomain.CurrentDomain.ProcessExit += (object sender, EventArgs eventArgs) =>
                {
                    foreach (var dev in devVector)
                        dev.close();
                    devVector.Clear();

                    DevMgrError res = DMR_Close();
                    if (res < 0)
                        throw new AcquireDevMgrException(res, "Could not close the DeviceManager; DMR_Close");
                };
            }
        }

        public static int changedCount
        {
            get { return deviceBaseList.changedCounter; }
        }

        /// <summary>
        /// Syncs the cache first, so the count includes devices added since the last call.
        /// </summary>
        public static int deviceCount
        {
            get
            {
                updateInfoVector();
                return devVector.Count;
            }
        }

        /// <summary>
        /// Asks the library directly on every call, unlike deviceCount, which returns the cache
        /// size.
        /// </summary>
        private static unsafe int devCount
        {
            get
            {
                int devCnt;
                DevMgrError result = DMR_GetDeviceCount(&devCnt);
                if (result < 0)
                    throw new AcquireDevMgrException(result, "Could not get the number of devices; DMR_GetDeviceCount");
                return devCnt;
            }
        }

        /// <summary>
        /// tryGetDevice returns -1 when the native search fails, which becomes ArgumentException
        /// here; a handle with no cached wrapper also throws ArgumentException in
        /// getDeviceByHandle.
        /// </summary>
        private static Device getDevice(DeviceSearchMode mode, string searchString, int devNr, char wildcard)
        {
            int hDev = mode.tryGetDevice(searchString, devNr, wildcard);
            if (hDev == -1)
                throw new ArgumentException("Device '" + searchString + "' not found");
            return getDeviceByHandle(hDev);
        }

        private static void updateInfoVector()
        {
            int currentCounter = changedCount;
            if (lastChangedCounter == currentCounter) return; // update not needed if already done

            lastChangedCounter = currentCounter;

            int currentCount = devCount;
            // Example: with 2 cached devices and a native count of 4, indices 2 and 3 are looked
            // up in serial mode with "*"; a failed lookup is skipped, so the cache can stay
            // shorter than the native count.
            for (int i = devVector.Count; i < currentCount; i++)
            {
                int hDev = DeviceSearchMode.serial.tryGetDevice("*", i, '*');
                if (hDev != -1) devVector.Add(new Device(hDev));
            }
        }

        public static void updateDeviceList()
        {
            // The library rescans first, then the cache is synced, so newly found devices are
            // available right after this call.
            DevMgrError result = DMR_UpdateDeviceList(0, 0);
            if (result < 0) throw new AcquireDevMgrException(result, "Could not update the device list; DMR_UpdateDeviceList");
            updateInfoVector();
        }

        public static Device getDevice(int index)
        {
            updateInfoVector();
            // An index outside the cache throws from the List indexer rather than returning null.
            return devVector[index];
        }

        private static Device getDeviceByHandle(int hDev)
        {
            updateInfoVector();
            foreach (var dev in devVector)
            {
                if (dev.hDev == hDev) return dev;
            }
            throw new ArgumentException("Device not found");
        }

        public static Device getDeviceBySerial(string serial)
        {
            return getDevice(DeviceSearchMode.serial, serial, 0, '*');
        }

        public static Device getDeviceBySerial(string serial, int devNr, char wildchar)
        {
            return getDevice(DeviceSearchMode.serial, serial, devNr, wildchar);
        }

        public static Device getDeviceByFamily(string family)
        {
            return getDevice(DeviceSearchMode.family, family, 0, '*');
        }

        public static Device getDeviceByFamily(string family, int devNr, char wildchar)
        {
            return getDevice(DeviceSearchMode.family, family, devNr, wildchar);
        }

        public static Device getDeviceByProduct(string product)
        {
            return getDevice(DeviceSearchMode.product, product, 0, '*');
        }

        public static Device getDeviceByProduct(string product, int devNr, char wildchar)
        {
            return getDevice(DeviceSearchMode.product, product, devNr, wildchar);
        }

        public static Device getDeviceByProductAndID(string product, int devID)
        {
            // Combines the serial, family and useDeviceID flags and passes devID where the other
            // lookups pass a device number.
            return getDevice(DeviceSearchMode.serial | DeviceSearchMode.family | DeviceSearchMode.useDeviceID, product, devID, '*');
        }

        public static Device getDeviceByProductAndID(string product, int devID, char wildchar)
        {
            return getDevice(DeviceSearchMode.serial | DeviceSearchMode.family | DeviceSearchMode.useDeviceID, product, devID, wildchar);
        }
    }
}
